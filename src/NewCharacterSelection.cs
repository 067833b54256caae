/*
 * Holds selection state and inspector fields only, with no behaviour of its own.
 */
using UnityEngine;
using System.Collections;

public class NewCharacterSelection : MonoBehaviour {

	bool didSelectPhoto = false;
	ArrayList photos = new ArrayList();
	ArrayList renderCharacters = new ArrayList();
	
	public GameObject homeButton;
	public bool disableCharacters = true;
	
}
