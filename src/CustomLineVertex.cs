/*
 * Plain per-point data: position, colour and width, which defaults to 0.01.
 */
using UnityEngine;

public class CustomLineVertex {

	public Vector3 position = Vector3.zero;
	public Color32 color = new Color32();
	public float width = 0.01f;
}
