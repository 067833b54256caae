/*
 * Changes the photo-booth background texture between six built-in textures, the back camera and an
 * image from the photo roll. Each change is hidden behind the wallpaper_up animation: it plays
 * forward, the texture is swapped while the wallpaper is up, and then the same clip plays in
 * reverse. canCancel refuses new requests from the start of the rise until the descent begins.
 * wallpaperState records the current source so that a change of source frees the old webcam or
 * photo texture. While a camera or photo texture exists, Update recomputes a UV transform for the
 * material every frame.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class WallpaperManager : MonoBehaviour
{
    public GameObject animatedWallpaper;

    /// <summary>
    /// True while a built-in texture change runs; it is cleared at the end of animateWallpaperDown.
    /// </summary>
    private bool isAnimating;
    private bool canCancel = true;
    /// <summary>
    /// Number of the next built-in background, cycling from 1 to 6.
    /// </summary>
    private int materialIndex = 1;

    private Material wallpaperMaterial;

    private WebCamTexture webcamTexture;
    private Texture2D photoRollTexture;

    private WallpaperState wallpaperState;

    // Use this for initialization
    void Start()
    {
        GameObject background = GameObject.Find("PhotoBoothWallpaper");
        // .material gives this renderer its own material instance, so setting textures on it does
        // not change the shared asset.
        wallpaperMaterial = background.GetComponent <Renderer>().material;
        // On start this shows PhotoBoothBg1 and advances the index to 2.
        ChangeTexture();

        //set their speeds here so we can shift the direction we are playing in at runtime
        animatedWallpaper.GetComponent <Animation>()["wallpaper_up"].speed  =  1;
        animatedWallpaper.GetComponent <Animation>()["wallpaper_down"].speed=  0.1f;
        wallpaperState = WallpaperState.kNormal;
    }

    void resetPhotorollTexture()
    {
        if(photoRollTexture != null)
        {
            // Apply(false, true) discards the CPU-side pixel copy before the texture is destroyed;
            // UnloadUnusedAssets then frees anything left unreferenced.
            photoRollTexture.Apply(false, true);
            Destroy(photoRollTexture);
            photoRollTexture = null;
            Resources.UnloadUnusedAssets();
        }
    }

    void resetWebcam()
    {
        if(webcamTexture != null)
        {
            webcamTexture.Stop();
            Destroy(webcamTexture);
            webcamTexture = null;
        }
    }

    void setTextureState(WallpaperState newState)
    {
        // A request for the current state returns early and frees nothing.
        if (newState == wallpaperState)
            return;

        resetPhotorollTexture();
        resetWebcam();

        wallpaperState = newState;
    }

    public void toggleNormalTexture()
    {
        if(!canCancel)
            return;
        
        AnimateNormalTextureChange();
    }

    public void isOnPhotoPage(bool isOnPage)
    {
        // This runs only when a camera texture exists and low-poly characters are in use; it then
        // plays or stops the camera to match the page.
        if(webcamTexture == null)
            return;

        if(!SharedGameState.Instance.shouldUseLowPolyCharacters())
            return;

        if(isOnPage)
        {
            if(!webcamTexture.isPlaying)
                webcamTexture.Play();
        }
        else
        {
            webcamTexture.Stop();
        }
    }

    public void startWebcam()
    {
        if(!canCancel || wallpaperState == WallpaperState.kWebcam) //precondition: shouldn't be able to cancel, or we are trying to toggle a photo we already showing
            return;
        
        StartCoroutine(initWebcam());
    }

    public void showPhotoRoll()
    {
        if(!canCancel)
            return;

        Screenshot.LoadImageFromPhotoRoll( gameObject.name );
    }

    IEnumerator initWebcam()
    {
        // The wallpaper rises first so the swap is hidden. setTextureState then frees any earlier
        // camera or photo texture before the new camera texture is created.
        yield return StartCoroutine(animateWallpaperUp());

        setTextureState( WallpaperState.kWebcam );

        webcamTexture = new WebCamTexture( 720, 1280 );

        WebCamDevice[] devices = WebCamTexture.devices;

        // The first device that is not front-facing is chosen; if there is none, the default
        // device name is left in place.
        for( int i = 0; i < devices.Length; i++ )
        {
            if( !devices[ i ].isFrontFacing )
            {
                webcamTexture.deviceName = devices[ i ].name;
                break;
            }
        }

        webcamTexture.Play();

        wallpaperMaterial.mainTexture = webcamTexture;

        yield return new WaitForEndOfFrame();

        yield return StartCoroutine(animateWallpaperDown());
    }

    IEnumerator animatePhotoRoll(string path)
    {
        yield return StartCoroutine(animateWallpaperUp());

        canCancel = false;

        // This reset is needed because setTextureState returns early when the state is already
        // kPhotoRoll, so choosing a second photo would otherwise keep the previous texture.
        resetPhotorollTexture();

        setTextureState( WallpaperState.kPhotoRoll );

        byte[] bytes = File.ReadAllBytes(path);

        photoRollTexture = new Texture2D(1024, 1024, TextureFormat.RGB24, true);
        // LoadImage resizes the texture to the decoded image, so the 1024×1024 size is only a
        // starting value.
        photoRollTexture.LoadImage(bytes);

        wallpaperMaterial.mainTexture = photoRollTexture;

        yield return new WaitForEndOfFrame();

        // After the swap, the character held by SetupScene's CharacterHolder returns to its idle
        // animation.
        CharacterAnimation ca = GameObject.Find("SetupScene").GetComponent<CharacterHolder>().characterAnimation;
        
        ca.PlayIdleAnimation();

        yield return StartCoroutine(animateWallpaperDown());
    }

    /// <summary>
    /// The message is a file path; it is read by animatePhotoRoll.
    /// </summary>
    void DidSelectPhoto(string message)
    {
        StartCoroutine(animatePhotoRoll(message));
    }


    void AnimateNormalTextureChange()
    {
        if (!canCancel)     //this is used to keep the animation cleaner (can't restart for now)
            return;
            
        if (isAnimating)
        {
            // A change already running is stopped and restarted, so the latest toggle wins.
            StopCoroutine("animatedTextureChange");
        }
        isAnimating = true;

        StartCoroutine ("animatedTextureChange");
    }

    IEnumerator animateWallpaperUp()
    {
        canCancel = false;

        SoundManager.SharedInstance.PlaySoundClip("Sounds/photobooth_background_action");

        // The speed is set back to 1 because animateWallpaperDown leaves this clip at -1.
        animatedWallpaper.GetComponent <Animation>()["wallpaper_up"].speed = 1;
        animatedWallpaper.GetComponent <Animation>().Play("wallpaper_up");
    
        while (animatedWallpaper.GetComponent <Animation>().isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator animateWallpaperDown()
    {
        // The descent replays wallpaper_up backwards from its last frame instead of using
        // wallpaper_down.
        animatedWallpaper.GetComponent <Animation>()["wallpaper_up"].speed = -1;
        animatedWallpaper.GetComponent <Animation>()["wallpaper_up"].time = animatedWallpaper.GetComponent <Animation>()["wallpaper_up"].length;
        animatedWallpaper.GetComponent <Animation>().Play("wallpaper_up");    
        // New requests are accepted again as soon as the descent starts, not only when it ends.
        canCancel = true;

        while (animatedWallpaper.GetComponent <Animation>().isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        isAnimating = false;
    }

    IEnumerator animatedTextureChange()
    {
        yield return StartCoroutine(animateWallpaperUp());

        setTextureState( WallpaperState.kNormal );

        yield return new WaitForEndOfFrame();

        ChangeTexture();

        yield return StartCoroutine(animateWallpaperDown());
    }

    void ChangeTexture()
    {
        // For example, with index 3 this stores "PhotoBoothBg3", loads that texture from
        // Resources, and moves on to 4; after 6 it wraps back to 1.
        SharedGameState.Instance.currentBackgroundName = "PhotoBoothBg" + materialIndex;

        Texture newTexture = Resources.Load("PhotoBooth/Textures/PhotoBoothBg" + materialIndex) as Texture;
        wallpaperMaterial.mainTexture = newTexture;
        materialIndex++;
        if (materialIndex > 6)
        {
            materialIndex = 1;
        }
    }

    void Update()
    {
        if(webcamTexture == null && photoRollTexture == null)
            return;

        float rotationAngle = 0.0f;
        // These defaults apply to a photo-roll texture: the scale is (1,1) and there is no
        // rotation.
        float width = 1024;
        float height = 1024;
        float maxWH = 1024;

        if(webcamTexture != null)
        {
            width = webcamTexture.width;
            height = webcamTexture.height;
            rotationAngle = webcamTexture.videoRotationAngle;
            // maxWH is the larger side, so a 1280×720 camera gives a scale of (1, 0.5625).
            maxWH = webcamTexture.width;
            if(webcamTexture.height > maxWH)
                maxWH = webcamTexture.height;
        }

        // Create the rotation matrix based on the current rotation of the device.
        Quaternion rotationMatrix = Quaternion.Euler(0, 0, rotationAngle);

        Vector2 halfScale = new Vector2(0.5f, 0.5f);

        // Multiplied right to left, the three matrices move UVs so that (0.5,0.5) sits at the
        // origin, then rotate and scale them, then move them back, so the image turns about its
        // centre.
        Matrix4x4 orientationMatrix = Matrix4x4.TRS(Vector3.zero, rotationMatrix, new Vector3(width / maxWH, height / maxWH, 1.0f));
        Matrix4x4 translateToOrigin = Matrix4x4.TRS(-halfScale, Quaternion.identity, new Vector3(1.0f, 1.0f, 1.0f));
        Matrix4x4 translateBack = Matrix4x4.TRS(halfScale, Quaternion.identity, new Vector3(1.0f, 1.0f, 1.0f));

        // Apply post-processing transform matrix to the texture.
        wallpaperMaterial.SetMatrix("_Rotation", translateBack * orientationMatrix * translateToOrigin);
    }
}
