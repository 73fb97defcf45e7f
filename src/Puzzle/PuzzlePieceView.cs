using UnityEngine;

namespace Alsanor.Adv5.Puzzle
{
    /// <summary>
    /// One puzzle piece: a mesh cut out of the photo, drawn with the photo's material.
    /// </summary>
    public class PuzzlePieceView : MonoBehaviour
    {
        public MeshFilter MeshFilter;
        public MeshRenderer Renderer;
    }
}
