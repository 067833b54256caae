using UnityEngine;

public class ToolGroup : MonoBehaviour, IFreemiumStateListener {
	[System.Serializable]
	public class CameraPosition {
		public int freeState;
		public int premiumState;
	}

	public int groupIndex;
	public CameraPosition cameraPosition = new CameraPosition();
	public bool premiumOnly;

	// The page of the table that is in use.
	private static ToolGroup selectedGroup;
	private Tool currentTool;

	public GameObject ToolWithCollider (RaycastHit hit) {
		foreach (Tool tool in GetComponentsInChildren<Tool>()) {
			if (tool.GetComponent<Collider>() != hit.collider) {
				continue;
			}
			if (selectedGroup == this) {
				currentTool = tool;
				tool.Select();
			}
			return tool.gameObject;
		}
		return null;
	}

	public bool IsInactiveTool (GameObject tool) {
		return selectedGroup != this;
	}

	public void DidSelectGroup () {
		selectedGroup = this;
		if (currentToolHolder() != null) {
			currentTool.Select();
		}
	}

	public GameObject currentToolHolder () {
		if (currentTool == null) {
			currentTool = GetComponentInChildren<Tool>();
		}
		return currentTool != null ? currentTool.gameObject : null;
	}

	public void OnFreemiumStateChange (FreemiumState state) {
		gameObject.SetActive(!premiumOnly || state == FreemiumState.Premium);
	}
}
