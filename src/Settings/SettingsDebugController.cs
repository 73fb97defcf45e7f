/*
 * Drives a debug settings panel by wiring the buttons and dropdowns of a SettingsDebugRoot view to
 * debug actions: hard reloads, user resets, test scenes, simulated sessions, season switches and
 * ad unit choices. Init must run before the panel is used; it attaches listeners, fills the
 * labels, builds the four dropdowns from config services and PlayerPrefs, and then creates the
 * confirm popup. OnHide detaches the dropdown listeners and clears their options, so a later Init
 * can rebuild them without duplicate callbacks. Choices made here are kept in PlayerPrefs, and
 * several actions end by loading the hard reload scene in Single mode, which replaces the current
 * scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5;
using Alsanor.Adv5.HardReload;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Services;
using Alsanor.Adv5.Testing;
using Alsanor.Coroutines;
using Alsanor.Services.Extensions;
using Alsanor.Utils;

namespace Alsanor.Adv5.Settings
{
    public class SettingsDebugController : SettingsPanelController
    {
        private readonly NLog.Log Log = NLog.Log.Logger<SettingsDebugController>();
        private readonly SettingsDebugRoot view;
        /// <summary>
        /// Counts the HO plays reported through IncrementSimulatedHOGameplaysCounter; it lasts only
        /// as long as this controller.
        /// </summary>
        private int simulatedHOGameplaysCounter = 0;
        /// <summary>
        /// Created at the end of Init and set to null by OnHide and Dispose, so every handler that
        /// opens a popup needs Init to have run since the last hide.
        /// </summary>
        private ConfirmPopupController confirmController;
        /// <summary>
        /// Dropdown index of the season that was active at Init. It stays 0 when the state has no
        /// season id and is -1 when that id is not among the configs. The cancel branch of the
        /// season popup restores this index.
        /// </summary>
        private int seasonalDropdownIndex;

        public SettingsDebugController(SettingsDebugRoot view)
            : base(view.gameObject)
        {
            this.view = view;
        }

        [Inject]
        public SeasonalConfigService SeasonalConfigService { private get; set; }
        [Inject]
        public SeasonalStateService SeasonalStateService { private get; set; }
        [Inject]
        public CacheStateService CacheStateService { private get; set; }
        [Inject]
        public SceneLoader SceneLoader { private get; set; }
        [Inject]
        public IGameStateService GameStateService { private get; set; }
        [Inject]
        public IVideoAdsService VideoAdsService { private get; set; }
        [Inject]
        public IScheduler Scheduler { private get; set; }
        [Inject]
        public SettingsStateService SettingsStateService { private get; set; }
        [Inject]
        public SceneConfigService SceneConfigService { private get; set; }
        [Inject]
        public BlurController BlurController { private get; set; }

        public override void Init()
        {
            AddListeners();
            InitTexts();
            InitDropdowns();

            // The null check matters after OnHide, which nulls the field, so the next Init builds
            // a fresh popup controller. It is created after the dropdowns, and none of their
            // set-up assignments opens a popup: the ad and HO listeners are attached only after
            // their values are set, and the seasonal handler returns on the current season.
            if (confirmController == null)
            {
                confirmController = new ConfirmPopupController(view.ConfirmPopupRoot);
            }
        }

        void InitDropdowns()
        {
            InitSeasonalDropDown();
            InitVideoAdsNetworksDropdown();
            InitLocaHODropdown();
            InitializeChaptersTestDropdown();
        }

        /// <summary>
        /// Tears down the popup controller and the option lists that Init built. The season list
        /// becomes null, so InitSeasonalDropDown must run again before any season callback.
        /// </summary>
        public override void Dispose()
        {
            view.SeasonalDropdown.ClearOptions();
            view.VideoAdsNetworksDropdown.ClearOptions();
            view.LocalisationHODropdown.ClearOptions();
            confirmController.SafeDispose();
            confirmController = null;
            availableSeasons = null;
        }

        /// <summary>
        /// Removing each dropdown listener and clearing the options lets the next Init add the same
        /// options and handlers once more, instead of appending a second copy to the ones already
        /// present.
        /// </summary>
        public override void OnHide()
        {
            confirmController.SafeDispose();
            confirmController = null;
            availableSeasons.Clear();
            view.RemoveAllButtonListeners();
            view.SeasonalDropdown.onValueChanged.RemoveListener(OnSeasonalDropdownValueChanged);
            view.VideoAdsNetworksDropdown.onValueChanged.RemoveListener(OnVideoAdsNetworksDropdownChanged);
            view.LocalisationHODropdown.onValueChanged.RemoveListener(OnLocaHODropdownChanged);
            view.ChaptersDropdown.onValueChanged.RemoveListener(OnChapterValueDropdownChanged);

            view.SeasonalDropdown.ClearOptions();
            view.VideoAdsNetworksDropdown.ClearOptions();
            view.LocalisationHODropdown.ClearOptions();
            view.ChaptersDropdown.ClearOptions();
        }

        /// <summary>
        /// Season ids in the order of SeasonalConfigService.Configs. A dropdown index is an index
        /// into this list, so option 2 is availableSeasons[2].
        /// </summary>
        List<string> availableSeasons;

        void InitSeasonalDropDown()
        {
            availableSeasons = new List<string>();
            foreach (var config in SeasonalConfigService.Configs)
            {
                availableSeasons.Add(config.Id);
            }

            view.SeasonalDropdown.AddOptions(availableSeasons);
            view.SeasonalDropdown.captionText = view.SeasonalDropdown.GetComponentInChildren<Text>();
            view.SeasonalDropdown.onValueChanged.AddListener(OnSeasonalDropdownValueChanged);

            var currentSeasonID = SeasonalStateService.SeasonalState.Id;
            if (!currentSeasonID.IsNullOrEmpty())
            {
                seasonalDropdownIndex = availableSeasons.IndexOf(currentSeasonID);
                // The listener is already attached, so this assignment reaches
                // OnSeasonalDropdownValueChanged, which returns at once because the index matches
                // the current season.
                view.SeasonalDropdown.value = seasonalDropdownIndex;
            }
        }

        /// <summary>
        /// Compares the chosen index with the current season's index. With seasons [A, B, C] and B
        /// active, picking 1 does nothing and picking 2 asks to switch to C. On confirm, the hard
        /// reload is chained to run only after StartDebugSeasonCommand finishes.
        /// </summary>
        void OnSeasonalDropdownValueChanged(int selection)
        {
            var currentSeasonID = SeasonalStateService.SeasonalState.Id;
            var currentSelectionValue = availableSeasons.IndexOf(currentSeasonID);
            if (selection != currentSelectionValue)
            {
                var seasonID = availableSeasons[selection];

                confirmController.Display
                (
                    $"Switching to Season '{seasonID}' will delete the progress on the current Season !",
                    () =>
                    {
                        var startDebugSeasonCommand = InjectionFactory.Create<StartDebugSeasonCommand>(seasonID);
                        CoroutinesExtension.StartAndCatch(startDebugSeasonCommand.Execute().Await().ContinueWith(() =>
                        {
                            OnHardReloadTouched();
                        }));
                    },
                    () =>
                    {
                        // Puts the dropdown back on the season found at Init. The change fires
                        // this handler again, and it does nothing while that index is still the
                        // current season's.
                        view.SeasonalDropdown.value = seasonalDropdownIndex;
                    }
                );
            }
        }

        /// <summary>
        /// The listener is attached only after the stored ad unit has been applied, so restoring
        /// the saved choice does not open the confirm popup.
        /// </summary>
        void InitVideoAdsNetworksDropdown()
        {
            view.VideoAdsNetworksDropdown.AddOptions(GetDebugAdNetworks().Select(tuple => tuple.Item1).ToList());
            view.VideoAdsNetworksDropdown.captionText = view.VideoAdsNetworksDropdown.GetComponentInChildren<Text>();

            var adUnit = PlayerPrefs.GetString(PlayerPrefsConstants.AdUnitIdDev);
            if (adUnit.IsNotNull())
            {
                // Matches on the stored ad unit id (Item2). FindIndex gives -1 when no entry has
                // it, and SetAdNetwork ignores negative indexes.
                var index = GetDebugAdNetworks().FindIndex(tuple => (tuple.Item2 == adUnit));
                SetAdNetwork(index);
            }

            view.VideoAdsNetworksDropdown.onValueChanged.AddListener(OnVideoAdsNetworksDropdownChanged);
        }

        /// <summary>
        /// Only the confirm callback stores the choice; cancelling leaves PlayerPrefs as they were.
        /// </summary>
        void OnVideoAdsNetworksDropdownChanged(int index)
        {
            var displayPreference = GetDebugAdNetworks()[index].Item1;
            confirmController.Display($"Switching Ad Network to '{displayPreference}' \n YOU MUST NOW CLOSE THE APP COMPLETELY", () =>
            {
                SetAdNetwork(index);
            }, () =>
            {
            });
        }

        /// <summary>
        /// Shared by Init and the confirm callback. It selects the option and saves the ad unit id
        /// of the tuple at that index under AdUnitIdDev.
        /// </summary>
        void SetAdNetwork(int index)
        {
            if (index < 0)
            {
                return;
            }
            view.VideoAdsNetworksDropdown.value = index;
            PlayerPrefs.SetString(PlayerPrefsConstants.AdUnitIdDev, GetDebugAdNetworks()[index].Item2);
        }

        /// <summary>
        /// Lists only hidden-object scenes, in config order, so dropdown index i maps to
        /// availableScenes[i]. The saved scene is selected before the listener is attached, so
        /// restoring it does not load a scene.
        /// </summary>
        void InitLocaHODropdown()
        {
            availableScenes = SceneConfigService.Configs
                .Where(scene => scene.IsHiddenObjectScene)
                .Select(scene => scene.SceneId).ToList();

            view.LocalisationHODropdown.AddOptions(availableScenes);
            view.LocalisationHODropdown.captionText = view.LocalisationHODropdown.GetComponentInChildren<Text>();

            var hoScene = PlayerPrefs.GetString(PlayerPrefsConstants.LocalisationHoDev);
            if (!hoScene.IsNullOrEmpty())
            {
                var index = availableScenes.FindIndex(sceneId => sceneId == hoScene);
                view.LocalisationHODropdown.value = index;
            }

            view.LocalisationHODropdown.onValueChanged.AddListener(OnLocaHODropdownChanged);
        }

        /// <summary>
        /// Saves the chosen scene id, then loads the localisation test scene in Single mode,
        /// replacing the current scene. Once loading completes, the id is passed to the new
        /// controller's Init.
        /// </summary>
        void OnLocaHODropdownChanged(int index)
        {
            var scene = availableScenes[index];
            PlayerPrefs.SetString(PlayerPrefsConstants.LocalisationHoDev, scene);

            // unblur if its blurred
            BlurController.Unblur();

            var localisationTestHoCommand = SceneLoader.Load<LocalisationTestHiddenObjectController>(typeof(LocalisationTestHiddenObjectRoot), LoadSceneMode.Single, true);
            CoroutinesExtension.StartAndCatch(localisationTestHoCommand.ContinueWith((controller) => controller.Init(scene)));
        }

        void InitializeChaptersTestDropdown()
        {
            // Distinct chapter ids from all scene configs. OnChapterValueDropdownChanged parses
            // them with int.Parse, so each must be numeric.
            availableChapters = SceneConfigService.Configs.Select(scene => scene.ChapterId).Distinct().ToList();

            view.ChaptersDropdown.AddOptions(availableChapters);
            view.ChaptersDropdown.captionText = view.ChaptersDropdown.GetComponentInChildren<Text>();

            SceneTestingUtil.TryGetTestFocusChapter(out var chapterId);
            // The index is the chapter id minus one, so chapter 3 selects option 2. This lines up
            // only when the options run 1, 2, 3 in order.
            view.ChaptersDropdown.value = chapterId - 1;

            view.ChaptersDropdown.onValueChanged.AddListener(OnChapterValueDropdownChanged);
        }

        void OnChapterValueDropdownChanged(int chapter)
        {
            // Stores the chapter number, not the index: with options ["1", "2", "5"], picking
            // index 2 saves 5.
            PlayerPrefs.SetInt(PlayerPrefsConstants.TestModeChapter, int.Parse(availableChapters[chapter]));
        }

        List<string> availableScenes;
        List<string> availableChapters;

        /// <summary>
        /// Each call adds one and rewrites the autoplay button label; after three calls it reads
        /// "Simulate HO Gameplay (3)".
        /// </summary>
        public void IncrementSimulatedHOGameplaysCounter()
        {
            simulatedHOGameplaysCounter++;
            view.HOGameplayAutoplayButtonText.text = $"Simulate HO Gameplay ({simulatedHOGameplaysCounter})";
        }

        void AddListeners()
        {
            view.HardReloadButton.onClick.AddListener(OnHardReloadTouched);
            view.ErrorButton.onClick.AddListener(OnErrorTouched);
            view.ResetUserButton.onClick.AddListener(OnResetUserButton);
            view.FontTestButton.onClick.AddListener(OnFontTestButton);
            view.LocalisationTestButton.onClick.AddListener(OnLocalisationTestButton);
            view.NotificationLocalisationTestButton.onClick.AddListener(OnNotificationLocalisationTestButton);
            view.FloatingTextOffsetButton.onClick.AddListener(OnFloatTextOffsetButton);
            view.MaterialRewardsTestButton.onClick.AddListener(OnMaterialRewardsTestButton);
            view.ChestDropTestButton.onClick.AddListener(OnChestDropTestButton);

            view.HOGameplayAutoplayButton.onClick.AddListener(OnHOAutoplayButton);
            view.SessionAutoplayButton.onClick.AddListener(OnSessionAutoplayButton);

            // This is a pointer event on a TouchInteractionReceiver, not a Button click. OnHide
            // removes button and dropdown listeners, but not this subscription.
            view.PuzzleButton.OnPointerClickAction += OnPuzzleButton;
            view.LocalisationDevButton.onClick.AddListener(OnToggleLocalisationDevButton);
            view.VideoAdsButton.onClick.AddListener(OnVideoAds);
            view.ToggleTestModeButton.onClick.AddListener(OnToggleTestModeButton);
        }

        void OnToggleTestModeButton()
        {
            SceneTestingUtil.ToggleTestMode(!SceneTestingUtil.IsTestModeEnabled());
            // The label is rebuilt from IsTestModeEnabled after the toggle, in the same format
            // InitTexts uses.
            view.TestModeState.text = $"Toggle Test Mode - {(SceneTestingUtil.IsTestModeEnabled() ? "On" : "Off")}.";
        }

        /// <summary>
        /// The label shows "Requesting..." while the ad runs. The first continuation logs the
        /// result and the second restores "Video Ads : Play"; StartAndCatch runs the chain. On an
        /// unsupported platform only a debug line is logged.
        /// </summary>
        void OnVideoAds()
        {
            view.VideoAdsText.text = "Video Ads : Requesting...";
            if (VideoAdsService.IsSupported())
            {
                VideoAdsService.Show(VideoAdsConstants.LandmarkAdUnitId)
                    .ContinueWith((result) =>
                    {
                        Debug.Log($"video ad result = {result.ToString()}");
                    }).ContinueWith(() =>
                    {
                        var value ="Video Ads : Play";
                        view.VideoAdsText.text = value;
                        return value;
                    }).StartAndCatch();
            }
            else
            {
                Log.Debug("Video Ads not supported on this platform");
            }
        }

        /// <summary>
        /// Labels for the three main buttons come from localisation keys. The others are fixed
        /// strings, with the dev localisation and test mode flags read once, at Init.
        /// </summary>
        void InitTexts()
        {
            view.HardReloadButtonText.text = LocalisationService.GetText("popup.settings.hard_reload_button");
            view.ErrorButtonText.text = LocalisationService.GetText("popup.settings.error_button");
            view.ResetUserButtonText.text = LocalisationService.GetText("popup.settings.reset_user_button");

            view.LocalisationDevText.text = $"Using Dev Loca - {PlayerPrefsUtil.GetBool(PlayerPrefsConstants.LocalisationDev)}";
            view.VideoAdsText.text = "Video Ads : Play";

            view.TestModeState.text = $"Toggle Test Mode - {(SceneTestingUtil.IsTestModeEnabled() ? "On" : "Off")}.";
        }

        void Hide()
        {
        }

        /// <summary>
        /// Sets CleanAssetCache to 1 before starting the load of the hard reload scene, which
        /// replaces the current scene. The confirmed season switch also ends here.
        /// </summary>
        void OnHardReloadTouched()
        {
            PlayerPrefs.SetInt(PlayerPrefsConstants.CleanAssetCache, 1);

            Coroutines.Coroutines.Start<HardReloadController>(
                SceneLoader.Load<HardReloadController>(typeof(HardReloadRoot), LoadSceneMode.Single, false));
        }

        void OnErrorTouched()
        {
            CacheStateService.AddUnlockedIsoItem("2");
        }

        void OnFontTestButton()
        {
            // Loaded additively, so the current scene stays loaded beneath the font test.
            SceneLoader.Load<FontTestController>(typeof(FontTestRoot), LoadSceneMode.Additive, false).StartAndCatch();
        }

        void OnFloatTextOffsetButton()
        {
            InjectionFactory.Create<SpawnFloatingTextForAllItems>().Execute();
        }

        void OnResetUserButton()
        {
            // Loads the hard reload scene only after ResetUser completes. Unlike
            // OnHardReloadTouched, it does not set CleanAssetCache.
            Coroutines.Coroutines.Start(GameStateService.ResetUser()
                .ContinueWith((result) =>
                {
                    return SceneLoader.Load<HardReloadController>(typeof(HardReloadRoot), LoadSceneMode.Single, false);
                }));
        }

        void OnMaterialRewardsTestButton()
        {
            Hide();
            // Also an additive load, so the settings scene stays loaded under the test scene.
            SceneLoader.Load<MaterialRewardsTestController>(typeof(MaterialRewardsTestRoot), LoadSceneMode.Additive, false).StartAndCatch();
        }

        void OnChestDropTestButton()
        {
            InjectionFactory.Create<ChestDropTestCommand>().Execute();
        }

        /// <summary>
        /// Both autoplay commands take the score estimates per star from the view's
        /// AutoplaySettings; this one also gets false as a second argument.
        /// </summary>
        void OnHOAutoplayButton()
        {
            InjectionFactory.Create<SimulateSingleHOSessionCommand>(view.AutoPlaySettings.ScoreEstimatesPerStar, false).Execute();
        }

        void OnSessionAutoplayButton()
        {
            InjectionFactory.Create<SimulateSessionCommand>(view.AutoPlaySettings.ScoreEstimatesPerStar).Execute();
        }

        void OnPuzzleButton(PointerEventData obj)
        {
        }

        /// <summary>
        /// Takes the button's RectTransform first and hands it to the test controller's Init after
        /// the additive load finishes.
        /// </summary>
        void OnLocalisationTestButton()
        {
            var parentTransform = view.LocalisationTestButton.GetComponent<RectTransform>();
            Hide();

            var localisationTestCommand = SceneLoader.Load<LocalisationTestController>(typeof(LocalisationTestRoot), LoadSceneMode.Additive, true);
            localisationTestCommand.ContinueWith((controller) => controller.Init(parentTransform)).StartAndCatch();
        }

        /// <summary>
        /// Flips the stored flag, then loads the hard reload scene in Single mode without setting
        /// CleanAssetCache.
        /// </summary>
        void OnToggleLocalisationDevButton()
        {
            var value = PlayerPrefsUtil.GetBool(PlayerPrefsConstants.LocalisationDev);
            PlayerPrefsUtil.SetBool(PlayerPrefsConstants.LocalisationDev, !value);
            Coroutines.Coroutines.Start(SceneLoader.Load<HardReloadController>(typeof(HardReloadRoot), LoadSceneMode.Single, false));
        }

        void OnNotificationLocalisationTestButton()
        {
            // Sets the notifications test key to 1; nothing in this controller clears it.
            PlayerPrefs.SetInt(NotificationConstants.NotificationsTestEnabledKey, 1);
        }

        /// <summary>
        /// Builds a new list on each call. Item1 is the label shown in the dropdown and Item2 is
        /// the ad unit id stored in PlayerPrefs. List order fixes the dropdown indexes, so index 1
        /// is always the second entry.
        /// </summary>
        private List<Tuple<string, string>> GetDebugAdNetworks()
        {
            var adNetworks = new List<Tuple<string, string>>();
            adNetworks.Add(new Tuple<string, string>("Production", String.Empty));
            adNetworks.Add(new Tuple<string, string>("Staging", "YOUR_STAGING_AD_UNIT_ID"));
            adNetworks.Add(new Tuple<string, string>("AdColony", "YOUR_ADCOLONY_AD_UNIT_ID"));
            adNetworks.Add(new Tuple<string, string>("MoPub", "YOUR_MOPUB_AD_UNIT_ID"));
            adNetworks.Add(new Tuple<string, string>("Unity Ads", "YOUR_UNITY_ADS_AD_UNIT_ID"));
            return adNetworks;
        }
    }
}
