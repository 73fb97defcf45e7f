/*
 * Shop card for items bought with coins or diamonds, or obtained from star boxes. Update clears
 * the card, stores the config and looks up inventory state for box-dropped items. It then fills
 * the texts, image and buttons and attaches click handlers. Every click goes through HandleButton.
 * Non-box items are bought with BuyIsoItemCommand. Box items are placed from the inventory when
 * the player owns one; otherwise the shop closes and the star box popup opens.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Services;

public class DefaultShopCard : ShopCard
{
    public TextMeshProUGUI FlowerText;
    public TextMeshProUGUI TimerText;
    public TextMeshProUGUI SizeText;
    public TextMeshProUGUI CoinsText;
    public TextMeshProUGUI DiamondsText;
    public TextMeshProUGUI StarBoxText;

    public GameObject TimerContainer;
    public GameObject SizeContainer;

    public Button CoinsButton;
    public Button DiamondsButton;
    public Button StarBoxButton;

    public PointerListener TouchListener;

}

public class DefaultShopCardController : ShopCardController
{
    [Inject]
    public InjectionFactory InjectionFactory { get; set; }

    [Inject]
    public LocalisationService LocalisationService { get; set; }

    [Inject]
    public InventoryStateService InventoryStateService { private get; set; }

    [Inject]
    public IslandIsometryController IslandIsometryController { get; set; }

    /// <summary>
    /// Config from the most recent Update call. HandleButton reads it when a click arrives.
    /// </summary>
    protected IsoItemConfig config;
    /// <summary>
    /// Set only for box-dropped items, and null when the player owns none. For other items it keeps
    /// its previous value, but HandleButton reads it only on the box path.
    /// </summary>
    protected IsoItemState inventoryItem;

    private DefaultShopCard view
    {
        get { return View as DefaultShopCard; }
    }

    public override void Update(IsoItemConfig config)
    {
        CleanUp();
        this.config = config;
        // This must run before InitText, because SetupButtonTexts chooses the star box label from
        // inventoryItem.
        InitInventoryItem();
        InitText(config);
        InitImage(config);
        InitButtons(config);
        AddListeners();
    }

    private void InitInventoryItem()
    {
        if (config.IsDroppedByBox)
        {
            inventoryItem = InventoryStateService.GetItemState(config.Id);
        }
    }

    private void InitText(IsoItemConfig config)
    {
        view.ItemName.text = LocalisationService.GetIsoItemName(config.Id);

        view.FlowerText.text = LocalisationService.GetText("popup.shop.flowers",
            "icon_flowers", TextMeshProConstants.Flowers.ToFormattedString(),
            "amount", config.GetFlowersAddedOnConstruction());

        // Build duration of the first level's upgrade, in seconds. Zero or less hides the timer
        // row. For example, 90 becomes a 1 min 30 s TimeSpan, which is shown in short localized
        // form.
        var duration = config.LevelConfigs[0].Upgrade.Duration;
        view.TimerContainer.SetActive(duration > 0);
        if (duration > 0)
        {
            var timerText = LocalisationService.GetText("popup.shop.duration",
                "duration", LocalisationService.GetShortLocalizedTimeSpan(TimeSpan.FromSeconds(duration)),
                "icon_time", TextMeshProConstants.Time.ToFormattedString());
            view.TimerText.text = view.TimerText.text = timerText;
        }

        view.SizeContainer.SetActive(true);
        view.SizeText.text = LocalisationService.GetText("popup.shop.tilesize",
            "tilesize", config.Size,
            "icon_size", TextMeshProConstants.Size.ToFormattedString());

        SetupButtonTexts(config);
    }

    /// <summary>
    /// Writes only the label of the button that InitButtons will show. Box items get the place or
    /// open label. Other items get the cost amount on the coins or diamonds label. Any other
    /// currency type leaves both labels untouched.
    /// </summary>
    private void SetupButtonTexts(IsoItemConfig config)
    {
        if (config.IsDroppedByBox)
        {
            if(inventoryItem != null)
            {
                view.StarBoxText.text = LocalisationService.GetText("popup.shop.boxes_place_button");
            }
            else
            {
                view.StarBoxText.text = LocalisationService.GetText("popup.shop.boxes_open_button");
            }
        }
        else
        {
            switch (config.Cost.CurrencyType)
            {
                case CurrencyType.Coins:
                    view.CoinsText.text = config.Cost.Amount.ToString();
                    break;

                case CurrencyType.Diamonds:
                    view.DiamondsText.text = config.Cost.Amount.ToString();
                    break;
            }
        }
    }

    private void InitButtons(IsoItemConfig config)
    {
        // At most one button is active. The star box button is used for box items, and the coins
        // or diamonds button for the matching cost. A non-box item with another currency shows no
        // button.
        view.CoinsButton.gameObject.SetActive(!config.IsDroppedByBox && config.Cost.CurrencyType == CurrencyType.Coins);
        view.DiamondsButton.gameObject.SetActive(!config.IsDroppedByBox && config.Cost.CurrencyType == CurrencyType.Diamonds);
        view.StarBoxButton.gameObject.SetActive(config.IsDroppedByBox);

        // The highlight only ever applies to the coins button. It is removed explicitly in the
        // else branch, so a card updated for a new item does not keep the previous item's
        // highlight.
        if (config.HighlightBuyButton)
        {
            SpriteEffectFactory.AddButtonHighlight(view.CoinsButton.gameObject);
        }
        else
        {
            SpriteEffectFactory.RemoveButtonHighlight(view.CoinsButton.gameObject);
        }
    }

    private void AddListeners()
    {
        view.CoinsButton.onClick.AddListener(HandleButton);
        view.DiamondsButton.onClick.AddListener(HandleButton);
        view.StarBoxButton.onClick.AddListener(HandleButton);

        // TouchListener may be unassigned. When it is set, a tap on it does the same as pressing a
        // button.
        if(view.TouchListener != null)
        {
            view.TouchListener.onClick.AddListener(e => HandleButton());
        }
    }

    /// <summary>
    /// Which button was pressed does not matter. The action depends only on the stored config and
    /// inventoryItem.
    /// </summary>
    private void HandleButton()
    {
        if(config.IsDroppedByBox)
        {
            if(inventoryItem != null)
            {
                OnPlaceInventoryItem();
            }
            else
            {
                OnOpenStarBoxPopup();
            }
        }
        else
        {
            OnBuyButton();
        }
    }

    private void OnBuyButton()
    {
        InjectionFactory.Create<BuyIsoItemCommand>(config).Execute();
    }

    private void OnOpenStarBoxPopup()
    {
        // The shop closes first. Then the star box popup opens with the star box button's
        // RectTransform passed to it.
        InjectionFactory.Create<CloseShopPopupFromShopCardCommand>(config).Execute();
        InjectionFactory.Create<OpenStarBoxPopupCommand>(view.StarBoxButton.GetComponent<RectTransform>()).Execute();
    }
    private void OnPlaceInventoryItem()
    {
        // Placement starts at the grid cell under the centre of the isometric camera view. It uses
        // the owned inventory state rather than the config, unlike BuyIsoItemCommand.
        var gridPosition = Grid.ScreenCenterToGridPosition(IslandIsometryController.SceneRoot.IsoCamera);

        InjectionFactory.Create<EnterPlacementIsoItemCommand>(inventoryItem, gridPosition).Execute();
        InjectionFactory.Create<CloseShopPopupFromShopCardCommand>(config).Execute();
    }
}
