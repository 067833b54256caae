/*
 * Plays one clip on press and another on release through the shared SoundManager pool. Each path
 * is a Resources path set in the Inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonSoundFx : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public string TouchUpClipPath;
	public string TouchDownClipPath;

	public void OnPointerDown(PointerEventData eventData)
	{
		SoundManager.SharedInstance.PlaySoundClip(TouchDownClipPath);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		SoundManager.SharedInstance.PlaySoundClip(TouchUpClipPath);
	}
}
