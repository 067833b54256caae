using UnityEngine;

public class ToolGrow : ToolImplementation {
}
