using UnityEngine;

public class ToolCurl : ToolCurlStraightenFrizz {
}
