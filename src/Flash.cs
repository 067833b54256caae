/*
 * Plays a full-screen white flash followed by a black overlay, all in one coroutine started by
 * flash. It fades white in, holds while keepFlash is set or for at least 0.5 s, fades out, and
 * pauses 1 s. It then raises black to half alpha, holds while keepBlack is set, fades back, and
 * removes the component.
 */
using UnityEngine;
using System.Collections;

public class Flash : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	private bool keepFlash;
	private bool keepBlack;
	
	private IEnumerator Fade(float aFadeOutTime, float aFadeInTime, Color aColor)
	{
		float timer = 0f;

		while (timer < 1f)
		{
			yield return new WaitForEndOfFrame();
			timer = Mathf.Clamp01(timer + Time.deltaTime / aFadeOutTime);
			FullscreenQuad.DrawFullScreenQuad(aColor, 1f);
		}

        timer = 0f;
        while (keepFlash || timer < 0.5f)
        {
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;

            FullscreenQuad.DrawFullScreenQuad(aColor, 1f);
        }

		timer = 1f;
		while (timer > 0f)
		{
			yield return new WaitForEndOfFrame();
			// The factor 2 makes this fade take half of aFadeInTime, so 1.25 s for 2.5.
			timer = Mathf.Clamp01(timer - (2f * Time.deltaTime / aFadeInTime));
			FullscreenQuad.DrawFullScreenQuad(aColor, timer);
			
		}

        timer = 0f;
        while (timer < 1f)
        {
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;
        }

        timer = 0f;
        float zOffset = -65.1f;
        while (timer < 0.5f)
        {
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;

            // Alpha climbs with the timer to about 0.5; the black quad is drawn at its own z
            // offset.
            FullscreenQuad.DrawFullScreenQuad(Color.black, timer, zOffset);
        }

        while (keepBlack)
        {
            yield return new WaitForEndOfFrame();
            FullscreenQuad.DrawFullScreenQuad(Color.black, 0.5f, zOffset);
        }
        timer = 0.5f;
        while (timer > 0f)
        {
            yield return new WaitForEndOfFrame();
            FullscreenQuad.DrawFullScreenQuad(Color.black, timer, zOffset);
            timer -= Time.deltaTime;
        }
		
		// Removes only this component, not its GameObject.
		Destroy (this);
	}
	
	public void flash()
	{
		// Both holds start on, so the sequence waits until removeFlash and removeBlack are both
		// called.
		keepFlash = true;
        keepBlack = true;
		StartCoroutine(Fade(0.1f, 2.5f, Color.white));	
	}
    public void removeBlack()
    {
        keepBlack = false;
    }
    public void removeFlash()
    {
        keepFlash = false;
    }
}
