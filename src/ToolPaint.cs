using UnityEngine;

public class ToolPaint : ToolImplementation {
}
