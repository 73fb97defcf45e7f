/*
 * Runs the tutorial caption sequence. Init queues five caption lines, each tied to one of three
 * caption panels, and each advance dequeues the line just shown, crossfading to the next line's
 * panel when it differs. Init builds the panels and the queue, then loads the ship panel's
 * character. ChildrenInitialized downloads the localized caption texts before the first line is
 * shown through the dialogue UI. Callers advance with DisplayNextOrComplete and can wait on Await,
 * which finishes once the last line is passed.
 */
using System.Collections;
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Dialogues;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelCaptionsController : SceneController<FunnelCaptionsController, FunnelCaptionsRoot>
    {
        [Inject] public AssetBundleService AssetBundleService { get; set; }

        private WaitForCompletion waitForCompletion;
        private CaptionPanelController captionPanelControllerShip;
        private CaptionPanelController captionPanelControllerPicture;
        private CaptionPanelController captionPanelControllerLocket;
        private Queue<KeyValuePair<DialogueLineConfig, CaptionPanelController>> captionConfiguration;
        private int totalCaptionCount;

        /// <summary>
        /// Counts the lines already advanced past, since the line on screen stays at the front of
        /// the queue; e.g. with 5 lines, after two advances Count is 3 and the index is 2.
        /// </summary>
        public int CurrentCaptionIndex { get { return totalCaptionCount - captionConfiguration.Count; } }

        public override IEnumerator Init()
        {
            captionPanelControllerShip = InjectionFactory.Create<CaptionPanelController>();
            captionPanelControllerShip.Init(SceneRoot.CaptionPanelShip);
            captionPanelControllerShip.SetActive(true);
            captionPanelControllerPicture = InjectionFactory.Create<CaptionPanelController>();
            captionPanelControllerPicture.Init(SceneRoot.CaptionPanelPicture);
            // The ship panel starts visible; the other two are hidden with zero alpha so that a
            // crossfade into them starts from transparent.
            captionPanelControllerPicture.SetupAsHidden();
            captionPanelControllerLocket = InjectionFactory.Create<CaptionPanelController>();
            captionPanelControllerLocket.Init(SceneRoot.CaptionPanelLocket);
            captionPanelControllerLocket.SetupAsHidden();

            captionConfiguration = new Queue<KeyValuePair<DialogueLineConfig, CaptionPanelController>>();
            EnqueueLine("tutorial.funnel_captions_ship1", captionPanelControllerShip);
            EnqueueLine("tutorial.funnel_captions_picture1", captionPanelControllerPicture);
            EnqueueLine("tutorial.funnel_captions_picture2", captionPanelControllerPicture);
            EnqueueLine("tutorial.funnel_captions_ship2", captionPanelControllerShip);
            EnqueueLine("tutorial.funnel_captions_locket", captionPanelControllerLocket);
            // Recorded before any dequeue so CurrentCaptionIndex can be derived from the shrinking
            // queue.
            totalCaptionCount = captionConfiguration.Count;

            SceneRoot.CaptionPanelCamera.ApplySceneCameraSettings();

            waitForCompletion = new WaitForCompletion();

            return base.Init().ContinueWith(() => captionPanelControllerShip.LoadCharacter("june", "idle", -1));
        }

        public override IEnumerator ChildrenInitialized()
        {
            // The localized texts are replaced first, so the first line is not displayed before
            // its texts are loaded.
            return DownloadLocales().ContinueWith(() =>
                {
                    // Peek rather than Dequeue: the displayed line stays at the front of the queue
                    // until the next advance.
                    var initDialogueCommand = InjectionFactory.Create<InitFunnelCaptionsDialogueCommand>(captionConfiguration.Peek().Key);
                    initDialogueCommand.Execute();
                })
                .ContinueWith(() => base.ChildrenInitialized());
        }

        public IEnumerator Await()
        {
            return waitForCompletion.Await();
        }

        /// <summary>
        /// Returns the next line to display, or null when the current line is the last one, in
        /// which case the Await wait is completed instead; e.g. with one line left Count is 1, so
        /// Complete runs.
        /// </summary>
        public DialogueLineConfig DisplayNextOrComplete()
        {
            if (captionConfiguration.Count > 1)
            {
                return DisplayNext();
            } else {
                Complete();
            }
            return null;
        }

        private IEnumerator DownloadLocales()
        {
            // The caption asset path is built by inserting the current bundle locale into
            // CaptionsAssetNameFormat's {0} slot.
            var dialoguesLocationName = string.Format(FunnelConstants.CaptionsAssetNameFormat, LocalisationService.CurrentBundleLocale);
            return AssetBundleService.LoadLocalisation(FunnelConstants.DialoguesAssetBundleName, dialoguesLocationName).ContinueWith(
                (JSONNode json) => LocalisationService.ReplaceDialoguesLocales(json));
        }

        private void EnqueueLine(string textKey, CaptionPanelController panelController)
        {
            captionConfiguration.Enqueue(new KeyValuePair<DialogueLineConfig, CaptionPanelController>(new DialogueLineConfig(DialogueConfigService.CaptionId, textKey), panelController));
        }

        private DialogueLineConfig DisplayNext()
        {
            // Needs at least two queued lines, which DisplayNextOrComplete checks; the dequeued
            // line is the one just shown and the new front becomes current.
            var currentCaption = captionConfiguration.Dequeue();
            var currentCaptionController = currentCaption.Value;
            var nextCaption = captionConfiguration.Peek();
            // Consecutive lines on the same panel, such as the two picture captions, skip the
            // crossfade.
            if (currentCaptionController != nextCaption.Value)
            {
                Crossfade(nextCaption.Value, currentCaptionController, 0.6f);
            }
            return nextCaption.Key;
        }

        private void Crossfade(CaptionPanelController fadeIn, CaptionPanelController fadeOut, float duration)
        {
            // A panel drawn above the outgoing one fades in over it; otherwise the upper outgoing
            // panel fades out to uncover the newly activated one. Both ways, the outgoing panel is
            // deactivated when its fade ends.
            if (fadeIn.GetSortingOrder() > fadeOut.GetSortingOrder())
            {
                fadeIn.SetActive(true);
                fadeIn.FadeIn(duration, () =>
                    {
                        fadeOut.SetActive(false);
                    }
                );
            } else {
                fadeIn.SetActive(true);
                fadeOut.FadeOut(duration, () =>
                    {
                        fadeOut.SetActive(false);
                    }
                );
            }
        }

        private void Complete()
        {
            waitForCompletion.Complete();
        }
    }
}
