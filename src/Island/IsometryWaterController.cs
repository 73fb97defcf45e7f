using UnityEngine;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Bobs the wave sprites up and down around their start positions, each a little out of phase
    /// with the one before it.
    /// </summary>
    public class IsometryWaterController
    {
        private IsometryWaterView view;
        private Vector3[] startPositions;

        public void Init(IsometryWaterView view)
        {
            this.view = view;
            startPositions = new Vector3[view.Waves.Length];
            for (int i = 0; i < view.Waves.Length; i++)
            {
                startPositions[i] = view.Waves[i].transform.localPosition;
            }
        }

        public void UpdateWater()
        {
            for (int i = 0; i < view.Waves.Length; i++)
            {
                float offset = Mathf.Sin(Time.time * view.WaveSpeed + i) * view.WaveAmplitude;
                view.Waves[i].transform.localPosition = startPositions[i] + Vector3.up * offset;
            }
        }
    }
}
