/*
 * Plays tool sound effects through three kinds of AudioSource. These are the public per-tool
 * sources, a pool of five reusable sources for one-shot clips, and one lazily created source per
 * clip name for sounds that must not overlap themselves. Clips are loaded by name from Resources
 * under "Sounds/". The continuous tool sounds start through guarded Play methods that can be
 * called every frame. StopAllSounds ends them, fading some out instead of cutting them.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using System.Xml.Serialization;


public class ToolSounds : MonoBehaviour {
    
    /// <summary>
    /// Holds five sources created in Start; a one-shot is dropped when all of them are busy.
    /// </summary>
    private ArrayList reusableAudioSources = new ArrayList();
    
    // <clipName, source>
    private Dictionary<string, AudioSource> permanentAudioSources = new Dictionary<string, AudioSource>();
    
    /// <summary>
    /// Start does not assign these, so each must be set before its Play or Stop method runs.
    /// </summary>
    public AudioSource razor;
    public AudioSource blowDry;
    public AudioSource shower;
    public AudioSource grow;
    public AudioSource spray;
    public AudioSource curl;
    public AudioSource straighten;
    public AudioSource frizz;
    public AudioSource shampoo;
    public AudioSource showerHitsHead;
    public AudioSource shaveMachineHitsHair;

	void Start () {
        for (int i=0;i<5;++i)
        {
            AudioSource source = gameObject.AddComponent<AudioSource>();
            reusableAudioSources.Add(source);
        }
        
        
        // Overwrites any value already in the field with a looping shave clip, which is left
        // stopped.
        shaveMachineHitsHair = gameObject.AddComponent<AudioSource>();
        shaveMachineHitsHair.clip = Resources.Load("Sounds/shave_action2") as AudioClip;
        shaveMachineHitsHair.loop = true;
        shaveMachineHitsHair.Stop();
	}
	
    public void PlayRazor() {
        // The isPlaying guard lets callers invoke these every frame without restarting the clip.
        if (!razor.isPlaying) razor.Play();
    }
    
    public void PlayBlowDry() {
        if (!blowDry.isPlaying) blowDry.Play();
    }
    
    public void PlayCurl() {
        // Curl, frizz and straighten start through FadeOutSound.FadeInAudioSource instead of a
        // direct Play.
        if (!curl.isPlaying) FadeOutSound.FadeInAudioSource(curl);
    }

    public void PlayFrizz() {
        if (!frizz.isPlaying) FadeOutSound.FadeInAudioSource(frizz);
    }

    public void PlayStraighten() {
        if (!straighten.isPlaying) FadeOutSound.FadeInAudioSource(straighten);
    }

    public void PlayShower() {
        if (!shower.isPlaying) shower.Play();
    }
    
    public void PlayGrow() {
        if (!grow.isPlaying) grow.Play();
    }
    
    public void PlayShampoo() {
        if (!shampoo.isPlaying) shampoo.Play();
    }

    public void PlaySpray() {
        if (!spray.isPlaying) spray.Play();
    }
    
    public void PlayCamera() {
        PlaySound("camera_action");
    }
    
    public void PlayWaterHitsHeadSound() {
        if (!showerHitsHead.isPlaying) showerHitsHead.Play();
    }
    public void StopWaterHitsHeadSound() {
        if (showerHitsHead.isPlaying) showerHitsHead.Stop();
    }
    
    public void DidSelectTool() {
        // Chooses a selection clip from the tool now active in the shared state; for example, kCut
        // plays "scissors_select". A tool outside these cases plays nothing.
        switch (SharedGameState.Instance.activeTool) {
            case ActiveTool.kBlowDry:
                PlaySound("hairdry_select");
                break;
            case ActiveTool.kColor:
                PlaySound("spray_select");
                break;
            case ActiveTool.kComb:
                PlaySound("comb_select");
                break;
            case ActiveTool.kCut:
                PlaySound("scissors_select");
                break;
            case ActiveTool.kGrow:
                PlaySound("grow_select");
                break;
            case ActiveTool.kShave:
                PlaySound("shave_select");
                break;
            case ActiveTool.kRazor:
                PlaySound("razor_select");
                break;
            case ActiveTool.kShower:
                PlaySound("shower_select");
                break;
            case ActiveTool.kStraighten:
                PlaySound("straightener_select");
                break;
            case ActiveTool.kCurl:
                PlaySound("curl_select");
                break;
            case ActiveTool.kFrizz:
                PlaySound("frizz_select");
                break;
            case ActiveTool.kTowel:
                PlaySound("towel_select");
                break;
            case ActiveTool.kShampoo:
                PlaySound("shampoo_select");
                break;
            default:
                //ERROR
                break;

        }
    }
    
    public void PlayUniqueSound(string clipName)
    {
        AudioSource source = null;
        
        // The first call for a name creates and keeps a source for it. Later calls reuse that
        // source, so the same clip never plays twice at once.
        if (!permanentAudioSources.TryGetValue(clipName, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Resources.Load("Sounds/" + clipName) as AudioClip;
            permanentAudioSources.Add(clipName, source);
        }
        
        if (!source.isPlaying) source.Play();
    }
    
    private void PlaySound(string clipName)
    {
        AudioSource source = null;
        // Takes the first idle pool source; when all five are busy, the request is skipped without
        // notice.
        foreach (AudioSource item in reusableAudioSources)
        {
            if (!item.isPlaying)
            {
                source = item;
                break;
            }
        }
        
        if (source == null) return;
        
        // The clip is reloaded from Resources on every call and replaces whatever the pooled
        // source last played.
        source.clip = Resources.Load("Sounds/" + clipName) as AudioClip;
        source.Play();
    }
    
    public void StopAllSounds() {
        // Razor, shower, grow and water-on-head stop at once; the others fade out.
        razor.Stop();
        shower.Stop();
        grow.Stop();
        FadeOutSound.FadeOutAudioSource(blowDry);
        FadeOutSound.FadeOutAudioSource(spray);
        FadeOutSound.FadeOutAudioSource(curl);
        FadeOutSound.FadeOutAudioSource(frizz);
        FadeOutSound.FadeOutAudioSource(straighten);
        FadeOutSound.FadeOutAudioSource(shampoo);
        showerHitsHead.Stop();
    }
}
