/*
 * Fills the tally rows with localised titles and the scene's scores, and counts the center score
 * up in tweened steps during the tally. When skipped, it jumps straight to the total. InitScores
 * must run before the steps, since it resets the running total they add to.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.HiddenObject
{
    public class ScoreTallyViewController
    {
        [Inject] public LocalisationService LocalisationService { private get; set; }
        [Inject] public SceneScoring SceneScoring { private get; set; }

        private const float CenterScoreTweenDuration = 0.5f;
        private ScoreTallyView view;
        private int currentCenterScore;
        /// <summary>
        /// Only the latest tween is kept, so InitFinalState stops just that one.
        /// </summary>
        private Tweener tween;

        public void Init(ScoreTallyView view)
        {
            this.view = view;
        }

        public void InitScores()
        {
            currentCenterScore = 0;
            view.ScoreText.text = currentCenterScore.ToString();
            view.BaseScoreTitle.text = LocalisationService.GetText("ho.endround.base_score");
            view.BaseScoreSubtitle.text = SceneScoring.BaseScore.ToString();
            view.AccuracyBonusTitle.text = LocalisationService.GetText("ho.endround.accuracy_bonus");
            view.AccuracyBonusSubtitle.text = SceneScoring.GetAccuracyBonus().ToString();
            view.TimeBonusTitle.text = LocalisationService.GetText("ho.endround.time_bonus");
            view.TimeBonusSubtitle.text = SceneScoring.GetTimeBonus().ToString();
            view.HintBonusTitle.text = LocalisationService.GetText("ho.endround.hint_bonus");
            view.HintBonusSubtitle.text = SceneScoring.GetHintBonus().ToString();
        }

        public void InitFinalState()
        {
            if (tween != null)
            {
                // Kill with true completes the tween first, and the total written below then
                // overrides whatever text it left.
                tween.Kill(true);
            }

            view.ScoreText.text = SceneScoring.GetTotalScore().ToString();
        }

        /// <summary>
        /// Counts from the current value over half a second, rewriting the text on each tween
        /// update; at 1000, adding 200 ends at 1200.
        /// </summary>
        public void AnimateCenterScore(int scoreToAdd)
        {
            var to = currentCenterScore + scoreToAdd;
            tween = DOTween.To(() => currentCenterScore, (x) => currentCenterScore = x, to, CenterScoreTweenDuration)
                .OnUpdate(() => view.ScoreText.text = currentCenterScore.ToString());
        }
    }
}
