/*
 * Default shop card with seasonal decoration. After the base Update has filled the texts, image
 * and buttons, the controller sets the seasonal icon and both edge decorations from the sprite
 * registry. It then shows either the seasonal icon or the completed icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Services;

public class SeasonalShopCard : DefaultShopCard
{
    public Image SeasonalIcon;
    public GameObject CompletedIcon;

    public Image DecoLeft;
    public Image DecoRight;
}

public class SeasonalShopCardController : DefaultShopCardController
{
    [Inject]
    public SeasonalStateService SeasonalStateService { private get; set; }
    
    [Inject]
    public SeasonalSpriteRegistry SeasonalSpriteRegistry { private get; set; }

    private SeasonalShopCard view 
    {
        get {return View as SeasonalShopCard; }
    }

    public override void Update(IsoItemConfig config)
    {
        // The base Update must run first, because it stores config, which InitSeasonalProgress
        // reads.
        base.Update(config);
        SetSeasonalGraphics();
        InitSeasonalProgress();
    }

    private void SetSeasonalGraphics()
    {
        view.SeasonalIcon.sprite = SeasonalSpriteRegistry.GetSprite(SeasonalSpriteRegistry.SeasonalIconFilled);
        view.DecoLeft.sprite = SeasonalSpriteRegistry.GetSprite(SeasonalSpriteRegistry.DecoEdge);
        // Both edges use the same deco_edge sprite.
        view.DecoRight.sprite = SeasonalSpriteRegistry.GetSprite(SeasonalSpriteRegistry.DecoEdge);
    }

    private void InitSeasonalProgress()
    {
        // Exactly one of the two icons is active: the seasonal icon while the item can still be
        // collected, otherwise the completed mark.
        var canCollectItem = SeasonalStateService.SeasonalState.CanCollectItem(config.Id);
        view.SeasonalIcon.gameObject.SetActive(canCollectItem);
        view.CompletedIcon.SetActive(!canCollectItem);
    }
}
