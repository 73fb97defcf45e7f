using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Landmark
{
    /// <summary>
    /// Draws one step of the landmark progress: done bars filled, the others empty, and the
    /// step's highlight. Filling a bar animates it; the step completes with its last bar.
    /// </summary>
    public abstract class SequenceController : CellViewController<SequenceState, SequenceView>
    {
        protected const float BarFillDuration = 0.4f;

        private static readonly int CompleteTrigger = Animator.StringToHash("complete");

        [Inject] public LocalisationService LocalisationService { protected get; set; }

        protected SequenceState state;

        public override void Update(SequenceState data)
        {
            state = data;

            for (int i = 0; i < View.Bars.Length; i++)
            {
                View.Bars[i].gameObject.SetActive(i < state.BarCount);
                View.Bars[i].fillAmount = i < state.BarProgress ? 1f : 0f;
            }

            View.CurrentHighlight.SetActive(state.Highlight == SequenceHighlightType.Current);
            View.CompletingHighlight.SetActive(state.Highlight == SequenceHighlightType.Completing);
            UpdateStep();
        }

        public RectTransform GetFocusAnchor()
        {
            return View.FocusAnchor != null ? View.FocusAnchor : (RectTransform) View.transform;
        }

        /// <summary>
        /// Fills the bar the step's progress has just reached; ends with whether the step is now
        /// complete.
        /// </summary>
        public IEnumerator<bool> AnimateBarProgress()
        {
            if (View.Bars.Length == 0)
            {
                return Coroutines.Coroutines.Yield(state.IsComplete);
            }

            Image bar = View.Bars[Mathf.Clamp(state.BarProgress - 1, 0, View.Bars.Length - 1)];
            bar.fillAmount = 0f;
            Tween fill = bar.DOFillAmount(1f, BarFillDuration);

            return Coroutines.Coroutines.Empty()
                .ContinueWith(() => fill.WaitForCompletion())
                .ContinueWith(() => state.IsComplete);
        }

        /// <summary>
        /// Plays the step's completion and shows it done.
        /// </summary>
        public IEnumerator CompleteSequence()
        {
            View.Animator.SetTrigger(CompleteTrigger);
            UpdateStep();
            yield return new WaitForSeconds(BarFillDuration);
        }

        protected abstract void UpdateStep();
    }
}
