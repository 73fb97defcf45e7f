/*
 * Init stores the item and its current level's requirements, hides the context menu and tooltips,
 * blurs the isometric view and fills the texts and material rows before chaining base set-up,
 * display and listeners. Material amounts are read from MaterialStateService each time, so the
 * missing cost is worked out again on every press of the upgrade button. Both closing and
 * upgrading go through Close, which undoes the set-up in Init and then runs a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Shows what the next level of a building needs. With all materials the upgrade starts at
    /// once; otherwise the missing materials are bought for diamonds first, or the
    /// out-of-currency popup opens when the diamonds are short. Closing returns to the item's
    /// context menu.
    /// </summary>
    public class UpgradeBuildingPopupController : PopupSceneController<UpgradeBuildingPopupController, UpgradeBuildingPopupRoot>
    {
        [Inject] public IslandContextMenuController IslandContextMenuController { private get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }
        [Inject] public BlurController BlurController { private get; set; }
        [Inject] public MaterialStateService MaterialStateService { private get; set; }
        [Inject] public CurrencyStateService CurrencyStateService { private get; set; }
        [Inject] public IGameStateService GameStateService { private get; set; }

        private IsoItemState isoItem;
        /// <summary>
        /// The same list StartUpgradeIsoItemCommand consumes, since both read the item's current
        /// level config.
        /// </summary>
        private List<RequiredMaterialConfig> requirements;

        public IEnumerator Init(IsoItemState isoItem, RectTransform origin)
        {
            this.isoItem = isoItem;
            requirements = isoItem.CurrentLevelConfig().RequiredMaterials;

            IslandContextMenuController.HideAll();
            IslandTooltipsController.Hide();
            BlurController.Blur(BlurCamera.Isometry, GetType());

            InitTexts();
            InitMaterials();

            // Listeners are added only after Display, so the buttons have no handlers from this
            // popup while it is opening.
            return base.Init().ContinueWith(() => Display(origin)).ContinueWith(() => AddListeners());
        }

        protected override void AddListeners()
        {
            SceneRoot.CloseButton.onClick.AddListener(OnCloseAction);
            // A tap on the blocking background closes the popup the same way as the close button.
            SceneRoot.BlockingBackground.onClick.AddListener((PointerEventData eventData) => OnCloseAction());
            SceneRoot.UpgradeButton.onClick.AddListener(OnUpgradeButton);
            base.AddListeners();
        }

        protected override void RemoveListeners()
        {
            SceneRoot.CloseButton.onClick.RemoveAllListeners();
            SceneRoot.BlockingBackground.onClick.RemoveAllListeners();
            SceneRoot.UpgradeButton.onClick.RemoveAllListeners();
            base.RemoveListeners();
        }

        protected override void OnCloseAction()
        {
            Close(() => IslandContextMenuController.Display(isoItem));
        }

        /// <summary>
        /// Listeners are removed first so no further tap reaches this popup during the hide;
        /// afterClose runs as soon as Hide returns.
        /// </summary>
        private void Close(Action afterClose)
        {
            RemoveListeners();
            BlurController.Unblur();
            IslandTooltipsController.Display();
            Hide();
            afterClose();
        }

        private void InitTexts()
        {
            var nextLevel = isoItem.Level + 1;
            SceneRoot.TitleText.text = LocalisationService.GetIsoItemName(isoItem.Id);
            SceneRoot.LevelText.text = LocalisationService.GetText("iso.context.upgrade_level",
                "icon_level", TextMeshProConstants.LevelContext.ToFormattedString(),
                "currentlevel", nextLevel.ToString(),
                "nextlevel", isoItem.Config.MaxDisplayedLevel().ToString());
            // Flowers come from the next level's config, or 0 when there is none: at level 2 with
            // 5 configs LevelConfigs[3] is read, at level 4 index 5 is out of range and 0 is
            // shown.
            SceneRoot.FlowersText.text = LocalisationService.GetText("iso.context.flowers",
                "icon_flowers", TextMeshProConstants.FlowersContext.ToFormattedString(),
                "amount", nextLevel < isoItem.Config.LevelConfigs.Count ? isoItem.Config.LevelConfigs[nextLevel].Flowers : 0);
            SceneRoot.DurationText.text = LocalisationService.GetShortLocalizedTimeSpan(isoItem.GetUpgradeDurationAsTimeSpan());

            CostConfig missingCost = MaterialStateService.GetMissingMaterialsCost(requirements);
            // A positive missing cost turns the button into a buy button with the diamond amount;
            // otherwise it reads as a plain upgrade.
            SceneRoot.UpgradeButtonText.text = missingCost.Amount > 0
                ? LocalisationService.GetText("popup.upgrade.buy_button",
                    "icon_diamonds", TextMeshProConstants.Diamonds.ToFormattedString(), "amount", missingCost.Amount)
                : LocalisationService.GetText("popup.upgrade.upgrade_button");
        }

        private void InitMaterials()
        {
            // One view per requirement: with 4 views and 2 requirements, views 0 and 1 are filled
            // and views 2 and 3 are hidden.
            for (int i = 0; i < SceneRoot.MaterialViews.Count; i++)
            {
                MaterialRequirementView view = SceneRoot.MaterialViews[i];
                view.gameObject.SetActive(i < requirements.Count);
                if (i >= requirements.Count)
                {
                    continue;
                }

                RequiredMaterialConfig requirement = requirements[i];
                int owned = MaterialStateService.GetMaterialAmount(requirement.Id);
                view.AmountText.text = string.Format("{0}/{1}", owned, requirement.Amount);
                // The check mark shows only when the owned amount covers the requirement: 3/5
                // shows none, 5/5 or 6/5 shows it.
                view.CheckMark.SetActive(owned >= requirement.Amount);
            }
        }

        private void OnUpgradeButton()
        {
            CostConfig missingCost = MaterialStateService.GetMissingMaterialsCost(requirements);

            // When diamonds are short the out-of-currency popup opens and this popup stays open
            // with nothing spent.
            if (missingCost.Amount > 0)
            {
                if (!CurrencyStateService.CanBuy(missingCost))
                {
                    InjectionFactory.Create<OutOfCurrency.OpenOutOfCurrencyPopupCommand>(
                        CurrencyStateService.GetMissingCurrency(missingCost),
                        SceneRoot.UpgradeButton.GetComponent<RectTransform>(),
                        TrackingValues.Source.Event.UpgradeBuilding, null).Execute();
                    return;
                }

                // The purchase is saved before Close, so the start command that consumes the
                // materials finds the full amounts.
                GameStateService.Save(() => BuyMissingMaterials(missingCost));
            }

            // The upgrade starts and the selection is cleared only after listeners are removed and
            // Hide has been called.
            Close(() =>
            {
                InjectionFactory.Create<StartUpgradeIsoItemCommand>(isoItem).Execute();
                InjectionFactory.Create<DeselectionCommand>().Execute();
            });
        }

        private void BuyMissingMaterials(CostConfig cost)
        {
            CurrencyStateService.RemoveCurrency(cost);
            // ToList snapshots the short requirements before Add changes the amounts HasEnough
            // reads; each gets exactly its gap, so owning 3 of 5 adds 2. The diamonds are removed
            // first, inside the same save.
            foreach (RequiredMaterialConfig requirement in requirements.Where(r => !MaterialStateService.HasEnough(r)).ToList())
            {
                MaterialStateService.Add(new RequiredMaterialConfig
                {
                    Id = requirement.Id,
                    Amount = requirement.Amount - MaterialStateService.GetMaterialAmount(requirement.Id)
                });
            }
        }
    }
}
