using UnityEngine;

public class ToolRazor : ToolImplementation {
}
