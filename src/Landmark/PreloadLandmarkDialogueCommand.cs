/*
 * Loads everything a landmark dialogue needs before it is shown. Execute runs the base preload
 * first. Then it loads the localised dialogue text for the current locale. Last, it downloads
 * custom backgrounds and applies them through a follow-up command, and each step starts only after
 * the one before it has finished. The landmark's config supplies the asset name, the dialogue set
 * id and the ids used in bundle names.
 */
using System.Collections;
using System.Collections.Generic;
using Alsanor.Adv5.Dialogues;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Landmark
{
    public class PreloadLandmarkDialogueCommand : PreloadDialogueResourcesCommand
    {
        readonly IsoItemState isoItem;

        public PreloadLandmarkDialogueCommand(IsoItemState isoItem) : base(LoadSceneMode.Additive)
        {
            this.isoItem = isoItem;
        }

        [Inject]
        public AssetBundleService AssetBundleService { private get; set; }
        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        public override IEnumerator Execute()
        {
            return base.Execute()
                .ContinueWith(() => DownloadLocales())
                .ContinueWith(() => DialogueResourceLoader.DownloadCustomBackgrounds(string.Format(AssetBundleConstants.DialogueBackgroundBundleFormat, GetBundleName())))
                .OnComplete(backgrounds => InjectionFactory.Create<SetDialogueCustomBackgroundsCommand>(backgrounds).Execute());
        }

        protected override string GetAssetName()
        {
            return isoItem.Config.LandmarkDialogueAssetName();
        }

        protected override string GetBundleName()
        {
            // This takes two steps: the dialogue set id and the config id form an asset name, and
            // that name is then placed into the background bundle path format.
            var assetName = string.Format(AssetBundleConstants.LandmarkDialogueBackgroundFormat, GetDialogueSetId(), isoItem.Config.Id);
            return string.Format(AssetBundleConstants.DialogueBackgroundBundlePathFormat, assetName);
        }

        protected override string GetDialogueSetId()
        {
            return isoItem.Config.LandmarkDialogueSetId();
        }

        protected override IEnumerable<DialogueLineConfig> GetLines()
        {
            return DialogueConfigService.GetAllDialogueLines(GetDialogueSetId());
        }

        IEnumerator DownloadLocales()
        {
            var bundleName = string.Format(AssetBundleConstants.LandmarkDialoguesAssetBundleName, isoItem.Config.Id);
            var assetName = string.Format(AssetBundleConstants.LandmarkDialogueAssetNameFormat, LocalisationService.CurrentBundleLocale, isoItem.Config.Id);
            // The loaded JSON replaces the dialogue locales held by LocalisationService.
            return AssetBundleService.LoadLocalisation(bundleName, assetName, null).ContinueWith(json => LocalisationService.ReplaceDialoguesLocales(json));
        }
    }
}
