using UnityEngine;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// The tile grid under a selected item, green where the item fits and red where it does not,
    /// and the move arrows above it.
    /// </summary>
    public class SelectionView : MonoBehaviour
    {
        public SpriteRenderer TilePrefab;
        public Transform TileContainer;
        public Transform Arrows;
        public Color ValidColor = Color.green;
        public Color InvalidColor = Color.red;
    }
}
