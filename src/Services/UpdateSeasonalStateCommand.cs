using Alsanor.Adv5.Core;
using Alsanor.Adv5.Tutorial;

namespace Alsanor.Adv5.Services
{
	/// <summary>
	/// Runs on each seasonal update; during the tutorial it can start the special tutorial season,
	/// otherwise it advances or ends the regular season.
	/// </summary>
	public class UpdateSeasonalStateCommand : ICommand
	{
		[Inject]
		public TutorialStateService TutorialStateService {private get; set; } 
		[Inject]
		public SceneStateService SceneStateService {private get; set; }
		[Inject]
		public SeasonalConfigService SeasonalConfigService {private get; set; }
		[Inject]
		public SeasonalStateService SeasonalStateService {private get; set; }
		[Inject]
		public ConstantsService ConstantsService {private get; set; }
		[Inject]
		public IErrorAnalyticsService ErrorAnalyticsService {private get; set; }
		[Inject]
		public IGameStateService GameStateService {private get; set; }

		public void Execute ()
		{
			ErrorAnalyticsService.AddBreadcrumb ("update seasonal state");
			// The ignore flag is set on every tutorial pass and this command never clears it.
			if (TutorialStateService.IsInTutorial()) 
			{
				// in order to display seasonals in tutorial 
				// we need to update seasonals regardless of whether or not this particular season is allowed or not (based on tutorial)
				// to that end we enable ignore active season flag on seasonalconfigservice.
				SeasonalConfigService.IgnoreActiveSeason = true;

				// The tutorial season starts only at the unlock step and once enough stars are
				// collected; at other tutorial steps nothing changes.
				if (TutorialStateService.GetCurrentStep () == FunnelConstants.UnlockSeasonStep 
					&& SceneStateService.TotalStars >= ConstantsService.TutorialConstantConfig.TutorialSeasonStarThreshold) 
				{
					// EnableTutorialSeason writes state through setters that assert write mode, so
					// it has to run inside Save.
					GameStateService.Save (() => SeasonalStateService.EnableTutorialSeason());
				}
			} 
			else 
			{
				SeasonalStateService.UpdateSeasonalState ();
			}
		}
	}
}
