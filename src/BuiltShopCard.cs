/*
 * Shop card for an item that is already built. The controller clears the card, sets the localized
 * item name and an "already built" label, then calls the base InitImage with the config.
 */
using TMPro;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Services;

public class BuiltShopCard : ShopCard
{
    public TextMeshProUGUI AlreadyBuiltText;
}

public class BuiltShopCardController : ShopCardController
{
    [Inject]
    public LocalisationService LocalisationService { get; set; }

    private BuiltShopCard view
    {
        get { return View as BuiltShopCard; }
    }

    public override void Update(IsoItemConfig config)
    {
        CleanUp();
        // The two labels are the only text this card variant sets; it has no price, buttons or
        // listeners.
        InitText(config);
        InitImage(config);
    }

    private void InitText(IsoItemConfig config)
    {
        view.ItemName.text = LocalisationService.GetIsoItemName(config.Id);
        view.AlreadyBuiltText.text = LocalisationService.GetText("popup.shop.already_built");
    }
}
