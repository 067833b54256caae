using UnityEngine;

public class FingerUtils : MonoBehaviour {

  /// <summary>
  /// Gets the world coordinate that the projected finger point will hit.
  /// Projects onto the XY plane, so assumes position Z is 0.
  /// </summary>
  /// <returns>The world position.</returns>
  public static Vector3 GetWorldPos( Vector2 screenPos ) {
    Ray ray = Camera.main.ScreenPointToRay( screenPos );
    // Ray parameter where z reaches 0; a ray parallel to that plane gives an infinite value.
    float t = -ray.origin.z/ray.direction.z;
    return ray.GetPoint( t );
  }

  public static bool tryPickObject( GameObject gameObject, Vector2 screenPos ) {
    Ray ray = Camera.main.ScreenPointToRay( screenPos );
	RaycastHit hitInfo;
	Collider c = gameObject.GetComponent<Collider>();
	// Tests only this object's collider, within 10 units of the ray origin.
	if (c.Raycast(ray, out hitInfo, 10.0f))
	{
		return true;
	}
	return false;
  }

  public static GameObject PickObject( Vector2 screenPos )
  {
    Ray ray = Camera.main.ScreenPointToRay( screenPos );
	RaycastHit hitInfo;

    // Nearest hit on any collider, with no distance limit; null when nothing is hit.
    if (Physics.Raycast(ray, out hitInfo))
	{
		return hitInfo.collider.gameObject;
	}
    
	return null;
  }
}
