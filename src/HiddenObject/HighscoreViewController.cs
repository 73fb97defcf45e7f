/*
 * Drives the end-of-round highscore screen as a chain of coroutine steps that wait on animation
 * states coming through the view's event dispatcher. Init builds the sub-controllers once for a
 * view. PlayAnimation then resets them and runs the score tally; only when the session unlocked a
 * star does it show the reward box popup. Last come the rewards, coins, chest drawer, HUD and
 * buttons. Skip cancels the shared cancellationToken and runs whichever skip function the current
 * phase stored, jumping the sub-controllers to their end state, while Replay rebuilds the star bar
 * for the next run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Random = UnityEngine.Random;

namespace Alsanor.Adv5.HiddenObject
{
    public class HighscoreViewController : IDisposable
    {
        /// <summary>
        /// Named states that the tally and highscore steps wait for through waitForAnimationState;
        /// StarsEnabled takes 0 implicitly, and Default is the starting value given to the waiter.
        /// </summary>
        private enum AnimationState
        {
            Default = -1,
            StarsEnabled,
            BaseScoreAppears = 5,
            BaseScoreDisappeared = 10,
            AccuracyBonusAppears = 15,
            AccuracyBonusDisappeared = 20,
            TimeBonusAppears = 25,
            TimeBonusDisappeared = 30,
            HintBonusAppears = 35,
            HintBonusDisappeared = 40,
            CoinRewardWillAppear = 100,
            ShowClueHint = 110
        }

        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public HiddenObjectSession Session { private get; set; }
        [Inject] public SceneScoring SceneScoring { private get; set; }
        [Inject] public ITrackingService TrackingService { private get; set; }
        [Inject] public AudioService AudioService { private get; set; }

        /// <summary>
        /// Animator parameter ids, hashed once per instance so the SetTrigger calls below pass ints
        /// instead of strings.
        /// </summary>
        private readonly int RewardsTrigger = Animator.StringToHash("rewards");
        private readonly int ButtonsTrigger = Animator.StringToHash("buttons");

        private readonly int BoostEnabledIdle = Animator.StringToHash("boost_enabled_idle");

        private readonly int ScoreTallyTapToSkipTrigger = Animator.StringToHash("tap_to_skip_score_tally");
        private readonly int HighScoreTapToSkipTrigger = Animator.StringToHash("tap_to_skip_highscore");

        private HighscoreView view;
        private ScoreTallyViewController scoreTallyViewController;
        private StarViewControllers starViewControllers;
        private CoinRewardViewController coinRewardViewController;
        private ChestDrawerViewController chestDrawerController;
        private HighscoreClueController highscoreClueController;
        /// <summary>
        /// Shared by every Await in both sequences, and reset by PreInitAnimations before each run.
        /// </summary>
        private WaitForAnimationState<AnimationState> waitForAnimationState;
        /// <summary>
        /// Replaced at the start of each run and again before the highscore phase of PlayWithBox;
        /// Skip only acts while it is not cancelled.
        /// </summary>
        private CancellationToken cancellationToken;
        /// <summary>
        /// Set by PlayWithBox or PlayWithoutBox to the skip that matches the phase now playing, so
        /// Skip jumps only what is still running.
        /// </summary>
        private Func<IEnumerator> skipFunction;

        /// <summary>
        /// Must run before any other member, since every method reads the view or the controllers
        /// created here.
        /// </summary>
        public void Init(HighscoreView view)
        {
            this.view = view;
            InitClueHintController();
            InitScoreTallyController();
            InitStarControllers();
            InitCoinRewardController();
            InitChestsController();
            InitAnimationState();
        }

        public void Dispose()
        {
            view.AnimationEventDispatcher.Dispose();
            chestDrawerController.SafeDispose();
            coinRewardViewController.SafeDispose();
        }

        /// <summary>
        /// Not an iterator, so PreInitAnimations runs as soon as this is called, activating the
        /// view and resetting scores before the returned coroutine is first stepped.
        /// </summary>
        public IEnumerator PlayAnimation()
        {
            PreInitAnimations();
            return !Session.HasUnlockedStar ? PlayWithoutBox() : PlayWithBox();
        }

        /// <summary>
        /// Does nothing while the view is inactive or the token is already cancelled, so repeated
        /// taps in one phase run the skip function once. PlayWithBox renews the token before the
        /// highscore phase, so a tap during the tally and a second tap during the highscore each
        /// get their own skip.
        /// </summary>
        public void Skip()
        {
            var shouldSkip = view.gameObject.activeInHierarchy && !cancellationToken.IsCanceled;

            if (shouldSkip)
            {
                cancellationToken.Cancel();
                skipFunction().StartAndCatch();
            }
        }

        /// <summary>
        /// Score texts, coins and clue are not reset here; PreInitAnimations does that when
        /// PlayAnimation runs again.
        /// </summary>
        public void Replay()
        {
            starViewControllers.Init(CreateStarViewControllers(), view);
            chestDrawerController.Reset();
        }

        private void InitClueHintController()
        {
            // The second entry of the scene's clue threshold is used as an index into the star
            // bar, so the clue view is placed at that star's local position; the array needs at
            // least two entries and the index must lie inside StarBar.
            var clueIndex = Session.Scene.GetClueThreshold()[1];
            var clueStarPosition = view.StarBar[clueIndex].StarTransform.localPosition;

            highscoreClueController = InjectionFactory.Create<HighscoreClueController>();
            highscoreClueController.Init(view.ClueView, clueStarPosition);
        }

        private void InitScoreTallyController()
        {
            scoreTallyViewController = InjectionFactory.Create<ScoreTallyViewController>();
            scoreTallyViewController.Init(view.ScoreTally);
        }

        private void InitStarControllers()
        {
            starViewControllers = InjectionFactory.Create<StarViewControllers>();
            starViewControllers.Init(CreateStarViewControllers(), view);
        }

        private void InitCoinRewardController()
        {
            coinRewardViewController = InjectionFactory.Create<CoinRewardViewController>();
            coinRewardViewController.Init(view.CoinReward);
        }

        private void InitChestsController()
        {
            chestDrawerController = InjectionFactory.Create<ChestDrawerViewController>();
            chestDrawerController.Init(view.ChestDrawer);
        }

        private void InitAnimationState()
        {
            waitForAnimationState = new WaitForAnimationState<AnimationState>(
                view.AnimationEventDispatcher, AnimationState.Default);
        }

        private void PreInitAnimations()
        {
            // Runs before every play: the waiter and token are renewed so a cancelled earlier run
            // cannot stop this one, and the coin, score and clue views go back to their start
            // state.
            waitForAnimationState.Reset();
            cancellationToken = new CancellationToken();
            view.gameObject.SetActive(true);
            coinRewardViewController.InitCoins();
            scoreTallyViewController.InitScores();
            highscoreClueController.ResetViewState();
        }

        private IEnumerator PlayWithBox()
        {
            // ShowBoxes below runs whether or not the tally was skipped, since nothing checks the
            // token before it.
            skipFunction = SkipScoreTallySequence;
            yield return ScoreTallyAnimation();

            TrackingService.TrackFunnel(FunnelTrackingStep.EorAnimationEnd);
            // The glow stays off while the reward box popup is shown and comes back on afterwards.
            view.glow.enabled = false;
            yield return ShowBoxes();

            view.glow.enabled = true;
            // A fresh token lets Skip act again in the highscore phase even after a skipped tally,
            // and means HighscoreAnimation's cancellation check passes here.
            cancellationToken = new CancellationToken();
            skipFunction = SkipHighscoreSequence;
            yield return HighscoreAnimation();
        }

        private IEnumerator PlayWithoutBox()
        {
            // Both phases share one token and one skip function here, so a skip during the tally
            // also makes HighscoreAnimation return an empty coroutine, since SkipWholeSequence has
            // already set the highscore end state.
            skipFunction = SkipWholeSequence;
            yield return ScoreTallyAnimation();
            yield return HighscoreAnimation();
        }

        /// <summary>
        /// Each row follows one pattern: wait for its Appears state and play the fade-in sound,
        /// wait for its Disappeared state, then count the center score up by that value with the
        /// counter sound. Example: base 1000, accuracy 200, time 150, hint 50 leaves the center at
        /// 1400. After half a second the particles spawn and the star bar moves to the scene's
        /// progress. The first sound and InitStarAnimations run when this is called, not when
        /// stepped.
        /// </summary>
        private IEnumerator ScoreTallyAnimation()
        {
            AudioService.PlaySFX(AudioId.end_round_score_fadein);
            starViewControllers.InitStarAnimations();
            return Coroutines.Coroutines.StartAndAwait(waitForAnimationState.Await(AnimationState.BaseScoreAppears)
                .ContinueWith(() =>
                {
                    AudioService.PlaySFX(AudioId.end_round_bonus_fadein);
                })
                .ContinueWith(() => waitForAnimationState.Await(AnimationState.BaseScoreDisappeared))
                .ContinueWith(() =>
                {
                    scoreTallyViewController.AnimateCenterScore(SceneScoring.BaseScore);
                })
                .ContinueWith(() =>
                {
                    AudioService.PlaySFX(AudioId.end_round_bonus_counter);
                })
                .ContinueWith(() => waitForAnimationState.Await(AnimationState.AccuracyBonusAppears))
                .ContinueWith(() =>
                {
                    AudioService.PlaySFX(AudioId.end_round_bonus_fadein);
                })
                .ContinueWith(() => waitForAnimationState.Await(AnimationState.AccuracyBonusDisappeared))
                .ContinueWith(() =>
                {
                    scoreTallyViewController.AnimateCenterScore(SceneScoring.GetAccuracyBonus());
                })
                .ContinueWith(() =>
                {
                    AudioService.PlaySFX(AudioId.end_round_bonus_counter);
                })
                .ContinueWith(() => waitForAnimationState.Await(AnimationState.TimeBonusAppears))
                .ContinueWith(() =>
                {
                    AudioService.PlaySFX(AudioId.end_round_bonus_fadein);
                })
                .ContinueWith(() => waitForAnimationState.Await(AnimationState.TimeBonusDisappeared))
                .ContinueWith(() =>
                {
                    scoreTallyViewController.AnimateCenterScore(SceneScoring.GetTimeBonus());
                })
                .ContinueWith(() =>
                {
                    AudioService.PlaySFX(AudioId.end_round_bonus_counter);
                })
                .ContinueWith(() => waitForAnimationState.Await(AnimationState.HintBonusAppears))
                .ContinueWith(() =>
                {
                    AudioService.PlaySFX(AudioId.end_round_bonus_fadein);
                })
                .ContinueWith(() => waitForAnimationState.Await(AnimationState.HintBonusDisappeared))
                .ContinueWith(() =>
                {
                    scoreTallyViewController.AnimateCenterScore(SceneScoring.GetHintBonus());
                })
                .ContinueWith(() =>
                {
                    AudioService.PlaySFX(AudioId.end_round_bonus_counter);
                })
                .ContinueWith(() => AwaitConstants.WaitHalfSecond)
                .ContinueWith(() =>
                {
                    AudioService.PlaySFX(AudioId.end_round_bonus_move_to_stars);
                })
                .ContinueWith(() => starViewControllers.SpawnParticles())
                .ContinueWith(() => starViewControllers.UpdateStarBar(Session.Scene.GetStarsProgress(), false)), cancellationToken);
        }

        /// <summary>
        /// The popup opens from the star at index Stars - 1 and shows the mastery box instead of
        /// the star box when the scene is mastered.
        /// </summary>
        private IEnumerator ShowBoxes()
        {
            var transform = view.StarBar[Session.Scene.Stars - 1].StarTransform;
            var isMasteryBox = Session.Scene.IsMastered();
            return InjectionFactory.Create<ShowRewardBoxPopupCommand>(transform, isMasteryBox).Execute();
        }

        /// <summary>
        /// The token is checked at call time: in PlayWithoutBox a skipped tally has cancelled it,
        /// so the whole highscore chain is replaced by an empty coroutine.
        /// </summary>
        private IEnumerator HighscoreAnimation()
        {
            if (cancellationToken.IsCanceled)
                return Coroutines.Coroutines.Empty();

            return Coroutines.Coroutines.StartAndAwait(Coroutines.Coroutines.Empty()
                .ContinueWith(() => DisplayRewards())
                .ContinueWith(() =>
                {
                    highscoreClueController.TryToActivate();
                })
                .ContinueWith(() => coinRewardViewController.DisplayCoins())
                .ContinueWith(() => chestDrawerController.OpenDrawer(Session.ItemsWithChests))
                .ContinueWith(() => InjectionFactory.Create<DisplayHudCommand>(HudGroupType.EndRound).Execute())
                .ContinueWith(() => DisplayButtons())
                .ContinueWith(() => highscoreClueController.FlyToButtonPosition()), cancellationToken);
        }

        /// <summary>
        /// Fires the rewards trigger and waits for CoinRewardWillAppear, so the clue and coin steps
        /// start in step with the animation.
        /// </summary>
        private IEnumerator DisplayRewards()
        {
            view.HighscoreAnimator.SetTrigger(RewardsTrigger);
            return waitForAnimationState.Await(AnimationState.CoinRewardWillAppear);
        }

        private void DisplayButtons()
        {
            view.HighscoreAnimator.SetTrigger(ButtonsTrigger);
        }

        private IEnumerator SkipScoreTallySequence()
        {
            // Clearing pending triggers first keeps triggers set by the normal flow from firing
            // after the jump to the end state.
            view.HighscoreAnimator.ResetAllTriggers();
            starViewControllers.InitFinalState(Session.Scene.GetStarsProgress(), Session.Scene.GetStarsProgress());
            scoreTallyViewController.InitFinalState();

            view.HighscoreAnimator.SetTrigger(ScoreTallyTapToSkipTrigger);
            view.HighscoreAnimator.SetTrigger(BoostEnabledIdle);
            // Reapplies the rule that a mastered scene keeps the star tooltip hidden.
            InitStarTooltipVisibility();
            return Coroutines.Coroutines.Empty();
        }

        private IEnumerator SkipHighscoreSequence()
        {
            view.HighscoreAnimator.ResetAllTriggers();
            chestDrawerController.InitFinalState(Session.ItemsWithChests);
            view.HighscoreAnimator.SetTrigger(HighScoreTapToSkipTrigger);
            view.HighscoreAnimator.SetTrigger(ButtonsTrigger);
            highscoreClueController.SkipHighscoreSequence();
            // The end-round HUD is shown only after the final coin step, in the same order as the
            // normal highscore chain.
            return coinRewardViewController.InitFinalCoins()
                .ContinueWith(() => InjectionFactory.Create<DisplayHudCommand>(HudGroupType.EndRound).Execute());
        }

        /// <summary>
        /// Combines both skips for the one-phase run: stars, tally and drawer jump to their end
        /// state, followed by the same coin and HUD tail as SkipHighscoreSequence.
        /// </summary>
        private IEnumerator SkipWholeSequence()
        {
            view.HighscoreAnimator.ResetAllTriggers();
            starViewControllers.InitFinalState(Session.Scene.GetStarsProgress(), Session.Scene.GetStarsProgress());
            scoreTallyViewController.InitFinalState();
            chestDrawerController.InitFinalState(Session.ItemsWithChests);

            view.HighscoreAnimator.SetTrigger(HighScoreTapToSkipTrigger);
            view.HighscoreAnimator.SetTrigger(BoostEnabledIdle);
            view.HighscoreAnimator.SetTrigger(ButtonsTrigger);
            highscoreClueController.SkipHighscoreSequence();
            InitStarTooltipVisibility();
            return coinRewardViewController.InitFinalCoins()
                .ContinueWith(() => InjectionFactory.Create<DisplayHudCommand>(HudGroupType.EndRound).Execute());
        }

        /// <summary>
        /// Builds one controller per star bar entry, each given its progress value and the next
        /// star's view. The last star gets null because i &gt; Length - 2 holds only for i ==
        /// Length - 1; with five stars, star 3 links to star 4 and star 4 to null. progress needs
        /// at least as many entries as StarBar. It also resets the tooltip, so Replay clears that
        /// too.
        /// </summary>
        private List<StarViewController> CreateStarViewControllers()
        {
            var starViewControllers = new List<StarViewController>();
            var progress = Session.Scene.GetStarsProgress();

            InitStarTooltip();
            for (int i = 0; i < view.StarBar.Length; i++)
            {
                var score = progress[i];
                var starView = view.StarBar[i];
                var nextStarView = i > view.StarBar.Length - 2 ? null : view.StarBar[i + 1];
                var starViewController = InjectionFactory.Create<StarViewController>();

                starViewController.Init(starView, nextStarView, score, view.StarToolTip);
                starViewControllers.Add(starViewController);
            }

            return starViewControllers;
        }

        private void InitStarTooltip()
        {
            view.StarToolTip.Text.text = "0%";
            InitStarTooltipVisibility();
        }

        /// <summary>
        /// Only hides: for a scene that is not mastered the alpha is left as it was, not set back
        /// to visible.
        /// </summary>
        private void InitStarTooltipVisibility()
        {
            if (Session.Scene.IsMastered())
            {
                view.StarToolTip.CanvasGroup.alpha = 0f;
            }
        }
    }
}
