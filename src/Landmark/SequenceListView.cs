/*
 * Holds the scroll rect and the two cell prefabs that SequenceListController.Init reads.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Alsanor.Adv5.Landmark
{
    public class SequenceListView : MonoBehaviour
    {
        public ScrollRect ScrollRect;
        public DotSequenceView DotSequenceView;
        public LevelSequenceView LevelSequenceView;
    }
}
