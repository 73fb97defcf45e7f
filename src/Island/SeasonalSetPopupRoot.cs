/*
 * Holds the scene references of the seasonal set popup, which SeasonalSetPopupController fills and
 * animates. The notification screen shows the centerpiece image with title, subtitle and flowers.
 * The main screen repeats these texts and adds the progress counter, the completion text, the
 * time-left title and the collection scroll list. ListContentTemplate is the cell the list is
 * built from, and ScrollListDecoration is shown only while the list is scrolled away from its
 * start.
 */
using Alsanor.Adv5.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
    public class SeasonalSetPopupRoot : PopupSceneRoot<SeasonalSetPopupRoot, SeasonalSetPopupController>
    {
        /// <summary>
        /// Clicks on this background close the popup.
        /// </summary>
        public PointerListener BlockingBackground;
        public Animator PopupAnimator;
        public AnimationEventDispatcher AnimationEventDispatcher;

        public Button ShowButton;
        public Animator ShowButtonAnimator;
        public TextMeshProUGUI ShowButtonText;

        public Button CloseButton;

        public Image[] EdgeDecoration;

        public TextMeshProUGUI BadgeTxt;
        public Image Background;

        [Header("Notification Screen")] 
        public Image CenterPieceImage;
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Subtitle;
        public TextMeshProUGUI Flowers;

        [Header("Main Screen")]
        public TextMeshProUGUI SeasonTitle;
        public TextMeshProUGUI SeasonSubtitle;
        public TextMeshProUGUI SeasonFlowers;
        public RectTransform CounterContainer;
        public TextMeshProUGUI CounterTxtNeed;
        public TextMeshProUGUI CounterTxt;
        public Image CounterIcon;
        public TextMeshProUGUI CounterTxtMore;
        public TextMeshProUGUI CollectionComplete;
        public TextMeshProUGUI TitleTimeLeft;
        public ScrollRect ScrollList;
        public SeasonalCellView ListContentTemplate;
        public GameObject ScrollListDecoration;
    }
}
