using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.Dialogues
{
    /// <summary>
    /// Gets a dialogue set ready to show: reads its lines (a JSON array of lines, asset
    /// GetAssetName in bundle GetBundleName) into DialogueConfigService, downloads the bundles of
    /// the characters in GetLines and loads the dialogue screen, hidden, in the given mode.
    /// </summary>
    public abstract class PreloadDialogueResourcesCommand : ICommandAsync
    {
        private readonly LoadSceneMode loadSceneMode;

        [Inject] public DialogueResourceLoader DialogueResourceLoader { protected get; set; }
        [Inject] public DialogueConfigService DialogueConfigService { protected get; set; }
        [Inject] public InjectionFactory InjectionFactory { protected get; set; }
        [Inject] public CharacterConfigService CharacterConfigService { private get; set; }
        [Inject] public SceneLoader SceneLoader { private get; set; }

        /// <summary>
        /// Named apart from AssetBundleService, which subclasses inject for themselves: the injector
        /// fills only one property of a name.
        /// </summary>
        [Inject] public AssetBundleService DialogueBundleService { private get; set; }

        protected PreloadDialogueResourcesCommand(LoadSceneMode loadSceneMode)
        {
            this.loadSceneMode = loadSceneMode;
        }

        public virtual IEnumerator Execute()
        {
            return DialogueBundleService.LoadAssetAsync<TextAsset>(GetBundleName(), GetAssetName())
                .ContinueWith((TextAsset asset) => DialogueConfigService.AddDialogueSet(GetDialogueSetId(), ParseLines(asset.text)))
                .ContinueWith(() => DownloadCharacters())
                .ContinueWith(() => SceneLoader.Load<DialogueUIController>(typeof(DialogueUIRoot), loadSceneMode, false));
        }

        protected abstract string GetAssetName();

        protected abstract string GetBundleName();

        protected abstract string GetDialogueSetId();

        protected abstract IEnumerable<DialogueLineConfig> GetLines();

        private static List<DialogueLineConfig> ParseLines(string json)
        {
            return JSON.Deserialize(json).AsCollection()
                .Select(line => JsonUtility.FromJson<DialogueLineConfig>(line.ToString()))
                .ToList();
        }

        /// <summary>
        /// Each character's bundle once; a character without a bundle is skipped.
        /// </summary>
        private IEnumerator DownloadCharacters()
        {
            var bundleNames = GetLines()
                .SelectMany(line => line.GetSpeakerAndAllCharacters())
                .Where(DialogueConfigService.IsCharacterName)
                .Select(name => CharacterConfigService.GetConfigByName(name).AssetBundleName())
                .Distinct();

            return bundleNames.Aggregate(Coroutines.Coroutines.Empty(),
                (chain, bundleName) => chain.ContinueWith(() => DialogueBundleService.LoadAssetBundleIfAvailable(bundleName, bundle => { })));
        }
    }
}
