using UnityEngine;

public class ToolGroup : MonoBehaviour, IFreemiumStateListener {
	[System.Serializable]
	public class CameraPosition {
		public int freeState;
		public int premiumState;
	}

	public int groupIndex;
	public CameraPosition cameraPosition = new CameraPosition();

	public GameObject ToolWithCollider (RaycastHit hit) { return null; }
	public bool IsInactiveTool (GameObject tool) { return false; }
	public void DidSelectGroup () { }
	public GameObject currentToolHolder () { return null; }
	public void OnFreemiumStateChange (FreemiumState state) { }
}
