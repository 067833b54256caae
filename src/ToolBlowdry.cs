using UnityEngine;

public class ToolBlowdry : ToolImplementation {
}
