/*
 * Downloads seasonal assets only while a season is active. It first starts downloads for every
 * collection item's iso asset bundle and waits for all of them, then downloads the active season's
 * bundles using the optional monitor.
 */
using System.Collections;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using static Alsanor.Adv5.Services.SeasonalConfig;
using Alsanor.Coroutines;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Island
{
	public class DownloadSeasonalAssetsCommand : ICommandAsync
	{
		[Inject] public SeasonalStateService SeasonalStateService { private get; set; }
		[Inject] public IslandIsoItemDownloader IsoItemDownloader { private get; set; }
		[Inject] public SeasonalDownloader SeasonalDownloader { private get; set; }

		private readonly DownloadMonitor monitor;

		public DownloadSeasonalAssetsCommand(DownloadMonitor monitor)
		{
			this.monitor = monitor;
		}

		/// <summary>
		/// Leaves monitor null; it is passed as is to the season bundle download.
		/// </summary>
		public DownloadSeasonalAssetsCommand()
		{
		}

		public IEnumerator Execute()
		{
			if (!SeasonalStateService.IsSeasonalActive)
			{
				return Coroutines.Coroutines.Empty();
			}

			// The item downloads run together. The season bundle download starts only after all of
			// them have finished.
			return Coroutines.Coroutines.ContinueWith(
				Coroutines.Coroutines.StartAllAndAwait(
					SeasonalStateService.SeasonalState.Config.CollectionItems
						.Select(item => item.IsoItemId),
					itemId => IsoItemDownloader.DownloadAssetBundle(itemId, 1, null)),
				() => SeasonalDownloader.DownloadAssetBundlesForActiveSeason(monitor));
		}
	}
}
