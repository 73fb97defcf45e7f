/*
 * Base for shop card controllers. It loads an item's asset bundle and shows a preloader whose fill
 * follows download progress. When the download completes, it puts in the shop sprite and scales it
 * down if the sprite is drawn much taller than its pixel size. The pending download is kept so
 * CleanUp can dispose it along with the view's listeners. Dispose runs that cleanup before
 * destroying the view's owner, and subclasses use OnImageLoaded to react once the sprite is set.
 */
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Services.AssetBundleManager;
using Coroutines = Alsanor.Coroutines.Coroutines;

namespace Alsanor.Adv5.Island
{
    public abstract class ShopCardController : CellViewController<IsoItemConfig, ShopCard>
    {
        /// <summary>
        /// Largest allowed ratio of displayed height to sprite pixel height, looked up by
        /// ClientConfigService.AssetResolution.
        /// </summary>
        private static readonly Dictionary<string, float> ScaleThreshold = new Dictionary<string, float>{
            {AssetBundleConstants.SD, 2.7f},
            {AssetBundleConstants.HD, 1.7f}
        };
        [Inject]
        public IslandIsoItemDownloader IsoItemDownloader { private get; set; }

        [Inject]
        public IsoItemSpriteRegistry IsoItemSpriteRegistry { private get; set; }

        [Inject]
        public ClientConfigService ClientConfigService { private get; set; }

        private Future loadingFuture;

        public override void Dispose()
        {
            CleanUp();
            View.DestroyOwner();
        }

        protected void InitImage(IsoItemConfig config)
        {
            // The item image stays invisible and the preloader empty until the download completes.
            View.ItemImage.Alpha(0f);
            View.Preloader.SetActive(true);
            View.PreloaderProgress.fillAmount = 0f;
            var monitor = new DownloadMonitor();
            monitor.OnProgress += (bundle, progress) => View.PreloaderProgress.DOFillAmount(progress, 0.1f);
            foreach (Image image in View.AssetNotFinalImages)
            {
                // Every listed image gets one colour for work-in-progress assets and another for
                // final ones.
                image.color = (config.IsAssetWorkInProgress) ? View.AssetNotFinalColor : View.AssetFinalColor;
            }
            loadingFuture = IsoItemDownloader.DownloadAssetBundle(config.Id, 1, monitor)
                .OnComplete(() =>
                {
                    View.ItemImage.Alpha(1f);
                    View.ItemImage.sprite = IsoItemSpriteRegistry.GetShopImage(config);

                    View.Preloader.SetActive(false);
                    OnImageLoaded();
                })
                .StartAndCatch();
        }

        protected virtual void OnImageLoaded()
        {
            if(View.ItemImage != null && View.ItemImage.sprite != null) {
                float threshold = ScaleThreshold[ClientConfigService.AssetResolution];
                float scale = View.ItemImage.rectTransform.sizeDelta.y / View.ItemImage.sprite.rect.height;
                // With the HD threshold of 1.7, a 340-unit-tall image showing a 100-pixel sprite
                // gives a ratio of 3.4, so the scale becomes 1.7 / 3.4 = 0.5. At a ratio of 1.7 or
                // below the scale is reset to 1.
                scale = (scale > threshold) ? threshold / scale : 1f;
                Vector3 vectorScale = View.ItemImage.rectTransform.localScale;
                vectorScale.x = scale;
                vectorScale.y = scale;
                View.ItemImage.rectTransform.localScale = vectorScale;
            }
        }

        protected void CleanUp()
        {
            View.RemoveAllPointerListeners();
            View.RemoveAllButtonListeners();
            loadingFuture.SafeDispose();
        }
    }
}
