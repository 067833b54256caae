/*
 * Moves this object to the world point under a screen position inset from the top-left corner of
 * the screen, with the inset scaled to the screen width.
 */
using UnityEngine;

public class AutoPlacement : MonoBehaviour 
{
	
	public Vector2 padding;
	
	// Use this for initialization
	void Start () 
	{
		Vector2 distanceFromBorder;
		// padding.x is in units of a 320-pixel-wide screen and is used for both axes: padding 10
		// on a 640-wide screen gives 20 pixels.
		distanceFromBorder.x = distanceFromBorder.y = ((padding.x) * Screen.width) / 320;
		
		
		Vector2 distanceOnScreen = new Vector2(distanceFromBorder.x , Screen.height - distanceFromBorder.y);
		
		
		Ray r = Camera.main.ScreenPointToRay( distanceOnScreen );
		
		float depth = Camera.main.transform.position.z - gameObject.transform.position.z;
		
		gameObject.transform.position = r.GetPoint(depth);
		
	}
	
}
