/*
 * Extends the base card controller with a star bar and one clue slot controller per clue view.
 * Init builds these controllers before it calls the base Init. Setup runs the base setup, then
 * reads the scene's saved state to fill the stars and clue slots; with no state it shows empty
 * stars and no found clues. The locked-by-progress override picks a flower or a star requirement
 * text and passes it, with the locked trigger hash, to the base Lock.
 */
using System.Collections.Generic;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.SceneBrowser
{
    /// <summary>
    /// Card of a scene in the browser: besides the play button it shows the scene's stars and which
    /// of its clues were found. A card locked by progress names the flowers (or, for the
    /// chapter's last scene, the stars) still needed.
    /// </summary>
    public class HOSceneCardController : SceneCardController
    {
        /// <summary>
        /// The hash of the animator trigger name, computed once and handed to Lock.
        /// </summary>
        private readonly int lockedTrigger = UnityEngine.Animator.StringToHash("locked");

        [Inject] public ClueImageService ClueImageService { private get; set; }

        private HOSceneCard view;
        private SceneBrowserStarBarViewController starBarController;

        public List<SceneBrowserClueViewController> ClueControllers { get; private set; }

        public SceneBrowserStarBarView StarBarView
        {
            get { return view.StarBarView; }
        }

        public override void Init(
                SceneBrowserCard baseView,
                UnityEngine.RectTransform leftCardPosition,
                UnityEngine.RectTransform rightCardPosition,
                System.Action<SceneConfig, UnityEngine.UI.Button> onSceneSelected
        )
        {
            view = (HOSceneCard)baseView;
            starBarController = new SceneBrowserStarBarViewController(view.StarBarView);
            ClueControllers = new List<SceneBrowserClueViewController>();
            foreach (var clueView in view.ClueViews) {
                ClueControllers.Add(InjectionFactory.Create<SceneBrowserClueViewController>(clueView));
            }

            base.Init(baseView, leftCardPosition, rightCardPosition, onSceneSelected);
        }

        public override void Setup(SceneConfig sceneConfig)
        {
            base.Setup(sceneConfig);

            var scene = SceneStateService.GetScene(sceneConfig.SceneId);
            // A scene without saved state gets a zeroed array of MaxStarsPerScene entries, which
            // means no star progress.
            starBarController.SetStarsAmount(scene != null ? scene.GetStarsProgress() : new float[SceneConstants.MaxStarsPerScene]);
            SetupClues(sceneConfig, scene);
        }

        protected override void LockByProgress()
        {
            // Hidden object scenes show the flower requirement and other scenes the star
            // requirement; each text gets an icon and the amount from the scene's unlock config.
            var text = SceneConfig.IsHiddenObjectScene
                ? LocalisationService.GetText("popup.scene_browser.locked_flowers",
                                              "icon_flowers", TextMeshProConstants.Flowers.ToFormattedString(),
                                              "amount", SceneConfig.Unlock.Flowers)
                : LocalisationService.GetText("popup.scene_browser.locked_stars",
                                              "icon_stars", TextMeshProConstants.Stars.ToFormattedString(),
                                              "amount", SceneConfig.Unlock.Stars);
            Lock(text, lockedTrigger);
        }

        /// <summary>
        /// Slots beyond the scene's clue count are hidden; a found clue shows its image.
        /// </summary>
        private void SetupClues(SceneConfig sceneConfig, SceneState scene)
        {
            // Clues count as found only for a hidden object scene that has saved state; otherwise
            // every slot in range shows as unfound.
            var foundClues = scene != null && sceneConfig.IsHiddenObjectScene ? scene.Clues : 0;
            for (var i = 0; i < ClueControllers.Count; i++) {
                var controller = ClueControllers[i];
                // With five slots and three clues, slots 3 and 4 are disabled.
                if (i >= sceneConfig.TotalClues) {
                    controller.Disabled();
                    continue;
                }

                // Found clues fill the first slots in order: with Clues = 2, slots 0 and 1 show
                // their images and slot 2 stays unknown.
                var found = i < foundClues;
                controller.Found(found);
                if (found) {
                    controller.ReplaceSprite(ClueImageService.GetClue(sceneConfig.GetSceneNumber(), SceneConstants.CluePrefix + sceneConfig.ClueIds[i]));
                }
            }
        }
    }
}
