/*
 * Init reads the hidden-object scene's config, sets the title and the back listener, and after the
 * base init loads that scene's item-name localisation for the current bundle locale from the
 * chapter's locale bundle. It writes one "key: text" line per item. Back loads the hard reload
 * scene in Single mode, which replaces every loaded scene.
 */
using System.Collections;
using System.Linq;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HardReload;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Testing
{
	/// <summary>
	/// Debug scene, loaded in place of the game, listing the item names of one hidden-object scene
	/// in the current language. Back reloads the game.
	/// </summary>
	public class LocalisationTestHiddenObjectController : SceneController<LocalisationTestHiddenObjectController, LocalisationTestHiddenObjectRoot>
	{
		[Inject] public SceneConfigService SceneConfigService { private get; set; }
		[Inject] public AssetBundleService AssetBundleService { private get; set; }

		public IEnumerator Init(string sceneId)
		{
			var config = SceneConfigService.GetConfig(sceneId);
			SceneRoot.TitleText.text = string.Format("{0} ({1})", sceneId, LocalisationService.CurrentLanguage);
			// Stays empty until the localisation asset has loaded.
			SceneRoot.ItemNamesText.text = string.Empty;
			SceneRoot.BackButton.onClick.AddListener(OnBack);

			return base.Init()
				.ContinueWith(() => AssetBundleService.LoadLocalisation(
					config.ChapterLocalesAssetBundleName(),
					config.LocalesHiddenObjectSceneItemsAssetName(LocalisationService.CurrentBundleLocale)))
				.ContinueWith((JSONNode itemNames) => ShowItemNames(itemNames));
		}

		private void ShowItemNames(JSONNode itemNames)
		{
			SceneRoot.ItemNamesText.text = string.Join("\n", itemNames.Keys.Select(key => key + ": " + itemNames[key].AsString()));
		}

		private void OnBack()
		{
			// Removed first so repeated clicks cannot start a second reload.
			SceneRoot.BackButton.onClick.RemoveAllListeners();
			SceneLoader.Load<HardReloadController>(typeof(HardReloadRoot), LoadSceneMode.Single, false).StartAndCatch();
		}
	}
}
