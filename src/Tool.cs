using UnityEngine;

public class Tool : MonoBehaviour {
	public ActiveTool toolId;
	public bool InstantOn;
	public bool hideToolMarker;
	// The colour a paint can (toolId kColor) paints with.
	public Color paintColor = Color.white;

	public void Select () {
		SharedGameState.Instance.activeTool = toolId;
		if (toolId == ActiveTool.kColor) {
			SharedGameState.Instance.activeColor = paintColor;
		}
	}
}
