/*
 * Shower tool. Each frame, every hair point that lies within 0.2 horizontally of the pointer gets
 * wetter and sinks, and that hair loses its shampoo. The shower handle is moved to the pointer at
 * depth 0.2 and started. A downward ray against the head collider turns the water-on-head sound on
 * or off, and the shower sound and character animation play. Deactivating the tool stops the
 * handle, sounds and animation, and resets the shared active tool if the shower was the active
 * one.
 */
using UnityEngine;

public class ToolShower : ToolImplementation {

	private GameObject _showerColliderLeft;
	private GameObject _showerColliderRight;
	private ShowerHandle _showerHandle;
	
	private GameObject showerColliderLeft
	{
		get {
			// The name lookup runs only while the cache is null, so a missing object is searched
			// for again on every access.
			if (_showerColliderLeft == null)
			{
				_showerColliderLeft = GameObject.Find("ShowerParticleCollider_Left");
			}
			return _showerColliderLeft;
		}
	}
	
	private GameObject showerColliderRight
	{
		get {
			if (_showerColliderRight == null)
			{
				_showerColliderRight = GameObject.Find("ShowerParticleCollider_Right");
			}
			return _showerColliderRight;
		}
	}
	
	private ShowerHandle showerHandle
	{
		get {
			if (_showerHandle == null)
			{
				GameObject showerHandleObject = GameObject.Find("ShowerHandle");
				// If no object named ShowerHandle exists, the cache stays null and the search
				// repeats on the next access.
				if (showerHandleObject != null) {
					_showerHandle = showerHandleObject.GetComponent<ShowerHandle>();
				}
			}
			return _showerHandle;
		}
	}
	
	public ToolShower () {
	}

	public override void SetActive (bool active) {
		if (!active) {
			showerHandle.SetInactive();
			showerHandle.StopShower();
			PlayIdleAnimation();
			room.toolSounds.StopAllSounds();
			
			if (SharedGameState.Instance.activeTool == ActiveTool.kShower) {
				SharedGameState.Instance.activeTool = ActiveTool.kNoTool;
			}
		} 
	}

	public override void Action (Vector3 mousePosition, Vector3 previousMousePosition, float dt) {
		for (int i = 0; i < room.hairCount; i++) {
			Shower (mousePosition, dt, room.hairs[i]);
		}
		
		showerHandle.MoveTo(new Vector3(mousePosition.x, mousePosition.y, 0.2f));
		
		showerHandle.Shower();

		if (didHitHead(mousePosition))
		{
			room.toolSounds.PlayWaterHitsHeadSound();
		}
		else
		{
			room.toolSounds.StopWaterHitsHeadSound();
		}
		
		room.toolSounds.PlayShower();
		
		room.characterAnimation.PlayShowerAnimation();

		room.hairUpdates = 10;
	}
	
	private void Shower (Vector3 mousePosition, float dt, Hair hair) {

		bool isUnderShower = false;
		// Starts at 1, so the anchor p[0] never moves. Points go to world space to compare with
		// the world pointer x, sink by i*1.2*dt, then come back to local space. For example, at dt
		// 0.02, p[3] drops 0.072 and p[1] drops 0.024.
		for (int i = 1; i < 4; i++) {
			Vector2 tempP = hair.customLineRenderer.transform.TransformPoint (hair.p [i]);
			
			float diff = mousePosition.x - tempP.x;
			if (diff < 0.2f && diff > -0.2f) {
				
				// A shaved hair is not wetted or moved, but it still counts as under the shower,
				// so its shampoo is removed.
				if (!hair.isShaved) {
					hair.wetFactor += 0.048f * dt;
					tempP.y -= i * 1.2f * dt;
					hair.p [i] = hair.customLineRenderer.transform.InverseTransformPoint (tempP);
					hair.goDownFramesLeft = 10;
				}
				
				isUnderShower = true;
			}
		}
		
		if (isUnderShower) {
			hair.shampooFactor = -0.1f;
			hair.RemoveShampoo ();
			hair.UpdateColors ();
			hair.limitLength ();
			hair.UpdatePositions ();
		}
	}

	private bool didHitHead(Vector3 mousePosition) {
		Ray ray = new Ray();
		ray.origin = mousePosition;
		ray.direction = Vector3.down;

		RaycastHit hit;
		// Casts straight down from the pointer, tested against the head collider only, with a
		// maximum length of 100.
		if (room.headCollider.GetComponent<Collider>().Raycast(ray, out hit, 100) ) {
			return true;
		}
		
		return false;
	}
}
