using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Forwards the pointer events of its object to plain delegates. Two pointers dragging at once
    /// become a pinch: their distance change is passed on as a scale factor instead of drags. A
    /// frame without scroll input after scrolling ends the scroll.
    /// </summary>
    public class TouchInteractionReceiver : MonoBehaviour, IPointerClickHandler, IPointerDownHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public Action<PointerEventData> OnPointerClickAction = eventData => { };
        public Action<PointerEventData> OnPointerDownAction = eventData => { };
        public Action<PointerEventData> OnBeginDragAction = eventData => { };
        public Action<PointerEventData> OnDragAction = eventData => { };
        public Action<PointerEventData> OnEndDragAction = eventData => { };
        public Action<PointerEventData> OnScrollAction = eventData => { };
        public Action OnEndScrollAction = () => { };

        /// <summary>
        /// Called with the ratio of the new to the old distance between the two pointers and the
        /// screen point between them.
        /// </summary>
        public Action<float, Vector2> OnPinchAction = (scale, center) => { };
        public Action OnEndPinchAction = () => { };

        private readonly Dictionary<int, Vector2> dragPointers = new Dictionary<int, Vector2>();
        private bool isPinching;
        private bool scrolledThisFrame;
        private bool isScrolling;

        public void OnPointerClick(PointerEventData eventData)
        {
            OnPointerClickAction(eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnPointerDownAction(eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragPointers[eventData.pointerId] = eventData.position;

            if (dragPointers.Count > 1)
            {
                // A second finger turns the running drag into a pinch.
                if (!isPinching)
                {
                    isPinching = true;
                    OnEndDragAction(eventData);
                }

                return;
            }

            OnBeginDragAction(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!isPinching)
            {
                dragPointers[eventData.pointerId] = eventData.position;
                OnDragAction(eventData);
                return;
            }

            Vector2 other = Vector2.zero;
            foreach (var pointer in dragPointers)
            {
                if (pointer.Key != eventData.pointerId)
                {
                    other = pointer.Value;
                    break;
                }
            }

            Vector2 previous;
            dragPointers.TryGetValue(eventData.pointerId, out previous);
            dragPointers[eventData.pointerId] = eventData.position;

            float oldDistance = Vector2.Distance(previous, other);
            float newDistance = Vector2.Distance(eventData.position, other);
            if (oldDistance > 0f)
            {
                OnPinchAction(newDistance / oldDistance, (eventData.position + other) * 0.5f);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            dragPointers.Remove(eventData.pointerId);

            if (isPinching)
            {
                // The pinch ends when the first finger lifts; the other finger no longer drags.
                if (dragPointers.Count <= 1)
                {
                    isPinching = false;
                    dragPointers.Clear();
                    OnEndPinchAction();
                }

                return;
            }

            OnEndDragAction(eventData);
        }

        public void OnScroll(PointerEventData eventData)
        {
            scrolledThisFrame = true;
            isScrolling = true;
            OnScrollAction(eventData);
        }

        private void LateUpdate()
        {
            if (isScrolling && !scrolledThisFrame)
            {
                isScrolling = false;
                OnEndScrollAction();
            }

            scrolledThisFrame = false;
        }
    }
}
