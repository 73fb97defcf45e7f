/*
 * Handles one tap in a hidden-object scene. It receives the transforms hit by the tap and the
 * screen position. It takes the first SceneItem found on a hit or one of its parents and collects
 * it; if none is found, the tap counts as a miss. Collecting updates bonus, hint, session and
 * score, and may run FinishSceneCommand right away. It then plays a DOTween sequence with the
 * collect animation and an optional chest spawn. When that animation ends, the item is hidden, the
 * next queued item becomes clickable, and ShowSceneFinishedCommand runs if the round is over.
 * Dispose kills the sequence.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.UnityFramework;
using NLog;

namespace Alsanor.Adv5.HiddenObject
{
    public class PointerClickCommand : ICommand, IDisposable
    {
        private readonly Log Log = Log.Logger<PointerClickCommand>();

        /// <summary>
        /// Order matters: the first hit that resolves to a SceneItem wins.
        /// </summary>
        private readonly IEnumerable<Transform> hits;

        private readonly Vector2 clickPosition;

        private Sequence collectItemSequence;

        public PointerClickCommand(IEnumerable<Transform> hits, Vector2 clickPosition)
        {
            this.clickPosition = clickPosition;
            this.hits = hits;
        }

        [Inject]
        public HiddenObjectUIController HiddenObjectUIController { private get; set; }

        [Inject]
        public HintButtonViewController HintButtonController { private get; set; }

        [Inject]
        public HiddenObjectSceneController HiddenObjectSceneController { private get; set; }

        [Inject]
        public InjectionFactory InjectionFactory { private get; set; }

        [Inject]
        public SceneScoring SceneScoring { private get; set; }

        [Inject]
        public HiddenObjectSession Session { private get; set; }

        [Inject]
        public BonusBarViewController BonusBarViewController { private get; set; }

        public void Execute()
        {
            // Taps are ignored while SceneScoring is not active.
            if (SceneScoring.IsActive)
            {
                SceneItem item = FindSceneItem();
                TryToCollectItem(item);
            }
        }

        private SceneItem FindSceneItem()
        {
            SceneItem item = null;

            foreach (Transform hit in hits) {
                // GetComponentInParent checks the hit object itself and then its ancestors. item
                // stays null if hits is empty or nothing matches.
                item = hit.GetComponentInParent<SceneItem>();
                if (item != null) {
                    break;
                }
            }

            return item;
        }

        private void TryToCollectItem(SceneItem item)
        {
            if (item != null)
            {
                CollectItem(item);
            }
            else
            {
                // A miss clears NoMissedTouch. Nothing in this command sets it back to true.
                ResetBonus();
                SceneScoring.MissedTouch();
                HiddenObjectUIController.ShowMissedTouchIcon(clickPosition);
            }
        }

        private void CollectItem(SceneItem item)
        {
            IncreaseBonus();

            CooldownHint(item);
            Session.Collect(item);

            // Once the last item is collected, the hint button is disabled.
            if (Session.FoundAllItems()) {
                HintButtonController.DisableHint();
            }

            // The score is applied before the finish check, so FinishSceneCommand's total already
            // includes this item.
            int score = SceneScoring.ApplyScore(item);
            // The scene is finished right away, but the finished screen waits for the collect
            // animation to complete.
            bool sceneFinished = TryToFinishScene();

            if (sceneFinished)
            {
                BonusBarViewController.HideAndDispose();
            }

            Tween collectItemAnimationTween = InjectionFactory.Create<CollectItemAnimation>(item, score, clickPosition).CreateTween();

            collectItemAnimationTween.OnComplete(() =>
            {
                // Runs only if the tween completes. Dispose kills it without completing, so in
                // that case none of this runs.
                item.gameObject.SetActive(false);
                SceneItem nextItem = TryEnableNextItem();
                HiddenObjectUIController.UpdateItemName(item, nextItem);
                if (sceneFinished)
                {
                    InjectionFactory.Create<ShowSceneFinishedCommand>().Execute();
                }
            });
      
            collectItemSequence = DOTween.Sequence();
            // Both the collect tween and any chest tween are inserted at time 0, so they play
            // together.
            collectItemSequence.Insert(0f, collectItemAnimationTween);

            TryToInsertSpawnChest(item, collectItemSequence);

            collectItemSequence.Play();
        }

        private void TryToInsertSpawnChest(SceneItem item, Sequence sequence)
        {
            if(Session.ItemsWithChests.ContainsKey(item))
            {
                SceneChestConfig chest = Session.ItemsWithChests[item].Chest;
                Log.Debug("spawn chest {0}", chest.Id);
                // Converts the tap from screen space to world space with the scene camera. The
                // cast to Vector2 drops z.
                var chestWorldPosition = (Vector2)HiddenObjectSceneController.SceneRoot.Camera.ScreenToWorldPoint(clickPosition);
                Tween spawnChestTween = InjectionFactory.Create<SpawnChestAnimation>(chest, chestWorldPosition).CreateTween();
                sequence.Insert(0f, spawnChestTween);
            }
        }

        private void CooldownHint(SceneItem item)
        {
            HintButtonController.Cooldown(item);
        }

        private void IncreaseBonus()
        {
            BonusBarViewController.IncreaseBonus();
        }

        private void ResetBonus()
        {
            Session.NoMissedTouch = false;
        }

        private SceneItem TryEnableNextItem()
        {
            // Returns null when the queue is empty. UpdateItemName then receives null as the next
            // item.
            SceneItem dequeued = null;
            if (Session.HasNextItem())
            {
                dequeued = Session.DequeueNextItem();
                dequeued.Collider.enabled = true;
            }
            return dequeued;
        }

        private bool TryToFinishScene()
        {
            // The FinishedScene check stops a second finish if this is reached again after the
            // round has ended.
            bool finished = Session.FoundAllItems() && !Session.FinishedScene;
            if (finished) { InjectionFactory.Create<FinishSceneCommand>().Execute(); }

            return finished;
        }

        public void Dispose()
        {
            if (collectItemSequence != null)
            {
                // Kill(false) stops the sequence without jumping to its end, so the OnComplete
                // callback above does not fire.
                collectItemSequence.Kill(false);
            }
        }

    }
}
