using UnityEngine;

public class ShowerHandle : MonoBehaviour {
	public void MoveTo (Vector3 position) { }
	public void Shower () { }
	public void StopShower () { }
	public void SetInactive () { }
}
