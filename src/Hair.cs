using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 * One hair strand. Its shape is four control points p in the strand's own space: p[0] is the root,
 * at the origin, and +y points out of the scalp. The points are a chain of three equal segments,
 * length / 3 each; the strand is the Lagrange curve through them (as in Jiggle), drawn as
 * lengthOfLineRenderer points of its CustomLineRenderer, at equal steps along the curve from root to tip.
 */
public class Hair : MonoBehaviour {

	// the stubble left on the skin: no strand is shorter
	public const float kShavedLength = 0.08f;
	// curl and frizz never go beyond this
	public const float kMaxCurlFactor = 0.96f;

	// how far the control points fall in one frame of settling (in the strand's own space)
	const float kGravityStep = 0.02f;
	// the curve is measured on this many pieces before the line points are laid along it
	const int kCurveSamples = 48;
	// below this the strand no longer drips
	const float kDripWetness = 0.15f;
	// stubble frames, from fresh (shaveFactor 0) to smooth (shaveFactor 1), as ToolRazor uses them
	public const int kShavedFrames = 8;

	public CustomLineRenderer customLineRenderer;
	public Vector2[] p = new Vector2[4];
	public int lengthOfLineRenderer;
	public float length;
	public float maxLength;
	public float baseWidth;
	public float curlFactor;
	public float frizzFactor;
	public float wetFactor;
	public float shampooFactor;
	public float shaveFactor;
	public bool isShaved;
	public bool isBackHair;
	public bool isBeard;
	public bool wasGrabbedLastFrame;
	public int goDownFramesLeft;
	public Color32 baseColor;
	public Color32 tipColor;
	public Color32 centerColor1;
	public Color32 centerColor2;
	public List<ShampooParticle> shampooParticles = new List<ShampooParticle>();
	public List<Accessory> accessories = new List<Accessory>();

	// this strand's own brightness, from hairVariance, so that the strands of one colour differ a little
	private float shade = 1.0f;
	// the strand's material, for the pieces that fall off it
	private Material hairMaterial;

	private Vector2[] curvePoints = new Vector2[kCurveSamples + 1];
	private float[] curveDistances = new float[kCurveSamples + 1];
	private static readonly float[] T = { 0.0f, 1.0f / 3.0f, 2.0f / 3.0f, 1.0f };


	/* SETUP ///////////////////////////////////////////////////*/////////////////////////

	public void InstallInTarget(GameObject target, float maxLength, float width, Color32 baseColor, Color32 tipColor, Color32 centerColor1, Color32 centerColor2, Color32 rootColor, float hairVariance, bool isBeard, bool isMustache) {
		this.maxLength = maxLength;
		this.isBeard = isBeard;
		this.baseColor = baseColor;
		this.tipColor = tipColor;
		this.centerColor1 = centerColor1;
		this.centerColor2 = centerColor2;
		shade = 1.0f + Random.Range(-hairVariance, hairVariance);

		lengthOfLineRenderer = SharedGameState.Instance.numberOfPointsPerHair;

		// the line renderer draws into the strand's own mesh until CharacterHolder merges the strands
		hairMaterial = target.GetComponent<MeshRenderer>().sharedMaterial;
		customLineRenderer = target.GetComponent<CustomLineRenderer>();
		if (customLineRenderer == null) {
			customLineRenderer = target.AddComponent<CustomLineRenderer>();
		}
		customLineRenderer.SetVertexCount(lengthOfLineRenderer);

		baseWidth = width;
		customLineRenderer.width = width;
		customLineRenderer.SetWidth(width, width);

		// a straight strand, half its longest, until a haircut is loaded
		length = maxLength * 0.5f;
		for (int i = 0; i < 4; i++) {
			p[i] = new Vector2(0.0f, T[i] * length);
		}
		limitLength();

		UpdateColors();
		updateCurlFactor();
		UpdatePositions();

		// the merged mesh starts from the strand's own mesh
		Mesh mesh = customLineRenderer.m_Mesh;
		mesh.vertices = customLineRenderer.vertices;
		mesh.colors32 = customLineRenderer.colors;
		mesh.uv = customLineRenderer.uv;
		mesh.RecalculateBounds();
	}

	// Once the strands are merged: the strand at rest, its colours and texture frame in the shared mesh.
	public void InitialCalculations() {
		goDownFramesLeft = 0;
		wasGrabbedLastFrame = false;
		updateCurlFactor();
		UpdateColors();
	}


