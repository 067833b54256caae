using UnityEngine;

/* The hair dryer: blows the strands near the finger away from it and dries them.
 * The customer squints away from the air (CharacterAnimation's blow dry group follows inverted). */
public class ToolBlowdry : ToolImplementation {

	private bool isBlowing;

	public override void Initialize () {
		isBlowing = false;
	}

	public override void SetActive (bool active) {
		if (!active) {
			FadeOutSound.FadeOutAudioSource (room.toolSounds.blowDry);

			if (isBlowing) {
				isBlowing = false;
				PlayIdleAnimation ();
			}
		}
	}

	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		for (int i = 0; i < room.hairCount; i++) {
			Blow (mousePosition, dt, room.hairs[i]);
		}

		room.toolSounds.PlayBlowDry ();

		room.characterAnimation.PlayHairDryerAnimation ();
		isBlowing = true;

		room.hairUpdates = 10;
	}

	private bool Blow (Vector3 mousePosition, float dt, Hair hair) {
		if (!canTouch (hair)) {
			return false;
		}

		mousePosition = hair.transform.InverseTransformPoint (mousePosition);
		Vector2 finger = new Vector2 (mousePosition.x, mousePosition.y);

		/*----how much air reaches each control point----*/
		float range = 0.5f;
		bool reached = false;

		for (int i = 1; i < 4; i++) {
			Vector2 away = hair.p [i] - finger;
			float dist = away.magnitude;

			if (dist >= range) {
				continue;
			}

			reached = true;

			if (hair.isShaved) {
				continue;
			}

			if (dist < 0.0001f) {
				away = hair.p [i] - hair.p [0];
				dist = away.magnitude;
				if (dist < 0.0001f) {
					away = new Vector2 (0, 1);
					dist = 1;
				}
			}

			//stronger close to the dryer and toward the tip, with a little flutter
			float strength = (range - dist) / range;
			float flutter = 0.8f + Random.value * 0.4f;
			hair.p [i] += (away / dist) * strength * flutter * i * 0.9f * dt;
		}

		if (!reached) {
			return false;
		}

		if (hair.wetFactor > 0) {
			hair.wetFactor -= 0.4f * dt;
			if (hair.wetFactor < 0) {
				hair.wetFactor = 0;
			}
			hair.UpdateColors ();
		}

		if (hair.isShaved) {
			return true;
		}

		hair.limitLength ();
		hair.UpdatePositions ();

		if (hair.length > 0.2f) {
			hair.goDownFramesLeft = (int)(Random.value * 5 + 10);
		}

		return true;
	}
}
