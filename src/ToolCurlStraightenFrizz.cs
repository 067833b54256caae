using UnityEngine;

/* The styling irons (curl, straighten, frizz): while one acts the customer plays the style reaction,
 * when it is put away the customer goes back to idle and the iron's sound fades out. */
public class ToolCurlStraightenFrizz : ToolImplementation {

	private bool isStyling;

	public override void Initialize () {
		isStyling = false;
	}

	public override void SetActive (bool active) {
		if (!active) {
			FadeOutSound.FadeOutAudioSource (room.toolSounds.curl);
			FadeOutSound.FadeOutAudioSource (room.toolSounds.straighten);
			FadeOutSound.FadeOutAudioSource (room.toolSounds.frizz);

			if (isStyling) {
				isStyling = false;
				PlayIdleAnimation ();
			}
		}
	}

	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		room.characterAnimation.PlayStyleAnimation ();
		isStyling = true;
	}

	/* Is the finger on the strand (root or the first control points)? Marks it grabbed. */
	protected bool IsNearFinger (Vector3 mousePosition, Hair hair) {
		if (hair.isShaved || !canTouch (hair)) {
			return false;
		}

		mousePosition = hair.transform.InverseTransformPoint (mousePosition);

		float minRange = 0.2f;
		if (hair.wasGrabbedLastFrame) {
			minRange = 0.4f;
		}

		for (int i = 0; i < 3; i++) {
			if (Vector2.Distance (hair.p [i], mousePosition) < minRange) {
				hair.wasGrabbedLastFrame = true;
				return true;
			}
		}

		return false;
	}
}
