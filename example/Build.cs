// Small helpers to build scene objects and prefabs in code, as a scene file would hold them.
using System;
using UnityEngine;

namespace Example
{
    public static class Build
    {
        public static GameObject Obj(string name, GameObject parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        // World position.
        public static GameObject At(this GameObject g, float x, float y, float z) { g.transform.position = new Vector3(x, y, z); return g; }
        public static GameObject Local(this GameObject g, float x, float y, float z) { g.transform.localPosition = new Vector3(x, y, z); return g; }
        public static GameObject Turn(this GameObject g, float x, float y, float z) { g.transform.rotation = Quaternion.Euler(x, y, z); return g; }
        public static GameObject Tag(this GameObject g, string tag, int layer = 0) { g.tag = tag; g.layer = layer; return g; }

        public static T With<T>(this GameObject g, Action<T> init = null) where T : Component
        {
            var c = g.AddComponent<T>();
            init?.Invoke(c);
            return c;
        }

        public static GameObject Box(this GameObject g, float w, float h, float d = 0.1f)
        {
            g.AddComponent<BoxCollider>().size = new Vector3(w, h, d);
            return g;
        }

        public static Material Mat(Color c, string name = "") => new Material(Shader.Find("Diffuse")) { color = c, name = name };

        // A quad mesh with its renderer, in a colour.
        public static GameObject Look(this GameObject g, Color c)
        {
            g.AddComponent<MeshFilter>().sharedMesh = Quad(0.5f, c);
            g.AddComponent<MeshRenderer>().sharedMaterial = Mat(c, g.name);
            return g;
        }

        public static Mesh Quad(float half, Color c) => new Mesh
        {
            vertices = new[] { new Vector3(-half, -half, 0), new Vector3(half, -half, 0), new Vector3(-half, half, 0), new Vector3(half, half, 0) },
            uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) },
            colors = new[] { c, c, c, c },
            triangles = new[] { 0, 2, 1, 2, 3, 1 },
        };

        // Clips with their lengths; the first is the default clip, played on enable when auto.
        public static Animation Clips(this GameObject g, bool auto, params (string name, float length)[] clips)
        {
            var a = g.AddComponent<Animation>();
            a.playAutomatically = auto;
            foreach (var (name, length) in clips) a.AddClip(name, length);
            return a;
        }

        // A GUITexture: (vx, vy) is its centre as a viewport point, (w, h) its size in pixels.
        public static GUITexture Gui(this GameObject g, float vx, float vy, float w, float h)
        {
            g.transform.position = new Vector3(vx, vy, 0);
            g.transform.localScale = Vector3.zero;
            var t = g.AddComponent<GUITexture>();
            t.texture = new Texture2D(2, 2) { name = g.name };
            t.pixelInset = new Rect(-w / 2, -h / 2, w, h);
            return t;
        }

        public static AudioClip Clip(string path) => Resources.Load(path) as AudioClip;
    }
}
