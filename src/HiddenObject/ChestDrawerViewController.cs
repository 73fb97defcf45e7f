/*
 * Fills and opens the results screen's chest drawer. Init keeps the view and resets it: pending
 * loads stopped, drawer closed, every slot hidden. OpenDrawer does nothing for an empty
 * dictionary. Otherwise InitFinalState fills one slot per chest, up to the slot count, and opens
 * the drawer, and OpenDrawer then waits half a second. Reward sprites load asynchronously, and
 * their futures are kept so Dispose, Reset or a new fill can stop any still pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// Opens the drawer of the results screen with the chests of the round and their rewards; a
    /// round without chests leaves it closed. Slots beyond the chests found stay hidden.
    /// </summary>
    public class ChestDrawerViewController : IDisposable
    {
        private readonly int OpenParameter = Animator.StringToHash("open");

        [Inject] public ChestsSpriteLibraryController ChestsSpriteLibraryController { private get; set; }

        private ChestDrawerView view;
        /// <summary>
        /// Pending reward sprite loads; each one sets its slot's image when it completes.
        /// </summary>
        private readonly List<Future<Sprite>> spriteFutures = new List<Future<Sprite>>();

        public void Init(ChestDrawerView view)
        {
            this.view = view;
            Reset();
        }

        public void Dispose()
        {
            foreach (var future in spriteFutures)
            {
                future.SafeDispose();
            }

            spriteFutures.Clear();
        }

        public void Reset()
        {
            Dispose();
            view.Animator.SetBool(OpenParameter, false);
            ShowSlots(0);
        }

        public IEnumerator OpenDrawer(Dictionary<SceneItem, ChestAndReward> chests)
        {
            // An empty round returns at once and leaves the drawer as Reset or the last fill left
            // it.
            if (chests.Count == 0)
            {
                return Coroutines.Coroutines.Empty();
            }

            InitFinalState(chests);
            return Coroutines.Coroutines.Yield(AwaitConstants.WaitHalfSecond);
        }

        public void InitFinalState(Dictionary<SceneItem, ChestAndReward> chests)
        {
            // Stops sprite loads from an earlier fill, so a late load cannot overwrite a new
            // slot's image.
            Dispose();
            // Chests beyond the slots are dropped: with 5 chests and 3 chest images, slots 0 to 2
            // are filled and the animator gets open set to true.
            var chestList = chests.Values.Take(view.ChestImages.Length).ToList();
            ShowSlots(chestList.Count);
            for (var i = 0; i < chestList.Count; i++)
            {
                FillSlot(i, chestList[i]);
            }

            view.Animator.SetBool(OpenParameter, chestList.Count > 0);
        }

        private void FillSlot(int slot, ChestAndReward chest)
        {
            view.ChestImages[slot].sprite = ChestsSpriteLibraryController.GetSprite(chest.Chest);
            view.RewardTexts[slot].text = chest.Reward.GetTitleText();
            // Captured in a local so the callback sets this slot's image when the sprite arrives.
            var rewardImage = view.RewardImages[slot];
            spriteFutures.Add(chest.Reward.GetSprite().OnComplete(sprite => rewardImage.sprite = sprite).StartAndCatch());
        }

        private void ShowSlots(int count)
        {
            // The loop runs over ChestImages but also indexes RewardImages and RewardTexts, so
            // those arrays need at least as many entries.
            for (var i = 0; i < view.ChestImages.Length; i++)
            {
                var active = i < count;
                view.ChestImages[i].gameObject.SetActive(active);
                view.RewardImages[i].gameObject.SetActive(active);
                view.RewardTexts[i].gameObject.SetActive(active);
            }
        }
    }
}
