using UnityEngine;

/// <summary>
/// This class is a sort of glue between ToolsTableButton and WallpaperManager
/// </summary>
public class WallpaperButton : ToolsTableButton
{
	private WallpaperManager manager;
	
	public GameObject animatedWallpaper;
	public bool IgnoresTouch;
	private Material wallpaperMaterial;
	private bool isAnimating = false;
	private WebCamTexture webcamTexture;
	private Texture2D photoRollTexture;
	
	public WallpaperButton ()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
		// WallpaperManager must sit on the same GameObject. It is only found in Start, so a
		// selection before Start finds it null.
		manager = this.gameObject.GetComponent<WallpaperManager>();
	}

	public override void DidSelectButton ()
	{
		// With IgnoresTouch set, selecting this button never toggles the wallpaper.
		if (IgnoresTouch)
		{
			return;
		}

		manager.toggleNormalTexture();
	}
	
	public override void ButtonHighlighted ()
	{
	}
	
	public override void ButtonNormal ()
	{
	}
}
