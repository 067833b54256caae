/*
 * Extension helpers started from any MonoBehaviour: they fade UI graphics, fade a full-screen
 * colour quad out and back in, and spawn a one-off particle prefab in front of the main camera.
 * The fades and the particle cleanup run as coroutines on the caller, so they stop if that object
 * is deactivated or destroyed. Only one particle instance is tracked at a time. StartParticles
 * removes any earlier one first, and a polling coroutine destroys the new one once it is no longer
 * alive.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public static class AnimationExtentions
{
	/// <summary>
	/// This field is shared by every caller, so any removal coroutine still running watches
	/// whatever system the field holds at that moment.
	/// </summary>
	private static ParticleSystem particles;
	
	public static void CanvasFadeIn<T>(this T gameObject, float duration) where T: MonoBehaviour
	{
		foreach (Graphic graphic in gameObject.GetComponentsInChildren<Graphic>())
		{
			CanvasRenderer canvasRenderer = graphic.GetComponent<CanvasRenderer>();
			if (canvasRenderer != null) {
				// The fade starts at 0.1 rather than fully transparent. CrossFadeAlpha then tweens
				// up to 1 over duration, and false means the time scale is not ignored.
				canvasRenderer.SetAlpha (0.1f);
			}
			graphic.CrossFadeAlpha(1.0f, duration, false);
		}
	}

	public static void CanvasFadeOut<T>(this T gameObject, float duration) where T: MonoBehaviour
	{
		foreach (Graphic graphic in gameObject.GetComponentsInChildren<Graphic>())
		{
			CanvasRenderer canvasRenderer = graphic.GetComponent<CanvasRenderer>();
			if (canvasRenderer != null) {
				canvasRenderer.SetAlpha (1.0f);
			}
			// The fade stops at 0.1, so the graphics stay faintly visible instead of vanishing.
			graphic.CrossFadeAlpha(0.1f, duration, false);
		}
	}
	
	public static void FullscreenFadeOutIn<T>(this T gameObject, float aFadeOutTime, float aFadeInTime, Color aColor) where T: MonoBehaviour
	{
		gameObject.StartCoroutine(FullscreenFadeOutInCoroutine(aFadeOutTime, aFadeInTime, aColor));
	}
	
	private static IEnumerator FullscreenFadeOutInCoroutine(float aFadeOutTime, float aFadeInTime, Color aColor)
    {
		float t = 0;
		while (t < 1.0f)
		{
			yield return new WaitForEndOfFrame();
			// Each frame, t rises by the fraction of aFadeOutTime that elapsed. For example, a 0.5
			// s fade at 60 fps adds about 0.033 per frame and reaches 1 after about 30 frames.
			t = Mathf.Clamp01(t + Time.deltaTime / aFadeOutTime);
			FullscreenQuad.DrawFullScreenQuad(aColor, t);
		}
		
		// The second phase runs t back down from 1 at the aFadeInTime rate, so the quad's opacity
		// reverses.
		while (t > 0.0f)
		{
			yield return new WaitForEndOfFrame();
			t = Mathf.Clamp01(t - Time.deltaTime / aFadeInTime);
			FullscreenQuad.DrawFullScreenQuad(aColor, t);
		}
	}

	public static void StartParticles<T>(this T gameObject, string name) where T: MonoBehaviour
	{
		RemoveParticles();
		GameObject stars = Resources.Load<GameObject>(name);
		// Instantiating a copy means the loaded prefab asset itself is never moved or destroyed.
		if (stars != null) stars = Object.Instantiate(stars);
		float distance = 1f;
		Transform tr = stars != null ? stars.GetComponent<Transform>() : null;
		Camera cam = Camera.main;
		if (stars == null || tr == null || cam == null)
		{
			Debug.LogError("StartParticles error. Check prefab name or that main camera is present.");
			return;
		}
		
		// The copy is placed one unit in front of the camera and turned to face it.
		tr.position = cam.transform.position + cam.transform.forward * distance;
		tr.LookAt(cam.transform);
		// This requires a ParticleSystem on the prefab root, because Play is called on the result
		// directly.
		particles = stars.GetComponent<ParticleSystem>();
		particles.Play();
		gameObject.StartCoroutine(RemoveParticlesAfterDeath());
	}
	
	static IEnumerator RemoveParticlesAfterDeath()
	{
		if (particles == null)
		{
			// yield return 0 only waits one frame and does not exit. Execution then falls through
			// to the loop, which ends at once on null and calls RemoveParticles, which does
			// nothing on null.
			yield return 0;
		}
		
		// The system is polled every half second, so it is destroyed up to about 0.5 s after
		// IsAlive turns false.
		while (particles != null && particles.IsAlive() == true)
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		RemoveParticles();
	}
	
	static void RemoveParticles()
	{
		if (particles != null)
		{
			// This destroys the whole instantiated object, not just the component. Clearing the
			// field makes later calls do nothing.
			Component.Destroy(particles.gameObject);
			particles = null;
		}
	}
}
