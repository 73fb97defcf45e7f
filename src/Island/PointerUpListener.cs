using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// A pointer listener that also reports the release of a press, e.g. on the star boxes, which
    /// open on release. A disabled listener reports nothing.
    /// </summary>
    public class PointerUpListener : PointerListener, IPointerUpHandler
    {
        [Obsolete("Use onClick; a release without a click also fires here.")]
        public UnityEvent<PointerEventData> onPointerUp = new UnityEvent<PointerEventData>();

#pragma warning disable 618
        public void OnPointerUp(PointerEventData eventData)
        {
            if (enabled)
            {
                onPointerUp.Invoke(eventData);
            }
        }
#pragma warning restore 618
    }
}
