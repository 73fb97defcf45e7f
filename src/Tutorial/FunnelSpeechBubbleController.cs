/*
 * Shows and hides localised funnel speech bubbles at three fixed positions. Init builds one
 * SpeechBubbleViewController per Position over the matching view. The show and hide methods fade
 * that view and, except at TopCenter, its background.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelSpeechBubbleController : SceneController<FunnelSpeechBubbleController, FunnelSpeechBubbleRoot>
    {
        /// <summary>
        /// The enum values double as indices into the root's SpeechBubbles and Backgrounds arrays,
        /// so the array order must match the enum.
        /// </summary>
        public enum Position
        {
            BottomLeft,
            BottomRight,
            TopCenter
        }

        private const float BackgroundTransparency = 0.6f;

        private Dictionary<Position, SpeechBubbleViewController> controllers;
        private const float FadeDuration = 0.5f;

        public override IEnumerator Init()
        {
            // This guard keeps the existing controllers when Init runs again. Without it, the
            // dictionary would be replaced and the views initialised again.
            if (IsInitialized)
                return Coroutines.Coroutines.Empty();

            // Every background starts fully transparent and fades to 0.6 only while its bubble is
            // shown.
            SceneRoot.Backgrounds
                .ForEach(e => e.alpha = 0f);
            
            controllers = new Dictionary<Position, SpeechBubbleViewController>();
            CreateController(Position.BottomLeft);
            CreateController(Position.BottomRight);
            CreateController(Position.TopCenter);

            return base.Init();
        }

        private void CreateController(Position position)
        {
            var speechBubbleView = SceneRoot.SpeechBubbles[(int) position];
            var controller = InjectionFactory.Create<SpeechBubbleViewController>();
            controller.Init(speechBubbleView);
            controllers.Add(position, controller);
        }

        public void ShowSpeechBubble(string locaKey, Position position)
        {
            if (position != Position.TopCenter)
                SceneRoot.Backgrounds[(int) position].DOFade(BackgroundTransparency, FadeDuration);
            
            // Init must run first, because the controllers dictionary is built there.
            var controller = controllers[position];
            controller.FadeIn(locaKey);
        }

        public void HideSpeechBubble(Position position)
        {
            if (position != Position.TopCenter)
                SceneRoot.Backgrounds[(int) position].DOFade(0f, FadeDuration);
            var controller = controllers[position];
            controller.FadeOut();
        }
    }
}
