using UnityEngine;
using System.Collections.Generic;

public class Hair : MonoBehaviour {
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
	public bool wasGrabbedLastFrame;
	public int goDownFramesLeft;
	public Color32 baseColor;
	public Color32 tipColor;
	public Color32 centerColor1;
	public Color32 centerColor2;
	public List<ShampooParticle> shampooParticles = new List<ShampooParticle>();
	public List<Accessory> accessories = new List<Accessory>();

	public void InstallInTarget(GameObject target, float maxLength, float width, Color32 baseColor, Color32 tipColor, Color32 centerColor1, Color32 centerColor2, Color32 rootColor, float hairVariance, bool isBeard, bool isMustache) { }
	public void UpdatePositions() { }
	public void limitLength() { }
	public void ensureMinimumLength() { }
	public void updateCurlFactor() { }
	public void UpdateColors() { }
	public void InitialCalculations() { }
	public void UpdateHair() { }
	public void BounceHair() { }
	public void RemoveShampoo() { }
	public void PlayShampooParticle() { }
	public void UpdateWetParticle() { }
	public void PlayHairCutoffFromIndex(int index) { }
	public void playParticleSystemAtPosition(Vector3 position) { }
	public void tryRemoveAccessoriesAboveIndex(int index) { }
}
