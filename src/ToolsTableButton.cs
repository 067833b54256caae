/*
 * Base class for touch buttons driven by FingerGestures events rather than the UI event system. A
 * press that picks this object arms and highlights it, moving off clears the highlight, and moving
 * back on restores it. A release within 10 pixels of the press point, still over the object, calls
 * DidSelectButton. Subclasses override the three empty virtual hooks.
 */
using UnityEngine;
using System.Collections;

public class ToolsTableButton : MonoBehaviour {
	private bool touchInside = false;
	private Vector2 fingerDownPosition;
	private bool isHighlighted;

	private void OnEnable(){
		// Starting the coroutine by name lets OnDisable stop it by name. Handlers attach only
		// after 0.1 s, so finger events in that window are ignored.
		StartCoroutine("enableTouch");
		
	}
	
	IEnumerator enableTouch(){
		yield return new WaitForSeconds(0.1f);
		FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;
		FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
		FingerGestures.OnFingerMove += FingerGestures_OnFingerMove;
	}

	private void OnDisable(){
		StopCoroutine("enableTouch");
		// Removing a handler that was never added leaves a C# event unchanged, so disabling within
		// the first 0.1 s needs no special case.
		FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;
		FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
		FingerGestures.OnFingerMove -= FingerGestures_OnFingerMove;
	}
	
	/// <summary>
	/// fingerIndex is ignored, so a second finger's moves and releases act on the same press state.
	/// </summary>
	private void FingerGestures_OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		if (FingerUtils.tryPickObject(gameObject, fingerPos))
		{
			touchInside = true;
			// Stores where the press began, for the tap-distance test on release.
			fingerDownPosition = fingerPos;
			if (isHighlighted == false) {
				ButtonHighlighted ();
				isHighlighted = true;
			}
		}
	}
	
	private void FingerGestures_OnFingerMove(int fingerIndex, Vector2 fingerPos)
	{
		if (!FingerUtils.tryPickObject(gameObject, fingerPos))
		{
			if (isHighlighted == true) {
				ButtonNormal();	
			}
			
			isHighlighted = false;
		} else if(touchInside){
			if (isHighlighted == false) {
				ButtonHighlighted();
				isHighlighted = true;
			}
		}
	}
	
	private void FingerGestures_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
		if (!touchInside)
		{
			return;
		}
		
		float dist = Vector2.Distance(fingerPos, fingerDownPosition);
		
		// Distances are in screen pixels, so a release 12 pixels from the press point does not
		// select, even over the button.
		if(dist < 10f){
			if(FingerUtils.tryPickObject(gameObject, fingerPos)){
				if(!touchInside){
					return;	
				}
				// Clearing the flag before DidSelectButton keeps the block below from also calling
				// ButtonNormal after a selection.
				isHighlighted = false;
				DidSelectButton();
			}
		}
		
		// Any release that did not select ends the highlight here.
		if (isHighlighted == true) {
			ButtonNormal();
			isHighlighted = false;
		}
		touchInside = false;
	}
	
	public virtual void ButtonHighlighted(){}
	public virtual void ButtonNormal(){}
	public virtual void DidSelectButton(){}
}
