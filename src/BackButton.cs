/*
 * Selecting it sends the start screen back to its play button.
 */
using UnityEngine;

public class BackButton : ButtonListenerWithAnimation {

	public StartScreenController startScreenController;
	
	public override void SelectAction ()
	{
		startScreenController.GoToPlayButton();
	}	
}
