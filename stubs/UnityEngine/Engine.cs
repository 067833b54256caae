// Stand-in for the Unity engine (UnityEngine): the frame loop that the host steps, lifecycle calls,
// coroutines, scenes and resources registered by the host, time, input, screen, application,
// PlayerPrefs and the log of what a person would see or hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static List<Component> pending;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static string pendingScene;
        static AsyncOperation pendingOp;
        internal static Scene activeScene;

        public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static event Action<string> Logged;
        public static bool QuitRequested;

        public static void Log(string line)
        {
            Logged?.Invoke(line);
        }

        // Forget everything: a fresh engine for a new run or test, with its own data folder.
        public static void Reset(string dataFolder)
        {
            // twice: what OnDisable makes (Shop's FingerGestures.Instance) would outlive the run
            for (int i = 0; i < 2; i++) foreach (var go in objects.ToList()) DestroyNow(go);
            objects.Clear(); destroyQueue.Clear(); assets.Clear(); scenes.Clear(); sceneOrder.Clear();
            pendingScene = null; pendingOp = null; pending = null; activeScene = default;
            QuitRequested = false;
            Time.Reset(); Input.Reset(); MediaFrame.Reset();
            Application.persistentDataPath = Path.Combine(dataFolder, "persistent");
            Application.temporaryCachePath = Path.Combine(dataFolder, "cache");
            Directory.CreateDirectory(Application.persistentDataPath);
            Directory.CreateDirectory(Application.temporaryCachePath);
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; if (!sceneOrder.Contains(name)) sceneOrder.Add(name); }

        // A prefab or other asset that Resources.Load finds by path; a GameObject leaves the scene.
        public static void RegisterAsset(string path, Object asset)
        {
            if (asset is GameObject g) g.MarkAsset(true);
            assets[path] = asset;
        }

        // Builds objects without lifecycle calls until the builder returns, as a scene file is loaded.
        public static T Build<T>(Func<T> build)
        {
            var outer = pending;
            pending = new List<Component>();
            T result;
            try { result = build(); }
            finally
            {
                var list = pending;
                pending = outer;
                foreach (var c in list) Wake(c);
            }
            return result;
        }

        public static void Step()
        {
            Time.Advance();
            if (pendingScene != null) DoLoadScene();
            var all = Behaviours();
            foreach (var mb in all) if (Running(mb) && !mb.started) { mb.started = true; Invoke(mb, "Start"); }
            foreach (var mb in all) if (Running(mb) && mb.started) Invoke(mb, "Update");
            foreach (var mb in Behaviours()) RunCoroutines(mb, false);
            foreach (var mb in Behaviours()) if (Running(mb) && mb.started) Invoke(mb, "LateUpdate");
            MediaFrame.AfterLateUpdate();
            foreach (var mb in Behaviours()) if (Running(mb)) Invoke(mb, "OnGUI");
            GUI.ClickedLabel = null;
            foreach (var mb in Behaviours()) RunCoroutines(mb, true);
            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList()) { destroyQueue.Remove(d); DestroyNow(d.obj); }
            Input.EndFrame();
        }

        public static void Run(float seconds) { for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Step(); }

        static bool Running(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.awoken && mb.go.activeInHierarchy;
        static List<MonoBehaviour> Behaviours() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static void RunCoroutines(MonoBehaviour mb, bool endOfFrame)
        {
            foreach (var c in mb.coroutines.ToList())
            {
                if (c.done || mb.destroyed || !mb.go.activeInHierarchy) continue;
                bool ready = c.waiting switch
                {
                    WaitForEndOfFrame _ => endOfFrame,
                    WaitForSeconds _ => !endOfFrame && Time.time >= c.resumeAt,
                    Coroutine other => other.done,
                    AsyncOperation op => op.isDone,
                    _ => !endOfFrame && Time.frameCount > c.frame,
                };
                if (ready) Advance(c);
            }
        }

        internal static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(c.owner, e); more = false; c.stack.Clear(); }
                if (!more)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; c.owner.coroutines.Remove(c); }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waiting = cur;
                c.frame = Time.frameCount;
                if (cur is WaitForSeconds ws) c.resumeAt = Time.time + ws.seconds;
                return;
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var ty = t; ty != null && m == null; ty = ty.BaseType)
                m = ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(t, name)] = m;
        }

        // Calls a message method by name, as Unity does; returns whether the component has it.
        internal static bool Invoke(MonoBehaviour mb, string name, object arg = null)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null
                    : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
                if (m.Invoke(mb, args) is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { LogException(mb, e.InnerException); }
            catch (Exception e) { LogException(mb, e); }
            return true;
        }

        static void LogException(Object where, Exception e) =>
            Log("exception: " + e.GetType().Name + ": " + e.Message + " (in " + where?.GetType().Name + ")"
                + " at " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());

        internal static void Added(Component c)
        {
            if (pending != null) pending.Add(c);
            else Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.destroyed || c.go.isAsset || !c.go.activeInHierarchy) return;
            if (!(c is MonoBehaviour mb)) { if (!(c is Behaviour b) || b.enabled) c.EngineOnEnable(); return; }
            if (mb.awoken) return;
            mb.awoken = true;
            Invoke(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.go.activeInHierarchy) Invoke(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (go.isAsset) return;
            foreach (var t in go.transform.AllDescendants().ToList())
            {
                if (t.gameObject != go && !t.gameObject.activeSelf) continue;
                if (nowActive)
                    foreach (var c in t.gameObject.components.Where(c => !(c is MonoBehaviour)).ToList())
                        if (pending != null) pending.Add(c); else Wake(c);
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive)
                    {
                        if (pending != null) { pending.Add(mb); continue; }
                        if (!mb.awoken) Wake(mb);
                        else if (mb.enabled) Invoke(mb, "OnEnable");
                    }
                    else if (mb.awoken)
                    {
                        mb.StopAllCoroutines();
                        if (mb.enabled) Invoke(mb, "OnDisable");
                    }
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.AllDescendants().Reverse().ToList())
                {
                    var g = t.gameObject;
                    bool act = g.activeInHierarchy;
                    foreach (var c in g.components.ToList()) DestroyComponent(c, act);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component c) { if (!(c is Transform)) { DestroyComponent(c, c.go.activeInHierarchy); c.go.components.Remove(c); } }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb && mb.awoken)
            {
                mb.StopAllCoroutines();
                if (active && mb.enabled) Invoke(mb, "OnDisable");
                Invoke(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // Instantiate: copies the hierarchy and the components' fields, references inside the original
        // pointing at their copies.
        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = original.ShallowCopy();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var outer = pending;
            pending = new List<Component>();
            GameObject root;
            try
            {
                root = CopyTree(srcRoot.transform, null, map);
                root.name = srcRoot.name + "(Clone)";
                root.transform.localScale = srcRoot.transform.localScale;
                root.transform.position = pos ?? srcRoot.transform.position;
                root.transform.rotation = rot ?? srcRoot.transform.rotation;
                foreach (var pair in map.ToList())
                    if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
                foreach (var c in map.Values.OfType<Component>()) c.AfterCopy();
            }
            finally
            {
                var list = pending;
                pending = outer;
                foreach (var c in list) Added(c);
            }
            return original is GameObject ? root : map[original];
        }

        static GameObject CopyTree(Transform src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.gameObject.name, true) { tag = src.gameObject.tag, layer = src.gameObject.layer };
            g.activeSelfValue = src.gameObject.activeSelf;
            map[src.gameObject] = g;
            map[src] = g.transform;
            if (parent != null) { g.transform.SetParent(parent, false); }
            g.transform.localPosition = src.localPosition;
            g.transform.localRotation = src.localRotation;
            g.transform.localScale = src.localScale;
            foreach (var c in src.gameObject.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = g;
                g.components.Add(copy);
                map[c] = copy;
                pending.Add(copy);
            }
            foreach (var child in src.children) CopyTree(child, g.transform, map);
            return g;
        }

        static readonly Assembly engineAssembly = typeof(Engine).Assembly;
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool copy = t.Assembly == engineAssembly
                        || (f.IsPublic && !f.IsNotSerialized) || f.GetCustomAttribute<SerializeField>() != null;
                    if (copy && !f.IsInitOnly) f.SetValue(dst, MapValue(f.GetValue(src), map));
                }
        }

        static object MapValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(MapValue(a.GetValue(i), map), i);
                return r;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var r = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) r.Add(MapValue(x, map));
                return r;
            }
            return v;
        }

        internal static bool TypeIs(Type t, string name) { for (; t != null; t = t.BaseType) if (t.Name == name) return true; return false; }

        public static void LoadScene(string name) { pendingScene = name; }
        internal static AsyncOperation LoadSceneAsync(string name) { pendingScene = name; return pendingOp = new AsyncOperation(); }

        static void DoLoadScene()
        {
            string name = pendingScene;
            var op = pendingOp;
            pendingScene = null; pendingOp = null;
            if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered"); return; }
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.keep).ToList()) DestroyNow(go);
            destroyQueue.RemoveAll(d => d.obj == null);
            activeScene = new Scene { name = name, buildIndex = sceneOrder.IndexOf(name) };
            Log("scene: " + name + " loaded");
            Build<object>(() => { build(); return null; });
            foreach (var mb in Behaviours()) if (mb.awoken) Invoke(mb, "OnLevelWasLoaded", activeScene.buildIndex);
            if (op != null) op.isDone = true;
        }

        internal static Object LoadAsset(string path, Type type)
        {
            if (!assets.TryGetValue(path, out var a))
            {
                string dir = Path.Combine(ResourcesFolder, Path.GetDirectoryName(path) ?? "");
                string file = Directory.Exists(dir)
                    ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)
                        || Path.GetFileName(f) == Path.GetFileName(path))
                    : null;
                if (file == null) return null;
                byte[] bytes = File.ReadAllBytes(file);
                switch (Path.GetExtension(file).ToLowerInvariant())
                {
                    case ".png": case ".jpg":
                        var tex = new Texture2D(2, 2); tex.LoadImage(bytes); a = tex; break;
                    case ".wav": case ".mp3": case ".ogg":
                        a = new AudioClip(Path.GetFileName(path), 1f); break;
                    default: a = new TextAsset(bytes); break;
                }
                a.name = Path.GetFileName(path);
                assets[path] = a;
            }
            if (type == null || type.IsInstanceOfType(a)) return a;
            if (a is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return null;
        }
    }

    public partial class Object
    {
        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float s) { seconds = s; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float resumeAt;
        internal int frame;
        internal bool done;
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public byte[] bytes => (byte[])data.Clone();
        public string text => System.Text.Encoding.UTF8.GetString(data);
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.LoadAsset(path, null);
        public static Object Load(string path, Type type) => Engine.LoadAsset(path, type);
        public static T Load<T>(string path) where T : Object => Engine.LoadAsset(path, typeof(T)) as T;
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; } = FrameTime;
        public static float smoothDeltaTime => deltaTime;
        public static int frameCount { get; private set; }
        public static float timeScale = 1;
        internal static void Advance() { frameCount++; deltaTime = FrameTime * timeScale; time += deltaTime; }
        internal static void Reset() { time = 0; frameCount = 0; timeScale = 1; deltaTime = FrameTime; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Home = 278, Menu = 319 }

    public static class Input
    {
        static bool held;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled = true;

        // The host's side: the finger (mouse button 0) and its position, and a key held in this frame.
        public static void SetMouse(bool down, Vector2 position) { held = down; mousePosition = position; }
        public static void PressKey(KeyCode key) { keys.Add(key); }

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        internal static void EndFrame() { lastKeys.Clear(); lastKeys.UnionWith(keys); keys.Clear(); }
        internal static void Reset() { held = false; mousePosition = Vector3.zero; keys.Clear(); lastKeys.Clear(); }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
        public static float dpi = 132;
    }

    public enum RuntimePlatform { Android = 11 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
        Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "hairsalon2", "persistent");
        public static string temporaryCachePath = Path.Combine(Path.GetTempPath(), "hairsalon2", "cache");
        public static string bundleIdentifier = "com.draletra.hairsalon2free";
        public static string version = "1.0";
        public static int targetFrameRate = -1;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage
        {
            get
            {
                var c = CultureInfo.CurrentUICulture;
                if (c.TwoLetterISOLanguageName == "zh") return c.Name.Contains("Hant") || c.Name.EndsWith("TW") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                if (c.TwoLetterISOLanguageName == "nb" || c.TwoLetterISOLanguageName == "nn") return SystemLanguage.Norwegian;
                string n = c.EnglishName.Split(' ')[0];
                return Enum.TryParse(n, out SystemLanguage l) ? l : c.TwoLetterISOLanguageName == "iv" ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }
        public static void Quit() { Engine.QuitRequested = true; Engine.Log("application: quit"); }
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        internal static void Load() =>
            prefs = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
        public static void Save() { Directory.CreateDirectory(Application.persistentDataPath); File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs)); }
        static void Set(string k, object v) { prefs[k] = v; Save(); }
        public static void SetInt(string k, int v) => Set(k, v);
        public static void SetString(string k, string v) => Set(k, v);
        public static int GetInt(string k, int d = 0) => prefs.TryGetValue(k, out var v) && (v is long || v is int) ? Convert.ToInt32(v) : d;
        public static string GetString(string k, string d = "") => prefs.TryGetValue(k, out var v) && v is string s ? s : d;
    }

    public static class Debug
    {
        public static void Log(object m) => Engine.Log("debug: " + m);
        public static void LogWarning(object m) => Engine.Log("warning: " + m);
        public static void LogWarningFormat(string f, params object[] a) => LogWarning(string.Format(f, a));
        public static void LogError(object m) => Engine.Log("error: " + m);
        public static void LogErrorFormat(string f, params object[] a) => LogError(string.Format(f, a));
        public static void LogException(Exception e) => Engine.Log("exception: " + e.GetType().Name + ": " + e.Message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string name) => Engine.LoadScene(name);
        public static AsyncOperation LoadSceneAsync(string name) => Engine.LoadSceneAsync(name);
        public static Scene GetActiveScene() => Engine.activeScene;
    }
}
