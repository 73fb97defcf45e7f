/*
 * Produces the scene's thumbnail sprite as an async result, first resetting the given indicator
 * image to empty and then tweening its fill toward each reported download progress. The sprite is
 * loaded through the asset bundle service, using the chapter thumbnail bundle and asset names
 * taken from the config. Any exception from that load is logged as a warning and becomes a null
 * result instead of propagating.
 */
using System.Collections.Generic;
using DG.Tweening;
using NLog;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.SceneBrowser
{
    /// <summary>
    /// Loads the scene's thumbnail from its chapter's thumbnail bundle, filling the loading
    /// indicator as the download goes. A missing bundle or sprite gives null.
    /// </summary>
    public class DownloadSceneThumbnailCommand : IResultCommandAsync<Sprite>
    {
        private readonly Log Log = Log.Logger<DownloadSceneThumbnailCommand>();

        [Inject] public AssetBundleService AssetBundleService { private get; set; }

        private readonly SceneConfig config;
        private readonly Image loadingIndicator;

        public DownloadSceneThumbnailCommand(SceneConfig config, Image loadingIndicator)
        {
            this.config = config;
            this.loadingIndicator = loadingIndicator;
        }

        public IEnumerator<Sprite> Execute()
        {
            loadingIndicator.fillAmount = 0;

            var downloadMonitor = new DownloadMonitor();
            // Each progress report starts a 0.1 second fill tween toward that value, which smooths
            // the jumps between reports.
            downloadMonitor.OnProgress += (assetBundle, progress) => { loadingIndicator.DOFillAmount(progress, 0.1f); };

            return AssetBundleService.LoadAssetAsync<Sprite>(
                                         config.ChapterThumbnailsAssetBundleName(),
                                         config.ChapterThumbnailsAssetName(),
                                         downloadMonitor)
                                     .Catch(exception =>
                                            {
                                                Log.Warn("No asset bundle or sprite found for: {0}", config.SceneId);
                                                // A null sprite is yielded, so callers must cope
                                                // with a missing thumbnail.
                                                return Coroutines.Coroutines.Yield<Sprite>(null);
                                            });
        }
    }
}
