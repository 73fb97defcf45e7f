using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Dialogues
{
    /// <summary>
    /// Loads what a dialogue set brings besides its lines.
    /// </summary>
    public class DialogueResourceLoader
    {
        [Inject]
        public AssetBundleService AssetBundleService { private get; set; }

        /// <summary>
        /// The background pictures of a dialogue set's own bundle; a set without such a bundle
        /// has none.
        /// </summary>
        public IEnumerator<Sprite[]> DownloadCustomBackgrounds(string assetBundleName)
        {
            Sprite[] backgrounds = new Sprite[0];
            return AssetBundleService
                .LoadAssetBundleIfAvailable(assetBundleName, bundle => { backgrounds = bundle.LoadAllAssets<Sprite>(); })
                .ContinueWith(() => backgrounds);
        }
    }
}
