/*
 * Tools-table button that tells the WallpaperManager on an assigned object to start the webcam.
 */
using UnityEngine;

public class WebcamButton : ToolsTableButton
{
    public GameObject wallpaperManagerHolder;

    private WallpaperManager manager;

    void Start()
    {
        if(shouldHideWebcam())
        {
            gameObject.SetActive(false);
        }
        else
        {
            manager = wallpaperManagerHolder.GetComponent<WallpaperManager>();
        }
    }

    bool shouldHideWebcam()
    {
        // This always returns true, so Start always takes the branch that deactivates this button.
        return true; 
    }

    public override void DidSelectButton()
    {
        // This needs manager, which Start sets only in the branch that keeps the button active.
        manager.startWebcam();
    }

    public override void ButtonHighlighted()
    {       
    }
    
    public override void ButtonNormal() 
    {
    }
}
