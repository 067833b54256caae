/*
 * Turns multitouch input off while enabled and back on when disabled.
 */
using UnityEngine;

public class MultitouchDisabler : MonoBehaviour
{
	void OnEnable()
	{
		Input.multiTouchEnabled = false;		
	}
	void OnDisable()
	{
		Input.multiTouchEnabled = true;	
	}
}
