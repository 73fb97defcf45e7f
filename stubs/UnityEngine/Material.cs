// Stand-in for UnityEngine.Material and Font: blank rendering assets; a material keeps the properties set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        private Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            _properties = new Dictionary<string, object>(source._properties);
            name = source.name;
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public bool HasProperty(string name)
        {
            return _properties.ContainsKey(name);
        }

        public void SetFloat(string name, float value)
        {
            _properties[name] = value;
        }

        public float GetFloat(string name)
        {
            return _properties.TryGetValue(name, out var value) && value is float f ? f : 0f;
        }

        public void SetInt(string name, int value)
        {
            SetFloat(name, value);
        }

        public int GetInt(string name)
        {
            return (int) GetFloat(name);
        }

        public void SetColor(string name, Color value)
        {
            _properties[name] = value;
        }

        public Color GetColor(string name)
        {
            return _properties.TryGetValue(name, out var value) && value is Color c ? c : Color.white;
        }

        public void SetTexture(string name, Texture value)
        {
            _properties[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return _properties.TryGetValue(name, out var value) ? value as Texture : null;
        }
    }

    public class Font : Object
    {
    }
}
