using System.Collections;
using System.Collections.Generic;
using NLog;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Loading;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.SceneBrowser
{
    /// <summary>
    /// Plays a scene picked in the browser: with enough energy the scene's energy is spent in one
    /// save, flies from the energy bar to the pressed button, the cost shows over the button and
    /// the scene starts loading; with too little the energy bar is highlighted and nothing is
    /// spent. The result tells whether the scene is loading.
    /// </summary>
    public class TryLoadSceneCommand : IResultCommandAsync<bool>
    {
        private readonly Log Log = Log.Logger<TryLoadSceneCommand>();

        [Inject] public InjectionFactory InjectionFactory { private get; set; }
        [Inject] public EnergyStateService EnergyStateService { private get; set; }
        [Inject] public SceneStateService SceneStateService { private get; set; }
        [Inject] public IGameStateService GameStateService { private get; set; }
        [Inject] public HudViewControllerService HudViewControllerService { private get; set; }
        [Inject] public LoadingController LoadingController { private get; set; }
        [Inject] public SceneLoader SceneLoader { private get; set; }

        private readonly SceneConfig config;
        private readonly RectTransform button;
        private readonly Vector2 buttonScreenPosition;
        private readonly int sortingOrder;
        private readonly EnergyCostViewController energyCostController;

        public TryLoadSceneCommand(SceneConfig config, RectTransform button, Vector2 buttonScreenPosition, int sortingOrder, EnergyCostViewController energyCostController)
        {
            this.config = config;
            this.button = button;
            this.buttonScreenPosition = buttonScreenPosition;
            this.sortingOrder = sortingOrder;
            this.energyCostController = energyCostController;
        }

        public IEnumerator<bool> Execute()
        {
            var scene = SceneStateService.GetScene(config.SceneId);
            if (scene == null || !config.IsHiddenObjectScene) {
                Log.Warn("Scene {0} can't be played from the scene browser", config.SceneId);
                return Coroutines.Coroutines.Yield(false);
            }

            if (!EnergyStateService.HasEnoughEnergyToPlayScene()) {
                Log.Info("Not enough energy to play scene {0}", config.SceneId);
                ((EnergyHudViewController)HudViewControllerService.GetController(ResourceType.Energy)).Highlight();
                return Coroutines.Coroutines.Yield(false);
            }

            // Read before spending: a running discount lowers the cost.
            var energyCost = EnergyStateService.GetEnergyToPlayScene;
            GameStateService.Save(EnergyStateService.ConsumeEnergyForScene);
            button.GetComponent<Button>().interactable = false;

            // The doobers fly above the browser's canvas; the energy bar counts down once they
            // have arrived.
            var dooberConfig = new DooberFlyConfig
            {
                Direction = DooberFlyDirection.FromResource,
                Resource = energyCost,
                ScreenPos = buttonScreenPosition,
                SortingOrder = sortingOrder + 1,
                ShowFlourish = false,
                KeepCollision = false,
                BlockInput = true,
            };

            return InjectionFactory.Create<ResourceDooberFlyCommand>(energyCost.Type, dooberConfig).Execute()
                .ContinueWith(() => energyCostController.ShowSpentEnergy(energyCost.Amount))
                .ContinueWith(() =>
                {
                    LoadScene(scene).StartAndCatch();
                    return true;
                });
        }

        private IEnumerator LoadScene(SceneState scene)
        {
            Log.Info("Load scene {0}", scene.Id);
            return LoadingController.Display(false, 0.5f)
                .ContinueWith(() => SceneLoader.Load<HiddenObjectController>(typeof(HiddenObjectRoot), LoadSceneMode.Single, true))
                .ContinueWith(controller => controller.Init(scene));
        }
    }
}
