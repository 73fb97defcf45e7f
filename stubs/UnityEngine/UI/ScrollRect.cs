// Stand-in for UnityEngine.UI.ScrollRect: keeps its content, scroll position and velocity; a position change tells onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private Vector2 _normalizedPosition;

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public RectTransform content { get; set; }

        public RectTransform viewport { get; set; }

        public Vector2 velocity { get; set; }

        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            // Only stores the value and tells onValueChanged; Unity's ScrollRect also moves
            // content to match.
            set
            {
                if (value == _normalizedPosition)
                {
                    return;
                }

                _normalizedPosition = value;
                onValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, _normalizedPosition.y); }
        }

        public void StopMovement()
        {
            velocity = Vector2.zero;
        }

        internal override void Attach(GameObject owner)
        {
            base.Attach(owner);
            owner.UseRectTransform();
        }
    }
}
