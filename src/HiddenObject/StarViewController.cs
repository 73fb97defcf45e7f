using System.Collections;
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// One star of the results screen's star bar. The fill shows the progress the star had before
    /// the round; the boost fill shows what the round added. The tooltip with the percentage sits
    /// at the star being filled.
    /// </summary>
    public class StarViewController
    {
        private const float FillDuration = 0.6f;

        private readonly int UnlockTrigger = Animator.StringToHash("unlock");
        private readonly int IdleTrigger = Animator.StringToHash("idle");

        private StarView view;
        private StarView nextView;
        private StarTooltipView tooltip;
        private float startProgress;
        private Tween fillTween;

        public float Progress { get; private set; }

        public void Init(StarView view, StarView nextView, float startProgress, StarTooltipView tooltip)
        {
            this.view = view;
            this.nextView = nextView;
            this.tooltip = tooltip;
            this.startProgress = startProgress;
            SetProgress(startProgress);
        }

        public void ResetAnimation()
        {
            fillTween.Kill();
            view.Animator.ResetAllTriggers();
            view.Animator.SetTrigger(IdleTrigger);
            view.FillGlow.enabled = false;
        }

        /// <summary>
        /// Fills up to the given progress; a star that becomes full plays its unlock animation.
        /// </summary>
        public IEnumerator AnimateTo(float progress)
        {
            if (progress <= Progress)
            {
                return Coroutines.Coroutines.Empty();
            }

            fillTween.Kill();
            view.FillGlow.enabled = true;
            fillTween = DOTween.To(() => Progress, SetProgress, progress, FillDuration)
                .OnComplete(() => OnFilled(progress));
            return Coroutines.Coroutines.Yield(fillTween.WaitForCompletion());
        }

        public void SetFinalProgress(float progress)
        {
            fillTween.Kill();
            SetProgress(progress);
            OnFilled(progress);
        }

        private void OnFilled(float progress)
        {
            view.FillGlow.enabled = false;
            if (progress >= 1f && startProgress < 1f)
            {
                view.Animator.SetTrigger(UnlockTrigger);
            }

            UpdateTooltip();
        }

        /// <summary>
        /// The tooltip stays at this star while it is not full; once full it moves on to the next
        /// star, if there is one.
        /// </summary>
        private void UpdateTooltip()
        {
            if (Progress < 1f)
            {
                tooltip.transform.position = view.TooltipAnchor.position;
                tooltip.Text.text = Mathf.FloorToInt(Progress * 100f) + "%";
            }
            else if (nextView != null)
            {
                tooltip.transform.position = nextView.TooltipAnchor.position;
            }
        }

        private void SetProgress(float progress)
        {
            Progress = progress;
            view.Fill.fillAmount = startProgress;
            view.BoostFill.fillAmount = progress;
            view.Divider.color = new Color(1f, 1f, 1f, view.DividerCurve.Evaluate(progress));
        }
    }
}
