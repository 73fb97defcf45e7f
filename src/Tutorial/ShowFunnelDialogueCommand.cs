/*
 * Plays the funnel dialogue set through the base dialogue command. When the set has lines, it logs
 * a breadcrumb, loads the lines into the session and marks the starting funnel step, then runs the
 * base Execute. When the set has no lines, it returns an empty coroutine and shows nothing.
 */
using System.Linq;
using Alsanor.Adv5.Dialogues;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
	public class ShowFunnelDialogueCommand : ShowDialogueSceneCommand
	{
		[Inject]
		public DialogueConfigService DialogueConfigService { private get; set; }
		
        [Inject]
        public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

        public override System.Collections.IEnumerator Execute()
		{
			var lines = DialogueConfigService.GetAllDialogueLines(FunnelConstants.DialoguesSet);
			
			if (lines.Any())
			{
                AddBreadcrumb();
				DialogueSession.Setup(lines.ToList());
				SetupFunnelTracking();
				return base.Execute();
			}
			return Coroutines.Coroutines.Empty();
		}
		
		private void SetupFunnelTracking()
		{
			DialogueSession.SetStartingFunnelStep(FunnelConstants.DialogueWithChairsFunnelStep);
		}

        private void AddBreadcrumb()
        {
            ErrorAnalyticsService.AddBreadcrumb("start dialogue [funnel]");
        }
    }
}
