/*
 * A button that animates like the shared animated listener, but on selection plays a press sound
 * and loads sceneToLoad through AutoFade.
 */
using UnityEngine;
using System.Collections;

public class LoadSceneButton : ButtonListener {
    public string sceneToLoad;
    bool didLoadScene = false;

    public override void ButtonHighlighted()
    {
        if(gameObject.GetComponent<Animation>()["button_highlighted"]!=null) {
            gameObject.GetComponent<Animation>().Play("button_highlighted");
        }
    }
    
    public override void ButtonNormal()
    {
        if(gameObject.GetComponent<Animation>()["button_normal"]!=null) {
            gameObject.GetComponent<Animation>().Play("button_normal");
        }
    }
    
    public override void DidSelectButton()
    {
        // The select clip is optional, and loading goes ahead without it.
        if(gameObject.GetComponent<Animation>()["button_select"]!=null) {
            gameObject.GetComponent<Animation>().Stop();
            gameObject.GetComponent<Animation>().Play("button_select");
        }
        
        // didLoadScene makes the load happen once per component. Repeated taps during the fade
        // only replay the select animation.
        if (!didLoadScene)
        {
            didLoadScene = true;
        
            SoundManager.SharedInstance.PlaySoundClip("Sounds/ui_button_pressed");
            AutoFade.LoadLevel(sceneToLoad);
        }
    }
    
    IEnumerator LoadScene()
    {
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel(sceneToLoad);
    }
}
