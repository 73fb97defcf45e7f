/*
 * Loads each config by key from the IConfigProvider and passes it to the matching config service's
 * Init, in a fixed order beginning with config_version and constants. Iso items take a different
 * path: the items array is parsed into IsoItemConfig objects and filtered by environment before
 * the service receives the list. DialogueConfigService is initialized without a config argument. A
 * breadcrumb is recorded before any config is read.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Start
{
	public class InitConfigServicesCommand : ICommand
	{
		[Inject]
		public IConfigProvider ConfigProvider { private get; set; }

		[Inject]
		public IsoItemConfigService IsoItemConfigService { private get; set; }

		[Inject]
		public CDNConfigService CDNConfigService { private get; set; }

		[Inject]
		public ConstantsService ConstantsService { private get; set; }

		[Inject]
		public ObstacleRewardConfigService ObstacleRewardConfigService { private get; set; }

		[Inject]
		public MaterialConfigService MaterialConfigService { private get; set; }

		[Inject]
		public CharacterConfigService CharacterConfigService { private get; set; }

		[Inject]
		public RegionConfigService RegionConfigService { private get; set; }

		[Inject]
		public ChapterConfigService ChapterConfigService { private get; set; }

		[Inject]
		public SceneConfigService SceneConfigService { private get; set; }

		[Inject]
		public SceneDifficultyConfigService SceneDifficultyConfigService { private get; set; }

		[Inject]
		public SceneScoringConfigService SceneScoringConfigService { private get; set; }

		[Inject]
		public SceneChestConfigService SceneChestConfigService { private get; set; }

		[Inject]
		public SeasonalConfigService SeasonalConfigService { private get; set; }

		[Inject]
		public StarBoxConfigService StarBoxConfigService { private get; set; }

		[Inject]
		public DialogueConfigService DialogueConfigService { private get; set; }

		[Inject]
		public StoreProductConfigService StoreProductConfigService { private get; set; }

		[Inject]
		public EnergyOfferConfigService EnergyOfferConfigService { private get; set; }

		[Inject]
		public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

		[Inject]
		public SaleConfigService SaleConfigService { private get; set; }

		[Inject]
		public PhotobookConfigService PhotobookConfigService { private get; set; }

		[Inject]
		public ConfigVersionService ConfigVersionService { private get; set; }

		[Inject]
		public LandmarkMigrationConfigService LandmarkMigrationConfigService { private get; set; }

		public void Execute()
		{
			// Recorded before the first GetConfig call, so an exception from any Init below
			// follows this breadcrumb in the error analytics trail.
			ErrorAnalyticsService.AddBreadcrumb("init configs");

			// Every call runs in sequence with no checks between them, so an exception in one Init
			// leaves every service after it uninitialized.
			ConfigVersionService.Init(ConfigProvider.GetConfig("config_version"));
			ConstantsService.Init(ConfigProvider.GetConfig("constants"));
			InitIsoItems();
			CDNConfigService.Init(ConfigProvider.GetConfig("cdn"));
			ObstacleRewardConfigService.Init(ConfigProvider.GetConfig("obstacle_rewards"));
			MaterialConfigService.Init(ConfigProvider.GetConfig("materials"));
			CharacterConfigService.Init(ConfigProvider.GetConfig("characters"));
			RegionConfigService.Init(ConfigProvider.GetConfig("regions"));
			ChapterConfigService.Init(ConfigProvider.GetConfig("chapters"));
			SceneConfigService.Init(ConfigProvider.GetConfig("scenes"));
			SceneDifficultyConfigService.Init(ConfigProvider.GetConfig("scene_difficulty"));
			SceneScoringConfigService.Init(ConfigProvider.GetConfig("scene_scoring"));
			SceneChestConfigService.Init(ConfigProvider.GetConfig("scene_chests"));
			SeasonalConfigService.Init(ConfigProvider.GetConfig("seasonals"));
			StarBoxConfigService.Init(ConfigProvider.GetConfig("star_boxes"));
			// This is the only service here whose Init takes no config.
			DialogueConfigService.Init();
			StoreProductConfigService.Init(ConfigProvider.GetConfig("store_products"));
			EnergyOfferConfigService.Init(ConfigProvider.GetConfig("energy_offers"));
			SaleConfigService.Init(ConfigProvider.GetConfig("sales"));
			PhotobookConfigService.Init(ConfigProvider.GetConfig("photobook"));
			LandmarkMigrationConfigService.Init(ConfigProvider.GetConfig("landmark_migration"));
		}

		/// <summary>
		/// Reads iso_items, turns its items entry into a list of IsoItemConfig, and hands the
		/// possibly filtered list to IsoItemConfigService.
		/// </summary>
		private void InitIsoItems()
		{
			var configContainer = ConfigProvider.GetConfig("iso_items");
			var isoItemConfigValues = configContainer.Unwrap();
			// The unwrapped items value is written back to JSON text with ToString and parsed
			// again by Json.NET as a list.
			List<IsoItemConfig> isoItemConfigs = JsonConvert.DeserializeObject<List<IsoItemConfig>>(isoItemConfigValues["items"].ToString());
			// CI keeps every item, including work-in-progress ones. Any other environment keeps
			// only items whose IsAssetWorkInProgress is false, so three items with one of them
			// flagged become two.
			if (AppEnvironment.GetCurrent() != AppEnvironment.CI)
			{
				// ToList materializes the filter at this point, so the service receives a finished
				// list rather than a lazy query.
				isoItemConfigs = isoItemConfigs.Where(isoItemConfig => isoItemConfig.IsAssetWorkInProgress == false).ToList();
			}
			IsoItemConfigService.Init(isoItemConfigs);
		}
	}
}
