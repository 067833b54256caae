// Stand-in for the FingerGestures asset-store plug-in: one persistent component that, while enabled,
// turns the engine's mouse button 0 and mouse position (set by the host) into the finger events of finger 0.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);

    public class Finger
    {
        public Vector2 Position { get; internal set; }
        public Vector2 PreviousPosition { get; internal set; }
        internal bool down;
        internal float downTime;
    }

    const int MaxFingers = 5;
    static FingerGestures instance;
    static readonly Finger[] fingers = { new Finger(), new Finger(), new Finger(), new Finger(), new Finger() };
    static FingerDownEventHandler fingerDown;
    static FingerMoveEventHandler fingerMove;
    static FingerUpEventHandler fingerUp;
    bool waitForRelease;

    public static FingerGestures Instance
    {
        get
        {
            if (!instance) instance = FindObjectOfType<FingerGestures>();
            if (!instance)
            {
                var go = new GameObject("FingerGestures");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<FingerGestures>();
            }
            return instance;
        }
    }

    public static event FingerDownEventHandler OnFingerDown { add { EnsureInstance(); fingerDown += value; } remove { fingerDown -= value; } }
    public static event FingerMoveEventHandler OnFingerMove { add { EnsureInstance(); fingerMove += value; } remove { fingerMove -= value; } }
    public static event FingerUpEventHandler OnFingerUp { add { EnsureInstance(); fingerUp += value; } remove { fingerUp -= value; } }

    static void EnsureInstance() { var _ = Instance; }

    public static Finger GetFinger(int index) => index >= 0 && index < MaxFingers ? fingers[index] : null;

    void Awake()
    {
        if (!instance) instance = this;
    }

    void OnEnable()
    {
        // A press that was already held when the component came back belongs to whatever disabled it.
        waitForRelease = Input.GetMouseButton(0);
    }

    void OnDisable()
    {
        fingers[0].down = false;
    }

    void Update()
    {
        if (instance != this) return;
        Finger f = fingers[0];
        bool held = Input.GetMouseButton(0);
        Vector2 pos = Input.mousePosition;
        if (waitForRelease)
        {
            if (!held) waitForRelease = false;
            return;
        }
        f.PreviousPosition = f.Position;
        if (held && !f.down)
        {
            f.down = true;
            f.downTime = Time.time;
            f.Position = f.PreviousPosition = pos;
            fingerDown?.Invoke(0, pos);
            return;
        }
        if (!f.down) { f.Position = f.PreviousPosition = pos; return; }
        f.Position = pos;
        if (pos != f.PreviousPosition) fingerMove?.Invoke(0, pos);
        if (!held)
        {
            f.down = false;
            fingerUp?.Invoke(0, pos, Time.time - f.downTime);
        }
    }
}
