/*
 * Holds an accessory's settings (name, kind, scale limits) and can reset its shadow beneath it.
 */
using UnityEngine;

public class AccessoryHolder : MonoBehaviour {

	public string accessoryName;

	public bool isHat;
    public bool isGlasses;
	
	public GameObject accessoryShadow;
	public float shadowScale = 1f;
	
	public float maxAccessoryScale = 2.0f;
	public float minAccessoryScale = 0.5f;

	/// <summary>
	/// Does nothing without a shadow; otherwise the shadow is set to opaque white at y 0.001, and
	/// its z scale is a fifth of its x scale.
	/// </summary>
	public void resetShadow()
	{
		if (accessoryShadow == null) {
			return;
		}
		accessoryShadow.GetComponent<Renderer>().material.color = new Color (1,1,1,1);
		Vector3 shadowPosition = gameObject.transform.localPosition;
		shadowPosition.y = 0.001f;
		accessoryShadow.transform.localPosition = shadowPosition;
		accessoryShadow.transform.localScale = new Vector3 (shadowScale, 1f, shadowScale*0.2f);
	}
}
