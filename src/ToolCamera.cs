using UnityEngine;

/* The photo page's tool: the hair stays as it is while the photo is taken (CameraButton takes it). */
public class ToolCamera : ToolImplementation {

	public ToolCamera () {
	}

	public override void Initialize () {
	}

	public override void SetActive (bool active) {
	}

	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
	}
}
