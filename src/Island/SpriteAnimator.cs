using UnityEngine;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Plays an item's animation frames on its own sprite renderer at the configured frame rate,
    /// looping or back and forth; with no frames or no animation the renderer shows nothing.
    /// </summary>
    public class SpriteAnimator : MonoBehaviour
    {
        public SpriteRenderer SpriteRenderer;

        private Sprite[] frames = new Sprite[0];
        private IsoItemConfig.AnimationConfig animation;
        private float startTime;

        public void Play(Sprite[] frames, IsoItemConfig.AnimationConfig animation)
        {
            this.frames = frames ?? new Sprite[0];
            this.animation = animation;
            startTime = Time.time;

            bool isAnimated = this.frames.Length > 0 && animation != null && animation.Type != IsoItemAnimationType.None;
            SpriteRenderer.sprite = isAnimated ? this.frames[0] : null;
        }

        private void Update()
        {
            if (frames.Length < 2 || animation == null || animation.Type == IsoItemAnimationType.None || animation.Fps <= 0)
            {
                return;
            }

            int step = (int) ((Time.time - startTime) * animation.Fps);
            SpriteRenderer.sprite = frames[GetFrameIndex(step)];
        }

        /// <summary>
        /// Loop: 0,1,2,0,1,2...; ping-pong: 0,1,2,1,0,1...
        /// </summary>
        private int GetFrameIndex(int step)
        {
            if (animation.Type == IsoItemAnimationType.PingPong)
            {
                int period = (frames.Length - 1) * 2;
                int position = step % period;
                return position < frames.Length ? position : period - position;
            }

            return step % frames.Length;
        }
    }
}
