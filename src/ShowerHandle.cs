using UnityEngine;

/* The shower head in the salon: follows the finger while the shower tool is used,
 * runs its water (a ParticleSystem on it or below it) and goes back to its place when put away. */
public class ShowerHandle : MonoBehaviour {

	private Vector3 startPosition;
	private ParticleSystem water;

	void Awake () {
		startPosition = transform.position;
		water = GetComponentInChildren<ParticleSystem> ();
	}

	public void MoveTo (Vector3 position) {
		transform.position = position;
	}

	public void Shower () {
		//keep the water running
		if (!water.isPlaying) {
			water.Play ();
		}
	}

	public void StopShower () {
		water.Stop ();
	}

	public void SetInactive () {
		transform.position = startPosition;
	}
}