	/* SHAPE ///////////////////////////////////////////////////*/////////////////////////

	private Vector2 LagrangeStep(float t) {
		// the control points sit at equal steps of the curve's parameter
		Vector2 res = Vector2.zero;

		for (int j = 0; j < 4; j++) {
			float l = 1.0f;
			for (int k = 0; k < 4; k++) {
				if (j != k) {
					l = l * (t - T[k]) / (T[j] - T[k]);
				}
			}
			res += p[j] * l;
		}
		return res;
	}

	public void UpdatePositions() {
		// measure the curve from root to tip
		float total = 0.0f;
		curvePoints[0] = LagrangeStep(0.0f);
		curveDistances[0] = 0.0f;
		for (int s = 1; s <= kCurveSamples; s++) {
			curvePoints[s] = LagrangeStep((float)s / kCurveSamples);
			total += Vector2.Distance(curvePoints[s - 1], curvePoints[s]);
			curveDistances[s] = total;
		}

		// and lay the line's points along it at equal steps
		int segment = 0;
		for (int i = 0; i < lengthOfLineRenderer; i++) {
			float distance = total * i / (lengthOfLineRenderer - 1);
			while (segment < kCurveSamples - 1 && curveDistances[segment + 1] < distance) {
				segment++;
			}
			float segmentLength = curveDistances[segment + 1] - curveDistances[segment];
			float f = segmentLength > 0.0f ? (distance - curveDistances[segment]) / segmentLength : 0.0f;
			Vector2 point = Vector2.Lerp(curvePoints[segment], curvePoints[segment + 1], f);

			customLineRenderer.SetPosition(i, new Vector3(point.x, point.y, 0.0f));
		}

		customLineRenderer.UpdateMesh();
	}

	// Keeps the length between the shaved length and maxLength, and the chain of control points at that
	// length: three equal segments from the root, each keeping its direction.
	public void limitLength() {
		float longest = Mathf.Max(maxLength, kShavedLength);
		length = Mathf.Clamp(length, kShavedLength, longest);

		float segmentLength = length / 3.0f;
		p[0] = Vector2.zero;

		Vector2 lastDirection = new Vector2(0.0f, 1.0f);
		for (int i = 1; i < 4; i++) {
			Vector2 direction = p[i] - p[i - 1];
			float distance = direction.magnitude;
			if (Mathf.Abs(distance - segmentLength) < 0.00001f) {
				// already in place: left exactly as it is, so a saved haircut loads back unchanged
				lastDirection = direction / distance;
				continue;
			}
			if (distance < 0.0001f) {
				direction = lastDirection;
			}
			direction = direction.normalized;
			p[i] = p[i - 1] + direction * segmentLength;
			lastDirection = direction;
		}
	}

	public void ensureMinimumLength() {
		if (p == null || p.Length != 4) {
			p = new Vector2[4];
		}
		if (length < kShavedLength) {
			length = kShavedLength;
		}
		limitLength();
	}

	/*
	 * The curl frame rule. The hair texture holds 128 frames (4 rows of 32): frames 0..63 curl a straight
	 * strand more and more, frames 64..127 frizz it more and more. The stronger of curlFactor and
	 * frizzFactor picks the frame: straight is frame 0, curl c is frame round(c / 0.96 * 63), frizz f is
	 * frame 64 + round(f / 0.96 * 63). Frizz also makes the strand bushier: up to 1.5 x its width.
	 * A shaved strand shows its stubble instead, smoother as shaveFactor goes from 0 to 1.
	 */
	public void updateCurlFactor() {
		curlFactor = Mathf.Clamp(curlFactor, 0.0f, kMaxCurlFactor);
		frizzFactor = Mathf.Clamp(frizzFactor, 0.0f, kMaxCurlFactor);

		if (isShaved) {
			customLineRenderer.width = baseWidth;
			customLineRenderer.SetShavedFrame(Mathf.Min((int)(Mathf.Clamp01(shaveFactor) * kShavedFrames), kShavedFrames - 1));
			return;
		}

		customLineRenderer.isInvisible = false;
		customLineRenderer.width = baseWidth * (1.0f + 0.5f * frizzFactor);

		int frame;
		if (frizzFactor > curlFactor) {
			frame = 64 + Mathf.RoundToInt(frizzFactor / kMaxCurlFactor * 63.0f);
		} else {
			frame = Mathf.RoundToInt(curlFactor / kMaxCurlFactor * 63.0f);
		}
		customLineRenderer.setCurlFrame(frame);
	}


