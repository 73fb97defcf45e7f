using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// A hint marks one of the items to find now, the one waiting longest (the first of them when
    /// none has waited longer). The button stays off until that item is found, then for the
    /// hidden-object hint cooldown; each hint used lowers the hint bonus and costs the round its
    /// perfect bonus.
    /// </summary>
    public class HintButtonViewController : IDisposable
    {
        [Inject] public HiddenObjectUIController HiddenObjectUIController { private get; set; }
        [Inject] public HiddenObjectSceneController HiddenObjectSceneController { private get; set; }
        [Inject] public HiddenObjectSession Session { private get; set; }
        [Inject] public SceneScoring SceneScoring { private get; set; }
        [Inject] public ConstantsService ConstantsService { private get; set; }

        private HintButtonView view;
        private SceneItem hintedItem;
        private float cooldownLeft;
        private bool isPaused;
        private bool isDisabled;
        private Future<object> cooldownFuture;

        /// <summary>
        /// Sets the button up for a new round: ready, with no item marked.
        /// </summary>
        public void ResetHint()
        {
            Dispose();
            view = HiddenObjectUIController.SceneRoot.HintButton;
            view.Button.onClick.RemoveAllListeners();
            view.Button.onClick.AddListener(OnHintButton);
            hintedItem = null;
            cooldownLeft = 0f;
            isPaused = false;
            isDisabled = false;
            HiddenObjectSceneController.SceneRoot.HintEffect.SetActive(false);
            UpdateView();
        }

        /// <summary>
        /// Finding the marked item removes the mark and starts the cooldown; other finds change
        /// nothing.
        /// </summary>
        public void Cooldown(SceneItem item)
        {
            if (hintedItem == null || item != hintedItem)
            {
                return;
            }

            hintedItem = null;
            HiddenObjectSceneController.SceneRoot.HintEffect.SetActive(false);
            cooldownLeft = ConstantsService.HintConstantsConfig.HiddenObjectCooldown;
            cooldownFuture.SafeDispose();
            cooldownFuture = RunCooldown().StartAndCatch();
            UpdateView();
        }

        public void DisableHint()
        {
            isDisabled = true;
            Dispose();
            UpdateView();
        }

        public void Pause()
        {
            isPaused = true;
        }

        public void Resume()
        {
            isPaused = false;
        }

        public void Dispose()
        {
            cooldownFuture.SafeDispose();
            cooldownFuture = null;
        }

        private bool CanHint()
        {
            return !isDisabled && !isPaused && hintedItem == null && cooldownLeft <= 0f && SceneScoring.IsActive;
        }

        private void OnHintButton()
        {
            if (!CanHint())
            {
                return;
            }

            var item = Session.ActiveItems
                .OrderByDescending(activeItem => GetUntouchedCounter(activeItem))
                .FirstOrDefault();
            if (item == null)
            {
                return;
            }

            hintedItem = item;
            SceneScoring.IncreaseHintsUsed();
            Session.NoHints = false;

            var hintEffect = HiddenObjectSceneController.SceneRoot.HintEffect;
            hintEffect.transform.position = hintedItem.Origin.transform.position;
            hintEffect.SetActive(true);
            UpdateView();
        }

        /// <summary>
        /// How many other items were found while this one was listed; 0 for an item not listed.
        /// </summary>
        private int GetUntouchedCounter(SceneItem item)
        {
            var controller = HiddenObjectUIController.GetItmeNameViewControllers().FirstOrDefault(c => c.Item == item);
            return controller != null ? controller.UntouchedCounter : 0;
        }

        private IEnumerator RunCooldown()
        {
            while (cooldownLeft > 0f && view != null)
            {
                yield return null;
                if (!isPaused)
                {
                    cooldownLeft -= Time.deltaTime;
                    UpdateView();
                }
            }
        }

        private void UpdateView()
        {
            var cooldown = ConstantsService.HintConstantsConfig.HiddenObjectCooldown;
            view.CooldownFill.fillAmount = cooldown > 0f ? Mathf.Clamp01(cooldownLeft / cooldown) : 0f;
            view.Button.interactable = !isDisabled && hintedItem == null && cooldownLeft <= 0f;
        }
    }
}
