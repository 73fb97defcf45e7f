/*
 * Tweens a shown flower count like the other counters, but each value also redraws the level and
 * the bar. The scene config gives the thresholds around that count, with the first taken as the
 * level's start and the last as the next goal.
 */
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Hud
{
    /// <summary>
    /// Shows the island's flowers against the flowers the next scene needs; the level is the
    /// number of scenes the flowers have unlocked.
    /// </summary>
    public class FlowersHudViewController : HudViewController
    {
        [Inject]
        public FlowerStateService FlowerStateService { private get; set; }

        [Inject]
        public SceneConfigService SceneConfigService { private get; set; }

        private int displayedFlowers;
        private Tween flowersTween;

        private FlowersHudView view
        {
            get { return hudView as FlowersHudView; }
        }

        public override void OnRegistered(ResourceHudView hudView, HudGroupType groupType)
        {
            base.OnRegistered(hudView, groupType);
            TweenResource(0f);
        }

        public override void Dispose()
        {
            flowersTween.Kill();
        }

        /// <summary>
        /// The world position of the level icon, from where level popups fly in.
        /// </summary>
        public Vector3 LevelWorldPosition()
        {
            // Without a level icon, the view's own position is used.
            return view.LevelIcon != null ? view.LevelIcon.position : view.transform.position;
        }

        protected override void TweenResource(float duration)
        {
            TweenTo(FlowerStateService.MaxFlowers, duration);
        }

        protected override void TweenResource(int addValue, float duration)
        {
            TweenTo(displayedFlowers + addValue, duration);
        }

        private void TweenTo(int flowers, float duration)
        {
            flowersTween.Kill();

            if (duration <= 0f)
            {
                SetFlowers(flowers);
                return;
            }

            // Each step of the tween redraws the text, the level and the bar.
            flowersTween = DOTween.To(() => displayedFlowers, SetFlowers, flowers, duration);
        }

        private void SetFlowers(int flowers)
        {
            displayedFlowers = flowers;

            // Both arguments are the shown count. The list needs at least one entry, as its first
            // and last entries are read.
            var thresholds = SceneConfigService.GetFlowerThresholds(flowers, flowers);
            int previous = thresholds[0];
            int next = thresholds[thresholds.Count - 1];

            // Once the count reaches the next goal, it shows alone, without a goal behind it.
            view.AmountText.text = next > flowers ? string.Format("{0}/{1}", flowers, next) : flowers.ToString();
            view.LevelText.text = SceneConfigService.GetUnlockedSceneNumber(flowers).ToString();
            // With previous 10, next 30 and 16 flowers, the bar fills (16-10)/(30-10) = 0.3. Equal
            // thresholds give a full bar rather than a division by zero.
            view.LevelProgress.fillAmount = next > previous ? (float) (flowers - previous) / (next - previous) : 1f;
        }
    }
}
