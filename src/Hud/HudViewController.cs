using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// Base of the HUD counters: holds the view and the update hold, and leaves the counting to
    /// the subclass.
    /// </summary>
    public abstract class HudViewController : IHudViewController
    {
        protected const float TweenDuration = 0.5f;

        private static readonly int FlashParameter = Animator.StringToHash("flash");

        protected ResourceHudView hudView;
        protected HudGroupType groupType;
        private bool isUpdatePrevented;

        public Transform IconTransform
        {
            get { return hudView.Icon != null ? hudView.Icon.transform : hudView.transform; }
        }

        public virtual void Init()
        {
        }

        public virtual void OnRegistered(ResourceHudView hudView, HudGroupType groupType)
        {
            this.hudView = hudView;
            this.groupType = groupType;
        }

        public virtual void Dispose()
        {
        }

        public void UpdateResource(bool animate)
        {
            if (!isUpdatePrevented)
            {
                TweenResource(animate ? TweenDuration : 0f);
            }
        }

        public void ForceUpdateResource(int addValue)
        {
            TweenResource(addValue, TweenDuration);
        }

        public void PreventUpdate()
        {
            isUpdatePrevented = true;
        }

        public void ContinueUpdate()
        {
            isUpdatePrevented = false;
        }

        public void FlashIcon(bool flash)
        {
            if (hudView.IconAnimator != null)
            {
                hudView.IconAnimator.SetBool(FlashParameter, flash);
            }
        }

        /// <summary>
        /// Moves the counter to the current amount of the resource.
        /// </summary>
        protected abstract void TweenResource(float duration);

        /// <summary>
        /// Moves the counter on by addValue from what it shows.
        /// </summary>
        protected abstract void TweenResource(int addValue, float duration);
    }
}
