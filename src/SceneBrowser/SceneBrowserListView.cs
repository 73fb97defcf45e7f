using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.SceneBrowser
{
    /// <summary>
    /// The chapter's cards in list order: the journal card first, then one card per scene. The two
    /// positions outside the list are where cards leave to and come from when a chapter is paged.
    /// </summary>
    public class SceneBrowserListView : MonoBehaviour
    {
        public ScrollRect ScrollRect;
        public GameObject CardsContainer;
        public SceneBrowserCard JournalCard;
        public HOSceneCard[] SceneCards;
        public RectTransform LeftCardPosition;
        public RectTransform RightCardPosition;
    }
}
