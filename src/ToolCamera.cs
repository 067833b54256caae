using UnityEngine;

public class ToolCamera : ToolImplementation {
}
