/*
 * Drives the building context menu. Display stores the item, fills the texts, refreshes the coin
 * and upgrade buttons, wires the button listeners and a per-second refresh, and then activates the
 * view. Hide deactivates the view and disposes, which cancels the scheduled refresh and removes
 * the listeners. The back button closes the menu only while listeners are wired. The upgrade
 * button opens either a goldify popup or an upgrade popup, depending on the item.
 */
using System;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

#pragma warning disable 618

namespace Alsanor.Adv5.Island
{
    public class ContextMenuBuildingsViewController : IContextMenuStateController
    {
        [Inject] public InjectionFactory InjectionFactory { get; set; }
        [Inject] public IScheduler Scheduler { get; set; }
        [Inject] public LocalisationService LocalisationService { get; set; }
        [Inject] public PopupLoader PopupLoader { private get; set; }

        private readonly ContextMenuBuildingsView view;
        /// <summary>
        /// Set on each Display; every refresh and button handler reads it.
        /// </summary>
        private IsoItemState isoItem;

        /// <summary>
        /// Handle for the repeating refresh; Dispose cancels it.
        /// </summary>
        private IDisposable scheduledAction;
        /// <summary>
        /// True only between AddListeners and RemoveListeners, so a back press after closing does
        /// nothing.
        /// </summary>
        private bool isBackButtonActive;

        public ContextMenuBuildingsViewController(ContextMenuBuildingsView view)
        {
            this.view = view;
        }

        public void Dispose()
        {
            if (scheduledAction != null)
            {
                scheduledAction.Dispose();
            }

            RemoveListeners();
        }

        public void Display(IsoItemState isoItem)
        {
            this.isoItem = isoItem;

            InitText();
            Refresh();
            AddListeners();

            view.gameObject.SetActive(true);
        }

        public void Hide()
        {
            view.gameObject.SetActive(false);
            Dispose();
        }

        public void Update()
        {
        }

        public void OnBackButton()
        {
            if (isBackButtonActive)
            {
                OnCloseAction();
            }
        }

        #region listener methods

        private void AddListeners()
        {
            view.CollectCoinsButton.onClick.AddListener(OnCollectCoinsButton);
            view.CloseButton.onClick.AddListener(OnCloseAction);
            view.UpgradeButton.onClick.AddListener(OnUpgradeButton);
            // Concatenating with "" turns the type into the schedule's string key.
            // OnScheduledAction keeps the coin and upgrade buttons current while the menu stays
            // open.
            scheduledAction = Scheduler.ScheduleSecond(GetType() + "", OnScheduledAction);
            isBackButtonActive = true;
        }

        private void RemoveListeners()
        {
            view.RemoveAllButtonListeners();
            isBackButtonActive = false;
        }

        #endregion

        private void Refresh()
        {
            RefreshCoinsUI();
            RefreshUpgradeUI();
        }

        private void InitText()
        {
            view.TitleText.text = LocalisationService.GetIsoItemName(isoItem.Id);
            // GetText takes the key followed by placeholder name and value pairs.
            view.FlowersText.text = LocalisationService.GetText("iso.context.flowers",
                "icon_flowers", TextMeshProConstants.FlowersContext.ToFormattedString(),
                "amount", isoItem.CurrentLevelConfig().Flowers);

            view.LevelText.text = LocalisationService.GetText("iso.context.upgrade_level",
                "icon_level", TextMeshProConstants.LevelContext.ToFormattedString(), "currentlevel", isoItem.Level.ToString(),
                "nextlevel", isoItem.Config.MaxDisplayedLevel().ToString());

            // The level line is hidden at max level, in step with the upgrade button in
            // RefreshUpgradeUI.
            view.LevelText.gameObject.SetActive(!isoItem.HasReachedMaxLevel());
        }

        private void RefreshCoinsUI()
        {
            // Coins are computed for the scheduler's current UTC time, so the value grows between
            // the per-second refreshes.
            int coins = isoItem.GetCurrentGeneratedCoins(Scheduler.UtcNow).Amount;
            // Collecting is possible only when at least one coin has been generated.
            view.CollectCoinsButton.interactable = coins > 0;
        }

        private void RefreshUpgradeUI()
        {
            // Disabling the Button component blocks clicks during an upgrade but leaves the button
            // visible; at max level it is hidden outright.
            view.UpgradeButton.enabled = !isoItem.IsUpgradeInProgress;
            view.UpgradeButton.gameObject.SetActive(!isoItem.HasReachedMaxLevel());
        }

        private void OnCollectCoinsButton()
        {
            InjectionFactory.Create<CollectCoinsCommand>(isoItem).Execute();
            // Refreshing after the collect makes the button non-interactable again once the coins
            // are taken.
            Refresh();
        }

        private void OnCloseAction()
        {
            // Listeners are removed first, so no further clicks or back presses reach this menu
            // during deselection.
            RemoveListeners();
            InjectionFactory.Create<DeselectionCommand>().Execute();
        }

        private void OnUpgradeButton()
        {
            // Goldifying takes precedence over a normal upgrade. Both popups load additively and
            // get the item and the upgrade button's RectTransform.
            if (isoItem.CanBeGoldified())
            {
                PopupLoader.Load<GoldifyBuildingPopupRoot, GoldifyBuildingPopupController>(LoadSceneMode.Additive, true,
                    controller =>
                        controller.Init(isoItem, view.UpgradeButton.GetComponent<UnityEngine.RectTransform>()), false);
            }
            else
            {
                PopupLoader.Load<UpgradeBuildingPopupRoot, UpgradeBuildingPopupController>(LoadSceneMode.Additive, true,
                    controller =>controller.Init(isoItem, view.UpgradeButton.GetComponent<UnityEngine.RectTransform>()), false);
            }
        }

        private void OnScheduledAction()
        {
            Refresh();
        }
    }
}
