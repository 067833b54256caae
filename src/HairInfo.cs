using UnityEngine;

public class HairInfo : MonoBehaviour {
	public Color32 rootColor;
	public Color32 baseColor;
	public Color32 centerColor1;
	public Color32 centerColor2;
	public Color32 tipColor;
	public float hairVariance;
	public bool isBackHair;
}
