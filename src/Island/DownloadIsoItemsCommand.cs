/*
 * Downloads the asset bundles the island needs in three groups: placed items at their current
 * bundle level, then every obstacle config and every ground config at level 1, all reported
 * through one shared progress monitor. Execute gathers the three groups and builds the monitor
 * from their combined bundle names. It optionally registers that monitor with the loading screen,
 * then returns a coroutine chain that runs the groups one after another. The injected downloader
 * supplies both the bundle names and the downloads, so the monitor and the downloads work from the
 * same names.
 */
using System.Collections;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Loading;
using Alsanor.Adv5.Services;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Alsanor.Coroutines;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Island
{
    public class DownloadIsoItemsCommand : ICommandAsync
    {
        [Inject]
        public AssetBundleService AssetBundleService { private get; set; }

        [Inject]
        public LoadingController LoadingController { private get; set; }

        [Inject]
        public IsoItemStateService IsoItemStateService { private get; set; }

        [Inject]
        public IsoItemConfigService IsoItemConfigService { private get; set; }

        private readonly IsoItemDownloader downloader;
        /// <summary>
        /// When true, Execute skips registering the monitor as the island-content loading reporter,
        /// so its progress is not shown on the loading screen. The one-argument constructor leaves
        /// it false.
        /// </summary>
        private readonly bool downloadInBackground;
        private readonly Log Log = Log.Logger<DownloadIsoItemsCommand>();

        public DownloadIsoItemsCommand(IsoItemDownloader isoItemDownloader)
        {
            downloader = isoItemDownloader;
        }

        public DownloadIsoItemsCommand(IsoItemDownloader isoItemDownloader, bool downloadInBackground = false)
        {
            downloader = isoItemDownloader;
            this.downloadInBackground = downloadInBackground;
        }

        public IEnumerator Execute()
        {
            List<IsoItemState> isoItemStates = IsoItemStateService.IsoItems.ToList();
            List<IsoItemConfig> obstacles = IsoItemConfigService.GetConfigsByCategory(IsoItemCategory.Obstacle);
            List<IsoItemConfig> groundTiles = IsoItemConfigService.GetConfigsByCategory(IsoItemCategory.Ground);

            AccumulatedDownloadMonitor monitor = CreateDownloadMonitor(isoItemStates, obstacles, groundTiles);

            if (!downloadInBackground)
            {
                LoadingController.RegisterLoadingProgressReporter(LoadingID.IslandContent, monitor);
            }

            Log.Debug("start item downloads");

            return downloader.DownloadAssetBundles(IsoItemStateService.IsoItems, monitor)
                .ContinueWith(() => Log.Debug("start obstacle downloads"))
                .ContinueWith(() => downloader.DownloadAssetBundles(obstacles, 1, monitor))
                .ContinueWith(() => Log.Debug("start ground downloads"))
                .ContinueWith(() => downloader.DownloadAssetBundles(groundTiles, 1, monitor))
                .OnComplete(() => Log.Debug("all downloads complete"));
        }

        private AccumulatedDownloadMonitor CreateDownloadMonitor(List<IsoItemState> isoItemStates,
            List<IsoItemConfig> obstacles,
            List<IsoItemConfig> groundTiles)
        {
            var list = downloader.GetAssetBundleNames(isoItemStates).ToList();
            list.AddRange(downloader.GetAssetBundleNames(obstacles, 1));
            list.AddRange(downloader.GetAssetBundleNames(groundTiles, 1));

            // Names are deduplicated across all three groups, so an item and an obstacle that
            // share a bundle count only once in the monitor's progress.
            return AssetBundleService.CreateDownloadMonitor(list.Distinct());
        }
    }
}
