using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Takes a photo through the "CameraPhoto" camera and plays the flash, sound and face animation.
/// </summary>
public class CameraButton : ToolsTableButton {

    private Vector3 positionWhenPressed;
	
	/// <summary>
	/// Starts far in the past so the first press passes the 60-frame cooldown.
	/// </summary>
	private int lastFrame = -1000;
    
    public override void ButtonHighlighted()
    {
		// Remembers where the camera was on press. A release after it moved more than 0.05 counts
		// as a drag and is ignored.
		positionWhenPressed = Camera.main.transform.position;
    }
    
    public override void ButtonNormal()
    {
    }
    
    public override void DidSelectButton ()
    {
        //check if screen has moved since pressed, dont do anything
        float dist = Vector3.Distance(Camera.main.transform.position, positionWhenPressed);
        
        if (dist > 0.05f)
        {
            return;
        }
        
        Action();
    }
	
	void Start()
	{
		GameObject cameraHolder = GameObject.Find("CameraPhoto");
		// The photo camera stays off and is rendered only on demand in TakeSnapshot.
		cameraHolder.GetComponent<Camera>().enabled = false;
        
    }
	
	private void Action()
	{
		// Allows at most one shot per 60 frames.
		if(Time.frameCount < lastFrame + 60){
			return;
		}
		
		lastFrame = Time.frameCount;
		
		Flash f = gameObject.GetComponent<Flash>();
		
		
		// A Flash component means a shot is still in progress. animatePhoto removes the flash.
		if(f != null){
			return;
		}
		
		GameObject photoHolder = GameObject.Find("photobooth_photo");

        PhotoBoothPhoto p = photoHolder.GetComponent<PhotoBoothPhoto>();
        
		// An existing PhotoBoothPhoto means the previous photo is still on the holder.
		if(p!=null){
			return;
		}
		
		//Hide the Select Character Button
		GameObject selectHolder = GameObject.Find("SelectCharacterButtonHolder");
		ShowHideRenderer shr = selectHolder.GetComponent<ShowHideRenderer>();
		shr.Hide();    
		
        //Add Flash to CameraButton
        Flash fl = gameObject.AddComponent<Flash>();
		fl.flash();
		
		SoundManager.SharedInstance.PlaySoundClip("Sounds/camera_action");

		//if Wallpaper, turn off its collider
		GameObject w = GameObject.Find("Wallpaper");
		if(w!=null){
			w.GetComponent<Collider>().enabled = false;
		}
		
		//if PhotoRoll, turn off its colldier
		GameObject p2 = GameObject.Find("PhotoRoll");
		if(p2!=null){
			p2.GetComponent<Collider>().enabled = false;
		}
		
		//if Webcam, turn off its collider
		GameObject w2 = GameObject.Find("Webcam");
		if(w2!=null){
			w2.GetComponent<Collider>().enabled = false;
		}
        // The snapshot waits 0.05 s, so the flash and the face animation started below are already
        // visible in the render.
        StartCoroutine(TakeSnapshot());
		
		//play the character's Face Animation
		GameObject sceneHolder = GameObject.Find("SetupScene");
		
		CharacterHolder characterHolder = sceneHolder.GetComponent<CharacterHolder>();
		
		characterHolder.characterAnimation.PlayFaceAnimation();
		
		//turn off touch
		TouchHandler handler = GameObject.Find ("TouchHandler").GetComponent<TouchHandler>();
		// Touch is disabled here and not turned back on in this class.
		handler.disableTouch = true;
		
		//animate the tools table back to the first page
		GameObject toolsTableHolder = GameObject.Find ("ToolsTable");
		if (toolsTableHolder != null) {
			ToolsTable toolsTable = toolsTableHolder.GetComponent<ToolsTable>();
			toolsTable.ForceToCameraPage();
		}
	}
	
	/// <summary>
	/// Enables the camera only for one manual Render, so it never renders on its own. Saving is on
	/// when the preference was never stored.
	/// </summary>
	private IEnumerator TakeSnapshot()
	{
		//wait a moment to ensure flash has been applied
		yield return new WaitForSeconds(0.05f);
		
		string characterName = SharedGameState.Instance.currentCharacterName;
		string backgroundName = SharedGameState.Instance.currentBackgroundName;
		MelreDor.Facade.TrackEvent("Character Screenshot Taken", new Dictionary<string, object>{{"name", characterName}, {"background", backgroundName}}, true);
		
		GameObject cameraHolder = GameObject.Find("CameraPhoto");
		cameraHolder.GetComponent<Camera>().enabled = true;
		
		//take the photo before hiding the buttons
		cameraHolder.GetComponent<Camera>().Render();
		cameraHolder.GetComponent<Camera>().enabled = false;		
		
		int saveSnapshots = PlayerPrefs.GetInt("save_snapshots_enabled",1);

		if(saveSnapshots > 0){
			Screenshot.SaveScreenshot(cameraHolder.GetComponent<Camera>().targetTexture);
		}

		Resources.UnloadUnusedAssets();
        
        //switch the character animation back to idle
        GameObject sceneHolder = GameObject.Find("SetupScene");
        CharacterHolder holder = sceneHolder.GetComponent<CharacterHolder>();
        
        holder.characterAnimation.PlayIdleAnimation();
		
		//animate the photo
		StartCoroutine(animatePhoto());
	}
	
	private IEnumerator animatePhoto()
	{
		Flash flash = gameObject.GetComponent<Flash>();
		// The flash is removed first, which lets the Flash check in Action pass again.
		flash.removeFlash();
		
		//wait until the old photo is animated
		yield return new WaitForSeconds(1.5f);
		
		GameObject photoHolder = GameObject.Find("photobooth_photo");
		
		PhotoBoothPhoto photo = photoHolder.AddComponent<PhotoBoothPhoto>();
		
		photo.AnimatePhoto();
	}
}
