/*
 * Holds the UI references for one cell of the seasonal collection list, which
 * SeasonalCellViewController fills from one collection item.
 */
using Alsanor.Adv5.Core;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Alsanor.Adv5.Island
{
    public class SeasonalCellView : MonoBehaviour, ICellView
    {
        public Image SeasonalIcon;
        public Image CheckMark;
        public TextMeshProUGUI Title;
        public Image SeasonalItem;
        public Button ShowButton;
        public Image ShowButtonImage;
        public TextMeshProUGUI ShowButtonText;
        public TextMeshProUGUI CollectedText;
    }
}
