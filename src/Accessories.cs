using UnityEngine;
using System.Collections.Generic;

public class Accessories : MonoBehaviour {
	public bool isDraggingAccessory;
	public List<GameObject> spawnedAccessories = new List<GameObject>();
}
