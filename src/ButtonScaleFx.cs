/*
 * Enlarges an element by 10% while it is pressed and restores the scale recorded on enable when it
 * is released or disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonScaleFx : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private Vector3 originalScale;

	void Start()
	{
		ResetScale();
	}

	void OnEnable()
	{
		// OnEnable runs before Start, so originalScale is already captured when Start calls
		// ResetScale.
		originalScale = transform.localScale;
	}

	void OnDisable() 
	{
		ResetScale();
	}

	void ResetScale()
	{
		transform.localScale = originalScale;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// The scale is multiplied rather than set, so two downs without an up compound to 1.21x
		// until the next reset.
		transform.localScale *= 1.1f;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		ResetScale();
	}
}
