/*
 * Base view shared by all shop cards. It holds the item name label, the item image, a preloader
 * with its progress image, and a list of not-final images with two colours. The canvas group and
 * the cell scaler are serialized privately and exposed read-only.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Shared;

public abstract class ShopCard : MonoBehaviour, ICellView, IListCard
{
    public CanvasGroup CanvasGroup
    {
        get { return canvasGroup; }
    }

    public HorizontalCellViewScaler Scaler
    {
        get { return scaler; }
    }

    public TextMeshProUGUI ItemName;
    public Image ItemImage;
    public GameObject Preloader;
    public Image PreloaderProgress;

    public Image[] AssetNotFinalImages;
    public Color AssetNotFinalColor;
    public Color AssetFinalColor;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private HorizontalCellViewScaler scaler;
}
