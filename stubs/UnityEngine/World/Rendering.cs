// Part of the engine stand-in: shaders, materials and renderers (a mesh is a unit cube scaled by its transform).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>The shader of that name (every name is known: nothing is drawn).</summary>
        public static Shader Find(string name)
        {
            lock (s_Shaders) {
                if (!s_Shaders.TryGetValue(name, out Shader s) || s == null) s_Shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material(Shader shader) { this.shader = shader; }
        /// <summary>A copy of the source's shader and properties.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(string name, Color value) => m_Colors[name] = value;
        public Color GetColor(string name) => m_Colors.TryGetValue(name, out Color c) ? c : Color.white;
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        [NonSerialized] List<Material> m_Instances;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])(value ?? new Material[0]).Clone(); }

        /// <summary>This renderer's own copy of its first material (made on first use, as in Unity).</summary>
        public Material material
        {
            get => m_Materials.Length > 0 ? Own(0) : null;
            set => sharedMaterial = value;
        }
        /// <summary>This renderer's own copies of all its materials.</summary>
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Own(i); return (Material[])m_Materials.Clone(); }
            set => sharedMaterials = value;
        }

        Material Own(int i)
        {
            Material m = m_Materials[i];
            if (m == null) return null;
            m_Instances ??= new List<Material>();
            if (m_Instances.Contains(m)) return m;
            m = new Material(m) { name = m.name + " (Instance)" };
            m_Instances.Add(m);
            return m_Materials[i] = m;
        }

        /// <summary>The world box of the unit cube mesh under this transform.</summary>
        public Bounds bounds => Physics.WorldBox(transform, Vector3.zero, Vector3.one);
    }

    public class MeshRenderer : Renderer { }
}
