using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using NLog;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Alsanor.Services.AssetBundleManager;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Loads the photobook's pictures: each photo has a bundle "photobook/{photo id}" holding the
    /// photo (asset named after the photo) and its thumbnail ("{photo id}_thumbnail"). Thumbnails
    /// are kept once loaded; a photo that cannot be loaded shows no thumbnail.
    /// </summary>
    public class PhotobookContentDownloader : IDisposable
    {
        private const string BundleNameFormat = "photobook/{0}";
        private const string ThumbnailNameFormat = "{0}_thumbnail";

        private readonly Log Log = Log.Logger<PhotobookContentDownloader>();

        [Inject] public AssetBundleService AssetBundleService { private get; set; }
        [Inject] public PhotobookConfigService PhotobookConfigService { private get; set; }

        private readonly Dictionary<string, Sprite> thumbnails = new Dictionary<string, Sprite>();
        private readonly List<Future> loadingFutures = new List<Future>();

        /// <summary>
        /// Starts loading the thumbnails of every photo the player can see.
        /// </summary>
        public void LoadThumbnails(DownloadMonitor monitor)
        {
            foreach (PhotoConfig photo in PhotobookConfigService.AvailablePhotoConfigs.Values.SelectMany(photos => photos))
            {
                string photoId = photo.PhotoId;
                if (thumbnails.ContainsKey(photoId))
                {
                    continue;
                }

                loadingFutures.Add(LoadSprite(photoId, string.Format(ThumbnailNameFormat, photoId), monitor)
                    .Catch(exception => Log.Warn("No thumbnail found for: {0}", photoId))
                    .ContinueWith(sprite =>
                    {
                        thumbnails[photoId] = sprite;
                        return sprite;
                    })
                    .StartAndCatch());
            }
        }

        /// <summary>
        /// The thumbnail if it has loaded, else null.
        /// </summary>
        public Sprite GetThumbnail(string photoId)
        {
            Sprite sprite;
            return thumbnails.TryGetValue(photoId, out sprite) ? sprite : null;
        }

        /// <summary>
        /// Loads a photo; the bar shows the download's progress.
        /// </summary>
        public IEnumerator<Sprite> GetCharacterPhoto(string photoId, Image loadingProgress)
        {
            var monitor = new DownloadMonitor();
            monitor.OnProgress += (bundle, progress) => loadingProgress.DOFillAmount(progress, 0.1f);
            return LoadSprite(photoId, photoId, monitor);
        }

        public void Dispose()
        {
            foreach (Future future in loadingFutures)
            {
                future.SafeDispose();
            }

            loadingFutures.Clear();
        }

        private IEnumerator<Sprite> LoadSprite(string photoId, string assetName, DownloadMonitor monitor)
        {
            return AssetBundleService.LoadAssetAsync<Sprite>(string.Format(BundleNameFormat, photoId), assetName, monitor);
        }
    }
}
