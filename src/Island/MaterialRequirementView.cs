using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// One material an upgrade needs: its icon and "owned/needed".
    /// </summary>
    public class MaterialRequirementView : MonoBehaviour
    {
        public TextMeshProUGUI AmountText;
        public GameObject CheckMark;
    }
}
