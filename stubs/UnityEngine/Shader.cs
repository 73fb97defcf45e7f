// Stand-in for UnityEngine.Shader: a blank shader known by its name.
namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private Shader()
        {
        }

        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }
}
