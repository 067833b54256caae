using UnityEngine;

public class ToolFrizz : ToolCurlStraightenFrizz {

	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		for (int i = 0; i < room.hairCount; i++) {
			Frizz (mousePosition, room.hairs[i], dt);
		}

		room.toolSounds.PlayFrizz ();
		base.Action (mousePosition, previousMousePosition, dt);
	}

	private void Frizz (Vector3 mousePosition, Hair hair, float dt) {
		if (!IsNearFinger (mousePosition, hair)) {
			return;
		}

		//updateCurlFactor keeps it at most 0.96
		hair.frizzFactor += 0.6f * dt;
		hair.updateCurlFactor ();
	}
}
