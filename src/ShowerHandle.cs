using UnityEngine;

/* The shower head in the salon: follows the finger while the shower tool is used,
 * runs its water (a ParticleSystem below it, if it has one) and goes back to its place when put away. */
public class ShowerHandle : MonoBehaviour {

	private Vector3 startPosition;
	private bool hasStartPosition;
	private ParticleSystem water;
	private bool isShowering;

	void Awake () {
		RememberStartPosition ();
		water = GetComponentInChildren<ParticleSystem> ();
		if (water != null && water.gameObject != gameObject) {
			water.gameObject.SetActive (false);
		}
	}

	private void RememberStartPosition () {
		if (!hasStartPosition) {
			startPosition = transform.position;
			hasStartPosition = true;
		}
	}

	public void MoveTo (Vector3 position) {
		RememberStartPosition ();
		transform.position = position;
	}

	public void Shower () {
		if (isShowering) {
			return;
		}
		isShowering = true;

		if (water != null) {
			water.gameObject.SetActive (true);
			water.Play ();
		}
	}

	public void StopShower () {
		if (!isShowering) {
			return;
		}
		isShowering = false;

		if (water != null) {
			if (water.gameObject != gameObject) {
				water.gameObject.SetActive (false);
			}
		}
	}

	public void SetInactive () {
		if (hasStartPosition) {
			transform.position = startPosition;
		}
	}
}
