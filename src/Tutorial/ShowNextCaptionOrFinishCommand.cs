/*
 * Advances the captions by one line: it tracks the funnel step for the current caption, then
 * displays the next line or lets the captions controller complete.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Dialogues;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Tutorial
{
    public class ShowNextCaptionOrFinishCommand : ICommand
    {
        [Inject] public FunnelCaptionsController FunnelCaptionsController { get; set; }
        [Inject] public DialogueUIController DialogueUIController { get; set; }
        [Inject] public ITrackingService TrackingService { private get; set; }

        public void Execute()
        {
            // Read before advancing, so the tracked step belongs to the caption just finished;
            // e.g. the first advance tracks index 0.
            TrackFunnel(FunnelCaptionsController.CurrentCaptionIndex);
            var nextLine = FunnelCaptionsController.DisplayNextOrComplete();
            if (nextLine != null) {
                DialogueUIController.DisplayLine(nextLine);
            }
        }

        private void TrackFunnel(int index){
            // The index is an offset from JuneIntroDialog_1.
            var currentStepTracking = FunnelTrackingStep.JuneIntroDialog_1.GetStepByIndex(index);
            TrackingService.TrackFunnel(currentStepTracking, false);
        }
    }
}
