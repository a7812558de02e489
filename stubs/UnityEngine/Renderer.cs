// Plain stand-in of the Unity engine's Renderer, MeshRenderer, SkinnedMeshRenderer, Material and
// Shader: renderers keep their enabled flag and materials (material/materials hand out per-renderer
// instances, as the engine does), materials keep their properties by name. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] mats = new Material[0];

        /// <summary>A Renderer is a Component with its own enabled flag in Unity 4.</summary>
        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set
            {
                if (mats.Length == 0)
                    mats = new Material[1];
                mats[0] = value;
            }
        }

        /// <summary>A copy of the material array; set it to change the materials.</summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])mats.Clone(); }
            set { mats = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        /// <summary>The first material, copied for this renderer on first access (the copy is then also the shared one).</summary>
        public Material material
        {
            get { return mats.Length > 0 ? Instance(0) : null; }
            set { sharedMaterial = value; }
        }

        /// <summary>A copy of the material array after each material is made this renderer's own instance.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < mats.Length; i++)
                    Instance(i);
                return (Material[])mats.Clone();
            }
            set { sharedMaterials = value; }
        }

        /// <summary>
        /// There are no meshes: a unit cube around the transform position, scaled by the lossy scale.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        /// <summary>Enabled, active, and the bounds centre lies inside the view of an enabled camera that draws its layer.</summary>
        public bool isVisible
        {
            get
            {
                if (!enabled || !gameObject.activeInHierarchy)
                    return false;
                foreach (Camera c in Object.FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && SeenBy(c))
                        return true;
                return false;
            }
        }

        /// <summary>Enabled, active, on a layer the camera draws, and the bounds centre inside its view.</summary>
        internal bool SeenBy(Camera c)
        {
            if (!enabled || !gameObject.activeInHierarchy || (c.cullingMask & (1 << gameObject.layer)) == 0)
                return false;
            var v = c.WorldToViewportPoint(bounds.center);
            return v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f && v.z >= c.nearClipPlane && v.z <= c.farClipPlane;
        }

        Material Instance(int index)
        {
            var m = mats[index];
            if (m == null || m.instanceOf == this)
                return m;
            var copy = new Material(m);
            copy.name = m.name + " (Instance)";
            copy.instanceOf = this;
            mats[index] = copy;
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();
        Material propertiesOwner;
        internal Renderer instanceOf;

        public Shader shader { get; set; }

        /// <summary>Geometry (2000) unless set.</summary>
        public int renderQueue { get; set; } = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
            propertiesOwner = this;
        }

        /// <summary>A copy of the source: shader, name, render queue and every property set.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            m_name = source.m_name;
            renderQueue = source.renderQueue;
            properties = new Dictionary<string, object>(source.Properties);
            propertiesOwner = this;
        }

        // The property table; a memberwise copy (Instantiate) takes its own table on first use.
        Dictionary<string, object> Properties
        {
            get
            {
                if (!ReferenceEquals(propertiesOwner, this))
                {
                    properties = new Dictionary<string, object>(properties);
                    propertiesOwner = this;
                    instanceOf = null;
                }
                return properties;
            }
        }

        /// <summary>The "_Color" property.</summary>
        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        /// <summary>The "_MainTex" property.</summary>
        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        /// <summary>There are no shaders to ask: true for a property set on this material and for "_Color" and "_MainTex".</summary>
        public bool HasProperty(string propertyName)
        {
            return Properties.ContainsKey(propertyName) || propertyName == "_Color" || propertyName == "_MainTex";
        }

        public void SetColor(string propertyName, Color color)
        {
            Properties[propertyName] = color;
        }

        /// <summary>The colour set; unset, white for "_Color" (the usual shader default) and clear for other names.</summary>
        public Color GetColor(string propertyName)
        {
            object value;
            if (Properties.TryGetValue(propertyName, out value) && value is Color)
                return (Color)value;
            return propertyName == "_Color" ? Color.white : Color.clear;
        }

        public void SetFloat(string propertyName, float value)
        {
            Properties[propertyName] = value;
        }

        /// <summary>The value set, 0 when unset.</summary>
        public float GetFloat(string propertyName)
        {
            object value;
            return Properties.TryGetValue(propertyName, out value) && value is float ? (float)value : 0f;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            Properties[propertyName] = texture;
        }

        /// <summary>The texture set, null when unset.</summary>
        public Texture GetTexture(string propertyName)
        {
            object value;
            return Properties.TryGetValue(propertyName, out value) ? value as Texture : null;
        }

        public void SetVector(string propertyName, Vector4 vector)
        {
            Properties[propertyName] = vector;
        }

        /// <summary>The vector set, zero when unset.</summary>
        public Vector4 GetVector(string propertyName)
        {
            object value;
            return Properties.TryGetValue(propertyName, out value) && value is Vector4 ? (Vector4)value : new Vector4();
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        Shader()
        {
        }

        /// <summary>There is no shader list: a shader of that name, the same one for each call with that name.</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.m_name = name;
                shaders[name] = shader;
            }
            return shader;
        }

        /// <summary>Always true: there is no graphics card to refuse it.</summary>
        public bool isSupported
        {
            get { return true; }
        }
    }
}
