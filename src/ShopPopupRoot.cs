using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;

/// <summary>
/// The shop: one tab per shop category and the card list of the selected one.
/// </summary>
public class ShopPopupRoot : PopupSceneRoot<ShopPopupRoot, ShopPopupController>
{
    public PointerListener BlockingBackground;
    public Button CloseButton;
    public TextMeshProUGUI TitleText;

    public Button BuildingsTab;
    public Button DecorationsTab;
    public Button SeasonalTab;

    public ShopListView ShopListView;
}
