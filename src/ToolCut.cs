using UnityEngine;

public class ToolCut : ToolImplementation {
	//strands cut during the current move; a move cuts at most SharedGameState.numberOfCutoffs strands
	public int cutoffs;

	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		cutoffs = 0;
		bool didCutAnyHair = false;

		for (int i = 0; i < room.hairCount; i++) {
			Hair hair = room.hairs[i];
			if (!canTouch (hair)) {
				continue;
			}
			if (Cut (mousePosition, previousMousePosition, hair, true)) {
				didCutAnyHair = true;
			}
		}

		if (didCutAnyHair) {
			room.toolSounds.PlayUniqueSound ("scissors_action");
			room.hairUpdates = 10;
		}
	}

	/* Cuts the strand where the finger's path (previousMousePosition -> mousePosition) crosses it.
	 * What lies beyond the crossing falls, with the accessories and bubbles on it.
	 * fullCut is the scissors' own cut; ToolShave uses the same cut (fullCut false) for strands
	 * its path crosses away from the root, so a strand can be cut and later shaved in one stroke. */
	public bool Cut (Vector3 mousePosition, Vector3 previousMousePosition, Hair hair, bool fullCut) {
		if (cutoffs >= SharedGameState.Instance.numberOfCutoffs) {
			return false;
		}

		if (hair.isShaved || hair.length <= Hair.kShavedLength) {
			return false;
		}

		CustomLineRenderer line = hair.customLineRenderer;
		if (line == null || line.m_Points == null) {
			return false;
		}

		Vector3 a3 = hair.transform.InverseTransformPoint (previousMousePosition);
		Vector3 b3 = hair.transform.InverseTransformPoint (mousePosition);
		Vector2 a = new Vector2 (a3.x, a3.y);
		Vector2 b = new Vector2 (b3.x, b3.y);

		if ((b - a).sqrMagnitude < 0.0000001f) {
			return false;
		}

		int count = line.vertexCount;
		if (count < 2) {
			return false;
		}

		/*---- where along the strand does the path cross it (the crossing nearest the root) ----*/
		float totalLength = 0;
		float lengthAtCut = -1;
		int cutSegment = -1;

		for (int i = 0; i < count - 1; i++) {
			Vector2 p0 = line.m_Points [i].position;
			Vector2 p1 = line.m_Points [i + 1].position;
			float segmentLength = Vector2.Distance (p0, p1);

			if (cutSegment < 0) {
				float s;
				if (SegmentsCross (p0, p1, a, b, out s)) {
					cutSegment = i;
					lengthAtCut = totalLength + s * segmentLength;
				}
			}

			totalLength += segmentLength;
		}

		if (cutSegment < 0 || totalLength <= 0) {
			return false;
		}

		float fraction = lengthAtCut / totalLength;
		float newLength = hair.length * fraction;
		if (newLength < Hair.kShavedLength) {
			newLength = Hair.kShavedLength;
			fraction = newLength / hair.length;
		}

		if (newLength >= hair.length - 0.005f) {
			return false;
		}

		cutoffs++;

		Vector3 cutPosition = hair.transform.TransformPoint (PointAtLength (line, fraction * totalLength));

		/*---- the part beyond the cut falls, and takes what hangs on it along ----*/
		int firstFallingIndex = cutSegment + 1;
		hair.PlayHairCutoffFromIndex (firstFallingIndex);
		hair.tryRemoveAccessoriesAboveIndex (cutSegment);

		for (int i = hair.shampooParticles.Count - 1; i >= 0; i--) {
			ShampooParticle bubble = hair.shampooParticles [i];
			if (bubble != null && bubble.pointIndex >= firstFallingIndex) {
				hair.shampooParticles.RemoveAt (i);
				bubble.Kill ();
			}
		}

		/*---- the strand keeps the shape of what is left: control points along the kept part ----*/
		float keptLength = fraction * totalLength;
		for (int k = 1; k < 4; k++) {
			hair.p [k] = PointAtLength (line, keptLength * k / 3.0f);
		}

		hair.length = newLength;
		hair.limitLength ();
		hair.UpdatePositions ();

		hair.wasGrabbedLastFrame = false;
		if (hair.length > 0.2f) {
			hair.goDownFramesLeft = (int)(Random.value * 5 + 5);
		}

		if (fullCut) {
			hair.playParticleSystemAtPosition (cutPosition);
		}

		return true;
	}

	//the point at the given distance along the drawn strand, in the strand's space
	private static Vector2 PointAtLength (CustomLineRenderer line, float distance) {
		float walked = 0;
		for (int i = 0; i < line.vertexCount - 1; i++) {
			Vector2 p0 = line.m_Points [i].position;
			Vector2 p1 = line.m_Points [i + 1].position;
			float segmentLength = Vector2.Distance (p0, p1);
			if (walked + segmentLength >= distance && segmentLength > 0) {
				return Vector2.Lerp (p0, p1, (distance - walked) / segmentLength);
			}
			walked += segmentLength;
		}
		return line.m_Points [line.vertexCount - 1].position;
	}

	//do the segments p0-p1 and a-b cross? s: where along p0-p1 (0..1)
	private static bool SegmentsCross (Vector2 p0, Vector2 p1, Vector2 a, Vector2 b, out float s) {
		s = 0;
		Vector2 r = p1 - p0;
		Vector2 d = b - a;
		float denominator = r.x * d.y - r.y * d.x;
		if (Mathf.Abs (denominator) < 0.0000001f) {
			return false;
		}
		Vector2 ap = a - p0;
		float t = (ap.x * d.y - ap.y * d.x) / denominator;
		float u = (ap.x * r.y - ap.y * r.x) / denominator;
		if (t < 0 || t > 1 || u < 0 || u > 1) {
			return false;
		}
		s = t;
		return true;
	}
}
