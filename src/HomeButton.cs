using UnityEngine;

public class HomeButton : MonoBehaviour {
	public GUITexture homeButton;
}
