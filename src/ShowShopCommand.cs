/*
 * Opens the shop popup, optionally with an item and an origin RectTransform. Execute resolves the
 * item id to a config and passes null when none is found. It loads the popup scene additively.
 * When the controller's Init coroutine finishes, it logs how many seconds the opening took.
 */
using System;
using NLog;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Coroutines = Alsanor.Coroutines.Coroutines;

public class ShowShopCommand : ICommand
{
    private readonly string isoItemId;
    private readonly RectTransform origin;

    private readonly Log Log = Log.Logger<ShowShopCommand>();

    public ShowShopCommand()
    {
    }

    public ShowShopCommand(string isoItemId)
    {
        this.isoItemId = isoItemId;
    }

    public ShowShopCommand(RectTransform origin)
    {
        this.origin = origin;
    }

    public ShowShopCommand(RectTransform origin, string isoItemId)
    {
        this.origin = origin;
        this.isoItemId = isoItemId;
    }

    [Inject]
    public SceneLoader SceneLoader { private get; set; }

    [Inject]
    public IsoItemConfigService IsoItemConfigService { private get; set; }

    [Inject]
    public PopupLoader PopupLoader { private get; set; }

    public void Execute()
    {
        // isoItemId stays null with the parameterless or origin-only constructor. What GetConfig
        // returns then decides which config is passed to Init.
        var optionalConfig = IsoItemConfigService.GetConfig(isoItemId);
        var config = optionalConfig.HasValue ? optionalConfig.Value : null;

        // The start time is taken before the load, so the logged seconds cover both the scene load
        // and Init.
        var startTime = DateTime.Now;
        PopupLoader.Load
        <ShopPopupRoot, ShopPopupController>(LoadSceneMode.Additive, true,
            controller => Coroutines.ContinueWith(
                controller.Init(origin, config),
                () => { Log.Info($"Opened Shop in {(DateTime.Now - startTime).TotalSeconds}s."); }));
    }
}
