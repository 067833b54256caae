using UnityEngine;

public class ToolFrizz : ToolCurlStraightenFrizz {
}
