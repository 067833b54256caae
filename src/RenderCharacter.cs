/*
 * Builds one character under this object and renders it through a RenderTextureCamera component on
 * the assigned camera. startRender freezes the select clip on its first frame and starts the
 * camera a frame later. didFinishRender polls the camera and, once it reports done, shuts the
 * camera off and destroys the character. PlayAnimation rebuilds the character and restarts the
 * camera, then plays the select sound and lets the clip run after the render finishes.
 */
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RenderCharacter :  MonoBehaviour {
    private GameObject character;
    private CharacterHolder characterHolder;
    public string haircutName;
    public string lowHaircutName;
    public string characterName;
    public Camera renderCamera;
    public string selectSoundName = string.Empty;

    /// <summary>
    /// Set at the start of startRender, so any later call returns at once.
    /// </summary>
    bool didStartRender = false;

    void Start() {
    }

    public void startRender()
    {
        //Only call once or will crash MEMORY!!!!
        if (didStartRender)
            return;

        didStartRender = true;
        initCharacter();


        Animation anim = character.GetComponent<Animation>();
        anim.Play("select");
        anim["select"].speed = 0;
        anim["select"].time = 0;

        StartCoroutine(startCamera());
    }

    IEnumerator startCamera()
    {
        // Waits one frame after the character is built before the camera starts rendering.
        yield return new WaitForEndOfFrame();

        RenderTextureCamera rtc = renderCamera.GetComponent<RenderTextureCamera>();
        rtc.StartRender();
    }

    public bool didFinishRender()
    {
        RenderTextureCamera rtc = renderCamera.GetComponent<RenderTextureCamera>();
        // Each call that sees the finished flag turns the camera off and destroys the character,
        // so callers poll this until it returns true.
        if (rtc.didFinishRender)
            turnOffCamera();

        return rtc.didFinishRender;
    }

    void turnOffCamera()
    {
        renderCamera.enabled = false;
        renderCamera.gameObject.SetActive(false);

        //Release all memory from the character at the end of 1 cycle.
        //Do not release memory until every single gui element that uses 
        //this model has released its texture2d map.

        GameObject.Destroy(characterHolder.character);
        GameObject.Destroy(characterHolder);
        GameObject.Destroy(character);

        Resources.UnloadUnusedAssets();
    }

    void initCharacter()
    {
        string characterName = this.characterName;
        if (SharedGameState.Instance.shouldUseLowPolyCharacters())
        {
            characterName += "_low";
            // In low-poly mode haircutName is overwritten with lowHaircutName, so later calls keep
            // using the low-poly haircut name.
            haircutName = lowHaircutName;
        }

        this.character = (GameObject)GameObject.Instantiate(Resources.Load("Characters/" + characterName, typeof(GameObject)));
        // The CharacterHolder is added to this object, not to the character, and turnOffCamera
        // destroys it again.
        this.characterHolder = this.gameObject.AddComponent<CharacterHolder>();
        this.characterHolder.character = this.character;

        characterHolder.SetupHair();
        characterHolder.ignoreAll = true;

        if (SharedGameState.Instance.shouldUseLowPolyCharacters())
        {
            SaveHair.LoadHaircutIntoCharacterHolder(characterHolder, lowHaircutName);
        }
        else
        {
            SaveHair.LoadHaircutIntoCharacterHolder(characterHolder, haircutName);
        }

        character.transform.parent = this.gameObject.transform;
        character.transform.localPosition = Vector3.zero;
    }

    public void PlayAnimation() {
        initCharacter();

        Animation anim = character.GetComponent<Animation>();
        anim["select"].speed = 0;
        anim["select"].time = 0;
        anim.Play("select");

        renderCamera.gameObject.SetActive(true);
        renderCamera.enabled = true;

        RenderTextureCamera rtc = renderCamera.GetComponent<RenderTextureCamera>();
        // Clearing the flag makes playSelectAnimation wait for a fresh render rather than the
        // earlier one.
        rtc.didFinishRender = false;

        StartCoroutine(playSelectAnimation());
    }

    IEnumerator playSelectAnimation() {
        RenderTextureCamera rtc = renderCamera.GetComponent<RenderTextureCamera>();

        while (!rtc.didFinishRender)
    	{
            yield return new WaitForEndOfFrame();
    	}
		// After the render completes, a 0.1 second pause comes before the sound and before the
		// frozen select clip is set running at speed 1.
		yield return new WaitForSeconds(0.1f);

        if (selectSoundName != string.Empty)
	    {
            SoundManager.SharedInstance.PlaySoundClip(selectSoundName);
	    }

        character.GetComponent<Animation>()["select"].speed = 1;
    }
}
