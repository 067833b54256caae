using UnityEngine;

public abstract class ToolImplementation {
	public CharacterHolder c;
	protected CharacterHolder room { get { return c; } }

	public virtual void Initialize () { }
	public virtual void SetActive (bool active) { }
	public virtual void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) { }
	public void PlayIdleAnimation () { }

	protected float mouseDistance (Vector3 mousePosition, Vector3 previousMousePosition) {
		return Vector2.Distance(mousePosition, previousMousePosition);
	}
}
