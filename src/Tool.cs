using UnityEngine;

public class Tool : MonoBehaviour {
	public ActiveTool toolId;
	public bool InstantOn;
	public bool hideToolMarker;
}
