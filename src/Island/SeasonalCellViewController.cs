/*
 * Fills one seasonal collection cell from a CollectionItemConfig and wires its show button. Update
 * first clears earlier click listeners. It then sets the icon, check mark, collected label and
 * button parts from whether the item can still be collected, and hooks the button to open the shop
 * for that item and close the popup. OnDisable makes the button non-interactable until the next
 * Update turns it back on.
 */
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;
using Alsanor.Adv5.Core;
using static Alsanor.Adv5.Services.SeasonalConfig;
using UnityEngine;
using UnityEngine.Events;

namespace Alsanor.Adv5.Island
{
    public class SeasonalCellViewController : CellViewController<CollectionItemConfig, SeasonalCellView>
    {
        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        [Inject]
        public SeasonalStateService SeasonalStateService { private get; set; }

        [Inject]
        public IsoItemConfigService IsoItemConfigService { private get; set; }

        [Inject]
        public IsoItemSpriteRegistry IsoItemSpriteRegistry { private get; set; }

        [Inject]
        public SeasonalSetPopupController SeasonalSetPopupController { private get; set; }

        [Inject]
        public InjectionFactory InjectionFactory { private get; set; }

        public override void Update(CollectionItemConfig config)
        {
            // Update can run again on the same view, so old listeners must go first; otherwise
            // each call would stack another handler and one click would open the shop several
            // times.
            Clear();

            // When canCollect is true the seasonal icon and show button parts are shown; when
            // false the check mark and collected text are shown instead, so each pair shows one of
            // two states.
            var canCollect = this.SeasonalStateService.SeasonalState.CanCollectItem(config.IsoItemId);

            this.View.SeasonalIcon.gameObject.SetActive(canCollect);
            this.View.CheckMark.gameObject.SetActive(!canCollect);
            this.View.Title.text = this.LocalisationService.GetIsoItemName(config.IsoItemId);

            var isoItemConfigResult = this.IsoItemConfigService.GetConfig(config.IsoItemId);
            // Without a config for the id the sprite is left unchanged, so it keeps whatever the
            // view showed before.
            if (isoItemConfigResult.HasValue)
            {
                var isoItemConfig = isoItemConfigResult.Value;
                this.View.SeasonalItem.sprite = this.IsoItemSpriteRegistry.GetShopImage(isoItemConfig);
            }

            this.View.CollectedText.text = this.LocalisationService.GetText("popup.seasonal_event.collected");
            this.View.CollectedText.gameObject.SetActive(!canCollect);


            // Set back to true on every Update because OnDisable switches it off; it stays
            // clickable even when its image and text are hidden.
            this.View.ShowButton.interactable = true;
            this.View.ShowButtonImage.gameObject.SetActive(canCollect);
            this.View.ShowButtonText.text = this.LocalisationService.GetText("popup.seasonal_event.show");
            this.View.ShowButtonText.gameObject.SetActive(canCollect);

            this.View.ShowButton.onClick.AddListener(() => { this.OpenShop(config.IsoItemId); });
        }

        private void OpenShop(string isoItemId)
        {
            // The shop command runs first, then the popup closes, which also unblurs the view and
            // restores the HUD.
            this.InjectionFactory.Create<ShowShopCommand>(isoItemId).Execute();
            this.SeasonalSetPopupController.Close();
        }

        /// <summary>
        /// Leaves the button off until Update enables it again.
        /// </summary>
        public override void OnDisable()
        {
            this.View.ShowButton.interactable = false;
        }

        private void Clear()
        {
            this.View.ShowButton.onClick.RemoveAllListeners();
        }
    }
}
