/*
 * Accessory variant that marks itself as a hat on start and records its start position.
 */
using UnityEngine;

public class Hat : Accessory
{
	void Start()
	{
		isHat = true;
		startPosition = gameObject.transform.position;
    }
}