	/* COLOURS ///////////////////////////////////////////////////*/////////////////////////

	// base, center1, center2 and tip along the strand; darker when wet, lighter under shampoo
	public void UpdateColors() {
		wetFactor = Mathf.Clamp01(wetFactor);
		customLineRenderer.SetColor(shadeColor(baseColor), shadeColor(centerColor1), shadeColor(centerColor2), shadeColor(tipColor));
	}

	private Color32 shadeColor(Color32 c) {
		float k = shade * (1.0f - 0.45f * wetFactor);
		Color32 res = new Color32(toByte(c.r * k), toByte(c.g * k), toByte(c.b * k), c.a);

		if (shampooFactor > 0.0f) {
			res = Color32.Lerp(res, new Color32(255, 255, 255, c.a), 0.6f);
		}
		return res;
	}

	private static byte toByte(float f) {
		return (byte)Mathf.Clamp(Mathf.RoundToInt(f), 0, 255);
	}


	/* MOVEMENT ///////////////////////////////////////////////////*/////////////////////////

	// A strand that was pushed falls back under gravity while goDownFramesLeft lasts; an untouched strand
	// (goDownFramesLeft 0) never moves. Short strands are stiff and barely sag, wet ones are heavier.
	public void UpdateHair() {
		if (goDownFramesLeft <= 0) {
			goDownFramesLeft = 0;
			return;
		}
		goDownFramesLeft--;

		if (isShaved) {
			return;
		}

		Vector2 gravity = localGravity();

		float weight = Mathf.Clamp01((length - kShavedLength) / 0.6f);
		float fall = kGravityStep * weight * (1.0f + wetFactor);

		for (int i = 1; i < 4; i++) {
			p[i] += gravity * (fall * i);
		}

		limitLength();
		UpdatePositions();
	}

	// A straight strand under the straightener springs into line with its root and then settles.
	public void BounceHair() {
		if (isShaved) {
			return;
		}

		float segmentLength = length / 3.0f;
		for (int i = 2; i < 4; i++) {
			Vector2 direction = (p[i - 1] - p[i - 2]).normalized;
			Vector2 straight = p[i - 1] + direction * segmentLength;
			p[i] = Vector2.Lerp(p[i], straight, 0.25f);
		}

		limitLength();
		UpdatePositions();

		if (goDownFramesLeft < 5) {
			goDownFramesLeft = 5;
		}
	}

	private Vector2 localGravity() {
		Vector3 down = transform.InverseTransformPoint(transform.position + Vector3.down);
		Vector2 res = new Vector2(down.x, down.y);
		if (res.magnitude < 0.0001f) {
			return new Vector2(0.0f, -1.0f);
		}
		return res.normalized;
	}


	/* SHAMPOO AND WATER ///////////////////////////////////////////////////*/////////////////////////

	// Rinsed (shampooFactor <= 0): the bubbles burst.
	public void RemoveShampoo() {
		if (shampooFactor > 0.0f) {
			return;
		}

		foreach (ShampooParticle s in shampooParticles) {
			if (s != null) {
				s.Kill();
			}
		}
		shampooParticles.Clear();
	}

	// Now and then one of the strand's bubbles bounces.
	public void PlayShampooParticle() {
		shampooParticles.RemoveAll(s => s == null);
		if (shampooParticles.Count == 0) {
			return;
		}

		ShampooParticle bubble = shampooParticles[Random.Range(0, shampooParticles.Count)];
		if (bubble.shampooParticleSystem != null) {
			bubble.Bounce();
		}
	}

	// A wet strand drips from its tip.
	public void UpdateWetParticle() {
		if (wetFactor > kDripWetness && !isShaved) {
			Vector3 tip = customLineRenderer.transform.TransformPoint(customLineRenderer.m_Points[lengthOfLineRenderer - 1].position);
			Drip(tip);
		}
	}

	private void Drip(Vector3 position) {
		float size = 0.012f;
		Vector3[] vertices = {
			new Vector3(-size, -size, 0.0f), new Vector3(size, -size, 0.0f),
			new Vector3(-size, size, 0.0f), new Vector3(size, size, 0.0f)
		};
		Color32 water = new Color32(200, 225, 255, 200);
		Color32[] colors = { water, water, water, water };
		Vector2[] uv = { Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero };
		int[] triangles = { 0, 2, 1, 2, 3, 1 };

		GameObject drop = MakeMeshObject("WaterDrop", vertices, colors, uv, triangles);
		drop.transform.position = position;

		FallAway(drop, 0.6f, 1.5f);
	}


