// Stand-in for the Unity engine (UnityEngine): renderers, materials, meshes and textures, with their data
// kept as Unity keeps it (nothing is drawn), and PNG files written and read for real.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public enum SkinQuality { Bone1 = 1 }

    public class Renderer : Component
    {
        bool isOn = true;
        Material[] mats = new Material[0];
        public bool enabled { get => isOn; set => isOn = value; }
        public bool castShadows = true;
        public bool receiveShadows = true;

        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set { var m = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1]; m[0] = value; mats = m; }
        }
        public Material[] sharedMaterials
        {
            get => (Material[])mats.Clone();
            set => mats = value == null ? new Material[0] : (Material[])value.Clone();
        }

        // As Unity: the first get makes this renderer its own copy of the shared material.
        public Material material
        {
            get { if (mats.Length == 0 || mats[0] == null) return null; OwnCopy(0); return mats[0]; }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { for (int i = 0; i < mats.Length; i++) if (mats[i] != null) OwnCopy(i); return (Material[])mats.Clone(); }
            set => sharedMaterials = value;
        }

        void OwnCopy(int i)
        {
            if (mats[i].owner == this) return;
            var m = (Material[])mats.Clone();
            m[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)", owner = this };
            mats = m;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];
        public SkinQuality quality;
        public bool updateWhenOffscreen;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float startWidth = 1, endWidth = 1;
        public void SetVertexCount(int count) => Array.Resize(ref positions, Math.Max(0, count));
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            if (!known.TryGetValue(name, out var s)) known[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        internal Object owner;
        // Replaced, never changed in place: a shallow copy (Instantiate) keeps its own values.
        Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source) { shader = source.shader; props = source.props; name = source.name; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        void Set(string n, object v) => props = new Dictionary<string, object>(props) { [n] = v };
        public void SetColor(string n, Color c) => Set(n, c);
        public Color GetColor(string n) => props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
        public void SetTexture(string n, Texture t) => Set(n, t);
        public Texture GetTexture(string n) => props.TryGetValue(n, out var v) ? v as Texture : null;
        public void SetMatrix(string n, Matrix4x4 m) => Set(n, m);
        public bool SetPass(int pass) => true;
    }

    public struct BoneWeight
    {
        public float weight0;
        public int boneIndex0;
    }

    public sealed class Mesh : Object
    {
        internal Object owner;
        // Arrays are replaced, never changed in place: getters hand out copies, as Unity does.
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        Color[] cols = new Color[0];
        BoneWeight[] weights = new BoneWeight[0];
        Matrix4x4[] poses = new Matrix4x4[0];
        int[][] subMeshes = { new int[0] };

        public Mesh() { name = ""; }

        public Bounds bounds { get; set; }

        public Vector3[] vertices
        {
            get => (Vector3[])verts.Clone();
            set
            {
                var v = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                if (subMeshes.Any(s => s.Any(i => i >= v.Length)))
                {
                    Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array.");
                    return;
                }
                if (v.Length != verts.Length)
                {
                    norms = Fit(norms, v.Length); uvs = Fit(uvs, v.Length); cols = Fit(cols, v.Length); weights = Fit(weights, v.Length);
                }
                verts = v;
            }
        }
        static T[] Fit<T>(T[] a, int n) { if (a.Length == 0) return a; var r = (T[])a.Clone(); Array.Resize(ref r, n); return r; }

        T[] Channel<T>(T[] value, string what)
        {
            var v = value == null ? new T[0] : (T[])value.Clone();
            if (v.Length != 0 && v.Length != verts.Length)
            {
                Debug.LogError("Mesh." + what + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                return null;
            }
            return v;
        }
        public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = Channel(value, "normals") ?? norms; }
        public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = Channel(value, "uv") ?? uvs; }
        public Color[] colors { get => (Color[])cols.Clone(); set => cols = Channel(value, "colors") ?? cols; }
        public Color32[] colors32
        {
            get => cols.Select(c => (Color32)c).ToArray();
            set => cols = Channel(value?.Select(c => (Color)c).ToArray(), "colors32") ?? cols;
        }
        public BoneWeight[] boneWeights { get => (BoneWeight[])weights.Clone(); set => weights = Channel(value, "boneWeights") ?? weights; }
        public Matrix4x4[] bindposes { get => (Matrix4x4[])poses.Clone(); set => poses = value == null ? new Matrix4x4[0] : (Matrix4x4[])value.Clone(); }

        public int[] triangles
        {
            get => subMeshes.SelectMany(s => s).ToArray();
            set { var t = Checked(value); if (t != null) subMeshes = new[] { t }; }
        }
        public void SetTriangles(int[] triangles, int submesh)
        {
            var t = Checked(triangles);
            if (t == null) return;
            var s = (int[][])subMeshes.Clone();
            if (submesh >= s.Length) Array.Resize(ref s, submesh + 1);
            s[submesh] = t;
            for (int i = 0; i < s.Length; i++) s[i] ??= new int[0];
            subMeshes = s;
        }
        int[] Checked(int[] t)
        {
            t = t == null ? new int[0] : (int[])t.Clone();
            if (t.Length % 3 != 0 || t.Any(i => i < 0 || i >= verts.Length))
            {
                Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                return null;
            }
            return t;
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = default; return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }

        // Each vertex: the sum of its triangles' area-weighted normals, normalised.
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            foreach (var s in subMeshes)
                for (int i = 0; i + 2 < s.Length; i += 3)
                {
                    Vector3 f = Vector3.Cross(verts[s[i + 1]] - verts[s[i]], verts[s[i + 2]] - verts[s[i]]);
                    n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
                }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }

        public void Optimize() { }

        internal Mesh Copy() => new Mesh
        {
            verts = verts, norms = norms, uvs = uvs, cols = cols, weights = weights, poses = poses,
            subMeshes = subMeshes, bounds = bounds, name = name + " Instance",
        };
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        // As Unity: the first get gives this filter its own copy of the shared mesh (or a new one).
        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null) sharedMesh = new Mesh { owner = this };
                else if (sharedMesh.owner != this) { var m = sharedMesh.Copy(); m.owner = this; sharedMesh = m; }
                return sharedMesh;
            }
            set => sharedMesh = value;
        }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
    public enum RenderTextureFormat { Default = 7 }
    public enum RenderTextureReadWrite { Default = 0 }

    public class Texture : Object
    {
        public virtual int width => 0;
        public virtual int height => 0;
    }

    public class Texture2D : Texture
    {
        int w, h;
        Color32[] px;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            w = Math.Max(0, width); h = Math.Max(0, height); this.format = format;
            px = Enumerable.Repeat(new Color32(255, 255, 255, 255), w * h).ToArray();
            name = "";
        }

        public override int width => w;
        public override int height => h;
        bool HasAlpha => format != TextureFormat.RGB24 && format != TextureFormat.RGB565;

        Color32 Stored(Color32 c) { if (!HasAlpha) c.a = 255; return c; }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        // From RenderTexture.active, or the screen (black: nothing is drawn) when none is active.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= sw || sy >= sh || dx < 0 || dy < 0 || dx >= w || dy >= h) continue;
                    px[dy * w + dx] = Stored(rt != null ? rt.Pixel(sx, sy) : new Color32(0, 0, 0, 255));
                }
        }

        public byte[] EncodeToPNG() => Png.Encode(w, h, px, HasAlpha);

        // PNG files as EncodeToPNG writes them.
        public bool LoadImage(byte[] data)
        {
            if (!Png.Decode(data, out int nw, out int nh, out var pixels, out bool alpha)) return false;
            w = nw; h = nh;
            px = pixels;
            format = alpha ? TextureFormat.ARGB32 : TextureFormat.RGB24;
            return true;
        }
    }

    static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] crcTable;

        static uint Crc(byte[] data, int start, int count)
        {
            if (crcTable == null)
            {
                crcTable = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    crcTable[n] = c;
                }
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = start; i < start + count; i++) crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }

        static void WriteBE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
        static uint ReadBE(byte[] b, int at) => (uint)(b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]);

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) buf[i] = (byte)type[i];
            Array.Copy(data, 0, buf, 4, data.Length);
            WriteBE(s, (uint)data.Length);
            s.Write(buf, 0, buf.Length);
            WriteBE(s, Crc(buf, 0, buf.Length));
        }

        // Rows top first (Unity keeps the bottom row first), filter 0, zlib-compressed.
        internal static byte[] Encode(int w, int h, Color32[] px, bool alpha)
        {
            int bpp = alpha ? 4 : 3;
            var raw = new byte[h * (1 + w * bpp)];
            int k = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                raw[k++] = 0;
                for (int x = 0; x < w; x++)
                {
                    var c = px[y * w + x];
                    raw[k++] = c.r; raw[k++] = c.g; raw[k++] = c.b;
                    if (alpha) raw[k++] = c.a;
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            var ihdr = new MemoryStream();
            WriteBE(ihdr, (uint)w); WriteBE(ihdr, (uint)h);
            ihdr.Write(new byte[] { 8, (byte)(alpha ? 6 : 2), 0, 0, 0 }, 0, 5);
            var o = new MemoryStream();
            o.Write(Signature, 0, 8);
            Chunk(o, "IHDR", ihdr.ToArray());
            Chunk(o, "IDAT", z.ToArray());
            Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }

        // Reads the PNGs that Encode writes (8-bit RGB or RGBA, rows unfiltered); anything else is refused.
        internal static bool Decode(byte[] d, out int w, out int h, out Color32[] px, out bool alpha)
        {
            w = h = 0; px = null; alpha = false;
            if (d == null || d.Length < 8 || !d.Take(8).SequenceEqual(Signature)) return false;
            int depth = 0, type = 0;
            var idat = new MemoryStream();
            for (int at = 8; at + 12 <= d.Length;)
            {
                int len = (int)ReadBE(d, at);
                string t = System.Text.Encoding.ASCII.GetString(d, at + 4, 4);
                if (len < 0 || at + 12 + len > d.Length || t == "IEND") break;
                if (t == "IHDR") { w = (int)ReadBE(d, at + 8); h = (int)ReadBE(d, at + 12); depth = d[at + 16]; type = d[at + 17]; }
                else if (t == "IDAT") idat.Write(d, at + 8, len);
                at += 12 + len;
            }
            if (w <= 0 || h <= 0 || depth != 8 || (type != 2 && type != 6)) return false;
            alpha = type == 6;
            int bpp = alpha ? 4 : 3, stride = w * bpp + 1;
            var raw = new MemoryStream();
            idat.Position = 0;
            try { using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw); }
            catch (InvalidDataException) { return false; }
            var b = raw.ToArray();
            if (b.Length < h * stride) return false;
            px = new Color32[w * h];
            for (int row = 0; row < h; row++)
            {
                if (b[row * stride] != 0) return false;
                for (int x = 0; x < w; x++)
                {
                    int k = row * stride + 1 + x * bpp;
                    px[(h - 1 - row) * w + x] = new Color32(b[k], b[k + 1], b[k + 2], alpha ? b[k + 3] : (byte)255);
                }
            }
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        int w, h;
        Color32[] px;
        public int depth;
        public RenderTextureFormat format;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            w = width; h = height; this.depth = depth; this.format = format; name = "";
        }

        public override int width => w;
        public override int height => h;

        // Released temporaries are handed out again for the same size and format.
        static readonly List<RenderTexture> pool = new List<RenderTexture>();
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0,
            RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default)
        {
            var t = pool.FirstOrDefault(p => p && p.w == width && p.h == height && p.depth == depthBuffer && p.format == format);
            pool.Remove(t);
            return t ?? new RenderTexture(width, height, depthBuffer, format);
        }
        public static void ReleaseTemporary(RenderTexture temp) => pool.Add(temp);

        internal void Fill(Color c)
        {
            px ??= new Color32[w * h];
            Color32 v = c;
            for (int i = 0; i < px.Length; i++) px[i] = v;
        }
        internal Color32 Pixel(int x, int y) => px == null ? new Color32(0, 0, 0, 0) : px[y * w + x];
        internal static void ResetAll() { active = null; pool.Clear(); }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    // There is no camera on this machine: no devices, and Play never starts one.
    public class WebCamTexture : Texture
    {
        public WebCamTexture() { name = ""; }
        public WebCamTexture(int requestedWidth, int requestedHeight) : this() { }
        public static WebCamDevice[] devices => new WebCamDevice[0];
        public string deviceName = "";
        public bool isPlaying { get; private set; }
        public int videoRotationAngle => 0;
        public override int width => 16;
        public override int height => 16;
        public void Play() { }
        public void Stop() => isPlaying = false;
    }
}
