/*
 * Plays a character sound chosen for a named animation, allowing each animation name at most one
 * sound per 60 frames. PlaySoundForAnimation collects the matching soundInformation entries, picks
 * one at random, stops any sound still playing or pending, and starts a coroutine that waits the
 * entry's delay before loading the clip from Resources and playing it on this object's
 * AudioSource.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CharacterSounds : MonoBehaviour {
	
	public List<CharacterSoundInfo> soundInformation = new List<CharacterSoundInfo>();
	public Dictionary<string, int> timeForPlayback = new Dictionary<string, int>();
	
	AudioSource soundSource;
	
	void OnEnable ()
	{
		// The AudioSource is added only once, so enabling the object again reuses it.
		if (soundSource == null) soundSource = gameObject.AddComponent<AudioSource>();							
	}

	void PlaySound(string clipName)
	{
		SoundManager.SharedInstance.PlaySoundClip(clipName);
	}
	
	public void PlaySoundForAnimation(string animationName)
	{
		if (timeForPlayback.ContainsKey(animationName))
		{						
			int lastTime = timeForPlayback[animationName];
			// Example: a sound started at frame 100 blocks repeats of that animation until frame
			// 160.
			if (Time.frameCount < (lastTime + 60))
			{
				return;
			}
		}		
		// The frame is recorded before the entries are searched, so a name with no matching
		// entries is still throttled.
		timeForPlayback[animationName] = Time.frameCount;

		List <CharacterSoundInfo> soundArray = new List<CharacterSoundInfo>();
		
		foreach (CharacterSoundInfo csi in soundInformation)
		{
			if (csi.animationName == animationName) 
			{
				soundArray.Add(csi);
			}
		}
		
		CharacterSoundInfo soundInfo = null;
		
		if (soundArray.Count == 0)
		{
			return;
		}
		else if (soundArray.Count == 1)
		{
			soundInfo = soundArray[0];
		}
		else
		{
			int index = UnityEngine.Random.Range(0, soundArray.Count);
			soundInfo = soundArray[index];
		}

		if (soundSource.isPlaying)
		{
			soundSource.Stop();
		}		
		
		// Both calls use the string name, so stopping cancels a pending delayed sound and only the
		// latest request plays.
		StopCoroutine("playSoundInfo");
		StartCoroutine("playSoundInfo", soundInfo);
	}

	IEnumerator playSoundInfo(CharacterSoundInfo soundInfo)
	{
		yield return new WaitForSeconds(soundInfo.delay);

		soundSource.clip = Resources.Load("Sounds/character_sounds/" + soundInfo.soundName) as AudioClip;
		soundSource.Play();
	}
}
