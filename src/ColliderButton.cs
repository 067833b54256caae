/*
 * ButtonListener subclass whose three button callbacks are empty; sceneToLoad is a public string
 * field.
 */
using UnityEngine;

public class ColliderButton : ButtonListener
{
    public string sceneToLoad;

    public override void ButtonHighlighted()
    {        
    }
    
    public override void ButtonNormal()
    {
    }
    
    public override void DidSelectButton()
    {        
    }
}
