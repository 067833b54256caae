/* The photo page's tool: the hair stays as it is while the photo is taken (CameraButton takes it). */
public class ToolCamera : ToolImplementation {
}
