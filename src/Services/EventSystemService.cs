/*
 * Wraps a Unity EventSystem. Init stores it and sets a drag threshold sized to a physical distance
 * on screen. The other methods turn input on or off and scale or restore that threshold. They do
 * nothing while no EventSystem is stored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Alsanor.Adv5.Services
{

    public class EventSystemService
    {

        /// <summary>
        /// 0.15 inch of finger movement counts as a drag.
        /// </summary>
        private const float PhysicalDragThresholdSizeInInch = 0.15f;

        private EventSystem eventSystem;
        /// <summary>
        /// The threshold from Init, kept as the base that scaling and reset work from.
        /// </summary>
        private int initialDragThreshold;


        public void Init(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
            InitDragThreshold();
        }

        private void InitDragThreshold()
        {
            // Screen.dpi is 0 when the device does not report it, so a fixed 20 px is used
            // instead. At 320 dpi the threshold is floor(48.0) = 48 px.
            initialDragThreshold = Screen.dpi <= 0 ? 20 : Mathf.FloorToInt(Screen.dpi * PhysicalDragThresholdSizeInInch);
            eventSystem.pixelDragThreshold = initialDragThreshold;
        }

        public void EnableEventSystem()
        {
            if (eventSystem != null)
            {
                eventSystem.enabled = true;
            }
        }

        public void DisableEventSystem()
        {
            if (eventSystem != null)
            {
                eventSystem.enabled = false;
            }
        }

        public void SetDragThresholdFactor(float factor)
        {
            if (eventSystem != null)
            {
                // The factor scales the initial value, not the current one, so repeated calls do
                // not compound: a factor of 0.5 gives 24 px from 48 every time.
                eventSystem.pixelDragThreshold = Mathf.FloorToInt(initialDragThreshold * factor);
            }

        }

        public void ResetDragThreshold()
        {
            if (eventSystem != null)
            {
                eventSystem.pixelDragThreshold = initialDragThreshold;
            }
        }

    }
}
