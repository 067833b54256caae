using UnityEngine;

public class ToolCut : ToolImplementation {
	public int cutoffs;

	public bool Cut (Vector3 mousePosition, Vector3 previousMousePosition, Hair hair, bool fullCut) { return false; }
}
