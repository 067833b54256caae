/*
 * Maps the listener hooks onto named clips of the object's Animation component, playing each clip
 * only when it exists. Selection is handed on to SelectAction for subclasses.
 */
using UnityEngine;

public class ButtonListenerWithAnimation : ButtonListener {

    public override void ButtonHighlighted() {
        if(gameObject.GetComponent<Animation>()["button_highlighted"]!=null) {
            gameObject.GetComponent<Animation>().Play("button_highlighted");
        }
    }
    
    public override void ButtonNormal() {
        if(gameObject.GetComponent<Animation>()["button_normal"]!=null) {
            gameObject.GetComponent<Animation>().Play("button_normal");
        }
    }
    
    public override void DidSelectButton() {
        if(gameObject.GetComponent<Animation>()["button_select"]!=null) {
            // Stopping first makes the select clip start even if another clip is mid-play.
            // SelectAction runs whether or not the clip exists.
            gameObject.GetComponent<Animation>().Stop();
            gameObject.GetComponent<Animation>().Play("button_select");
        }
        SelectAction();
    }
    
    public virtual void SelectAction() {
        
    }
}
