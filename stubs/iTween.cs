// Stand-in for the iTween plug-in (Bob Berkebile's tweening library): each tween is an iTween component
// added to its target that moves, turns or scales it over frames with Time.deltaTime, lands exactly on the
// end value, then removes itself and sends oncomplete to oncompletetarget (default: its own GameObject).
// As in iTween: time defaults to 1 s, easetype to easeOutExpo, RotateBy amounts are in full turns,
// MoveBy/RotateBy act in the object's own space, and a new tween stops an older one of the same kind on the same object.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    static readonly List<iTween> tweens = new List<iTween>();

    Hashtable args;
    string type, method, tweenName;
    float time, delay, running;
    Func<float, float> ease;
    bool isLocal, started, done;
    Vector3 from, to, applied;
    Vector3[] path;

    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0) throw new ArgumentException("iTween.Hash needs key, value pairs");
        var h = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, "move", "to");
    public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, args, "move", "from");
    public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, "move", "by");
    public static void RotateBy(GameObject target, Hashtable args) => Launch(target, args, "rotate", "by");
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, "scale", "to");
    public static void ScaleFrom(GameObject target, Hashtable args) => Launch(target, args, "scale", "from");

    public static void StopByName(string name)
    {
        foreach (var t in tweens.ToArray())
            if (t.tweenName == name) t.Dispose();
    }

    static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        var t = target.AddComponent<iTween>();
        t.args = args;
        t.type = type;
        t.method = method;
        t.tweenName = args["name"] as string;
        t.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        t.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        t.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        t.ease = Ease(args.ContainsKey("easetype") ? args["easetype"].ToString() : "easeOutExpo");
        tweens.Add(t);
    }

    static Func<float, float> Ease(string name)
    {
        switch (name)
        {
            case "linear": return p => p;
            case "easeInQuad": return p => p * p;
            case "easeOutQuad": return p => 1f - (1f - p) * (1f - p);
            case "easeInQuart": return p => p * p * p * p;
            case "easeOutQuart": return p => 1f - (1f - p) * (1f - p) * (1f - p) * (1f - p);
            case "easeOutExpo": return p => 1f - Mathf.Pow(2f, -10f * p);
            default: throw new ArgumentException("iTween: unknown easetype " + name);
        }
    }

    void Update()
    {
        if (done) return;
        if (delay > 0f) { delay -= Time.deltaTime; return; }
        if (!started) Begin();
        running += Time.deltaTime;
        float p = time > 0f ? Mathf.Clamp01(running / time) : 1f;
        if (p >= 1f) { Apply(1f); Complete(); }
        else Apply(ease(p));
    }

    void Begin()
    {
        started = true;
        foreach (var t in tweens.ToArray())
            if (t != this && t.gameObject == gameObject && t.started && t.type == type && t.method == method) t.Dispose();

        if (type == "move")
        {
            Vector3 current = isLocal ? transform.localPosition : transform.position;
            if (method == "by") { to = Amount(1f); return; }
            if (args["path"] is Vector3[] points && method == "to")
            {
                var list = new List<Vector3>(points);
                if (list.Count == 0 || list[0] != current) list.Insert(0, current);
                list.Insert(0, list[0] + (list[0] - list[Math.Min(1, list.Count - 1)]));
                list.Add(list[list.Count - 1] + (list[list.Count - 1] - list[list.Count - 2]));
                path = list.ToArray();
                return;
            }
            Vector3 end = args["position"] is Transform tp ? (isLocal ? tp.localPosition : tp.position)
                        : args["position"] is Vector3 vp ? vp : Components(current);
            Set(method == "from", current, end);
        }
        else if (type == "rotate")
        {
            to = Amount(360f);
        }
        else
        {
            Vector3 current = transform.localScale;
            Vector3 end = args["scale"] is Transform ts ? ts.localScale : args["scale"] is Vector3 vs ? vs : Components(current);
            Set(method == "from", current, end);
        }
    }

    void Set(bool reverse, Vector3 current, Vector3 end)
    {
        from = reverse ? end : current;
        to = reverse ? current : end;
        if (reverse) Apply(0f);
    }

    Vector3 Components(Vector3 v)
    {
        if (args.ContainsKey("x")) v.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) v.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) v.z = Convert.ToSingle(args["z"]);
        return v;
    }

    Vector3 Amount(float unit) => (args["amount"] is Vector3 a ? a : Components(Vector3.zero)) * unit;

    void Apply(float e)
    {
        if (method == "by")
        {
            Vector3 now = to * e, step = now - applied;
            applied = now;
            if (type == "move") transform.position += transform.rotation * step;
            else transform.localRotation = transform.localRotation * Quaternion.Euler(step);
            return;
        }
        Vector3 v = path != null ? (e >= 1f ? path[path.Length - 2] : Spline(e)) : (e >= 1f ? to : from + (to - from) * e);
        if (type == "scale") transform.localScale = v;
        else if (isLocal) transform.localPosition = v;
        else transform.position = v;
    }

    Vector3 Spline(float t)
    {
        int sections = path.Length - 3;
        if (sections < 1) return path[1];
        int i = Math.Min((int)Math.Floor(t * sections), sections - 1);
        float u = t * sections - i;
        Vector3 a = path[i], b = path[i + 1], c = path[i + 2], d = path[i + 3];
        return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    void Complete()
    {
        Dispose();
        if (!(args["oncomplete"] is string message)) return;
        GameObject target = args["oncompletetarget"] as GameObject ?? gameObject;
        if (target) target.SendMessage(message, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
    }

    void Dispose()
    {
        done = true;
        tweens.Remove(this);
        Destroy(this);
    }

    void OnDestroy() => tweens.Remove(this);
}
