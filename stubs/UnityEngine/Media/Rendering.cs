// Part of the stand-in for the Unity engine: cameras, renderers and graphics assets (they hold values; nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();
        public Camera() { cameras.Add(this); }
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c == null);
                return cameras.Find(c => c.isActiveAndEnabled && c.gameObject.tag == "MainCamera");
            }
        }
        public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, depth;
        public bool orthographic;
        public int cullingMask = -1, targetDisplay;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);
        float W => targetTexture != null ? targetTexture.width : Screen.width;
        float H => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect => new Rect(rect.x * W, rect.y * H, rect.width * W, rect.height * H);
        public float aspect => rect.height * H > 0 ? rect.width * W / (rect.height * H) : 1f;
        /// <summary>
        /// Renders nothing here, unlike Unity, where this draws the camera's view into its target
        /// at once.
        /// </summary>
        public void Render() { }

        // Half extents of the view at depth z (perspective) or at any depth (orthographic).
        Vector2 Half(float z)
        {
            if (orthographic) return new Vector2(orthographicSize * aspect, orthographicSize);
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(tan * aspect * z, tan * z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Vector2 h = Half(l.z);
            return new Vector3(h.x != 0 ? (l.x / h.x + 1f) * 0.5f : 0.5f, h.y != 0 ? (l.y / h.y + 1f) * 0.5f : 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector2 h = Half(v.z);
            Vector3 l = new Vector3((v.x * 2f - 1f) * h.x, (v.y * 2f - 1f) * h.y, v.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            Rect r = pixelRect;
            return new Vector3(r.width > 0 ? (s.x - r.x) / r.width : 0, r.height > 0 ? (s.y - r.y) / r.height : 0, s.z);
        }
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(o, orthographic ? transform.rotation * Vector3.forward : o - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always true in this stub, unlike Unity, which reports whether the shader can run on the
        /// current graphics hardware.
        /// </summary>
        public bool isSupported => true;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public Material() { shader = new Shader(); }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var kv in source.props) props[kv.Key] = kv.Value;
        }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return Get("_MainTex_ST_Offset", Vector2.zero); } set { props["_MainTex_ST_Offset"] = value; } }
        public Vector2 mainTextureScale { get { return Get("_MainTex_ST_Scale", Vector2.one); } set { props["_MainTex_ST_Scale"] = value; } }
        T Get<T>(string key, T def) => props.TryGetValue(key, out object v) && v is T t ? t : def;
        /// <summary>
        /// True here only for a name that something has already set on this material, unlike Unity,
        /// which answers from the shader's declared properties whether or not they have been set.
        /// </summary>
        public bool HasProperty(string name) => props.ContainsKey(name);
        public void SetFloat(string name, float v) { props[name] = v; }
        public float GetFloat(string name) => Get(name, 0f);
        public void SetColor(string name, Color v) { props[name] = v; }
        public void SetTexture(string name, Texture v) { props[name] = v; }
        public Texture GetTexture(string name) => Get<Texture>(name, null);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public void Apply() { }
        /// <summary>
        /// Leaves the texture's pixels unchanged in this stub, unlike Unity, which copies pixels
        /// from the active render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        /// <summary>
        /// Gives a new texture on every call, unlike Unity, which may hand back one from its pool
        /// of released temporaries.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) => new RenderTexture(width, height, depthBuffer);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect, textureRect;
        public Sprite() { texture = new Texture2D(); rect = textureRect = new Rect(0, 0, texture.width, texture.height); }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] mats = new Material[0];
        bool instanced;
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
        public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; } }
        // As in the engine, reading material(s) gives this renderer its own copies.
        public Material material
        {
            get { Instance(); if (mats.Length == 0) mats = new[] { new Material() }; return mats[0]; }
            set { sharedMaterial = value; instanced = true; }
        }
        public Material[] materials { get { Instance(); return (Material[])mats.Clone(); } set { sharedMaterials = value; instanced = true; } }
        void Instance()
        {
            if (instanced) return;
            instanced = true;
            mats = (Material[])mats.Clone();
            for (int i = 0; i < mats.Length; i++) if (mats[i] != null) mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Vector2 size;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public float startWidth = 1f, endWidth = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public int positionCount { get { return points.Length; } set { Array.Resize(ref points, Math.Max(0, value)); } }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 p) { if (index >= 0 && index < points.Length) points[index] = p; }
        public void SetPositions(Vector3[] ps) { for (int i = 0; i < ps.Length && i < points.Length; i++) points[i] = ps[i]; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class Font : Object { }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing here, unlike Unity, which draws the source into the destination, through
        /// the material when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    public static class QualitySettings
    {
        public static float shadowDistance = 150f;
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }
}

namespace UnityEngine.Rendering
{
    // The game names this namespace (using directive) without using a type of it; this keeps the namespace.
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine.Assertions
{
    // The game names this namespace (using directive) without calling it; this keeps the namespace.
    public static class Assert { }
}
