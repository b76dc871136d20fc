// Part of the engine stand-in: materials and renderers (a mesh is a unit cube scaled by its transform).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        internal Material()
        {
        }
        /// <summary>A copy of the source's properties.</summary>
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }

        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        [NonSerialized] List<Material> m_Instances;

        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])(value ?? new Material[0]).Clone(); }

        /// <summary>This renderer's own copy of its first material (made on first use, as in Unity).</summary>
        public Material material => m_Materials.Length > 0 ? Own(0) : null;
        /// <summary>This renderer's own copies of all its materials.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++) Own(i); return (Material[])m_Materials.Clone();
            }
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

    public class MeshRenderer : Renderer
    {
    }
}
