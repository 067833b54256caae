using UnityEngine;

public class ToolComb : ToolImplementation {
}
