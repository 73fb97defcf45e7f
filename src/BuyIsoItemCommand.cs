/*
 * Starts placing a shop item on the island. It converts the centre of the isometric camera view to
 * a grid position and enters placement mode for the item there. It then stores the item as the
 * shop's preselection and closes the shop popup.
 */
using JetBrains.Annotations;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Services;

public class BuyIsoItemCommand : ICommand
{
    /// <summary>
    /// The item chosen on the card; the constructor sets it once, and both placement and
    /// preselection use it.
    /// </summary>
    private readonly IsoItemConfig config;

    [Inject]
    public ShopPopupController ShopPopupController { get; set; }

    [Inject]
    public IslandIsometryController IslandIsometryController { get; set; }

    [Inject]
    public InjectionFactory InjectionFactory { get; set; }

    public BuyIsoItemCommand(IsoItemConfig config)
    {
        this.config = config;
    }

    public void Execute()
    {
        var gridPosition = Grid.ScreenCenterToGridPosition(IslandIsometryController.SceneRoot.IsoCamera);

        InjectionFactory.Create<EnterPlacementIsoItemCommand>(config, gridPosition).Execute();
        ShopPopupController.SetPreselectedItem(config);
        ShopPopupController.Close();
    }
}
