/*
 * Renders each character photo frame once at startup into its own temporary render texture. It
 * re-renders a photo live, with its select animation, when that photo is picked.
 * renderAllCharacters and renderCharacter call each other as a chain: each step poses the next
 * photo's character under renderNode, renders it once, destroys it and unloads unused assets.
 * After the last photo, the cover plane is hidden and the frames' colliders are enabled. Photos
 * are shown or hidden to match the freemium state, and OnDestroy releases the temporary textures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PhotoRenderer : MonoBehaviour, IFreemiumStateListener {

    public GameObject[] photoFrames;
    public Camera renderCamera;
    public GameObject renderNode;

    /// <summary>
    /// Each temporary texture handed to a photo is added here, so OnDestroy can return it with
    /// ReleaseTemporary.
    /// </summary>
    List<RenderTexture> renderTextures = new List<RenderTexture>();
    List<CharacterPhoto> characterPhotos = new List<CharacterPhoto>();
    private GameObject character;
    private CharacterHolder characterHolder;

    Coroutine renderCharacterCoroutine;

    /// <summary>
    /// Index of the next photo to render; HasFinishedRenderingCharacters compares it with the photo
    /// count.
    /// </summary>
    int currentIndex = 0;
    
    void OnEnable()  { SharedGameState.Instance.FreemiumStateChange += OnFreemiumStateChange; }
    void OnDisable() { SharedGameState.Instance.FreemiumStateChange -= OnFreemiumStateChange; }

    private void Start()
    {
       loadCharacterPhotos();
       renderAllCharacters();
       // Applies the current state at once; because the first render has only just started,
       // matching photos are shown with colliders off unless the list is empty.
       OnFreemiumStateChange(SharedGameState.Instance.FreemiumState);
    }

    void OnDestroy()
    {
        if (renderCamera != null)
        {
			Destroy(renderCamera.targetTexture);
			Destroy(renderCamera);
        }

        Destroy(renderNode);

        renderTextures.ForEach(RenderTexture.ReleaseTemporary);
        renderTextures.Clear();
        characterPhotos.Clear();
        renderTextures = null;
    }

    public void OnFreemiumStateChange(FreemiumState state) 
    {
        UpdateActivePhotos(state);
    }

    void UpdateActivePhotos(FreemiumState state) {
        foreach(CharacterPhoto photo in characterPhotos) {
            if(photo.freemiumState == state) {
                // Matching photos get an active collider only after every photo has been rendered.
                photo.GetComponent<Collider>().enabled = HasFinishedRenderingCharacters();
                photo.gameObject.SetActive(true);
            } else {
                photo.GetComponent<Collider>().enabled = false;
                photo.gameObject.SetActive(false);
            }
        }
    }

    void loadCharacterPhotos()
    {
        currentIndex = 0;
        renderTextures.Clear();
        characterPhotos.Clear();

        foreach (GameObject frame in photoFrames)
        {
            CharacterPhoto photo = frame.GetComponent<CharacterPhoto>();
            characterPhotos.Add(photo);

            // Colliders stay off during rendering; renderAllCharacters turns them on for every
            // frame when the chain ends.
            frame.GetComponent<Collider>().enabled = false;
        }
    }

    bool HasFinishedRenderingCharacters()
    {
        return currentIndex >= characterPhotos.Count;
    }

    void renderAllCharacters()
    {
        if (renderCharacterCoroutine != null)
            StopCoroutine(renderCharacterCoroutine);

        if (!HasFinishedRenderingCharacters())
        {
            // currentIndex advances before the coroutine starts, so the next call moves on to the
            // following photo.
            renderCharacterCoroutine = StartCoroutine(renderCharacter(characterPhotos[currentIndex++]));
        }
        else
        {
            GameObject coverPlane = GameObject.Find("CoverPlane");
            if (coverPlane != null)
            {
                coverPlane.SetActive(false);
            }

            FadeInStartScene fadeInStartScene = gameObject.GetComponent<FadeInStartScene>();
            fadeInStartScene.keepFlash = false;
			
			foreach (GameObject frame in photoFrames)
			{
				frame.GetComponent<Collider>().enabled = true;
			}
            
            SharedGameState.Instance.didShowStartScreen = true;
        }
    }

    RenderTexture getRenderTexture()
    {
        // Screens wider than 1024 pixels get 512 by 512 textures and others get 256 by 256, each
        // with a 16-bit depth buffer.
        if (Screen.width > 1024)
		    return RenderTexture.GetTemporary(512, 512, 16, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
		else
			return RenderTexture.GetTemporary(256, 256, 16, RenderTextureFormat.Default, RenderTextureReadWrite.Default);
    }

    IEnumerator renderCharacter(CharacterPhoto cPhoto)
    {
        RenderTexture texture = getRenderTexture();
    	
		renderCamera.targetTexture = texture;

        cPhoto.photo.GetComponent<Renderer>().material.mainTexture = texture;
    	
		renderCamera.enabled = true;
        initCharacter(cPhoto);
        
		// Forces one render into the photo's texture; the camera is switched off after the frame,
		// so the texture keeps this single image.
		renderCamera.Render();

        yield return new WaitForEndOfFrame();

        renderCamera.enabled = false;
        renderCamera.targetTexture = null;

        renderTextures.Add(texture);

        RenderTexture.active = null;

        //Release Memory USED by models.
        ResetCharacterAndHolder();

        // Waits one more frame after removing the character before unloading assets, then
        // continues with the next photo.
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();

        renderAllCharacters();
    }

    void ResetCharacterAndHolder()
    {
        if (characterHolder != null)
        {
            characterHolder.gameObject.SetActive(false);
            if (characterHolder.character != null)
            {
                Destroy(characterHolder.character);
                characterHolder.character = null;
            }

            Destroy(characterHolder);
            characterHolder = null;
        }

        if (character != null)
        {
            this.character.SetActive(false);
            Destroy(character);
        }
    }

    void initCharacter(CharacterPhoto p)
    {
        string characterName = p.model;
        if (SharedGameState.Instance.shouldUseLowPolyCharacters())
        {
            characterName += "_low";
        }

        // Any earlier character is removed first, so only one character sits under renderNode at a
        // time.
        ResetCharacterAndHolder();

        this.character = GameObject.Instantiate(Resources.Load<GameObject>("Characters/" + characterName));
        this.characterHolder = this.character.AddComponent<CharacterHolder>();
        this.characterHolder.character = this.character;

        characterHolder.SetupHair();
        characterHolder.ignoreAll = true;

        // Low-poly mode swaps both the model, through the _low suffix, and the haircut to the
        // photo's low-poly variant.
        if (SharedGameState.Instance.shouldUseLowPolyCharacters())
        {
            SaveHair.LoadHaircutIntoCharacterHolder(characterHolder, p.haircutLow);
        }
        else
        {
            SaveHair.LoadHaircutIntoCharacterHolder(characterHolder, p.haircut);
        }

        character.transform.parent = renderNode.transform;
        character.transform.localPosition = new Vector3(0, p.characterOffsetY, 0);

        Animation anim = character.GetComponent<Animation>();
        // Holding select at time 0 with speed 0 freezes the character on the clip's first frame.
        anim["select"].speed = 0;
        anim["select"].time = 0;
        anim.Play("select");
    }

    IEnumerator initCharacterAndAnimatePhoto(CharacterPhoto photo)
    {
        initCharacter(photo);

        yield return new WaitForEndOfFrame (); // needed for hair to animate properly

        // Unlike the startup render, the camera stays enabled, so the photo shows the character
        // animating live; the texture is also kept for release.
        RenderTexture texture = getRenderTexture();
        renderCamera.targetTexture = texture;
        renderTextures.Add(texture);

        photo.photo.GetComponent<Renderer>().material.mainTexture = texture;
        renderCamera.enabled = true;

        yield return new WaitForEndOfFrame (); // needed to prevent character flickering

        Animation anim = character.GetComponent<Animation>();
        anim.Stop();
        anim["select"].time = 0.0f;
        anim["select"].speed = 1.0f;
        anim.Play("select");

        if (photo.selectSoundName != string.Empty)
        {
            SoundManager.SharedInstance.PlaySoundClip(photo.selectSoundName);
        }
    }

    public void animatePhoto(GameObject photo)
    {
        // Matches the tapped object against the loaded photos; any other object is ignored.
        foreach (CharacterPhoto p in characterPhotos)
        {
            if (p.gameObject == photo)
            {
                StartCoroutine(initCharacterAndAnimatePhoto(p));
                break;
            }
        }
    }
} // end PhotoRenderer
