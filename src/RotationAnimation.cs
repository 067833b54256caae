/*
 * Turns an object around its local z axis in response to a followed point. Each call adds
 * animationOffset degrees to the current rotation, so the offset acts as a turning rate per call
 * rather than a fixed angle. While a finger is down, the rate is blended toward a target derived
 * from the point. After release, it shrinks by returnFactor on each call.
 */
using UnityEngine;

public class RotationAnimation : MonoBehaviour {
	
	private float animationOffset = 0;
	public float responsiveness;
	
	public float offsetFactor;
	
	public float returnFactor;
	
	public float baseRotation;
	
	public AnimationGroup animationGroup;
	
	public bool isInverted;
	
	private float timeSinceStarted;
	
	private float startDelay = 1;
	
	public void follow(Vector3 positionToFollow, bool fingerDown, float deltaTime)
	{
		if (fingerDown)
		{
			timeSinceStarted += deltaTime;
		
			float factor = 5;
			if (timeSinceStarted < startDelay)
			{
				// This is a quadratic ramp-in over startDelay. For example, 0.5 s into a 1 s delay
				// gives a factor of 5 * 0.25 = 1.25.
				factor *= timeSinceStarted / startDelay * (timeSinceStarted / startDelay);
			}
			
			if (isInverted)
			{
				factor *= -1;
			}
			
			Vector3 localPoint = gameObject.transform.InverseTransformPoint(positionToFollow);

			// Multiplying local x by y gives zero on either local axis, and the sign changes from
			// quadrant to quadrant.
			float angle = (localPoint.x * localPoint.y) * factor;
			
			// Scales the blend by frame time relative to 60 fps, so at 30 fps it doubles. The
			// expression is a plain blend only while this product stays between 0 and 1.
			float newLerpFactor = responsiveness * deltaTime / (1 / 60f);
			
			animationOffset = animationOffset * (1 - newLerpFactor)  + angle * newLerpFactor;
			
			gameObject.transform.rotation = gameObject.transform.rotation * Quaternion.AngleAxis(animationOffset, new Vector3(0, 0, 1));
		}
		else
		{
			// This decay is not scaled by frame time. With returnFactor 0.9, the rate falls to
			// about 0.35 of its value after ten calls.
			animationOffset = animationOffset * returnFactor;
			gameObject.transform.rotation = gameObject.transform.rotation * Quaternion.AngleAxis(animationOffset, new Vector3(0, 0, 1));
			
			// Resetting here makes the next press ramp in again from zero.
			timeSinceStarted = 0;
		}
	}
}
