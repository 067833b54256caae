/*
 * Offsets this object toward a followed position while a finger is down and lets the offset decay
 * once the finger is lifted. follow is meant to be called once per frame with that frame's delta
 * time. The offset is added to the current position on each call, so it accumulates over frames.
 */
using UnityEngine;

public class FollowAnimation : MonoBehaviour
{
    public float responsiveness;
    public float offsetFactor;
    public float returnFactor;
    public Vector3 basePosition;
    public AnimationGroup animationGroup;
    public bool isInverted;

    Vector3 currentOffset = Vector3.zero;
    float timeSinceStarted = 0.0f;
    float startDelay       = 0.5f;  // Time in seconds for a full offset

    public void follow(Vector3 positionToFollow, bool fingerDown, float deltaTime)
    {
        if(fingerDown)
        {
            timeSinceStarted += deltaTime;
            float newOffsetFactor = offsetFactor;
            if( timeSinceStarted < startDelay )
            {
                // The offset factor ramps up quadratically over startDelay: after 0.25 s it is
                // offsetFactor × 0.5 × 0.5, one quarter of the full value.
                newOffsetFactor = offsetFactor * (timeSinceStarted/startDelay)*(timeSinceStarted/startDelay);
            }
            if( isInverted )
                newOffsetFactor = -newOffsetFactor;

            // The target is taken in this object's local space, scaled, and flattened so the
            // offset stays in the local X/Y plane.
            Vector3 localTarget = gameObject.transform.InverseTransformPoint(positionToFollow);

            localTarget.x = localTarget.x * newOffsetFactor;
            localTarget.y = localTarget.y * newOffsetFactor;
            localTarget.z = 0;

            // responsiveness is per 60 fps frame: with responsiveness 0.2 and a frame of 1/30 s, f
            // is 0.4 of the way toward the target.
            float f = responsiveness * deltaTime / (1.0f / 60.0f);
            currentOffset = currentOffset * (1.0f-f) + localTarget * f;

            gameObject.transform.position = gameObject.transform.position + currentOffset;
        }
        else
        {
            //need to damp things back here
            float damping = returnFactor;
            if(damping < 0.0f)
                damping = 0.0f;
            else if (damping > 1.0f)
                damping = 1.0f;

            // returnFactor clamped to [0,1] scales the remaining offset each call: at 0.9 it
            // shrinks by 10% per call, and the ramp timer restarts for the next press.
            currentOffset = currentOffset*damping;
            gameObject.transform.position = gameObject.transform.position + currentOffset;

            timeSinceStarted = 0.0f;
        }
    }
}
