// Stand-in for UnityEngine's rendering side: renderers, meshes, materials, shaders, textures and the
// drawing calls. Nothing is drawn; values are stored, and mesh/texture data is real for the game's CPU-side use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [NonSerialized] bool m_Instanced;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// True whenever the renderer is enabled and its object is active in the hierarchy; Unity's
        /// isVisible is true only while some camera actually renders the renderer, so culling never
        /// changes it here.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public Matrix4x4 localToWorldMatrix => transform.localToWorldMatrix;
        public Matrix4x4 worldToLocalMatrix => transform.worldToLocalMatrix;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])(value ?? new Material[0]).Clone(); }

        // The first access makes per-renderer copies of the shared materials, as Unity.
        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { m_Instanced = true; sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { Instance(); return sharedMaterials; }
            set { m_Instanced = true; sharedMaterials = value; }
        }
        void Instance()
        {
            if (m_Instanced) return;
            m_Instanced = true;
            for (int i = 0; i < m_Materials.Length; i++)
                if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
        }

        // World-space box of the mesh (a point at the transform's position when there is none).
        public Bounds bounds
        {
            get
            {
                Mesh mesh = RenderedMesh();
                return mesh == null ? new Bounds(transform.position, Vector3.zero) : Collider.TransformBounds(transform.localToWorldMatrix, mesh.bounds);
            }
        }
        internal virtual Mesh RenderedMesh() { var f = GetComponent<MeshFilter>(); return f != null ? f.sharedMesh : null; }
    }

    public partial class MeshRenderer : Renderer { }

    public partial class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Transform[] m_Bones = new Transform[0];
        [SerializeField] Mesh m_Mesh;
        public Transform[] bones { get => m_Bones; set => m_Bones = value; }
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        internal override Mesh RenderedMesh() => m_Mesh;
    }

    public partial class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        /// <summary>
        /// Returns the shared mesh itself, unlike Unity, whose mesh getter makes a per-filter copy
        /// on first access, so edits through this property also change every other user of that
        /// mesh.
        /// </summary>
        public Mesh mesh { get => m_Mesh; set => m_Mesh = value; }
    }

    public sealed partial class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector2[] m_UV = new Vector2[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        Matrix4x4[] m_BindPoses = new Matrix4x4[0];
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };
        Bounds m_Bounds;

        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
        public Vector2[] uv { get => (Vector2[])m_UV.Clone(); set => m_UV = (Vector2[])value.Clone(); }
        public BoneWeight[] boneWeights { get => (BoneWeight[])m_BoneWeights.Clone(); set => m_BoneWeights = (BoneWeight[])value.Clone(); }
        public Matrix4x4[] bindposes { get => (Matrix4x4[])m_BindPoses.Clone(); set => m_BindPoses = (Matrix4x4[])value.Clone(); }
        public Bounds bounds { get => m_Bounds; set => m_Bounds = value; }

        // All sub-meshes' triangles in one list; setting puts them into sub-mesh 0.
        public int[] triangles
        {
            get { var all = new List<int>(); foreach (var t in m_SubMeshes) all.AddRange(t); return all.ToArray(); }
            // Indices are stored with no check against the vertex count, whereas Unity rejects
            // triangles that reference out-of-range vertices and reports an error.
            set { m_SubMeshes = new List<int[]> { (int[])value.Clone() }; }
        }
        public int subMeshCount
        {
            get => m_SubMeshes.Count;
            set
            {
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
                if (value >= 0 && m_SubMeshes.Count > value) m_SubMeshes.RemoveRange(value, m_SubMeshes.Count - value);
            }
        }
        public int[] GetTriangles(int submesh) => (int[])m_SubMeshes[submesh].Clone();

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            m_Bounds = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) m_Bounds.Encapsulate(v);
        }
        public void Clear() { m_Vertices = new Vector3[0]; m_UV = new Vector2[0]; m_BoneWeights = new BoneWeight[0]; m_SubMeshes = new List<int[]> { new int[0] }; m_Bounds = new Bounds(); }
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value;
        }
        // Unity 4 compiles the shader source; here only the name in `Shader "Name"` is kept.
        public Material(string contents)
        {
            int q = contents.IndexOf('"'), e = q >= 0 ? contents.IndexOf('"', q + 1) : -1;
            shader = Shader.Find(e > q ? contents.Substring(q + 1, e - q - 1) : "");
        }

        Shader m_Shader;
        // A material always has a shader: Unity 4's default is Diffuse.
        public Shader shader { get => m_Shader ?? (m_Shader = Shader.Find("Diffuse")); set => m_Shader = value; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        T Get<T>(string key, T fallback) => m_Props.TryGetValue(key, out var v) && v is T t ? t : fallback;
        public void SetColor(string name, Color c) => m_Props[name] = c;
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetFloat(string name, float f) => m_Props[name] = f;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetMatrix(string name, Matrix4x4 m) => m_Props[name] = m;
        public void SetTexture(string name, Texture t) => m_Props[name] = t;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTextureOffset(string name, Vector2 o) => m_Props[name + "_ST.offset"] = o;
    }

    public sealed partial class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, object> s_Globals = new Dictionary<string, object>();
        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        // Every shader name is known here: the same Shader for the same name.
        public static Shader Find(string name)
        {
            // An unknown name creates a new Shader here, whereas Unity returns null for a name no
            // shader has, so a null check after Find never fires in this stub.
            lock (s_Shaders)
            {
                if (!s_Shaders.TryGetValue(name, out var s)) s_Shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
        public static void SetGlobalFloat(string name, float value) => s_Globals[name] = value;
    }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public partial class Texture : Object
    {
        [SerializeField] int m_Width;
        [SerializeField] int m_Height;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public sealed partial class Texture2D : Texture
    {
        [SerializeField] Color[] m_Pixels = new Color[0];
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; m_Pixels = new Color[width * height]; }
        /// <summary>
        /// format and mipmap are ignored; pixels are always kept as one Color per texel, whatever
        /// the format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        // Row-major from the bottom row up, as GetPixels.
        public Color[] pixels { get => m_Pixels; set => m_Pixels = value ?? new Color[0]; }
        public Color[] GetPixels() => (Color[])m_Pixels.Clone();
        /// <summary>
        /// Both Apply overloads do nothing, whereas Unity needs Apply to upload pixel changes to
        /// the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        int Wrap(int i, int n) => wrapMode == TextureWrapMode.Clamp ? Math.Max(0, Math.Min(n - 1, i)) : ((i % n) + n) % n;
        public Color GetPixel(int x, int y)
        {
            if (width <= 0 || height <= 0 || m_Pixels.Length < width * height) return Color.white;
            return m_Pixels[Wrap(y, height) * width + Wrap(x, width)];
        }

        // Bilinear sample at normalized (u, v) between texel centres, wrapping by wrapMode.
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
            Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public sealed partial class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public static RenderTexture active { get; set; }
        /// <summary>
        /// Always returns true without allocating anything; Unity creates the GPU resource here.
        /// </summary>
        public bool Create() => true;
    }

    public partial class Graphics
    {
        /// <summary>
        /// The Blit calls do nothing, so dest keeps its contents; Unity draws source into dest,
        /// through mat when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
        public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { }
    }

    public sealed partial class GL
    {
        /// <summary>
        /// Returns proj unchanged; Unity adjusts the matrix to the graphics API's conventions, such
        /// as its depth range.
        /// </summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) => proj;
    }

    public sealed partial class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// The Gizmos draw calls do nothing; only color is stored.
        /// </summary>
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

}
