using UnityEngine;

public class ToolComb : ToolImplementation {

	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		bool anyActionMade = false;

		for (int i = 0; i < room.hairCount; i++) {
			if (Comb (mousePosition, previousMousePosition, dt, room.hairs[i])) {
				anyActionMade = true;
			}
		}

		//a comb stroke sound when the comb goes through hair fast enough
		float distance = mouseDistance (mousePosition, previousMousePosition) / dt;
		if (anyActionMade && distance > 0.002f) {
			room.toolSounds.PlayUniqueSound ("comb_action");
		}

		room.hairUpdates = 10;
	}

	private bool Comb (Vector3 mousePosition, Vector3 previousMousePosition, float dt, Hair hair) {
		if (!canTouch (hair)) {
			return false;
		}

		mousePosition = hair.transform.InverseTransformPoint (mousePosition);
		previousMousePosition = hair.transform.InverseTransformPoint (previousMousePosition);

		int i;

		/*--direction of comb--*/
		Vector2 direction = new Vector2 (mousePosition.x - previousMousePosition.x, mousePosition.y - previousMousePosition.y);

		/*----anchor and end position----*/
		float minRange = 0.1f;
		if (hair.wasGrabbedLastFrame) {
			minRange = 0.4f;
		}

		float closestDistance = minRange;
		int minIndex = -1;

		/*---------------finger distances-----------------------------------*/
		float[] fingerDistances = new float[4];

		for (i = 0; i < 4; i++) {
			float dist = Vector2.Distance (hair.p [i], mousePosition);

			if (dist < minRange) {
				fingerDistances [i] = dist;
			} else {
				fingerDistances [i] = minRange;
			}

			if (dist < closestDistance) {
				closestDistance = dist;
				minIndex = i;
			}
		}

		if (minIndex < 0) {
			hair.wasGrabbedLastFrame = false;

			if (hair.goDownFramesLeft > 0) {
				hair.UpdateHair ();
			}

			return false;
		}

		if (hair.isShaved) {
			return false;
		}

		//grabbed at the tip: pull the whole strand along
		if (minIndex == 3 && hair.length > 0.15f) {
			for (i = 0; i < 3; i++) {
				fingerDistances [i] = minRange - i * 0.1f * minRange;
			}
		}

		hair.wasGrabbedLastFrame = true;

		for (i = 1; i < 4; i++) {
			hair.p [i] += direction * 3 * (minRange - fingerDistances [i]);
		}

		hair.limitLength ();
		hair.UpdatePositions ();

		if (hair.length > 0.2f) {
			hair.goDownFramesLeft = (int)(Random.value * 5 + 5);
		}
		return true;
	}
}
