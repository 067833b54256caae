// The host: plays Unity's part. It starts a fresh engine with the scenes and prefabs, runs a script of
// touches, clicks and keys frame by frame, and prints the engine's log as it happens, with the time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public class GameHost
    {
        static GameHost current;
        static GameHost() { Engine.Logged += line => current?.Print(line); }

        readonly TextWriter writer;
        Vector2 finger;

        // Every printed line, as "[  1.23] text" (Time.time, then the line).
        public readonly List<string> Lines = new List<string>();
        public event Action<string> Output;
        public string DataFolder { get; }

        public GameHost(string dataFolder, TextWriter writer = null, int seed = 1)
        {
            this.writer = writer;
            DataFolder = dataFolder;
            Engine.Reset(dataFolder);
            current = this;
            UnityEngine.Random.InitState(seed);
            // a new run of the game starts afresh, as a new process would: SharedGameState, fade material, store, device facts
            typeof(SharedGameState).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, null);
            typeof(FullscreenQuad).GetField("m_Material", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, null);
            typeof(Telvelix.IAP.IAPStore).GetField("storeController", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, null);
            typeof(MelreDor.Facade).GetField("deviceInfo", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, null);
            Engine.Build<object>(() => { Prefabs.RegisterAll(); return null; });
            Scenes.RegisterAll();
            var watcher = new GameObject("HostScreenWatcher");
            UnityEngine.Object.DontDestroyOnLoad(watcher);
            watcher.AddComponent<ScreenWatcher>();
        }

        public void Print(string line)
        {
            string text = string.Format(CultureInfo.InvariantCulture, "[{0,6:F2}] {1}", Time.time, line);
            Lines.Add(text);
            writer?.WriteLine(text);
            Output?.Invoke(text);
        }

        static string Strip(string line)
        {
            line = line.Trim();
            return line.StartsWith("#") ? "" : line;
        }

        // Runs a script; the first scene is StartScreen unless the script starts with `scene NAME`.
        public void Run(IEnumerable<string> lines)
        {
            var list = lines.Select(Strip).Where(l => l != "").ToList();
            if (list.Count == 0 || !list[0].Split(' ')[0].Equals("scene", StringComparison.OrdinalIgnoreCase)) Execute("scene StartScreen");
            foreach (var line in list)
            {
                if (Engine.QuitRequested) { Print("host: the application quit, the script stops"); break; }
                Execute(line);
            }
        }

        public void Execute(string commandLine)
        {
            string line = Strip(commandLine);
            if (line == "") return;
            Print("> " + line);
            try { Command(line); }
            catch (Exception e) { Print("error: " + e.GetType().Name + ": " + e.Message); }
        }

        void Command(string line)
        {
            var a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string arg = a.Length > 1 ? line.Substring(a[0].Length).Trim() : null;
            switch (a[0].ToLowerInvariant())
            {
                case "scene":
                    Engine.LoadScene(arg);
                    Engine.Step();
                    break;
                case "wait":
                    if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) Engine.Run(s);
                    else Print("error: wait needs seconds: " + line);
                    break;
                case "tap":
                    if (Point(arg) is Vector2 t) { Touch(true, t, 3); Touch(false, t, 1); }
                    break;
                case "drag":
                    Drag(a, line);
                    break;
                case "down":
                case "move":
                    if (Point(arg) is Vector2 p) Touch(true, p, 1);
                    break;
                case "up":
                    Touch(false, finger, 1);
                    break;
                case "click":
                    Click(arg);
                    break;
                case "key":
                    if (a.Length > 1 && Enum.TryParse(a[1], true, out KeyCode key))
                        for (int f = a.Length > 2 ? (int)Math.Round(float.Parse(a[2], CultureInfo.InvariantCulture) * 60) : 1; f > 0; f--) { Input.PressKey(key); Engine.Step(); }
                    else Print("error: unknown key " + arg);
                    break;
                case "show":
                    if (arg == "hair") ShowHair(); else Show();
                    break;
                default:
                    Print("error: unknown command: " + line);
                    break;
            }
        }

        void Touch(bool down, Vector2 at, int frames)
        {
            finger = at;
            Input.SetMouse(down, at);
            for (int i = 0; i < frames; i++) Engine.Step();
        }

        // drag A B [SECONDS]: down at A, moves frame by frame, up at B.
        void Drag(string[] a, string line)
        {
            float seconds = 0.5f;
            if (a.Length < 3 || a.Length > 4 || (a.Length == 4 && !float.TryParse(a[3], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)))
            {
                Print("error: drag needs two targets and maybe seconds: " + line);
                return;
            }
            if (!(Point(a[1]) is Vector2 from) || !(Point(a[2]) is Vector2 to)) return;
            Touch(true, from, 1);
            int frames = Math.Max(1, (int)Math.Round(seconds * 60));
            for (int i = 1; i <= frames; i++) Touch(true, Vector2.Lerp(from, to, (float)i / frames), 1);
            Touch(false, to, 1);
        }

        // A UI Button or Toggle on or under that object, through the event system; else an OnGUI button by label.
        void Click(string name)
        {
            var go = name == null ? null : GameObject.Find(name);
            if (go != null)
            {
                var target = go.GetComponent<Selectable>() ?? go.GetComponentInChildren<Selectable>();
                if (!EventSystem.Click(target != null ? target.gameObject : go)) Print("error: no enabled event system takes the click on " + name);
            }
            else
            {
                Print("host: no object " + name + ", clicking the OnGUI button labelled so");
                GUI.ClickedLabel = name;
            }
            Engine.Step();
        }

        public GameObject Find(string name) => GameObject.Find(name);

        // A target's screen point: "x,y" pixels, or a GameObject's centre of its GUITexture or its transform's
        // position through the main camera. Null (and an error line) when there is no such target.
        public Vector2? Point(string target)
        {
            var p = ScreenPoint(target);
            if (p == null) Print("error: unknown target " + target);
            else if (p.Value.x < 0 || p.Value.y < 0 || p.Value.x > Screen.width || p.Value.y > Screen.height)
            {
                Print("error: " + target + " is off the screen at " + Xy(p));
                return null;
            }
            return p;
        }

        public Vector2? ScreenPoint(string target)
        {
            if (target == null) return null;
            var xy = target.Split(',');
            if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                return new Vector2(x, y);
            var go = GameObject.Find(target);
            return go == null ? null : ScreenPoint(go);
        }

        public Vector2? ScreenPoint(GameObject go)
        {
            var gui = go.GetComponent<GUITexture>();
            if (gui != null) return gui.GetScreenRect().center;
            return ScreenPoint(go.transform.position);
        }

        public Vector2? ScreenPoint(Vector3 world)
        {
            var cam = Camera.main;
            if (cam == null) return null;
            var p = cam.WorldToScreenPoint(world);
            return p.z <= 0 ? null : new Vector2(p.x, p.y);
        }

        static string Xy(Vector2? p) => p is Vector2 v ? string.Format(CultureInfo.InvariantCulture, "({0:F0},{1:F0})", v.x, v.y) : "(off screen)";
        static string Hex(Color32 c) => $"#{c.r:X2}{c.g:X2}{c.b:X2}";

        public void Show()
        {
            var s = SharedGameState.Instance;
            Print("scene: " + SceneManager.GetActiveScene().name);
            Print($"state: tool {s.activeTool}, model {s.currentModel}, haircut {s.currentHaircut}, {s.FreemiumState}");
            Print("news panel: " + (MelreDor.Controller.Instance.IsGUIShowing ? "shown" : "hidden"));
            var shop = UnityEngine.Object.FindObjectOfType<Shop>();
            if (shop == null) Print("shop: none");
            else
            {
                Print("shop: " + (shop.IsVisible ? "visible" : "hidden") + ", shop button " + (shop.ShopButton.activeInHierarchy ? "shown" : "hidden"));
                var panel = shop.ShopPanel.GetComponent<ShopPanel>();
                Print("shop panel: " + (shop.ShopPanel.activeInHierarchy ? "shown \"" + panel.BoxText.text + "\" buy \"" + panel.BuyButtonTopText.text + "\"" : "hidden"));
                var m = shop.MessagePanel;
                Print("message: " + (m.gameObject.activeInHierarchy ? "\"" + m.Title.text + "\" \"" + m.Body.text + "\"" : "hidden"));
                var gate = shop.ParentalLock;
                Print("gate: " + (gate.gameObject.activeInHierarchy ? gate.CurrentState + " \"" + gate.GetComponentInChildren<Text>()?.text + "\"" : "hidden"));
            }
            Print("gui shown: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<GUITexture>().Where(g => g.color.a >= 0.5f).Select(g => g.name)));
            var photos = UnityEngine.Object.FindObjectOfType<PhotoRenderer>()?.photoFrames.Where(f => f.activeInHierarchy).ToList();
            if (photos != null)
                Print("photos: " + string.Join(", ", photos.Select(f => f.name + (f.GetComponent<Collider>().enabled ? "" : " (not touchable yet)"))));
            var table = UnityEngine.Object.FindObjectOfType<ToolsTable>();
            if (table != null)
            {
                float x = table.cameraHolder.transform.position.x;
                var page = table.GetComponentsInChildren<ToolGroup>().OrderBy(g => Math.Abs(g.transform.position.x - x)).FirstOrDefault();
                Print(string.Format(CultureInfo.InvariantCulture, "table: {0} (camera at x {1:F2})", page?.name, x));
            }
            var accessories = UnityEngine.Object.FindObjectOfType<Accessories>();
            if (accessories != null)
                foreach (var a in accessories.spawnedAccessories.Where(a => a != null))
                    Print("accessory: " + a.name + " on " + (a.transform.parent != null ? a.transform.parent.name : "nothing") + " at " + Xy(ScreenPoint(a.transform.position)));
            var clock = UnityEngine.Object.FindObjectOfType<Clock>();
            if (clock != null)
                Print(string.Format(CultureInfo.InvariantCulture, "clock: hour hand at {0:F0}, minute hand at {1:F0} degrees, outside {2}",
                    clock.hoursArm.transform.eulerAngles.z, clock.minutesArm.transform.eulerAngles.z, Hex(clock.outdoorWalls.GetComponent<Renderer>().material.color)));
            var selection = UnityEngine.Object.FindObjectOfType<CharacterSelection>();
            if (selection != null)
                Print("selection: " + string.Join(", ", selection.GetComponentsInChildren<CharacterPhoto>().Select(p => $"{p.name} at {Xy(ScreenPoint(p.transform.position))} turned {p.transform.eulerAngles.z:F0}")));
            var who = GameObject.Find("SetupScene")?.GetComponent<CharacterHolder>()?.character;
            Vector3 Part(string n) => GameObjectUtils.findChildNamed(n, who).transform.position;
            if (who != null)
                Print(string.Format(CultureInfo.InvariantCulture, "customer: head turned {0:F1} degrees, eyes at {1} {2}",
                    (GameObjectUtils.findChildNamed("head", who).transform.eulerAngles.z + 180) % 360 - 180, Xy(ScreenPoint(Part("l_eyeball"))), Xy(ScreenPoint(Part("r_eyeball")))));
        }

        // Each strand of the customer: its state, colours, and the screen points of its root and tip.
        public void ShowHair()
        {
            var holder = GameObject.Find("SetupScene")?.GetComponent<CharacterHolder>();
            if (holder == null || holder.hairs == null) { Print("hair: no customer"); return; }
            Print($"hair: {holder.hairs.Length} strands of {holder.character?.name}");
            foreach (var h in holder.hairs.Where(h => h != null))
            {
                var line = h.customLineRenderer;
                Vector2? tip = line != null && line.m_Points != null && line.m_Points.Length > 0
                    ? ScreenPoint(line.transform.TransformPoint(line.m_Points[line.m_Points.Length - 1].position)) : null;
                Print(string.Format(CultureInfo.InvariantCulture,
                    "{0}: length {1:F2} curl {2:F2} frizz {3:F2} wet {4:F2} shampoo {5:F2} shaved {6} colour {7}..{8} root {9} tip {10}",
                    h.name, h.length, h.curlFactor, h.frizzFactor, h.wetFactor, h.shampooFactor, h.isShaved ? "yes " + h.shaveFactor.ToString("F2", CultureInfo.InvariantCulture) : "no",
                    Hex(h.baseColor), Hex(h.tipColor), Xy(ScreenPoint(h.transform.position)), Xy(tip)));
            }
        }
    }

    // What a person sees that the engine does not log: the full-screen fades and flashes that FullscreenQuad
    // draws (its material's colour, as the last frame left it).
    public class ScreenWatcher : MonoBehaviour
    {
        static readonly FieldInfo materialField = typeof(FullscreenQuad).GetField("m_Material", BindingFlags.NonPublic | BindingFlags.Static);
        string state = "clear";

        void Update()
        {
            var c = (materialField?.GetValue(null) as Material)?.color ?? Color.clear;
            string colour = c.r > 0.9f && c.g > 0.9f && c.b > 0.9f ? "white" : c.r < 0.1f && c.g < 0.1f && c.b < 0.1f ? "black" : "colour";
            string now = c.a >= 0.99f ? "covered " + colour : c.a <= 0.02f ? "clear" : state == "clear" || state.StartsWith("covered") ? "fading " + colour : state;
            if (now != state) Engine.Log("screen: " + now);
            state = now;
        }
    }

    // On the start screen's photo camera: says which customer it rendered into which photo frame, once each.
    public class PhotoLog : MonoBehaviour
    {
        GameObject last;

        void OnPostRender()
        {
            var texture = GetComponent<Camera>().targetTexture;
            var frames = FindObjectOfType<PhotoRenderer>()?.photoFrames ?? new GameObject[0];
            var frame = frames.FirstOrDefault(f => f.GetComponent<CharacterPhoto>().photo.GetComponent<Renderer>().sharedMaterial?.mainTexture == texture);
            foreach (Transform t in transform.parent)
                if (t != transform && t.gameObject != last && t.gameObject.activeInHierarchy && texture != null)
                {
                    last = t.gameObject;
                    Engine.Log("photo: rendered " + t.name + " into " + (frame != null ? frame.name : "a photo"));
                }
        }
    }
}
