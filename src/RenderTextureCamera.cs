/*
 * Sets didFinishRender after the first render that follows StartRender; neither flag is reset
 * here.
 */
using UnityEngine;

public class RenderTextureCamera : MonoBehaviour
{
	public bool shouldRender = false;
	public bool didFinishRender = false;
	
	public void StartRender()
	{
		shouldRender = true;
	}
	
	void OnPostRender() {
		if (shouldRender) {
			didFinishRender = true;
		}
	}
}
