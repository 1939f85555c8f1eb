// Stand-in for UnityEngine's rendering classes (Unity is not available here): Renderer, MeshRenderer,
// SkinnedMeshRenderer, SpriteRenderer, Material, Shader, Mesh, MeshFilter, Camera and TextAsset.
// Nothing is drawn; these hold their values, and Renderer.bounds and Camera.ScreenPointToRay compute
// what Unity would from the local bounds, the transform and the screen size.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_SharedMaterials = new Material[0];
        [SerializeField] private Bounds m_LocalBounds;

        public int sortingOrder;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        internal override bool IsEnabled { get { return m_Enabled; } }

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set
            {
                if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
                m_SharedMaterials[0] = value;
            }
        }

        // Like Unity, the first read of material gives this renderer its own copy, so changes
        // made through it leave the shared materials alone.
        public Material material
        {
            get { InstanceMaterials(); return sharedMaterial; }
            set { sharedMaterial = value; if (value != null) value.m_owner = this; }
        }

        // A material this renderer made (or was given through material) is its own; a clone of the
        // object shares it as a shared material and makes its own copy on first use.
        private void InstanceMaterials()
        {
            if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[] { new Material(Shader.Find("Standard")) { m_owner = this } };
            for (int i = 0; i < m_SharedMaterials.Length; i++)
            {
                var shared = m_SharedMaterials[i];
                if (shared != null && !ReferenceEquals(shared.m_owner, this))
                {
                    m_SharedMaterials[i] = new Material(shared) { name = shared.name + " (Instance)", m_owner = this };
                }
            }
        }

        // Bounds in local space: the mesh's when there is one (empty, as a mesh has no vertices
        // here), else what the scene set.
        public Bounds localBounds
        {
            get { return LocalMesh() != null ? new Bounds() : m_LocalBounds; }
            set { m_LocalBounds = value; }
        }

        // World-space box around the local bounds, as Unity reports it.
        public Bounds bounds
        {
            get
            {
                Bounds local = localBounds;
                Vector3 min = local.min, max = local.max;
                Bounds world = new Bounds(transform.TransformPoint(min), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                    world.Encapsulate(transform.TransformPoint(corner));
                }
                return world;
            }
        }

        protected virtual Mesh LocalMesh()
        {
            var filter = GetComponent<MeshFilter>();
            return filter != null ? filter.sharedMesh : null;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;

        protected override Mesh LocalMesh() { return sharedMesh; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        private Shader(string name) { this.name = name; }

        // Every shader name is taken as present in the build, and one name always gives the same shader.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_shaders)
            {
                Shader shader;
                if (!s_shaders.TryGetValue(name, out shader))
                {
                    shader = new Shader(name);
                    s_shaders[name] = shader;
                }
                return shader;
            }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();

        internal Renderer m_owner;

        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            foreach (var pair in source.m_properties) m_properties[pair.Key] = pair.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { m_properties["_MainTex_Offset"] = value; } }

        public bool HasProperty(string name) { return m_properties.ContainsKey(name); }
        public void SetColor(string name, Color value) { m_properties[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetVector(string name, Vector4 value) { m_properties[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetTexture(string name, Texture value) { m_properties[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }

        private T Get<T>(string name, T fallback)
        {
            object value;
            return m_properties.TryGetValue(name, out value) && value is T ? (T)value : fallback;
        }
    }

    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    /// <summary>
    /// This mesh holds only normals, indices and topologies, unlike Unity's, which also has
    /// vertices, UVs and bounds; so a renderer's mesh bounds come out empty.
    /// </summary>
    public class Mesh : Object
    {
        private Vector3[] m_normals = new Vector3[0];
        private int[][] m_indices = { new int[0] };
        private MeshTopology[] m_topologies = { MeshTopology.Triangles };

        public Vector3[] normals
        {
            get { return (Vector3[])m_normals.Clone(); }
            set { m_normals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public int subMeshCount
        {
            get { return m_indices.Length; }
            set
            {
                int count = Math.Max(1, value), old = m_indices.Length;
                Array.Resize(ref m_indices, count);
                Array.Resize(ref m_topologies, count);
                for (int i = old; i < count; i++) m_indices[i] = new int[0];
            }
        }

        public MeshTopology GetTopology(int submesh) { return m_topologies[submesh]; }
        public int[] GetIndices(int submesh) { return (int[])m_indices[submesh].Clone(); }

        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            var inds = (int[][])m_indices.Clone();
            var topos = (MeshTopology[])m_topologies.Clone();
            // A submesh index past the end grows the mesh here; Unity reports an error for an
            // index not below subMeshCount and sets nothing.
            if (submesh >= inds.Length)
            {
                int old = inds.Length;
                Array.Resize(ref inds, submesh + 1);
                Array.Resize(ref topos, submesh + 1);
                for (int i = old; i < inds.Length; i++) inds[i] = new int[0];
            }
            inds[submesh] = (int[])indices.Clone();
            topos[submesh] = topology;
            m_indices = inds;
            m_topologies = topos;
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_SharedMesh;

        public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        // The enabled camera tagged "MainCamera" on an active object, as Unity picks it.
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // The ray from the near plane through a screen pixel (origin at the bottom left).
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = pixelWidth == 0 ? 0f : position.x / pixelWidth * 2f - 1f;
            float ny = pixelHeight == 0 ? 0f : position.y / pixelHeight * 2f - 1f;
            Quaternion rotation = transform.rotation;
            if (orthographic)
            {
                var local = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane);
                return new Ray(transform.position + rotation * local, rotation * Vector3.forward);
            }
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            var direction = new Vector3(nx * tan * aspect, ny * tan, 1f);
            return new Ray(transform.position + rotation * (direction * nearClipPlane), rotation * direction);
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes, string name) { m_bytes = bytes; this.name = name; }

        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
    }
}
