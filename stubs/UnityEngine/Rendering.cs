// Stand-in for UnityEngine's cameras and rendering (Unity 4 shapes): an orthographic Camera that maps screen to world, and Renderer, Material, Shader, Mesh, textures that hold their values; rendering gives blank pixels.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        float fixedAspect;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.objects)
                    if (g.inScene && g.activeInHierarchy && g.tag == "MainCamera" && g.camera != null && g.camera.enabled) return g.camera;
                return null;
            }
        }
        float pixelWidth { get { return rect.width * Screen.width; } }
        float pixelHeight { get { return rect.height * Screen.height; } }
        public float aspect { get { return fixedAspect > 0 ? fixedAspect : pixelWidth / pixelHeight; } set { fixedAspect = value; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float x = ((position.x - rect.x * Screen.width) / pixelWidth - 0.5f) * 2f * orthographicSize * aspect;
            float y = ((position.y - rect.y * Screen.height) / pixelHeight - 0.5f) * 2f * orthographicSize;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            Vector3 local = new Quaternion(-r.x, -r.y, -r.z, r.w) * (position - transform.position);
            return new Vector3((local.x / (2f * orthographicSize * aspect) + 0.5f) * pixelWidth + rect.x * Screen.width,
                (local.y / (2f * orthographicSize) + 0.5f) * pixelHeight + rect.y * Screen.height, local.z);
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
        }
        /// <summary>
        /// Here Render only marks targetTexture as rendered and draws nothing, whereas Unity's
        /// Render draws the camera's view into its target texture or onto the screen.
        /// </summary>
        public void Render()
        {
            if (targetTexture != null) targetTexture.rendered = true;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Here Find always returns a new shader carrying the given name, whereas Unity's
        /// Shader.Find returns null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset = Vector2.zero;
        public Vector2 mainTextureScale = new Vector2(1f, 1f);
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
        internal Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public void Lerp(Material start, Material end, float t)
        {
            color = new Color(Mathf.Lerp(start.color.r, end.color.r, t), Mathf.Lerp(start.color.g, end.color.g, t), Mathf.Lerp(start.color.b, end.color.b, t), Mathf.Lerp(start.color.a, end.color.a, t));
            foreach (var f in end.floats) floats[f.Key] = Mathf.Lerp(start.floats.ContainsKey(f.Key) ? start.floats[f.Key] : 0f, f.Value, t);
        }
        public void CopyPropertiesFromMaterial(Material mat)
        {
            color = mat.color; mainTexture = mat.mainTexture; mainTextureOffset = mat.mainTextureOffset; mainTextureScale = mat.mainTextureScale;
            floats.Clear();
            foreach (var f in mat.floats) floats[f.Key] = f.Value;
        }
    }

    public class Renderer : Component
    {
        Material mat;
        bool own;
        bool on = true;
        internal bool seen;
        public bool enabled { get { return on; } set { on = value; } }
        // As in Unity, reading material gives this renderer its own copy.
        public Material material
        {
            get { if (!own) { mat = mat == null ? new Material((Shader)null) : new Material(mat); own = true; } return mat; }
            set { mat = value; own = true; }
        }
        internal Material sharedMaterial { set { mat = value; own = false; } }
        internal override void Cloned(Func<object, object> remap) { own = false; seen = false; }

        // Sends OnBecameInvisible when a renderer leaves the main camera's view.
        internal static void CheckVisibility()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            foreach (GameObject g in Engine.objects.ToArray())
            {
                Renderer r = g.renderer;
                if (r == null || !g.inScene || !g.activeInHierarchy) continue;
                Vector3 s = cam.WorldToScreenPoint(g.transform.position);
                Vector3 half = g.transform.lossyScale * 0.5f;
                Vector3 e = cam.WorldToScreenPoint(g.transform.position + new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), 0f)) - s;
                bool inView = s.x + e.x >= 0 && s.x - e.x <= Screen.width && s.y + e.y >= 0 && s.y - e.y <= Screen.height;
                if (r.seen && !inView) { r.seen = false; Engine.Send(g, "OnBecameInvisible", null, false); }
                else if (!r.seen && inView) { r.seen = true; Engine.Send(g, "OnBecameVisible", null, false); }
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        internal Vector3[] points = new Vector3[0];
        internal float startWidth, endWidth;
        internal Color startColor, endColor;
        public void SetVertexCount(int count) { Array.Resize(ref points, count); }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Mesh() { }
        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
        /// <summary>
        /// Empty here, and the stub mesh holds no normals, while Unity's RecalculateNormals
        /// computes them from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component { public Mesh mesh; }

    public class Texture : Object
    {
        internal int w, h;
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public class RenderTexture : Texture
    {
        internal bool rendered;
        public static RenderTexture active;
        /// <summary>
        /// The depth argument is ignored here; Unity uses it as the bit count of the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { w = width; h = height; }
    }

    public class Texture2D : Texture
    {
        internal Color[] pixels;
        /// <summary>
        /// The format and mipmap arguments are ignored here; Unity builds the texture in that
        /// format, with mipmaps if asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height); Host.Textures.Add(this); }
        internal void Resize(int width, int height) { w = width; h = height; pixels = new Color[width * height]; }

        // The stand-in renders nothing: pixels read from the screen or a render texture are blank (black).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (x + destX < w && y + destY < h) pixels[(y + destY) * w + x + destX] = new Color(0f, 0f, 0f, 1f);
        }
        /// <summary>
        /// Apply does nothing here, as pixels are read straight from the array; in Unity it uploads
        /// the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color c = pixels[y * w + x];
                    foreach (float v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)(Mathf.Clamp(v, 0f, 1f) * 255f + 0.5f));
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(png, "IHDR", Be(w), Be(h), new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND");
            return png.ToArray();
        }
        static byte[] Be(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
        static void Chunk(Stream s, string type, params byte[][] parts)
        {
            var body = new MemoryStream();
            foreach (char ch in type) body.WriteByte((byte)ch);
            foreach (byte[] p in parts) body.Write(p, 0, p.Length);
            byte[] b = body.ToArray();
            s.Write(Be(b.Length - 4), 0, 4);
            s.Write(b, 0, b.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in b) { crc ^= x; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            s.Write(Be((int)~crc), 0, 4);
        }
    }
}
