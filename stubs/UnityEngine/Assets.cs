// Plain stand-in of the Unity engine's asset types without a picture or sound of their own:
// Texture (base), Font, TextAsset, AudioClip and AnimationClip. A placeholder stands for missing
// art: a font with the fixed text metric, a silent clip with a length.
using System.Text;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
        public float mipMapBias;

        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
    }

    public sealed class Font : Object
    {
        /// <summary>The size a style with font size 0 measures its text with.</summary>
        public float size = GUIStyle.DefaultFontSize;

        public Font() { }
        public Font(string name) { m_name = name; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string name, byte[] data)
        {
            m_name = name;
            this.data = data;
        }

        public string text
        {
            get
            {
                // Text assets drop a UTF-8 byte order mark, as the engine does.
                if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
                    return Encoding.UTF8.GetString(data, 3, data.Length - 3);
                return Encoding.UTF8.GetString(data);
            }
        }

        public byte[] bytes { get { return data; } }

        public override string ToString() { return text; }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>Seconds a silent placeholder clip lasts.</summary>
        public const float PlaceholderLength = 1f;

        internal float m_length = PlaceholderLength;

        public AudioClip() { }

        public AudioClip(string name, float length)
        {
            m_name = name;
            m_length = length;
        }

        public float length { get { return m_length; } }
        public int frequency { get { return 44100; } }
        public int channels { get { return 2; } }
        public int samples { get { return (int)(m_length * frequency); } }
        public bool isReadyToPlay { get { return true; } }
    }

    public sealed class AnimationClip : Object
    {
        /// <summary>Seconds a placeholder animation clip lasts.</summary>
        public const float PlaceholderLength = 1f;

        internal float m_length = PlaceholderLength;
        public WrapMode wrapMode;
        public float frameRate = 30f;

        public AnimationClip() { }

        public AnimationClip(string name, float length)
        {
            m_name = name;
            m_length = length;
        }

        public float length { get { return m_length; } }

        /// <summary>The curves set on the clip: path of the animated child, component type, property.</summary>
        internal readonly System.Collections.Generic.List<System.Tuple<string, System.Type, string, AnimationCurve>> curves = new System.Collections.Generic.List<System.Tuple<string, System.Type, string, AnimationCurve>>();

        /// <summary>
        /// Sets (or with a null curve removes) the curve of a property ("localPosition.x",
        /// "localRotation.w", "localScale.y" of a Transform) of the object at relativePath under
        /// the animated one; the clip then lasts until its last key.
        /// </summary>
        public void SetCurve(string relativePath, System.Type type, string propertyName, AnimationCurve curve)
        {
            curves.RemoveAll(c => c.Item1 == relativePath && c.Item2 == type && c.Item3 == propertyName);
            if (curve != null)
                curves.Add(System.Tuple.Create(relativePath, type, propertyName, curve));
            m_length = 0f;
            foreach (var c in curves)
                if (c.Item4.length > 0)
                    m_length = Mathf.Max(m_length, c.Item4[c.Item4.length - 1].time);
        }
    }
}

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
}
