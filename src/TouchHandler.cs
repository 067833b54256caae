/*
 * Routes a single tracked finger to either the character or the tools table. A press is classified
 * by a raycast from the main camera. GUI and accessory hits are ignored. Hits on interactive
 * tools, the head collider or the salon collider go to the character, and presses the table
 * accepts go to the table. While the character owns the finger, Update forwards it to
 * CharacterHolder every frame. Table drags are passed on until the finger reaches layer 10, which
 * hands it to the character. Releasing the tracked finger ends the route.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.Linq;
using System.Xml.Serialization;

public class TouchHandler : MonoBehaviour {
	public CharacterHolder characterHolder;
	public ToolsTable toolsTable;
	
	private Accessories accessories;
	
	private ArrayList interactiveTools = new ArrayList();
	private ArrayList ignoreRayCast = new ArrayList();
	
	private Collider salonCollider;
	
	/// <summary>
	/// Records which side owns the current finger; it is kTouchReceiverNone between touches.
	/// </summary>
	private TouchReceiver receiver = TouchReceiver.kTouchReceiverNone;
	
	/// <summary>
	/// Index of the finger being routed, or -1 when none; moves and releases of other fingers are
	/// ignored.
	/// </summary>
	private int currentFinger = -1;
	
	private GUITexture homeButton;
	
	public bool disableTouch = false;
	
	private Vector2 fingerPosition;
	
	void Start () {
		GameObject salon = GameObject.Find ("UseToolCollider");
		salonCollider = salon.GetComponent<Collider>();
		
		GameObject head = GameObject.Find ("HeadCollider");
		ignoreRayCast.Add(head);
		interactiveTools.AddRange(GameObject.FindGameObjectsWithTag("InteractiveTools"));
	}
	
	void OnEnable() {
		StartCoroutine("enableTouch");
	}
	
	IEnumerator enableTouch() { 
		// For 0.3 seconds after enabling no events arrive, and accessories and homeButton stay
		// null, so their checks in onTouchBegan are skipped until then.
		yield return new WaitForSeconds(0.3f);
		FingerGestures.OnFingerUp += new FingerGestures.FingerUpEventHandler(onTouchUp);
		FingerGestures.OnFingerDown += new FingerGestures.FingerDownEventHandler(onTouchBegan);
		FingerGestures.OnFingerMove += new FingerGestures.FingerMoveEventHandler(onTouchMoved);
        accessories = GameObject.Find("AccessoryBox").GetComponent<Accessories>();
		
		HomeButton homeButtonScript = GameObject.Find("SelectCharacterButtonGUI").GetComponent<HomeButton>();
		homeButton = homeButtonScript.homeButton;
	}
	
	void OnDisable() {
		StopCoroutine("enableTouch");
		FingerGestures.OnFingerUp -= new FingerGestures.FingerUpEventHandler(onTouchUp);
		FingerGestures.OnFingerDown -= new FingerGestures.FingerDownEventHandler(onTouchBegan);
		FingerGestures.OnFingerMove -= new FingerGestures.FingerMoveEventHandler(onTouchMoved);
	}

	private void onTouchBegan(int fingerIndex, Vector2 fingerPos) {
		if(disableTouch) {
			return;
		}

		// Presses on the home button are left to it and change no routing state.
		if(homeButton != null) {
			if(homeButton.GetScreenRect().Contains(fingerPos)
                ) {
				return;
			}
		
		}

        if(accessories != null) {
            if(accessories.isDraggingAccessory)
            {
                return;
            }
        }
        

		
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, 0));
		RaycastHit hit;
		if(!Physics.Raycast(ray, out hit)) {
			return;
		}
		
		// Hitting GUI or an accessory releases the character if it held the touch, and leaves no
		// receiver.
		if(hit.collider.gameObject.tag == "GUI" || hit.collider.gameObject.tag == "Accessory") {
			if(receiver == TouchReceiver.kTouchReceiverCharacter) {
				characterHolder.touchUp();
			}
			receiver = TouchReceiver.kTouchReceiverNone;
			return;
		}
		
		// Remembered so that a table drag can be closed if the new press goes elsewhere.
		bool isHoldingObject = false;
		if(receiver == TouchReceiver.kTouchReceiverTable) {
			isHoldingObject = true;
		}
		
		// Order matters here. The interactive-tools test also makes that tool active, and the
		// table is asked only after the character colliders miss. Anything else still goes to the
		// character.
		if(hitBelongsToInteractiveTools(hit)) {
			receiver = TouchReceiver.kTouchReceiverCharacter;
		} else if (shouldIgnoreRayCast(hit)) {
			receiver = TouchReceiver.kTouchReceiverCharacter;
			characterHolder.canTouchBeard = true;
		} else if (hit.collider == salonCollider) {
			receiver = TouchReceiver.kTouchReceiverCharacter;
		} else if(toolsTable.shouldAcceptTouch(fingerIndex, fingerPos)) {
			if(receiver == TouchReceiver.kTouchReceiverCharacter) {
				characterHolder.touchUp();
			}
			receiver = TouchReceiver.kTouchReceiverTable;
			
		} else {
			receiver = TouchReceiver.kTouchReceiverCharacter;
		}
		
		if(isHoldingObject && receiver != TouchReceiver.kTouchReceiverTable) {
			toolsTable.onTouchUp(fingerIndex, fingerPos, 1);
		}
		currentFinger = fingerIndex;
        
	}
	
	private void onTouchMoved(int fingerIndex, Vector2 fingerPos) {
		if(fingerIndex != currentFinger) {
			return;
		}
		
		if(receiver == TouchReceiver.kTouchReceiverTable) {
			toolsTable.onTouchMoved(fingerIndex, fingerPos);
			Ray ray = Camera.main.ScreenPointToRay(fingerPos);
			
			RaycastHit hit;
			// Tests only layer 10, up to 100 units. Reaching it closes the table drag with a held
			// time of 1 and hands the finger to the character.
			int layerMask = 1 << 10;
			if( Physics.Raycast(ray, out hit, 100, layerMask)) {
				receiver = TouchReceiver.kTouchReceiverCharacter;
				toolsTable.onTouchUp(fingerIndex, fingerPos, 1);
			}
		}
	}
	
	private void onTouchUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown) {
		if(fingerIndex != currentFinger) {
			return;
		}
		
		// Table releases pass on the real held time, while character releases call touchUp.
		switch(receiver) {
			case TouchReceiver.kTouchReceiverTable:
				toolsTable.onTouchUp(fingerIndex, fingerPos, timeHeldDown);
				break;
			case TouchReceiver.kTouchReceiverCharacter:
				characterHolder.touchUp();
				break;
		}

		receiver = TouchReceiver.kTouchReceiverNone;
		currentFinger = -1;
	}
	
	private bool shouldIgnoreRayCast(RaycastHit hit) {
		foreach(GameObject item in ignoreRayCast) {
			if(item.GetComponent<Collider>() == hit.collider) {
				return true;
			}
		}
		return false;
	}
	
	private bool hitBelongsToInteractiveTools(RaycastHit hit) {
		foreach(GameObject item in interactiveTools) {
			Tool tool = (Tool)item.GetComponent("Tool");
			InteractiveTool interactiveTool = (InteractiveTool)item.GetComponent("InteractiveTool");
			if(item.GetComponent<Collider>() == hit.collider) {
				SharedGameState.Instance.activeTool = tool.toolId;
				interactiveTool.setActive();
				return true;
			}
		}
		return false;
	}
	
	// Update is called once per frame
	void Update () {
		if(disableTouch||currentFinger < 0) {
			return;
		}
		switch(receiver) {
		    case TouchReceiver.kTouchReceiverCharacter:
			    characterHolder.HandleInput(currentFinger);
			    break;
		}	
	}

}
