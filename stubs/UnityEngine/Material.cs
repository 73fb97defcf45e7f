// Stand-in for UnityEngine.Material: a blank rendering asset that keeps the properties set on it.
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

        public Shader shader { get; set; }

        public void SetTexture(string name, Texture value)
        {
            _properties[name] = value;
        }
    }
}
