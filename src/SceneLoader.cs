using UnityEngine;
using System.Collections;

public class SceneLoader : MonoBehaviour {
	
	/*
	The sceneLoader is a system that allows us to smoothly transition between
	different scenes
	*/
	void OnLevelWasLoaded()
	{
		Resources.UnloadUnusedAssets();
		
		StartCoroutine(loadLevelAsync());
	}

	IEnumerator loadLevelAsync()
	{
		yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SharedGameState.Instance.levelToLoad);
	}
}
