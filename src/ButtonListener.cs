/*
 * Turns raw finger events into button behaviour for the object this component sits on. A press
 * that lands on the object highlights it, and dragging off restores it. Dragging back on
 * re-highlights it, and releasing over it selects it. Subclasses react by overriding the three
 * empty virtual hooks. Events are subscribed 0.1 seconds after enabling and removed on disable,
 * and any finger index counts.
 */
using UnityEngine;
using System.Collections;

public class ButtonListener : MonoBehaviour {
    private bool touchInside;
    private bool isHighlighted;
    
    private void OnEnable() {
        StartCoroutine("enableTouch");
    }
    
    IEnumerator enableTouch() {
        // No finger events reach this button during the first 0.1 seconds after it is enabled.
        yield return new WaitForSeconds(0.1f);
        FingerGestures.OnFingerDown +=new FingerGestures.FingerDownEventHandler(FingerGestures_OnFingerDown);
        FingerGestures.OnFingerUp +=new FingerGestures.FingerUpEventHandler(FingerGestures_OnFingerUp);
        FingerGestures.OnFingerMove += new FingerGestures.FingerMoveEventHandler(FingerGestures_OnFingerMove);
    }
    
    private void OnDisable() {
        // Stopping the coroutine keeps a pending subscription from happening after disable.
        // Removing with fresh delegate instances works because delegate equality compares target
        // and method.
        StopCoroutine("enableTouch");
        FingerGestures.OnFingerDown -=new FingerGestures.FingerDownEventHandler(FingerGestures_OnFingerDown);
        FingerGestures.OnFingerUp -=new FingerGestures.FingerUpEventHandler(FingerGestures_OnFingerUp);
        FingerGestures.OnFingerMove -= new FingerGestures.FingerMoveEventHandler(FingerGestures_OnFingerMove);
    }

    void FingerGestures_OnFingerDown (int fingerIndex, Vector2 fingerPos) {
        if(FingerUtils.tryPickObject(gameObject, fingerPos)) {
            touchInside = true;
            
            if(!isHighlighted) {
                ButtonHighlighted();
                isHighlighted = true;
            }
            
        }
    }

    void FingerGestures_OnFingerMove (int fingerIndex, Vector2 fingerPos) {
        if(!FingerUtils.tryPickObject(gameObject, fingerPos)) {
            if(isHighlighted) {
                ButtonNormal();
            }
            isHighlighted = false;
        } else if (touchInside && !isHighlighted) {
            ButtonHighlighted();
            isHighlighted = true;
        }
        
    }

    void FingerGestures_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        // Selection needs both the press and the release on the object. touchInside is cleared on
        // every release, so a press that started elsewhere never selects.
        if(FingerUtils.tryPickObject(gameObject, fingerPos) && touchInside) {
            isHighlighted = false;
            DidSelectButton();
        }
        
        touchInside = false;
        
    }
    
    public virtual void ButtonHighlighted() {
        
    }
    
    public virtual void ButtonNormal() {
    }
    
    public virtual void DidSelectButton() {
        
    }
}
