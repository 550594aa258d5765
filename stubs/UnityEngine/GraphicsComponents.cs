// Stand-in for Unity's rendering components (Unity is not available here): Renderer and MeshRenderer with
// their materials, Camera, Light and FlareLayer. They hold state only; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Holds the renderer's materials. Reading material or materials first gives this renderer its own copies
    /// of the shared ones (named "... (Instance)"), as Unity does, so changing them leaves the shared asset alone.
    /// </summary>
    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        HashSet<Material> owned = new HashSet<Material>();

        public bool enabled { get; set; } = true;

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            mats = (Material[])mats.Clone();
            owned = new HashSet<Material>();
        }

        Material Own(int i)
        {
            var m = mats[i];
            if (ReferenceEquals(m, null) || owned.Contains(m)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            owned.Add(copy);
            return mats[i] = copy;
        }

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])mats.Clone(); }
            set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        }
        public Material material
        {
            get { return mats.Length > 0 ? Own(0) : null; }
            set { sharedMaterial = value; if (!ReferenceEquals(value, null)) owned.Add(value); }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
            set { sharedMaterials = value; foreach (var m in mats) if (!ReferenceEquals(m, null)) owned.Add(m); }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        float fov = 60f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null when there is none.</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
        }

        /// <summary>Vertical field of view in degrees, kept within 0.00001..179.</summary>
        public float fieldOfView { get { return fov; } set { fov = Mathf.Clamp(value, 1e-5f, 179f); } }
    }

    public class Light : Behaviour
    {
        float lightRange = 10f, lightIntensity = 1f;

        public Flare flare { get; set; }
        public Color color { get; set; } = Color.white;
        public float intensity { get { return lightIntensity; } set { lightIntensity = Math.Max(0f, value); } }
        public float range { get { return lightRange; } set { lightRange = Math.Max(0f, value); } }
    }

    public class FlareLayer : Behaviour { }
}
