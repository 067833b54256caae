using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

// A script for fading out and loading new levels
// Does not have to be in every scene, it persists using DontDestroyOnLoad()
// Interface is static and similar to iTween:
//  AutoFade.LoadLevel(levelname, fadeout sec, fadein sec, color);
public class AutoFade : MonoBehaviour
{
    string m_LevelName = string.Empty;    

    static AutoFade m_Instance = null;                              // Our instance to allow this script to be called without a direct connection.
    /// <summary>
    /// Creates a host object on first use; AddComponent runs Awake, which also stores the instance.
    /// </summary>
    static AutoFade Instance
    {
        get
        {
            if (m_Instance == null) m_Instance = new GameObject("AutoFade").AddComponent<AutoFade>();
            return m_Instance;
        }
    }

    void Awake()
    {
        // Keeps the host alive across the scene load so Fade can finish its fade-in half.
        DontDestroyOnLoad(this);
        m_Instance = this;
    }

    IEnumerator Fade(float aFadeOutTime, float aFadeInTime, Color aColor)
    {
        bool mute = PlayerPrefs.GetInt("sound_enabled", 1) == 0;
        float targetVolume = mute ? 0.0f : 1.0f;
       
        float t = 0.0f;
        while (t < 1.0f)
        {
            // Waiting for end of frame lets the quad draw over the already rendered scene.
            yield return new WaitForEndOfFrame();
            // The default 0.2 s fade-out takes about 12 frames at 60 fps. A zero fade time gives
            // infinity, which Clamp01 turns into 1, so it finishes in one frame.
            t = Mathf.Clamp01(t + Time.deltaTime / aFadeOutTime);
            FullscreenQuad.DrawFullScreenQuad(aColor, t);
            AudioListener.volume = targetVolume - t;
        }

        // An empty name only fades out and back in, without loading anything.
        if (m_LevelName != string.Empty)
        {
            // The target level goes through SharedGameState, then "LoaderScene" is loaded.
            SharedGameState.Instance.levelToLoad = m_LevelName;
            SceneManager.LoadScene("LoaderScene");
        }

        while (t > 0.0f)
        {
            yield return new WaitForEndOfFrame();
            t = Mathf.Clamp01(t - Time.deltaTime / aFadeInTime);
            FullscreenQuad.DrawFullScreenQuad(aColor, t);
            AudioListener.volume = targetVolume - t;
        }
        AudioListener.volume = targetVolume;
    }

    void StartFade(float aFadeOutTime, float aFadeInTime, Color aColor)
    {
        StartCoroutine(Fade(aFadeOutTime, aFadeInTime, aColor));
    }

    public static void LoadLevel(string aLevelName, float aFadeOutTime, float aFadeInTime, Color aColor)
    {
        Instance.m_LevelName = aLevelName;
        Instance.StartFade(aFadeOutTime, aFadeInTime, aColor);
    }

    public static void LoadLevel(string alevelname)
    {
        LoadLevel(alevelname, 0.2f, 1.2f, Color.white);
    }
}
