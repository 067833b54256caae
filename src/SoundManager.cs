using System.Collections;
using UnityEngine;

/// <summary>
/// A lazily created singleton that plays clips through a pool of five AudioSources, loading clips
/// by Resources path.
/// </summary>
public class SoundManager {

	private static SoundManager sharedInstance;
	/// <summary>
	/// The constructor stores itself in sharedInstance, so the result of new can be discarded.
	/// </summary>
	public static SoundManager SharedInstance { get { if (sharedInstance == null) { new SoundManager(); sharedInstance.InitSoundManager (); } return sharedInstance; } }
	
	GameObject _soundManagerHolder;
	GameObject soundManagerHolder
	{
		get
		{
			// Rebuilt whenever Unity has destroyed the holder. The pool is cleared first so it
			// never holds destroyed sources.
			if (_soundManagerHolder == null)
			{
				_soundManagerHolder = new GameObject();
				_soundManagerHolder.name = "SoundManager";
				reusableAudioSources.RemoveRange(0, reusableAudioSources.Count);
				
				for (int i = 0; i < 5; i++)
				{
					// The backing field is already set, so this property read returns it without
					// recursing.
					var audioSource = soundManagerHolder.AddComponent<AudioSource>();
					reusableAudioSources.Add(audioSource);
				}
			}
			return _soundManagerHolder;
		}
	}
	
	ArrayList reusableAudioSources = new ArrayList();
	
	public SoundManager()
	{
		if (sharedInstance != null) {
			return;
		}
		sharedInstance = this;
	}
	
	void InitSoundManager()
	{
	}
	
	public void PlaySoundClip(string clipName)
	{
		// Reading the property ensures the holder and pool exist before the loop.
		soundManagerHolder.SetActive(true);

		// find reusable
		AudioSource reusableAudioSource = null;
		foreach (AudioSource source in reusableAudioSources)
		{
			if (source.isPlaying)
			{
				continue;
			}
			reusableAudioSource = source;
			break;
		}

		// no source found?
		if (reusableAudioSource == null)
		{
			return;
		}
		
		// play clip
		reusableAudioSource.clip = Resources.Load(clipName) as AudioClip;
		reusableAudioSource.Play();
	}

	public void PlayUniqueSoundClip(string clipNameWithPath)
	{
		soundManagerHolder.SetActive(true);
		// Only the last path segment is compared, because clip.name carries no folder. For
		// example, "Sounds/Ui/click" is compared as "click".
		string[] names = clipNameWithPath.Split('/');
		string clipName = names[names.Length-1];
		
		//loop though all the sources to see if one is playing the same name
		foreach (AudioSource source in reusableAudioSources)
		{
			if (source.isPlaying && clipName == source.clip.name)
			{
				Debug.LogWarning("already playing " + source.clip.name);
				return;
			}
		}
		
		PlaySoundClip(clipNameWithPath);
	}
	
	//this should only play the file once.. to make sure that files aren't played unecessarily we should all use the same channel
	public void PlayUniqueSoundClipInGroup(ArrayList soundNames, string pathPrefix)
	{
		soundManagerHolder.SetActive(true);
		//loop though all the sources to see if one is playing the same name
		foreach (AudioSource source in reusableAudioSources)
		{
			if (!source.isPlaying)
			{
				continue;
			}
			
			foreach (string soundName in soundNames)
			{
				// Compared with clip.name, so soundNames hold bare names without pathPrefix.
				if (soundName == source.clip.name)
				{
					return;
				}
			}
		}
		
		//just pick random
		int index = UnityEngine.Random.Range(0, soundNames.Count);
		string clipToPlay = (string)soundNames[index];
		PlaySoundClip(pathPrefix + clipToPlay);
	}
}
