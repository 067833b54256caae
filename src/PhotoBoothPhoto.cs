/*
 * Plays a photo sliding out, blocks scene touch input while it is shown, and on a later mouse
 * press slides it away and restores the scene. AnimatePhoto starts the slide and disables the
 * TouchHandler. Update waits for the slide clip to near its end, then treats a mouse press as
 * dismissal. On that press it removes the flash black, shows the select-character button and
 * enables the Wallpaper, PhotoRoll and Webcam colliders when present. It then lerps the photo to y
 * = -0.4. On arrival the photo snaps back to where Start recorded it, touch is re-enabled and this
 * component removes itself, so each instance handles one photo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;
using System.Security.Cryptography;

public class PhotoBoothPhoto : MonoBehaviour {
    Vector3 targetPosition;
    public bool isBlockingTouch;
    public bool isAnimating = false;
    
    Vector3 startPosition;
    Vector3 startLocalposition;

    bool didFinishAnimation = false;

    void Start () {
        startPosition = gameObject.transform.localPosition;
    }

    public void AnimatePhoto() {
        gameObject.GetComponent<Animation>().Stop();
        gameObject.GetComponent<Animation>().Play("photo_slide");

        TouchHandler touchHandler = GameObject.Find("TouchHandler").GetComponent("TouchHandler") as TouchHandler;
        touchHandler.disableTouch = true;
        
        targetPosition = gameObject.transform.localPosition;
        // Only y changes; x and z keep their values from the moment the slide starts.
        targetPosition.y = -0.4f;
        
        StartCoroutine(StartWaitingForTouch());
    }
    
    IEnumerator StartWaitingForTouch() {
        yield return new WaitForSeconds(1.9f);
        isBlockingTouch = true;
        isAnimating = false;
    }
	
	void Update () {

        // Using 0.97 lets the flag flip slightly before the clip ends. Once true, the flag is
        // never cleared.
        if (!didFinishAnimation && gameObject.GetComponent<Animation>()["photo_slide"].normalizedTime >= 0.97f) {
            didFinishAnimation = true;
        }

        if (!didFinishAnimation) {
            return;
        }

        if (isAnimating) {
            
            // Moves a fixed fraction of the remaining distance each frame. At 60 fps, deltaTime*3
            // is 0.05, so the photo covers 5% of the gap per frame, and the 0.1 threshold is what
            // ends the move.
            gameObject.transform.localPosition = Vector3.Lerp(gameObject.transform.localPosition, targetPosition, Time.deltaTime * 3);
            if (Vector3.Distance(gameObject.transform.localPosition, targetPosition) < 0.1f) {
                isAnimating = false;
                
                // Enable touch again
                TouchHandler touchHandler = GameObject.Find("TouchHandler").GetComponent("TouchHandler") as TouchHandler;
                touchHandler.disableTouch = false;
                
                gameObject.transform.localPosition = startPosition;
                gameObject.GetComponent<Animation>().Play("photo_idle");
                
                isBlockingTouch = false;
                
                // Destroys only this component; the photo object stays in its start position
                // playing photo_idle.
                Destroy(this);
                return;
            }
        }

		if (!isAnimating && Input.GetMouseButton(0)) {
            isAnimating = true;
            
			GameObject camera = GameObject.Find("Camera");
			Flash flash = camera.GetComponent<Flash>();
			flash.removeBlack();
			
			GameObject selectCharacterButton = GameObject.Find("SelectCharacterButtonHolder");
			ShowHideRenderer showHideRenderer = selectCharacterButton.GetComponent<ShowHideRenderer>();
			showHideRenderer.Show();

			GameObject wallpaper = GameObject.Find("Wallpaper");
			if(wallpaper!=null)
			{	wallpaper.GetComponent<Collider>().enabled=true;	}
			
			GameObject photoRoll = GameObject.Find("PhotoRoll");
			if(photoRoll!=null)
			{	photoRoll.GetComponent<Collider>().enabled=true;	}
			
			GameObject webcam = GameObject.Find("Webcam");
			if(webcam!=null)
			{	webcam.GetComponent<Collider>().enabled=true;	}
		}
	}
}
