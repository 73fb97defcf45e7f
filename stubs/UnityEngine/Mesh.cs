// Stand-in for UnityEngine.Mesh: blank geometry that keeps its vertices, triangles and uvs.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public int[] triangles { get; set; } = new int[0];

        public Vector2[] uv { get; set; } = new Vector2[0];
    }
}
