using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Dialogues
{
    /// <summary>
    /// Shows dialogue lines one at a time; a tap on the continue button dismisses the current line.
    /// The screen stays hidden until a line is shown.
    /// </summary>
    public class DialogueUIController : SceneController<DialogueUIController, DialogueUIRoot>
    {
        [Inject] public CharacterConfigService CharacterConfigService { private get; set; }
        [Inject] public ITrackingService TrackingService { private get; set; }

        /// <summary>
        /// Runs on each dismissal; set by SetupForFunnel or by Play.
        /// </summary>
        private Action onLineDismissed;
        private Dictionary<string, Sprite> customBackgrounds = new Dictionary<string, Sprite>();

        /// <summary>
        /// Runs again when a loaded dialogue scene is loaded once more, so the listener is replaced
        /// rather than added twice.
        /// </summary>
        public override IEnumerator Init()
        {
            SceneRoot.gameObject.SetActive(false);
            SceneRoot.ContinueButton.onClick.RemoveListener(OnContinue);
            SceneRoot.ContinueButton.onClick.AddListener(OnContinue);
            return base.Init();
        }

        public override void Dispose()
        {
            SceneRoot.ContinueButton.onClick.RemoveAllListeners();
            base.Dispose();
        }

        /// <summary>
        /// The caller drives the lines itself: each dismissal only runs the given action.
        /// </summary>
        public void SetupForFunnel(Action onLineDismissed)
        {
            this.onLineDismissed = onLineDismissed;
        }

        /// <summary>
        /// A background belongs to the line whose text key is the background's name.
        /// </summary>
        public void SetCustomBackgrounds(Sprite[] backgrounds)
        {
            customBackgrounds = new Dictionary<string, Sprite>();
            foreach (var background in backgrounds)
            {
                customBackgrounds[background.name] = background;
            }
        }

        public void DisplayLine(DialogueLineConfig line)
        {
            // Captions, notes, questions and answers have no speaker to name.
            var hasSpeaker = DialogueConfigService.IsCharacterName(line.SpeakerName);
            SceneRoot.SpeakerNameText.gameObject.SetActive(hasSpeaker);
            if (hasSpeaker)
            {
                var character = CharacterConfigService.GetConfigByName(line.SpeakerName);
                SceneRoot.SpeakerNameText.text = character.Name;
                SceneRoot.SpeakerNameText.color = character.GetColor();
            }

            SceneRoot.LineText.text = LocalisationService.GetText(line.TextKey);

            Sprite background;
            var hasBackground = customBackgrounds.TryGetValue(line.TextKey, out background);
            SceneRoot.Background.gameObject.SetActive(hasBackground);
            if (hasBackground)
            {
                SceneRoot.Background.sprite = background;
            }
        }

        /// <summary>
        /// Shows the session's lines in order, tracking each shown line when the session has a
        /// starting funnel step, and finishes, hidden again, after the last line is dismissed.
        /// </summary>
        public IEnumerator Play(DialogueSession session)
        {
            var completion = new WaitForCompletion();
            onLineDismissed = () => ShowNextLineOrComplete(session, completion);

            SceneRoot.gameObject.SetActive(true);
            ShowNextLineOrComplete(session, completion);
            return completion.Await();
        }

        private void ShowNextLineOrComplete(DialogueSession session, WaitForCompletion completion)
        {
            if (session.MoveNext())
            {
                FunnelTrackingStep step;
                if (session.TryGetCurrentFunnelStep(out step))
                {
                    TrackingService.TrackFunnel(step, false);
                }
                DisplayLine(session.CurrentLine);
                return;
            }

            onLineDismissed = null;
            SceneRoot.gameObject.SetActive(false);
            completion.Complete();
        }

        private void OnContinue()
        {
            if (onLineDismissed != null)
            {
                onLineDismissed();
            }
        }
    }
}
