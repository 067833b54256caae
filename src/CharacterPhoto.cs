using UnityEngine;

public class CharacterPhoto : MonoBehaviour {
	public string model;
	public string haircut;
	public string haircutLow;
	public FreemiumState freemiumState;
	public GameObject photo;
	public float characterOffsetY;
	public string selectSoundName = string.Empty;
}
