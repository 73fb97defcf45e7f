/*
 * Subscribes to a touch receiver's drag start and end. On drag end it picks the active cell whose
 * horizontal world centre is nearest ViewPortPivotPosition, then tweens the content's x so that
 * centre lands on it. The tween is the only state kept between calls, and StopAll is what kills
 * it. Init must run before any snapping happens, and Dispose undoes it.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Snaps a horizontal scroll list to the cell nearest the middle of its viewport when the
    /// player lets go of it. A new drag or StopAll stops a running snap.
    /// </summary>
    public class ScrollRectSnappingController : IDisposable
    {
        private const float SnapTime = 0.25f;

        private readonly IScrollRectController scrollRectController;
        private readonly TouchInteractionReceiver touchInteractionReceiver;
        private readonly Vector3[] corners = new Vector3[4];

        private Tween snapTween;

        public ScrollRectSnappingController(IScrollRectController scrollRectController, TouchInteractionReceiver touchInteractionReceiver)
        {
            this.scrollRectController = scrollRectController;
            this.touchInteractionReceiver = touchInteractionReceiver;
        }

        public void Init()
        {
            // Removing first means calling Init again does not subscribe the handlers twice.
            RemoveListeners();
            touchInteractionReceiver.OnBeginDragAction += OnBeginDrag;
            touchInteractionReceiver.OnEndDragAction += OnEndDrag;
        }

        public void Dispose()
        {
            RemoveListeners();
            StopAll();
        }

        public void StopAll()
        {
            if (snapTween != null)
            {
                snapTween.Kill();
                snapTween = null;
            }

            // Zeroing the scroll rect's velocity keeps inertia from moving the content on after a
            // snap or a new drag.
            scrollRectController.ScrollRect.StopMovement();
        }

        /// <summary>
        /// The active cell whose middle is nearest the middle of the viewport, or null without
        /// active cells.
        /// </summary>
        public ICellContainer GetFocusedCell()
        {
            // OrderBy is stable, so cells at equal distance keep GetActiveCells' order and the
            // first of them wins.
            float pivot = scrollRectController.ViewPortPivotPosition;
            return scrollRectController.GetActiveCells()
                .OrderBy(cell => Mathf.Abs(GetCenter(cell.RectTransform) - pivot))
                .FirstOrDefault();
        }

        private void RemoveListeners()
        {
            touchInteractionReceiver.OnBeginDragAction -= OnBeginDrag;
            touchInteractionReceiver.OnEndDragAction -= OnEndDrag;
        }

        private void OnBeginDrag(PointerEventData eventData)
        {
            StopAll();
        }

        private void OnEndDrag(PointerEventData eventData)
        {
            if (!scrollRectController.Enabled)
            {
                return;
            }

            ICellContainer focusedCell = GetFocusedCell();
            if (focusedCell == null)
            {
                return;
            }

            // Clearing a running tween and the drag's inertia first leaves the new tween as the
            // only thing moving the content.
            StopAll();
            // E.g. pivot 5 and cell centre 3 give offset 2, so the content moves 2 to the right
            // and the cell's centre ends at 5.
            float offset = scrollRectController.ViewPortPivotPosition - GetCenter(focusedCell.RectTransform);
            RectTransform content = scrollRectController.Content;
            snapTween = content.DOMoveX(content.position.x + offset, SnapTime).SetEase(Ease.OutQuad);
        }

        private float GetCenter(RectTransform rectTransform)
        {
            // Corners 0 and 2 are bottom-left and top-right, so the mean of their x is the
            // horizontal middle; the shared buffer avoids an allocation per cell.
            rectTransform.GetWorldCorners(corners);
            return (corners[0].x + corners[2].x) * 0.5f;
        }
    }
}
