/*
 * Play button on the start screen; on select it plays a sound and asks the controller, assigned in
 * StartScreenController.Start, to go to character select.
 */
using UnityEngine;

public class PlayButton : ButtonListenerWithAnimation {

	public StartScreenController startScreenController;
	
	public override void SelectAction(){
		
		//play sound
		SoundManager.SharedInstance.PlaySoundClip("Sounds/ui_startbutton_pressed");
		startScreenController.GoToCharacterSelect();
	}
}
