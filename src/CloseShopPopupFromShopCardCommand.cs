using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

/// <summary>
/// Closes the shop from one of its cards; the card's item is remembered so the shop opens on it
/// next time.
/// </summary>
public class CloseShopPopupFromShopCardCommand : ICommand
{
    private readonly IsoItemConfig config;

    public CloseShopPopupFromShopCardCommand(IsoItemConfig config)
    {
        this.config = config;
    }

    [Inject]
    public ShopPopupController ShopPopupController { private get; set; }

    public void Execute()
    {
        ShopPopupController.SetPreselectedItem(config);
        ShopPopupController.Close();
    }
}
