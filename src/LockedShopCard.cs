/*
 * Shop card for an item that is still locked behind a star requirement. It shows the item name, a
 * locked label and how many more stars are needed. The image is drawn semi-transparent once it has
 * loaded.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Services;

public class LockedShopCard : ShopCard
{
    public TextMeshProUGUI StarsText;
    public TextMeshProUGUI LockedText;

    /// <summary>
    /// Alpha applied to the item image after loading; 1 would make it fully opaque.
    /// </summary>
    public float ImageTransparancy = 0.75f;
}

public class LockedShopCardController : ShopCardController
{
    [Inject]
    public LocalisationService LocalisationService { get; set; }

    [Inject]
    public SceneStateService SceneStateService { private get; set; }

    private LockedShopCard view
    {
        get { return View as LockedShopCard; }
    }

    public override void Update(IsoItemConfig config)
    {
        CleanUp();
        InitText(config);
        InitImage(config);
    }

    private void InitText(IsoItemConfig config)
    {
        view.ItemName.text = LocalisationService.GetIsoItemName(config.Id);

        view.LockedText.text = LocalisationService.GetText("popup.shop.locked_button");
        // Missing stars are clamped at zero. Needing 30 with 42 collected shows 0; needing 30 with
        // 12 collected shows 18.
        view.StarsText.text = LocalisationService.GetText("popup.shop.stars_needed",
            "icon_stars", TextMeshProConstants.Stars.ToFormattedString(),
            "amount", Mathf.Max(0, config.Unlock.Stars - SceneStateService.TotalStars));
    }

    protected override void OnImageLoaded()
    {
        base.OnImageLoaded();

        // Applied after the base image-loaded handling, so the transparency is set on the image
        // that handling has just finished.
        view.ItemImage.Alpha(view.ImageTransparancy);
    }
}
