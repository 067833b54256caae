/*
 * Shows smoothed frames per second as one-decimal text every frame.
 */
using UnityEngine;

public class FPSScript : MonoBehaviour
{
    public GUIText fpsLabel;

	void Update()
    {
        float fps = 1.0f / Time.smoothDeltaTime;
        fpsLabel.text = fps.ToString( "#,##0.0" );
    }
}
