using UnityEngine;

/* Grows the strands near the finger up to their maxLength; shaved strands grow back. */
public class ToolGrow : ToolImplementation {

	private const float growSpeed = 0.5f;

	public override void SetActive (bool active) {
		if (!active) {
			room.toolSounds.grow.Stop ();
		}
	}

	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		bool didGrowAnyHair = false;

		for (int i = 0; i < room.hairCount; i++) {
			if (Grow (mousePosition, dt, room.hairs[i])) {
				didGrowAnyHair = true;
			}
		}

		if (didGrowAnyHair) {
			room.toolSounds.PlayGrow ();
			room.hairUpdates = 10;
		} else if (room.toolSounds.grow.isPlaying) {
			room.toolSounds.grow.Stop ();
		}
	}

	private bool Grow (Vector3 mousePosition, float dt, Hair hair) {
		if (!canTouch (hair)) {
			return false;
		}

		mousePosition = hair.transform.InverseTransformPoint (mousePosition);

		/*----is the finger on the strand----*/
		float minRange = 0.25f;
		if (hair.wasGrabbedLastFrame) {
			minRange = 0.35f;
		}

		bool isNear = false;
		for (int i = 0; i < 4; i++) {
			if (Vector2.Distance (hair.p [i], mousePosition) < minRange) {
				isNear = true;
				break;
			}
		}

		if (!isNear) {
			hair.wasGrabbedLastFrame = false;
			return false;
		}

		hair.wasGrabbedLastFrame = true;

		if (hair.length >= hair.maxLength && !hair.isShaved) {
			return false;
		}

		/*----shaved strands grow back: stubble and smooth skin give way to hair----*/
		if (hair.isShaved) {
			hair.isShaved = false;
			hair.shaveFactor = 0;
			hair.updateCurlFactor ();
		}

		float oldLength = hair.length;
		float newLength = oldLength + growSpeed * dt;
		if (newLength > hair.maxLength) {
			newLength = hair.maxLength;
		}
		if (newLength <= oldLength) {
			return false;
		}

		/*----stretch the strand along its own shape----*/
		if (oldLength > 0.0001f && (hair.p [3] - hair.p [0]).sqrMagnitude > 0.0000001f) {
			float factor = newLength / oldLength;
			for (int i = 1; i < 4; i++) {
				hair.p [i] = hair.p [0] + (hair.p [i] - hair.p [0]) * factor;
			}
		} else {
			for (int i = 1; i < 4; i++) {
				hair.p [i] = hair.p [0] + new Vector2 (0, 1) * (i * newLength / 3.0f);
			}
		}

		hair.length = newLength;
		hair.ensureMinimumLength ();
		hair.UpdatePositions ();

		if (hair.length > 0.2f) {
			hair.goDownFramesLeft = (int)(Random.value * 5 + 5);
		}

		return true;
	}
}
