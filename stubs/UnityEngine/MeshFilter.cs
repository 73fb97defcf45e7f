// Stand-in for UnityEngine.MeshFilter: holds the mesh its renderer would draw.
namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
