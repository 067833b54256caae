using UnityEngine;

public class AccessoryGroup : MonoBehaviour {
}
