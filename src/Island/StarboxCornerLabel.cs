using TMPro;
using UnityEngine;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// The box count shown on a box's corner once the cards have moved out.
    /// </summary>
    public class StarboxCornerLabel : MonoBehaviour
    {
        public TextMeshProUGUI Text;
    }
}
