/*
 * Coroutine volume ramps for an AudioSource, run on the calling behaviour. A fade-out goes
 * linearly from 1 to 0 and a fade-in from 0 to 1, whatever volume the source had before.
 */
using UnityEngine;
using System.Collections;

public static class AudioExtentions
{
	public static void VolumeFadeOut<T>(this T gameObject, AudioSource source, float fadeOutTime) where T: MonoBehaviour
	{
		gameObject.StartCoroutine(VolumeFadeOut(source, fadeOutTime));
	}

	public static void VolumeFadeIn<T>(this T gameObject, AudioSource source, float fadeInTime) where T: MonoBehaviour
	{
		gameObject.StartCoroutine(VolumeFadeIn(source, fadeInTime));
	}
	
	private static IEnumerator VolumeFadeOut(AudioSource source, float fadeOutTime)
    {
		float t = 0;
		while (t < 1.0f)
		{
			yield return new WaitForEndOfFrame();
			// Volume tracks 1 - t. For example, a 2 s fade at 60 fps lowers it by about 0.0083 per
			// frame.
			t = Mathf.Clamp01(t + Time.deltaTime / fadeOutTime);
			source.volume = 1.0f - t;
		}
		source.volume = 0.0f;
	}

	private static IEnumerator VolumeFadeIn(AudioSource source, float fadeInTime)
    {
		float t = 1.0f;
		while (t > 0.0f)
		{
			yield return new WaitForEndOfFrame();
			t = Mathf.Clamp01(t - Time.deltaTime / fadeInTime);
			source.volume = 1.0f - t;
		}
		// This pins the exact end value after the last clamped step.
		source.volume = 1.0f;
	}
}
