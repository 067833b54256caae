using UnityEngine;

public abstract class ToolImplementation {
	public CharacterHolder room;

	public virtual void Initialize () {
	}

	public virtual void SetActive (bool active) {
	}

	public virtual void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
	}

	//back to the customer's idle animation (and the blow dryer's inverted follow animations back to normal)
	public void PlayIdleAnimation () {
		room.characterAnimation.PlayIdleAnimation ();
	}

	//distance the finger moved, in the screen plane
	protected float mouseDistance (Vector3 mousePosition, Vector3 previousMousePosition) {
		return Vector2.Distance (new Vector2 (mousePosition.x, mousePosition.y), new Vector2 (previousMousePosition.x, previousMousePosition.y));
	}

	//beard and mustache strands only answer while the touch began on the face
	protected bool canTouch (Hair hair) {
		return !hair.isBeard || room.canTouchBeard;
	}
}
