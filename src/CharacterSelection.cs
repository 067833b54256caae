/*
 * Lays out the child photos in a horizontal row, slides the row with a finger drag, and on release
 * picks the current page either from a quick swipe or from the photo nearest x = 0. Each frame,
 * Update scales every photo by its distance from this holder and, when no drag is in progress,
 * eases the row so the current page's photo settles at x = 0. A short tap that hits any collider
 * spins the current photo with iTween, and the tween's completion callback loads the next scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class CharacterSelection : MonoBehaviour {
	
	/// <summary>
	/// Filled in child order in Start, so a list index is the page number that currentPage refers
	/// to.
	/// </summary>
	ArrayList photos = new ArrayList();
	int currentPage = 0;
	bool isDragging;
	Vector2 startPosition;

	void Start () {
		Application.targetFrameRate = 60;
		
		float xOffset = 0;
		for(int i=0;i<transform.childCount; i++) {
			GameObject photo = transform.GetChild(i).gameObject;
			photos.Add(photo);
			Vector3 newPos = photo.transform.position;
			newPos.x = xOffset;
			photo.transform.position = newPos;
			// Photos sit 2.4 world units apart: child 0 at x = 0, child 1 at 2.4, child 2 at 4.8.
			xOffset+=2.4f;			
		}
			
	}
	
	void OnEnable() {
		FingerGestures.OnFingerUp += onTouchUp;
		FingerGestures.OnFingerMove += onTouchMove;
		FingerGestures.OnFingerDown += onTouchDown;
	}
	
	void OnDisable() {
		FingerGestures.OnFingerUp -= onTouchUp;
		FingerGestures.OnFingerMove -= onTouchMove;
		FingerGestures.OnFingerDown -= onTouchDown;
	}
	
	void onTouchDown(int fingerIndex, Vector2 fingerPos) {
		startPosition = fingerPos;
		isDragging = true;
	}
	
	void onTouchMove(int fingerIndex, Vector2 fingerPos) {
		
		Vector2 previousPosition = FingerGestures.GetFinger(fingerIndex).PreviousPosition;
		Vector2 currentPosition = FingerGestures.GetFinger(fingerIndex).Position;
		
		float distanceFromCam = Camera.main.transform.position.z;
		Vector3 currentTouchPos = new Vector3(currentPosition.x, currentPosition.y, distanceFromCam);
		Vector3 previousTouchPos = new Vector3(previousPosition.x, previousPosition.y,  distanceFromCam);
		
		Vector3 inWorldSpace0 = Camera.main.ScreenToWorldPoint(currentTouchPos);
		Vector3 inWorldSpace1 = Camera.main.ScreenToWorldPoint(previousTouchPos);
		
		// The finger's world-space movement since the previous frame is added to every photo, so
		// the row follows the finger.
		float moveX = inWorldSpace0.x - inWorldSpace1.x;
		
		foreach(GameObject photo in photos) {
			Vector3 newPos = photo.transform.position;
			newPos.x+=moveX;
			photo.transform.position = newPos;
		}
	}
	
	void onTouchUp (int fingerIndex, Vector2 fingerPos, float timeHeldDown) {
		isDragging = false;
		
		// A release under 0.3 seconds counts as a swipe; a longer hold snaps to whichever photo is
		// closest to x = 0.
		if(timeHeldDown<0.3f) { 
			DetectSideSwipe(fingerPos);	
		} 
		else {
			GoToClosestPage();
		}
		
		if(Vector2.Distance(fingerPos, startPosition)<10) {
			DetectButtonPress(fingerPos);	
		}
	}
	
	void DetectButtonPress(Vector2 fingerPos) {
		Vector3 nearPoint = new Vector3(fingerPos.x, fingerPos.y, -3);
		Ray ray;         
		ray= Camera.main.ScreenPointToRay(nearPoint);         
		RaycastHit hit;      
         
        // Any collider hit starts loading the current page, not the photo that was hit.
        if (Physics.Raycast(ray, out hit)){
          	LoadHairSalon(currentPage);
		}
	}
	
	void GoToClosestPage() {
		float smallestDist = 99;
		int index = -1;
		int i = 0;

		foreach(GameObject photo in photos) {
			float photoDist = Mathf.Abs(photo.transform.position.x);
			if(photoDist<smallestDist) {
				smallestDist = photoDist;
				index = i;
			}
			i++;
		}
		currentPage = index;
	}
	
	void DetectSideSwipe (Vector2 fingerPos) {
		// A finger that ends left of where it started gives a positive value and moves to the
		// previous page, and the page is then clamped to 0 through 3.
		float moveX = startPosition.x - fingerPos.x;
		float threshold = 0.05f;
		if(moveX>threshold) {
			currentPage--;
		}
		else if(moveX<-threshold) {
			currentPage++;
		}
		if(currentPage<0){
			currentPage = 0;		
		}
		else if(currentPage>3) {
			currentPage = 3;
		}
	}
	
	void Update () {
		for(int i=0;i<transform.childCount; i++) {
			GameObject photo = transform.GetChild(i).gameObject;
			float distance = Vector2.Distance(transform.position, photo.transform.position);
			Vector3 scale = photo.transform.localScale;
			// A photo at distance 0 gets scale 2, and one at 2.4 gets 1.4; the 0.1 floor is
			// reached at distance 7.6.
			float photoScale = 2f-distance*0.25f;
			if(photoScale<0.1f) {
				photoScale = 0.1f;		
			}
			scale.x = scale.y = photoScale;
			photo.transform.localScale = scale;

		}	
		if(isDragging) return;
		GameObject fromPhoto = (GameObject)photos[currentPage];
		float holderDistFromPhoto = -fromPhoto.transform.position.x;
		foreach(GameObject photo in photos) {
			Vector3 newPos = photo.transform.position;
			// Each photo moves 5% of the current photo's offset per frame; with the current photo
			// at x = 2, all photos shift by -0.1.
			newPos.x = (newPos.x*0.95f)+((newPos.x+holderDistFromPhoto)*0.05f);
			photo.transform.position = newPos;
		}
	}
	
	void LoadHairSalon(int selectedPhoto) {
		GameObject photo = (GameObject) photos[currentPage];

		// Spins the photo one turn around z, then calls LoadLevel on this object.
		Hashtable ht = iTween.Hash("z", 1f, "oncomplete", "LoadLevel", "oncompletetarget", gameObject);
		iTween.RotateBy(photo, ht);

	}
	
	void LoadLevel() {
		SceneManager.LoadScene ("CharacterInstanceTest");
	}
	
}