	/* CUTTING ///////////////////////////////////////////////////*/////////////////////////

	// The part of the strand beyond point index falls away: a copy of it drops and is removed.
	// Call it before the strand is shortened, while its points still show the part that is cut off.
	public void PlayHairCutoffFromIndex(int index) {
		if (index < 0) {
			index = 0;
		}
		int count = lengthOfLineRenderer - index;
		if (count < 2) {
			return;
		}

		int offset = customLineRenderer.indexOffset + index * 2;
		Vector3[] vertices = new Vector3[count * 2];
		Color32[] colors = new Color32[count * 2];
		Vector2[] uv = new Vector2[count * 2];
		for (int i = 0; i < count * 2; i++) {
			vertices[i] = customLineRenderer.vertices[offset + i];
			colors[i] = customLineRenderer.colors[offset + i];
			uv[i] = customLineRenderer.uv[offset + i];
		}

		int[] triangles = new int[(count - 1) * 6];
		for (int i = 0; i < (count - 1) * 2; i++) {
			triangles[i * 3] = i;
			triangles[i * 3 + 1] = i + 1;
			triangles[i * 3 + 2] = i + 2;
		}

		GameObject cutoff = MakeMeshObject("HairCutoff", vertices, colors, uv, triangles);
		Transform strand = customLineRenderer.transform;
		cutoff.transform.position = strand.position;
		cutoff.transform.rotation = strand.rotation;
		cutoff.transform.localScale = strand.lossyScale;

		FallAway(cutoff, 0.8f, 2.8f);
	}

	public void playParticleSystemAtPosition(Vector3 position) {
		ParticleSystem prefab = Resources.Load("Particles/ShampooParticle", typeof(ParticleSystem)) as ParticleSystem;
		if (prefab == null) {
			return;
		}

		ParticleSystem particles = Instantiate(prefab);
		particles.transform.position = position;
		particles.Play();
		Destroy(particles.gameObject, 2);
	}

	// The accessories held beyond point index fall off.
	public void tryRemoveAccessoriesAboveIndex(int index) {
		List<Accessory> fallen = new List<Accessory>();
		foreach (Accessory accessory in accessories) {
			if (accessory != null && accessory.pointIndex > index) {
				fallen.Add(accessory);
			}
		}

		foreach (Accessory accessory in fallen) {
			accessory.StopFollowingHair(true);
			accessory.DestroyAccessory();
		}

		accessories.RemoveAll(a => a == null);
	}


	/* FALLING PIECES ///////////////////////////////////////////////////*/////////////////////////

	private GameObject MakeMeshObject(string objectName, Vector3[] vertices, Color32[] colors, Vector2[] uv, int[] triangles) {
		GameObject g = new GameObject(objectName);

		Mesh mesh = new Mesh();
		mesh.name = objectName;
		mesh.vertices = vertices;
		mesh.colors32 = colors;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();

		MeshFilter meshFilter = g.AddComponent<MeshFilter>();
		meshFilter.sharedMesh = mesh;
		MeshRenderer meshRenderer = g.AddComponent<MeshRenderer>();
		meshRenderer.sharedMaterial = hairMaterial != null ? hairMaterial : CustomLineRenderer.mat;
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;

		return g;
	}

	private void FallAway(GameObject piece, float seconds, float distance) {
		// removed in any case, even if this strand goes first, and its mesh with it
		Destroy(piece, seconds + 0.1f);
		Destroy(piece.GetComponent<MeshFilter>().sharedMesh, seconds + 0.1f);

		if (gameObject.activeInHierarchy) {
			StartCoroutine(Fall(piece, seconds, distance));
		}
	}

	private IEnumerator Fall(GameObject piece, float seconds, float distance) {
		Vector3 start = piece.transform.position;
		float drift = Random.value * 0.2f - 0.1f;
		float spin = Random.value * 90.0f - 45.0f;
		float time = 0.0f;

		while (time < seconds && piece != null) {
			time += Time.deltaTime;
			float f = Mathf.Clamp01(time / seconds);
			piece.transform.position = start + new Vector3(drift * f, -distance * f * f, 0.0f);
			piece.transform.Rotate(0.0f, 0.0f, spin * Time.deltaTime);
			yield return null;
		}

		if (piece != null) {
			Destroy(piece);
		}
	}
}
