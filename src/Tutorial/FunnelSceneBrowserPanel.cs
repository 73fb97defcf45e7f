/*
 * One tutorial bubble panel: its text label and the bubble's transform.
 */
using TMPro;
using UnityEngine;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelSceneBrowserPanel : MonoBehaviour
    {
        public TextMeshProUGUI label; 
        public RectTransform speechbubble;
    }
}
