using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Loading;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Alsanor.Foundation.Json;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// Plays one hidden-object scene. The level comes from the scene's bundle as a scene named
    /// after the scene id holding the scene root; it is loaded next to this scene, prepared for a
    /// round and then waits for the player to tap to start. A replay loads the level afresh.
    /// </summary>
    public class HiddenObjectController : SceneController<HiddenObjectController, HiddenObjectRoot, HiddenObjectContext>
    {
        [Inject] public HiddenObjectSession Session { private get; set; }
        [Inject] public AssetBundleService AssetBundleService { private get; set; }
        [Inject] public LoadingController LoadingController { private get; set; }

        private SceneState scene;
        private JSONNode itemNames;

        /// <summary>
        /// Called by whoever loaded the scene, with the scene to play.
        /// </summary>
        public IEnumerator Init(SceneState scene)
        {
            this.scene = scene;
            Session.Start(scene);
            PlayMusic().StartAndCatch();

            return LoadLevel()
                .ContinueWith(() => LoadItemNames())
                .ContinueWith(() => base.Init());
        }

        /// <summary>
        /// The tutorial's first scene plays like any other; the tutorial customises the screens
        /// with its own commands.
        /// </summary>
        public IEnumerator InitForFunnel(SceneState scene)
        {
            return Init(scene);
        }

        public override IEnumerator ChildrenInitialized()
        {
            GetSubController<HiddenObjectUIController>().SetItemNames(itemNames);

            return PrepareRound()
                .ContinueWith(() => base.ChildrenInitialized())
                .ContinueWith(() => LoadingController.Hide())
                .ContinueWith(() => AcceptStartTouch());
        }

        /// <summary>
        /// Plays the scene again: the played level is removed, a fresh one is loaded and prepared
        /// with the scene's new stars, and the tap-to-start screen comes back.
        /// </summary>
        public IEnumerator Replay()
        {
            Log.Info("Replay scene {0}", scene.Id);
            RemovePlayedLevel();
            Session.Start(scene);

            return LoadLevel()
                .ContinueWith(() => PrepareRound())
                .ContinueWith(() => AcceptStartTouch());
        }

        /// <summary>
        /// Leaves the scene for the island behind the loading screen; the island hides it once
        /// it is ready.
        /// </summary>
        public IEnumerator LoadIsland()
        {
            EventSystemService.DisableEventSystem();
            return LoadingController.Display(false, 0.5f)
                .ContinueWith(() => SceneLoader.Load<IslandController>(typeof(IslandRoot)))
                .ContinueWith(() => EventSystemService.EnableEventSystem());
        }

        /// <summary>
        /// The HUD is hidden while a round is played; the results screen shows it again.
        /// </summary>
        private IEnumerator PrepareRound()
        {
            GetSubController<HiddenObjectUIController>().ClearItemNames();
            return InjectionFactory.Create<HideHudCommand>().Execute()
                .ContinueWith(() => InjectionFactory.Create<PrepareSceneCommand>().Execute());
        }

        private void AcceptStartTouch()
        {
            GetSubController<HiddenObjectTapToStartController>().AcceptTouches();
            EventSystemService.EnableEventSystem();
        }

        /// <summary>
        /// Loads the scene's bundle, then its scene next to this one; PrepareSceneCommand finds
        /// the level's root in it.
        /// </summary>
        private IEnumerator LoadLevel()
        {
            return AssetBundleService.LoadAssetBundle(scene.Config.SceneAssetBundleName(), null)
                .ContinueWith(() => SceneManager.LoadSceneAsync(scene.Id, LoadSceneMode.Additive));
        }

        /// <summary>
        /// The item names are optional: without the locale the list shows the items' own names.
        /// </summary>
        private IEnumerator LoadItemNames()
        {
            return AssetBundleService.LoadLocalisation(
                    scene.Config.ChapterLocalesAssetBundleName(),
                    scene.Config.LocalesHiddenObjectSceneItemsAssetName(LocalisationService.CurrentBundleLocale))
                .Catch(exception =>
                {
                    Log.Warn("No item names for scene {0}: {1}", scene.Id, exception.Message);
                    return Coroutines.Coroutines.Yield<JSONNode>(null);
                })
                .OnComplete(json => itemNames = json);
        }

        private IEnumerator PlayMusic()
        {
            return AssetBundleService.LoadAssetAsyncIfAvailable<AudioClip>(
                scene.Config.MusicAssetBundleName(),
                scene.Config.MusicAssetName(),
                music => AudioService.PlayMusic(music));
        }

        private void RemovePlayedLevel()
        {
            var sceneParent = GetSubController<HiddenObjectSceneController>().SceneRoot.SceneParent;
            for (var i = sceneParent.childCount - 1; i >= 0; i--)
            {
                Object.DestroyImmediate(sceneParent.GetChild(i).gameObject);
            }
        }

        private T GetSubController<T>() where T : class
        {
            return SceneLoader.GetLoadedController(typeof(T)) as T;
        }
    }
}
