/*
 * Activates or deactivates each direct child of this object. Grandchildren keep their own active
 * flags, and the object itself is never toggled.
 */
using UnityEngine;

public class ShowHideRenderer : MonoBehaviour {
	
	public void Hide()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			child.SetActive(false);
		}
	}
	
	public void Show()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			child.SetActive(true);
		}
	}
}
