/*
 * Extends the generic dialogue preloading with the funnel dialogue set. After the base preload, it
 * downloads the funnel dialogue locales for the current bundle locale, then downloads custom
 * backgrounds and hands them to SetDialogueCustomBackgroundsCommand. The override hooks supply the
 * asset name, bundle path and set id that the base class and this chain use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Alsanor.Coroutines;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Dialogues;
using Alsanor.Adv5.Services;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Tutorial
{
	public class PreloadFunnelDialoguesCommand : PreloadDialogueResourcesCommand
	{
		[Inject]
		public AssetBundleService AssetBundleService { private get; set; }

		[Inject]
		public LocalisationService LocalisationService { private get; set; }

		public PreloadFunnelDialoguesCommand() : base(LoadSceneMode.Additive)
		{
		}

		public override IEnumerator Execute()
		{
			return base.Execute()
				.ContinueWith(() => DownloadLocales())
				.ContinueWith(() => DialogueResourceLoader.DownloadCustomBackgrounds(string.Format(AssetBundleConstants.DialogueBackgroundBundleFormat, GetBundleName())))
				.OnComplete(backgrounds => { InjectionFactory.Create<SetDialogueCustomBackgroundsCommand>(backgrounds).Execute(); });
		}

		protected override string GetAssetName()
		{
			return FunnelConstants.DialogueAsset;
		}

		protected override string GetBundleName()
		{
			// The bundle name is the background path format filled with the set id; Execute then
			// puts it into DialogueBackgroundBundleFormat to get the background bundle.
			return string.Format(AssetBundleConstants.DialogueBackgroundBundlePathFormat, GetDialogueSetId());
		}

		protected override string GetDialogueSetId()
		{
			return FunnelConstants.DialoguesSet;
		}

		protected override IEnumerable<DialogueLineConfig> GetLines()
		{
			return DialogueConfigService.GetAllDialogueLines(GetDialogueSetId());
		}

		private IEnumerator DownloadLocales()
		{
			var assetName = string.Format(FunnelConstants.DialogueAssetNameFormat, LocalisationService.CurrentBundleLocale);
			return AssetBundleService
				.LoadLocalisation(FunnelConstants.DialoguesAssetBundleName, assetName, null)
				.ContinueWith((JSONNode json) =>
				{
					// Loaded locale JSON replaces the dialogue texts held by the localisation
					// service.
					LocalisationService.ReplaceDialoguesLocales(json);
				});
		}
	}
}
