// Stand-in for the Unity engine (UnityEngine): cameras, raycasts against box colliders, GUI textures,
// GUI buttons, GL and quality settings. Nothing is drawn: there is no renderer.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float depth;
        public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
        public RenderTexture targetTexture;
        float aspectSet;

        // The enabled camera on an active GameObject tagged "MainCamera".
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect
        {
            get => aspectSet > 0 ? aspectSet : pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
            set => aspectSet = value;
        }

        // A screen point as a point in the camera's own space (looking down +z) at the given depth.
        Vector3 ScreenToLocal(Vector3 p, float z)
        {
            float th = (float)System.Math.Tan(fieldOfView * 0.5 * System.Math.PI / 180);
            float nx = 2f * p.x / pixelWidth - 1f, ny = 2f * p.y / pixelHeight - 1f;
            return new Vector3(nx * th * aspect * z, ny * th * z, z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var t = transform;
            Vector3 dir = t.rotation * ScreenToLocal(position, 1f);
            return new Ray(t.position + dir * nearClipPlane, dir);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.rotation * ScreenToLocal(position, position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float th = (float)System.Math.Tan(fieldOfView * 0.5 * System.Math.PI / 180);
            float z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
            float nx = l.x / (z * th * aspect), ny = l.y / (z * th);
            return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, l.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);

        // No pixels: the target is cleared to the background colour and the camera's scripts get OnPostRender.
        public void Render()
        {
            if (targetTexture != null) targetTexture.Fill(backgroundColor);
            SendMessage("OnPostRender", null, SendMessageOptions.DontRequireReceiver);
        }

        // Once a frame, after LateUpdate: every enabled camera on an active GameObject renders, lowest depth first.
        internal static void RenderAll()
        {
            foreach (var c in FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.depth))
                if (c && c.enabled && c.gameObject.activeInHierarchy) c.Render();
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        // The nearest hit among the enabled colliders of active GameObjects whose layer is in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool any = false;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Raycast(ray, out var h, maxDistance) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
            }
            return any;
        }
    }

    public class Collider : Component
    {
        bool isOn = true;
        public bool enabled { get => isOn; set => isOn = value; }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (destroyed || !isOn || go == null || !go.activeInHierarchy) return false;
            return Cast(ray, maxDistance, ref hitInfo);
        }

        internal virtual bool Cast(Ray ray, float maxDistance, ref RaycastHit hit) => false;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                var m = transform.localToWorldMatrix;
                Vector3 e = size * 0.5f;
                var b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(m.MultiplyPoint3x4(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }

        // The ray in the box's own space (its transform's position, rotation and scale), a slab test there;
        // the parameter along the ray is the same in both spaces, so distances stay world distances.
        internal override bool Cast(Ray ray, float maxDistance, ref RaycastHit hit)
        {
            var w2l = transform.worldToLocalMatrix;
            Vector3 o = w2l.MultiplyPoint3x4(ray.origin), d = w2l.MultiplyVector(ray.direction);
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity, sign = 0;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                float s = -1;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; s = 1; }
                if (t1 > tEnter) { tEnter = t1; axis = i; sign = s; }
                if (t2 < tExit) tExit = t2;
            }
            // A ray that starts inside the box does not hit it, as in Unity.
            if (axis < 0 || tEnter > tExit || tEnter < 0 || tEnter > maxDistance) return false;
            Vector3 n = new Vector3(w2l[axis, 0], w2l[axis, 1], w2l[axis, 2]) * sign;
            hit.collider = this;
            hit.distance = tEnter;
            hit.point = ray.origin + ray.direction * tEnter;
            hit.normal = n.normalized;
            return true;
        }
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

        // Unity's GUI elements: transform.position is a viewport point, transform.localScale a fraction of
        // the screen centred on it, pixelInset an offset and size in pixels on top of that.
        public Rect GetScreenRect()
        {
            Vector3 p = transform.position, s = transform.localScale;
            float sw = Screen.width, sh = Screen.height;
            return new Rect((p.x - s.x * 0.5f) * sw + pixelInset.x, (p.y - s.y * 0.5f) * sh + pixelInset.y,
                s.x * sw + pixelInset.width, s.y * sh + pixelInset.height);
        }
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public static class GUI
    {
        // The host's side: the label of the GUI.Button to click; consumed by the button that matches.
        public static string ClickedLabel;

        public static bool Button(Rect position, string text)
        {
            if (ClickedLabel == null || ClickedLabel != text) return false;
            ClickedLabel = null;
            return true;
        }
    }

    // Immediate-mode drawing: nothing is drawn.
    public static class GL
    {
        public const int QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadPixelMatrix() { }
        public static void Viewport(Rect pixelRect) { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public static class QualitySettings
    {
        public static int antiAliasing;
    }
}
