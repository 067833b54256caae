/*
 * Covers the screen in white while keepFlash is set, and always for at least half a second. It
 * then fades the white out over one second and starts the ambient music halfway through the fade.
 * Start adds the AmbientMusic component that the fade later calls.
 */
using UnityEngine;
using System.Collections;

public class FadeInStartScene : MonoBehaviour {
	
	public bool keepFlash = false;
	
	private bool didInitializeSound = false;
	
	// Use this for initialization
	void Start () {
		keepFlash = true;
		StartCoroutine(fade());
		gameObject.AddComponent<AmbientMusic>();
	}
	
	public void StartFade() {
		keepFlash = true;
		StartCoroutine(fade());
	}
	
	IEnumerator fade() {
		float t = 0.0f;
	 	while(keepFlash || t < 0.5f) {
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
			FullscreenQuad.DrawFullScreenQuad(Color.white, 1.0f);
		}
		t = 0.0f;
	 	while(t < 1) {
			yield return new WaitForEndOfFrame();
			t += Time.deltaTime;
			FullscreenQuad.DrawFullScreenQuad(Color.white, Mathf.Clamp01(1-t));
			if(t > 0.5f && !didInitializeSound) {
				didInitializeSound = true;
				initializeSound();
			}
		}
	}
	
	private void initializeSound()
	{
		gameObject.GetComponent<AmbientMusic>().PlayAmbient();
	}
}
