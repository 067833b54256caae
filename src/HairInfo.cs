using UnityEngine;

// Set on each strand of a character prefab: the strand's colours from root to tip, how much its
// brightness may differ from its neighbours' (0.1: up to 10 % lighter or darker), and whether it
// grows behind the head.
public class HairInfo : MonoBehaviour {
	public Color32 rootColor = new Color32(90, 60, 35, 255);
	public Color32 baseColor = new Color32(110, 72, 40, 255);
	public Color32 centerColor1 = new Color32(120, 80, 45, 255);
	public Color32 centerColor2 = new Color32(130, 88, 50, 255);
	public Color32 tipColor = new Color32(140, 95, 55, 255);
	public float hairVariance;
	public bool isBackHair;
}
