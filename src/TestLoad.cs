/*
 * Waits 5 s, then loads a scene. With startMenu set, it steps testModel through 0..3, sets
 * currentModel and loads Salon; otherwise it loads StartScreen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestLoad : MonoBehaviour
{
	public bool startMenu = false;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(loadScene());
		// Runs right after the coroutine starts and again in loadTheScene before loading.
		Resources.UnloadUnusedAssets();
	}
	
	IEnumerator loadScene()
	{
		yield return new WaitForSeconds(5f);
		
		loadTheScene ();
	}
	
	void loadTheScene () {
		Resources.UnloadUnusedAssets();
		if(startMenu){
			
			// Increments and wraps, so 3 becomes 4 and then 0; even values select "Havanna" and
			// odd values "Mac".
			SharedGameState.Instance.testModel++;
			
			if(SharedGameState.Instance.testModel > 3){
				SharedGameState.Instance.testModel = 0;
			}
			
			switch(SharedGameState.Instance.testModel){
			case 0:
				SharedGameState.Instance.currentModel = "Havanna";
				break;
			case 1:
				SharedGameState.Instance.currentModel = "Mac";
				break;
			case 2:
				SharedGameState.Instance.currentModel = "Havanna";
				break;
			case 3:
				SharedGameState.Instance.currentModel = "Mac";
				break;
			
			}
			
			AutoFade.LoadLevel("Salon");
		}else{
			AutoFade.LoadLevel ("StartScreen");
		}
	}
}
