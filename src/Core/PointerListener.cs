using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Reports taps on a UI element that is no button, e.g. the dimmed background behind a popup.
    /// </summary>
    public class PointerListener : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent<PointerEventData> onClick = new UnityEvent<PointerEventData>();

        public void OnPointerClick(PointerEventData eventData)
        {
            onClick.Invoke(eventData);
        }

        public void RemoveAllListeners()
        {
            onClick.RemoveAllListeners();
        }
    }
}
