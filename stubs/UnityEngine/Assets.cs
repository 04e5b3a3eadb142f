// Stand-in for the Unity engine's asset types. Art only holds its name and the values set on it
// (a blank placeholder); a TextAsset holds a data file's text.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(byte[] data)
        {
            this.data = data;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class RenderTexture : Texture
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public class AudioClip : Object
    {
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Never null here: any name gives a new Shader, where Unity returns null for a shader
            // it cannot find.
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }

        public void SetColor(string property, Color value)
        {
            values[property] = value;
        }

        public void SetFloat(string property, float value)
        {
            values[property] = value;
        }

        public void SetVector(string property, Vector4 value)
        {
            values[property] = value;
        }

        /// <summary>
        /// These give fixed values whatever the material holds, where Unity returns the offset and
        /// scale set for the property.
        /// </summary>
        public Vector2 GetTextureOffset(string property)
        {
            return Vector2.zero;
        }

        public Vector2 GetTextureScale(string property)
        {
            return Vector2.one;
        }
    }
}
