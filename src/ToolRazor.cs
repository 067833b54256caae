using UnityEngine;

/* The razor: smooths the stubble of shaved strands near the finger, frame by frame
 * (shaveFactor 0 = fresh stubble, 1 = smooth skin, the strand drawn invisible). */
public class ToolRazor : ToolImplementation {

	private const float razorRange = 0.15f;
	private const float razorSpeed = 2.0f;

	private bool isShaving;

	public override void Initialize () {
		isShaving = false;
	}

	public override void SetActive (bool active) {
		if (!active) {
			room.toolSounds.razor.Stop ();

			if (isShaving) {
				isShaving = false;
				PlayIdleAnimation ();
			}
		}
	}

	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		for (int i = 0; i < room.hairCount; i++) {
			Razor (mousePosition, dt, room.hairs[i]);
		}

		room.toolSounds.PlayRazor ();
		room.characterAnimation.PlayRazorAnimation ();
		isShaving = true;
	}

	private bool Razor (Vector3 mousePosition, float dt, Hair hair) {
		if (!hair.isShaved || hair.customLineRenderer.isInvisible || !canTouch (hair)) {
			return false;
		}

		mousePosition = hair.transform.InverseTransformPoint (mousePosition);

		float dist = Vector2.Distance (hair.p [0], mousePosition);
		for (int i = 1; i < 4; i++) {
			dist = Mathf.Min (dist, Vector2.Distance (hair.p [i], mousePosition));
		}

		if (dist > razorRange) {
			return false;
		}

		hair.shaveFactor += razorSpeed * dt;
		if (hair.shaveFactor >= 1) {
			hair.shaveFactor = 1;
			hair.customLineRenderer.isInvisible = true;
		}

		int frame = Mathf.Min ((int)(hair.shaveFactor * Hair.kShavedFrames), Hair.kShavedFrames - 1);
		hair.customLineRenderer.SetShavedFrame (frame);

		return true;
	}
}
