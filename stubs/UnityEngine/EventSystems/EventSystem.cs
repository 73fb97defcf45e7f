// Stand-in for UnityEngine.EventSystems.EventSystem: the current input event system, which keeps its settings.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> Enabled = new List<EventSystem>();

        /// <summary>The first enabled event system.</summary>
        public static EventSystem current
        {
            get
            {
                Enabled.RemoveAll(e => e == null);
                return Enabled.Count > 0 ? Enabled[0] : null;
            }
        }

        public int pixelDragThreshold { get; set; } = 10;

        protected override void OnEnable()
        {
            Enabled.Add(this);
        }

        protected override void OnDisable()
        {
            Enabled.Remove(this);
        }
    }
}
