using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Landmark
{
    /// <summary>
    /// A step of the landmark progress: its bars, its label, its highlight and the point the list
    /// centres on.
    /// </summary>
    public class SequenceView : MonoBehaviour, ICellView
    {
        public RectTransform FocusAnchor;
        public Image[] Bars = new Image[0];
        public TextMeshProUGUI Text;
        public GameObject CurrentHighlight;
        public GameObject CompletingHighlight;
        public Animator Animator;
    }
}
