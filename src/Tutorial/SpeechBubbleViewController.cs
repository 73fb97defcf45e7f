/*
 * Wraps one speech bubble view. Init binds the view, FadeIn sets its localised text and then fires
 * the fade-in trigger, and FadeOut fires the fade-out trigger.
 */
using UnityEngine;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Tutorial
{
    public class SpeechBubbleViewController
    {
        private SpeechBubbleView view;
        private readonly int FadeInTrigger = Animator.StringToHash("fadein");
        private readonly int FadeOutTrigger = Animator.StringToHash("fadeout");

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        /// <summary>
        /// Must run before FadeIn or FadeOut, because both use the bound view.
        /// </summary>
        public void Init(SpeechBubbleView view)
        {
            this.view = view;
        }

        public void FadeIn(string locaKey)
        {
            view.Text.text = LocalisationService.GetText(locaKey);
            view.Animator.SetTrigger(FadeInTrigger);
        }

        public void FadeOut()
        {
            view.Animator.SetTrigger(FadeOutTrigger);
        }
    }
}
