using UnityEngine;

/* The shower head in the salon: follows the finger while the shower tool is used,
 * runs its water (a ParticleSystem on it or below it, if it has one) and goes back to its place when put away. */
public class ShowerHandle : MonoBehaviour {

	private Vector3 startPosition;
	private bool hasStartPosition;
	private ParticleSystem water;
	private bool isShowering;

	void Awake () {
		RememberStartPosition ();
		water = GetComponentInChildren<ParticleSystem> ();
	}

	void Start () {
		//the water only runs while the shower is used
		if (water != null && !isShowering) {
			water.Stop ();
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
		isShowering = true;

		//keep the water running
		if (water != null && !water.isPlaying) {
			water.Play ();
		}
	}

	public void StopShower () {
		isShowering = false;

		if (water != null) {
			water.Stop ();
		}
	}

	public void SetInactive () {
		if (hasStartPosition) {
			transform.position = startPosition;
		}
	}
}
