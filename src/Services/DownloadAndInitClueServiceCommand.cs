/*
 * Runs as an async command that loads a chapter's clue sprite bundle and registers the sprites in
 * it with the clue image service. Execute returns the asset bundle service's loading enumerator.
 * The sprites are added in the callback handed to that service. The injected services must be set
 * before Execute runs.
 */
using Alsanor.Adv5.Core;
using System.Collections;
using Alsanor.Adv5.Loading;
using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
    public class DownloadAndInitClueServiceCommand : ICommandAsync
    {
        readonly string bundleName;
        readonly AccumulatedDownloadMonitor downloadMonitor;

        public DownloadAndInitClueServiceCommand(int chapterNumber)
        {
            // Pads the number to three digits, so chapter 7 becomes "007", which fills both bundle
            // formats.
            var chapter = chapterNumber.ToString("000");
            var clueBundleName = string.Format(AssetBundleConstants.ClueBundleFormat, chapter);
            // This constructor leaves downloadMonitor null, and that null is passed on to the load
            // call.
            bundleName = string.Format(AssetBundleConstants.ClueBundlePathFormat, chapter, clueBundleName);
        }


        public DownloadAndInitClueServiceCommand(string bundleName, AccumulatedDownloadMonitor downloadMonitor)
        {
            this.bundleName = bundleName;
            this.downloadMonitor = downloadMonitor;
        }


        [Inject]
        public AssetBundleService AssetBundleService { private get; set; }

        [Inject]
        public ClueImageService ClueImageService { private get; set; }

        public IEnumerator Execute()
        {
            return DownloadClues(downloadMonitor, bundleName);
        }

        IEnumerator DownloadClues (AccumulatedDownloadMonitor downloadMonitor, string bundleName)
        {
            return AssetBundleService.LoadAssetBundleIfAvailable(
                bundleName, bundle =>
                {
                    InitClues(bundle);
                }, downloadMonitor);
        }

        private void InitClues(UnityEngine.AssetBundle bundle)
        {
            UnityEngine.Sprite[] clues = bundle.LoadAllAssets<UnityEngine.Sprite>();
            ClueImageService.AddClues(clues);
        }
    }
}
