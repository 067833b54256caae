using UnityEngine;

public class ToolCurl : ToolCurlStraightenFrizz {

	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		for (int i = 0; i < room.hairCount; i++) {
			Curl (mousePosition, room.hairs[i], dt);
		}

		room.toolSounds.PlayCurl ();
		base.Action (mousePosition, previousMousePosition, dt);
	}

	private void Curl (Vector3 mousePosition, Hair hair, float dt) {
		if (!IsNearFinger (mousePosition, hair)) {
			return;
		}

		//updateCurlFactor keeps it at most 0.96
		hair.curlFactor += 0.6f * dt;
		hair.updateCurlFactor ();
	}
}
