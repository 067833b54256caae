/*
 * Plays a list of legacy Animation clips one after another, with an idle gap between them, limited
 * to named objects through mixing transforms on a set layer and weight. Initialize configures the
 * clips and arms the first gap. checkAnimationDidFinish then alternates between a waiting phase,
 * which counts the given time while no mouse button is held and starts the next clip, and a
 * playing phase, which ends the clip at normalizedBreakTime. A true result means a clip just ended
 * and shouldCrossFadeToIdle is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class RepeatingAnimation : MonoBehaviour
{
	public List<string> animationNames;
	public List<string> objectNames;
	
	public bool isPlaying;
	
	public int layer;
	public float weight;
	
	private float timePassed;
	private float timeForNextAnimation;
	
	private int currentIndex;
	
	public bool shouldCrossFadeToIdle;
	
	public float normalizedBreakTime;
	
	public float interval;
	
	public bool initializationOk;
	
	//reference to sounds
	public CharacterSounds characterSounds;
	
	/// <summary>
	/// Initialization stops at the first missing clip or object that GameObject.Find cannot find
	/// (it finds only active objects). Earlier clips stay configured and initializationOk stays
	/// unset. Only a full pass sets the flag and the first interval.
	/// </summary>
	public void Initialize()
	{
		foreach (string animationName in animationNames)
		{
			if (gameObject.GetComponent<Animation>()[animationName] == null)
			{
				return;
			}
		
			foreach (string objectName in objectNames)
			{
				GameObject objectToAffect = GameObject.Find(objectName);
				
				if (objectToAffect == null)
				{
					return;
				}
			
				gameObject.GetComponent<Animation>()[animationName].AddMixingTransform(objectToAffect.transform);
			}
			
			gameObject.GetComponent<Animation>()[animationName].layer = layer;
			gameObject.GetComponent<Animation>()[animationName].weight = weight;
		}
		
		initializationOk = true;
		
		timeForNextAnimation = interval;
	}
	
	public bool checkAnimationDidFinish(float dt)
	{
		if (isPlaying == true)
		{
			// normalizedTime is the fraction of the clip already played. With normalizedBreakTime
			// 0.9, the clip counts as finished once it is 90% through.
			if (gameObject.GetComponent<Animation>()[animationNames[currentIndex]].normalizedTime > normalizedBreakTime)
			{
				isPlaying = false;
				
				timeForNextAnimation = interval;
				timePassed = 0;
				
				// The index wraps around, so with three clips it goes 0, 1, 2, 0.
				currentIndex++;
				if (currentIndex >= animationNames.Count)
				{
					currentIndex = 0;
				}
				
				return shouldCrossFadeToIdle;
			}
			
			return false;
		}
		else
		{
			// While the left mouse button is held, the waiting timer freezes but is not reset.
			if (Input.GetMouseButton (0))
			{
				return false;
			}
		
			// For example, with interval 5 at 60 fps, about 300 unpressed frames pass before the
			// current clip cross-fades in and its sound plays.
			timePassed += dt;
			
			if (timePassed < timeForNextAnimation)
			{
				return false;
			}
			
			gameObject.GetComponent<Animation>().CrossFade(animationNames[currentIndex]);
			
			characterSounds.PlaySoundForAnimation(animationNames[currentIndex]);
			
			// Starting a clip still returns false. Only the finishing branch can return true.
			isPlaying = true;
		}
		
		return false;
	}
	
	public void stopAnimation()
	{
		// This leaves the Animation and currentIndex untouched and only restarts the waiting phase
		// from zero.
		timePassed = 0;
		isPlaying = false;
	}
}
