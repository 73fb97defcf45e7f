/*
 * Shows a funnel speech bubble that points at the energy discount button, waits for a touch there,
 * then opens the discount popup and hides itself. Init keeps the scene inactive with its text
 * ready, and Show runs the visible sequence. HideImmediately closes the scene, and it sends the
 * unblock-touch command only when the touch wait has completed.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.SceneBrowser;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelEnergyDiscountController : SceneController<FunnelEnergyDiscountController, FunnelEnergyDiscountRoot>
    {
        [Inject]
        public SceneBrowserController SceneBrowserController { private get; set; }

        /// <summary>
        /// Trigger hashes are computed once per instance, so SetTrigger calls skip string hashing.
        /// </summary>
        private readonly int FadeIn = Animator.StringToHash("fadein");
        private readonly int FadeOut = Animator.StringToHash("fadeout");
        /// <summary>
        /// Set only after the awaited touch. It makes HideImmediately send the unblock command once
        /// per completed Show, and not at all when the scene is hidden before any touch.
        /// </summary>
        private bool isTouchBlockerLoaded = false;

        public override IEnumerator Init()
        {
            SceneRoot.gameObject.SetActive(false);
            SceneRoot.FunnelText.text = LocalisationService.GetText("tutorial.energy_discount");
            return base.Init();
        }

        public IEnumerator Show()
        {
            SceneRoot.gameObject.SetActive(true);
            SceneRoot.SpeechBubbleAnimator.SetTrigger(FadeIn);
            return Coroutines.Coroutines.ContinueWith(
                InjectionFactory.Create<AwaitTouchCommand>(FunnelConstants.EnergyDiscountButtonRect,
                    FunnelConstants.EnergyDiscountButtonPivot, SceneBrowserController.SceneRoot.EnergyDiscountButton.animator).Execute(),
                () =>
                {
                    isTouchBlockerLoaded = true;
                    SceneRoot.SpeechBubbleAnimator.SetTrigger(FadeOut);
                    InjectionFactory.Create<ShowEnergyDiscountPopupCommand>().Execute();
                    HideImmediately();
                });
        }

        public void HideImmediately()
        {
            SceneRoot.gameObject.SetActive(false);

            if (isTouchBlockerLoaded)
            {
                isTouchBlockerLoaded = false;
                InjectionFactory.Create<UnblockTouchInFunnelCommand>().Execute();
            }
        }
    }
}
