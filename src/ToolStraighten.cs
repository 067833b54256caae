/*
 * Straightener. For each unshaved hair with one of its first three points near the pointer, it
 * lowers frizz at 0.6 per second and, only once frizz is zero, lowers curl instead. Both are
 * clamped at zero, and the hair bounces once both are gone. The tool then plays the straighten
 * sound and runs the shared curl/straighten/frizz base action.
 */
using UnityEngine;

public class ToolStraighten : ToolCurlStraightenFrizz {

	public ToolStraighten () {
	}
	
	public override void Initialize () {
		base.Initialize ();
	}

	public override void SetActive (bool active) {
		base.SetActive (active);
	}

	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {

		for (int i = 0; i<room.hairCount; i++) {
			Straighten (mousePosition, room.hairs[i], dt);

		}

		room.toolSounds.PlayStraighten();
		base.Action (mousePosition, previousMousePosition, dt);
	}

	private void Straighten (Vector3 mousePosition, Hair hair, float dt) {
		if (hair.isShaved) {
			return;
		}

		mousePosition = hair.transform.InverseTransformPoint (mousePosition);
		
		/*----anchor and end position----*/
		float minRange = 0.2f;
		// The wider 0.4 reach keeps a hair held during a drag once it has been grabbed.
		if (hair.wasGrabbedLastFrame) {
			minRange = 0.4f;
		}
		
		int minIndex = -1;
		
		// The first point in range wins, not the closest one, and the tip p[3] is never tested.
		for (int i = 0; i < 3; i++) {
			float dist = Vector3.Distance (hair.p [i], mousePosition);

			if (dist < minRange) {

				minIndex = i;
				break;
			}
		}
		
		if (minIndex < 0) {
			return;
		}
		
		hair.wasGrabbedLastFrame = true;

		// For example, frizz 0.01 at dt 0.02 goes to -0.002 and is clamped to 0. Curl is left
		// alone until a later frame.
		if (hair.frizzFactor > 0) {
			hair.frizzFactor -= 0.6f * dt;
			if (hair.frizzFactor < 0) {
				hair.frizzFactor = 0;
			}
		}
		
		else if (hair.curlFactor > 0) {
			hair.curlFactor -= 0.6f * dt;
			if (hair.curlFactor < 0) {
				hair.curlFactor = 0;
			}
		}
		
		if (hair.curlFactor <= 0 && hair.frizzFactor <= 0) {
			hair.BounceHair ();
		}
		
		hair.updateCurlFactor ();
	}
}
