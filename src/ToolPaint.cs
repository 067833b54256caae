using UnityEngine;

/* The spray can: dyes the strands (and the shampoo bubbles on them) near the finger
 * toward the colour of the chosen can (SharedGameState.activeColor). */
public class ToolPaint : ToolImplementation {

	private const float paintRange = 0.25f;
	private const float paintSpeed = 3.0f;

	private bool isSpraying;

	public override void Initialize () {
		isSpraying = false;
	}

	public override void SetActive (bool active) {
		if (!active) {
			FadeOutSound.FadeOutAudioSource (room.toolSounds.spray);

			if (isSpraying) {
				isSpraying = false;
				PlayIdleAnimation ();
			}
		}
	}

	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		Color32 color = SharedGameState.Instance.activeColor;
		color.a = 255;

		for (int i = 0; i < room.hairCount; i++) {
			Paint (mousePosition, dt, room.hairs[i], color);
		}

		room.toolSounds.PlaySpray ();
		room.characterAnimation.PlayFaceSprayAnimation ();
		isSpraying = true;
	}

	private bool Paint (Vector3 mousePosition, float dt, Hair hair, Color32 color) {
		if (!canTouch (hair)) {
			return false;
		}

		mousePosition = hair.transform.InverseTransformPoint (mousePosition);

		/*----each part of the strand takes the dye by how close the can is to it----*/
		float[] amount = new float[4];
		bool reached = false;

		for (int i = 0; i < 4; i++) {
			float dist = Vector2.Distance (hair.p [i], mousePosition);
			if (dist < paintRange) {
				amount [i] = Mathf.Clamp01 (paintSpeed * dt * (1.5f - dist / paintRange));
				reached = true;
			}
		}

		if (!reached) {
			return false;
		}

		//base (root half of the first segment), center1, center2 and tip
		hair.baseColor = Dye (hair.baseColor, color, Mathf.Max (amount [0], amount [1] * 0.5f));
		hair.centerColor1 = Dye (hair.centerColor1, color, Mathf.Max (amount [1], Mathf.Max (amount [0], amount [2]) * 0.5f));
		hair.centerColor2 = Dye (hair.centerColor2, color, Mathf.Max (amount [2], Mathf.Max (amount [1], amount [3]) * 0.5f));
		hair.tipColor = Dye (hair.tipColor, color, Mathf.Max (amount [3], amount [2] * 0.5f));

		hair.UpdateColors ();

		foreach (ShampooParticle bubble in hair.shampooParticles) {
			if (bubble != null && bubble.shampooParticleSystem != null) {
				bubble.Paint (color);
			}
		}

		return true;
	}

	//lerps toward the dye, at least one step a channel so it gets all the way there
	private static Color32 Dye (Color32 from, Color32 to, float t) {
		if (t <= 0) {
			return from;
		}
		return new Color32 (DyeChannel (from.r, to.r, t), DyeChannel (from.g, to.g, t), DyeChannel (from.b, to.b, t), from.a);
	}

	private static byte DyeChannel (byte from, byte to, float t) {
		if (from == to) {
			return from;
		}
		float value = Mathf.Lerp (from, to, t);
		int step = Mathf.RoundToInt (value) - from;
		if (step == 0) {
			step = to > from ? 1 : -1;
		}
		return (byte)Mathf.Clamp (from + step, Mathf.Min (from, to), Mathf.Max (from, to));
	}
}
