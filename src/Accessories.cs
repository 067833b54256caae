using UnityEngine;
using System.Collections.Generic;

public class Accessories : MonoBehaviour {
	public bool isDraggingAccessory;
	public List<GameObject> spawnedAccessories = new List<GameObject>();
	public float zOffset = 0.1f;

	private Accessory draggedAccessory;
	private AccessoryHolder draggedFrom;

	void OnEnable () {
		FingerGestures.OnFingerDown += new FingerGestures.FingerDownEventHandler(onFingerDown);
		FingerGestures.OnFingerMove += new FingerGestures.FingerMoveEventHandler(onFingerMove);
		FingerGestures.OnFingerUp += new FingerGestures.FingerUpEventHandler(onFingerUp);
	}

	void OnDisable () {
		FingerGestures.OnFingerDown -= new FingerGestures.FingerDownEventHandler(onFingerDown);
		FingerGestures.OnFingerMove -= new FingerGestures.FingerMoveEventHandler(onFingerMove);
		FingerGestures.OnFingerUp -= new FingerGestures.FingerUpEventHandler(onFingerUp);
	}

	private void onFingerDown (int fingerIndex, Vector2 fingerPos) {
		GameObject picked = FingerUtils.PickObject(fingerPos);
		if (picked == null || isDraggingAccessory) {
			return;
		}

		Accessory accessory = picked.GetComponent<Accessory>();
		AccessoryHolder holder = picked.GetComponent<AccessoryHolder>();
		if (accessory != null && spawnedAccessories.Contains(picked)) {
			// pick up an accessory that is already on the customer
			accessory.StopFollowingHair(true);
			picked.transform.parent = null;
			draggedFrom = null;
		} else if (accessory == null && holder != null && picked.transform.parent == transform) {
			GameObject spawned = Instantiate(picked, picked.transform.position, picked.transform.rotation);
			spawned.name = picked.name;
			spawned.tag = "Accessory";
			accessory = holder.isHat ? spawned.AddComponent<Hat>() : spawned.AddComponent<Accessory>();
			accessory.isHat = holder.isHat;
			accessory.isGlasses = holder.isGlasses;
			accessory.maxAccessoryScale = holder.maxAccessoryScale;
			accessory.minAccessoryScale = holder.minAccessoryScale;
			accessory.initialScale = spawned.transform.localScale;
			accessory.parentGroup = this;
			accessory.isSpawnedAccessory = true;
			accessory.zOffset = zOffset;
			spawnedAccessories.Add(spawned);
			draggedFrom = holder;
		} else {
			return;
		}

		draggedAccessory = accessory;
		isDraggingAccessory = true;
	}

	private void onFingerMove (int fingerIndex, Vector2 fingerPos) {
		if (!isDraggingAccessory) {
			return;
		}

		Vector3 position = FingerUtils.GetWorldPos(fingerPos);
		position.z = zOffset;
		draggedAccessory.transform.position = position;

		if (!FingerUtils.tryPickObject(gameObject, fingerPos)) {
			draggedAccessory.didLeaveTable = true;
		}
	}

	private void onFingerUp (int fingerIndex, Vector2 fingerPos, float timeHeldDown) {
		if (!isDraggingAccessory) {
			return;
		}
		isDraggingAccessory = false;
		GameObject accessory = draggedAccessory.gameObject;

		if (!draggedAccessory.didLeaveTable && draggedFrom != null) {
			// never left the box: slide back into its place and go
			spawnedAccessories.Remove(accessory);
			accessory.transform.parent = draggedFrom.transform;
			accessory.AddComponent<SpawnAnimation>();
			Destroy(accessory, 0.5f);
			return;
		}

		CharacterHolder characterHolder = GameObject.Find("SetupScene").GetComponent<CharacterHolder>();
		bool placed;
		if (draggedAccessory.isHat) {
			placed = characterHolder.DropHat(accessory);
		} else {
			placed = characterHolder.DropAccessory(accessory) || characterHolder.DropHat(accessory);
		}

		if (!placed) {
			draggedAccessory.DestroyAccessory();
		}
	}
}
