using TMPro;
using UnityEngine;

namespace Alsanor.Adv5.HiddenObject
{
    /// <summary>
    /// The hint under the star bar telling at which star the scene's next clue can be found, and
    /// the place on the replay button it flies to once that star is reached.
    /// </summary>
    public class HighscoreClueView : MonoBehaviour
    {
        public RectTransform Container;
        public TextMeshProUGUI HintText;
        public RectTransform ButtonTarget;
    }
}
