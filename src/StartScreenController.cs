/*
 * Runs the start screen, which has a play-button view and a character-photo view switched by
 * camera animations on camerGroup. isTransitioning blocks new transitions and back-key handling
 * until the animation coroutine finishes. Finger listeners are added 1.2 s after enabling and
 * removed on disable. A finger down on a photo marks it active; a finger up on the same photo
 * while the shop is hidden animates it and stores the character and haircut in SharedGameState.
 * The Salon scene then loads after 2 s. The home button is a GUITexture that scales up on press
 * and returns to the play view on release.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartScreenController : MonoBehaviour
{
	public GameObject playButton;
	private GUITexture homeButton;
	public GUITexture homeButtonLow;
	public GUITexture homeButtonHigh;
	public GameObject camerGroup;
	public GameObject renderCharacters;
	public Vector3 cameraStartPosition;
	public Shop shop;
	
	bool isTransitioning = false;
	bool didSelectPhoto = false;
	
	GameObject activePhoto;
	
	bool characterPhotosDisabled = true;
	
	bool homeButtonDown = false;
	int homeButtonDownFingerIndex;
	Rect homeButtonNormalRect;
	Rect forParentsButtonNormalRect;
	
	void Awake()
	{
		// A stored 0 mutes all audio; the default of 1 keeps sound on. The same rule is applied
		// again on resume.
		bool isMuted = PlayerPrefs.GetInt("sound_enabled", 1) == 0;
		AudioListener.volume = isMuted ? 0 : 1;
	}

	// Use this for initialization
	void Start()
	{
		bool needs4s = false;
		// needs4s is always false, so only widths below 769 pick the low texture; the unused
		// texture is destroyed.
		if (Screen.width < 769 || (needs4s && Screen.width < 801)) {
			homeButton = homeButtonLow;
			Destroy(homeButtonHigh);
		} else {	
			homeButton = homeButtonHigh;
			Destroy(homeButtonLow);
		}
		
		// Widths up to 320 halve the inset; for example, a 100x80 rect at (20,10) becomes 50x40 at
		// (10,5).
		if (Screen.width < 321) {
			Rect rect = homeButton.pixelInset;
			rect.x *= 0.5f;
			rect.y *= 0.5f;
			rect.width *= 0.5f;
			rect.height *= 0.5f;
			homeButton.pixelInset = rect;
		}
		
		// Stored after any halving; ScaleUpHomeButton and ResetHomeButton both use it as the base.
		homeButtonNormalRect = homeButton.pixelInset;

		cameraStartPosition = Camera.main.transform.position;
		
		//set initial position to play Button
		PlayButton playButtonController = playButton.GetComponent<PlayButton>();
		playButtonController.startScreenController = this;
		
		// Stays disabled until enableTouch runs.
		EnablePlayButtonCollider(false);
		
		SharedGameState.Instance.forceHighFPS(true);
		
		// When returning to this screen, the character animation jumps to its last frame, so the
		// photo view shows at once with the home button fully opaque and the photos enabled.
		if (SharedGameState.Instance.didShowStartScreen) {
			camerGroup.GetComponent<Animation>().Play("StartScreenCameraToCharacters");
			camerGroup.GetComponent<Animation>()["StartScreenCameraToCharacters"].time = camerGroup.GetComponent<Animation>()["StartScreenCameraToCharacters"].length;
			homeButton.enabled = true;
			Color col = homeButton.color;
			col.a = 1;
			homeButton.color = col;
			characterPhotosDisabled = false;
		} else {
			homeButton.enabled = false;
			// On a first visit the play view stays, and the news GUI is shown after 1 s.
			showTelvelixNews();
		}

	}

	void OnEnable()
	{
		// Started by name so OnDisable can stop it by the same name.
		StartCoroutine("enableTouch");
	}
	
	IEnumerator enableTouch()
	{
		yield return new WaitForSeconds(1.2f);
		
		EnablePlayButtonCollider(true);
		
		// Handlers are added only after the delay; OnDisable removes them, and removing a handler
		// that was never added has no effect on a C# event.
		FingerGestures.OnFingerDown += HandleFingerGesturesOnFingerDown;
		FingerGestures.OnFingerUp += HandleFingerGesturesOnFingerUp;
		
	}
	
	void OnDisable()
	{
		StopCoroutine("enableTouch");
		FingerGestures.OnFingerDown -= HandleFingerGesturesOnFingerDown;
		FingerGestures.OnFingerUp -= HandleFingerGesturesOnFingerUp;
	}
	
	void HighlightActive()
	{
	}
	
	void ResetActive()
	{
	}
	
	/// <summary>
	/// Returns the hit object only if it is one of PhotoRenderer's photoFrames; a miss or any other
	/// collider gives null.
	/// </summary>
	private GameObject gameObjectForFingerPos(Vector2 fingerPos){
		// ray cast to collider
		Ray ray = Camera.main.ScreenPointToRay( new Vector3( fingerPos.x, fingerPos.y, 0 ) );	
		RaycastHit hit;
		
		if (!Physics.Raycast (ray, out hit)) {
			return null;
		}
		
		PhotoRenderer characterRenderer = renderCharacters.GetComponent<PhotoRenderer>();
		
		foreach(GameObject photoFrame in characterRenderer.photoFrames){
			if(photoFrame == hit.collider.gameObject){
				return photoFrame;
			}
		}
		
		return null;
	}
	
	void HandleFingerGesturesOnFingerUp (int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		// Once a photo has been chosen, every finger-up is ignored.
		if(didSelectPhoto) return;

		if (homeButtonDown) {
			// A tap needs the same finger that pressed to be released inside the button rect.
			if (homeButton.GetScreenRect().Contains(fingerPos) && homeButtonDownFingerIndex == fingerIndex) {
				//Play Sound
				SoundManager.SharedInstance.PlaySoundClip ("Sounds/ui_button_pressed");
				
				GoToPlayButton ();
			} else if (homeButtonDownFingerIndex == fingerIndex) {
				ResetHomeButton();
			}
			homeButtonDown = false;
		}
		
		// The photo check still runs after a home-button release.
		GameObject characterClicked = gameObjectForFingerPos(fingerPos);
	
		//if no character clicked
		if (characterClicked == null) {
			if(activePhoto!=null){
				ResetActive();
			}
			activePhoto = null;
			return;
		}
		
		// Selection needs a down and an up on the same photo while the shop is hidden.
		if(characterClicked == activePhoto && !shop.IsVisible){
			
			//render photo
			PhotoRenderer characterRenderer = renderCharacters.GetComponent<PhotoRenderer>();
			
			characterRenderer.animatePhoto(characterClicked);
			// Set before the scene load; it blocks further finger input and makes
			// transitionToCharacterSelectDidFinish return early.
			didSelectPhoto = true;
			
			StartCoroutine (loadScene (characterClicked.GetComponent<CharacterPhoto>()));
			
			FadeOutHomeButton();
			characterPhotosDisabled = true;
			shop.IgnoresTouch = true;
			
			
		} else if (activePhoto!=null){
			
			ResetActive();
		}
		
	}
	
	IEnumerator loadScene(CharacterPhoto photo)
	{
		yield return new WaitForSeconds(2f);
		
		SharedGameState.Instance.setCharacterName(photo.model);
		// The low-poly setting decides which haircut variant the photo supplies.
		if (SharedGameState.Instance.shouldUseLowPolyCharacters()) {
			SharedGameState.Instance.currentHaircut = photo.haircutLow;
		} else {
			SharedGameState.Instance.currentHaircut = photo.haircut;
		}
		
		AutoFade.LoadLevel("Salon");
	}
	
	void HandleFingerGesturesOnFingerDown (int fingerIndex, Vector2 fingerPos)
	{
		// IsHomeButtonActive requires full alpha, so a press during a fade is ignored.
		if (homeButton.enabled && IsHomeButtonActive()) {
			if (homeButton.GetScreenRect().Contains(fingerPos)) {
				shop.IgnoresTouch = true;
				homeButtonDown = true;
				homeButtonDownFingerIndex = fingerIndex;
				ScaleUpHomeButton ();
			}
		}
		
		
		if(characterPhotosDisabled || didSelectPhoto){
			return;
		}
		
		GameObject characterClicked = gameObjectForFingerPos(fingerPos);
		
		//if no character clicked
		if (characterClicked == null) {
			return;
		}
		
		activePhoto = characterClicked;
		HighlightActive();
		
	}
	
	void EnablePlayButtonCollider(bool enabled)
	{
		playButton.GetComponent<Collider>().enabled = enabled;
	}
	
	public void GoToCharacterSelect()
	{
		// Ignored during a transition; enableCharacters re-enables photo touch after 0.5 s, which
		// may be before the camera animation ends.
		if (isTransitioning) {
			return;
		}
		
		EnablePlayButtonCollider(false);
		
		isTransitioning = true;
		
		hideTelvelixNews();
		
		StartCoroutine(transitionToCharacters());
		StartCoroutine(enableCharacters());
	}
	
	public void GoToPlayButton()
	{
		if (isTransitioning) {
			return;
		}
		
		EnablePlayButtonCollider(false);
		characterPhotosDisabled = true;
		shop.IgnoresTouch = true;
		
		isTransitioning = true;
		
		showTelvelixNews();
		
		playButton.SetActive(true);
		
		FadeOutHomeButton();
		
		StartCoroutine(transitionToPlayButton());
	}
	
	IEnumerator transitionToPlayButton()
	{
		camerGroup.GetComponent<Animation>().Play ("StartScreenCameraToPlayButton");
		
		// Polls once per frame until the camera animation stops.
		while(camerGroup.GetComponent<Animation>().isPlaying){
			yield return new WaitForEndOfFrame();
		}
		
		transitionToPlayButtonDidFinish();
	}
	
	IEnumerator transitionToCharacters()
	{
		camerGroup.GetComponent<Animation>().Play ("StartScreenCameraToCharacters");
		
		while(camerGroup.GetComponent<Animation>().isPlaying){
			yield return new WaitForEndOfFrame();
		}
		transitionToCharacterSelectDidFinish();
	}
	
	void transitionToPlayButtonDidFinish()
	{
		isTransitioning = false;
		
		characterPhotosDisabled = true;
		
		EnablePlayButtonCollider(true);
	}
	
	IEnumerator enableCharacters()
	{
		yield return new WaitForSeconds(0.5f);
		characterPhotosDisabled = false;
	}
	
	void transitionToCharacterSelectDidFinish()
	{
		// After a photo has been chosen, this leaves isTransitioning and the touch flags as the
		// selection set them.
		if (didSelectPhoto) {
			return;
		}
		
		FadeInHomeButton();
		homeButton.enabled = true;
		
		isTransitioning = false;
		characterPhotosDisabled = false;
		shop.IgnoresTouch = false;

	}
	
	void OnDestroy()
	{
		MelreDor.Facade.HideGUI(false);
	}
	
	/// <summary>
	/// Handle of the pending news coroutine, kept so hideTelvelixNews can cancel it before it shows
	/// the GUI.
	/// </summary>
	Coroutine tocanews;
	
	void showTelvelixNews()
	{
		tocanews = StartCoroutine(ShowTelvelixNewsAfterDelay(1f));
	}
	
	void hideTelvelixNews()
	{
		if(tocanews != null)
			StopCoroutine(tocanews);
		MelreDor.Facade.HideGUI(true);
	}
	
	private IEnumerator ShowTelvelixNewsAfterDelay(float delay)
	{
		yield return new WaitForSeconds(delay);				
		MelreDor.Facade.ShowGUI(true);
	}
	
	private void FadeInHomeButton()
	{
		StartCoroutine(fadeInGUITexture(homeButton));
	}
	
	private void FadeOutHomeButton()
	{
		StartCoroutine(fadeOutGUITexture(homeButton));
	}
	
	private bool IsHomeButtonActive()
	{
		return homeButton.color.a >= 1;
	}
	
	private IEnumerator fadeInGUITexture(GUITexture t)
	{
		float alpha = 0;
		// Alpha rises 4 per second, so a full fade takes about 0.25 s; the loop stops early if the
		// texture is destroyed.
		while(alpha < 1.0f && t != null)
		{
			alpha += 4 * Time.deltaTime;
			Color c = t.color;
			c.a = Mathf.Clamp01(alpha);
			t.color = c;
			yield return new WaitForEndOfFrame();
		}
	}
	
	private IEnumerator fadeOutGUITexture(GUITexture t)
	{
		float alpha = 1.0f;
		while(alpha > 0 && t != null)
		{
			alpha -= 4 * Time.deltaTime;
			Color c = t.color;
			c.a = Mathf.Clamp01(alpha);
			t.color = c;
			yield return new WaitForEndOfFrame();
		}
		// The texture ends disabled; transitionToCharacterSelectDidFinish re-enables it right
		// after starting a fade-in.
		t.enabled = false;
	}
	
	private void ScaleUpHomeButton()
	{
		Rect rect = homeButtonNormalRect;
		
		rect.width *= 1.1f;
		rect.height *= 1.1f;
		
		// Scales by 1.1 about the center; a width of 100 becomes 110 and x shifts by -5.
		rect.x += (homeButtonNormalRect.width - rect.width)*0.5f;
		rect.y += (homeButtonNormalRect.height - rect.height)*0.5f;
		
		homeButton.pixelInset = rect;
	}
	
	private void ResetHomeButton()
	{
		homeButton.pixelInset = homeButtonNormalRect;
	}
	
	void Update()
	{
		if (isTransitioning) {
			return;
		}
		
		//android backbutton pressed
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Back key: in the photo view with the shop hidden it returns to the play view; with
			// the shop visible it hides the shop; in the play view with the collider enabled it
			// quits.
			if (homeButton.enabled) {
				if (!shop.IsVisible) {
					GoToPlayButton();
				} else {
					shop.Hide(true);
				}
			} else if (playButton.GetComponent<Collider>().enabled){
				Application.Quit();
			}
		}
	}
	
	void OnApplicationPause(bool pauseStatus)
    {
        // Only resuming re-applies the mute preference.
        if (pauseStatus)
            return;
		
		bool isMuted = PlayerPrefs.GetInt("sound_enabled", 1) == 0;
		AudioListener.volume = isMuted ? 0 : 1;
    }
}
