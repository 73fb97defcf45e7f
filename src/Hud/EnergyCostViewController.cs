using System.Collections;
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// Shows the energy spent on a scene as "-5" with the energy icon where the view has been
    /// placed, then floats it up and fades it out.
    /// </summary>
    public class EnergyCostViewController
    {
        private const float RiseHeight = 80f;
        private const float Duration = 0.8f;

        private EnergyCostView view;

        public void Init(EnergyCostView view)
        {
            this.view = view;
            view.gameObject.SetActive(false);
        }

        /// <summary>
        /// Ends when the cost has faded out.
        /// </summary>
        public IEnumerator ShowSpentEnergy(int energy)
        {
            view.CostText.text = "-" + energy + TextMeshProConstants.Energy.ToFormattedString();
            view.CanvasGroup.alpha = 1f;
            view.gameObject.SetActive(true);

            Vector3 start = view.transform.localPosition;
            Sequence sequence = DOTween.Sequence()
                .Join(view.transform.DOLocalMoveY(start.y + RiseHeight, Duration).SetEase(Ease.OutQuad))
                .Join(view.CanvasGroup.DOFade(0f, Duration).SetEase(Ease.InQuad));

            yield return sequence.WaitForCompletion();

            view.gameObject.SetActive(false);
            view.transform.localPosition = start;
        }
    }
}
