using UnityEngine;

public class ToolCurlStraightenFrizz : ToolImplementation {
}
