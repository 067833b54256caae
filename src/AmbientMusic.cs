/*
 * Holds the start-screen logo frozen on its entry animation until PlayAmbient runs. PlayAmbient
 * then plays a jingle and unfreezes the logo. Once the jingle ends, a looping drum track starts on
 * a second audio source.
 */
using UnityEngine;
using System.Collections;

public class AmbientMusic : MonoBehaviour {
	AudioSource jingle;
	AudioSource drumloop;
	
	GameObject logo;
	
	void Start ()
	{
		jingle = gameObject.AddComponent<AudioSource>();
		jingle.clip = Resources.Load("Sounds/hs2_jingle") as AudioClip;
		
		logo = GameObject.Find("HS2_logo");
		logo.GetComponent<Animation>()["logo_enter"].speed = 0;
		logo.GetComponent<Animation>().Play("logo_enter");
	}
	
	public void PlayAmbient()
	{
		jingle.Play();
		logo.GetComponent<Animation>()["logo_enter"].speed = 1;
		StartCoroutine(initDrumLoop());
	}
	
	IEnumerator initDrumLoop() {
		// The drum source is created only after the jingle has stopped.
		while(jingle.isPlaying) {
			yield return new WaitForEndOfFrame();	
		}
		drumloop = gameObject.AddComponent<AudioSource>();
		drumloop.clip = Resources.Load("Sounds/hs2_drumloop") as AudioClip;
		drumloop.loop = true;
		drumloop.Play();
	}
}
