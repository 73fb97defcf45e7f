using UnityEngine;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// The wave sprites around the island and how far and fast they bob.
    /// </summary>
    public class IsometryWaterView : MonoBehaviour
    {
        public SpriteRenderer[] Waves = new SpriteRenderer[0];
        public float WaveAmplitude = 8f;
        public float WaveSpeed = 0.8f;
    }
}
