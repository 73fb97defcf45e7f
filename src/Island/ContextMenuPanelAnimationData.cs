using System;
using DG.Tweening;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Timings and eases of the context menu panel sliding in from and out to PanelOutYPosition.
    /// </summary>
    [Serializable]
    public class ContextMenuPanelAnimationData
    {
        public float InAnimationDuration = 0.25f;
        public Ease MoveInAnimationEase = Ease.OutBack;
        public Ease FadeInAnimationEase = Ease.OutQuad;

        public float OutAnimationDuration = 0.2f;
        public Ease MoveOutAnimationEase = Ease.InBack;
        public Ease FadeOutAnimationEase = Ease.InQuad;

        public float PanelOutYPosition = -300f;
    }
}
