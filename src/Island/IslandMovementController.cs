/*
 * Routes island drag events either to moving the selected item tile by tile or to panning the
 * camera, and tweens the camera onto an item for CenterAt. OnBeginDrag makes the choice and stores
 * it in draggedItem, which OnDrag reads and OnEndDrag clears. Init must run before any drag or
 * centring, since both use the stored camera and bounds. Panning and centring both pass through
 * Clamp, so the view stays inside the bounds.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Drags on the island: a drag that starts on the selected, movable item moves that item tile
    /// by tile (an item that is not being placed enters movement mode); any other drag pans the
    /// camera, kept inside the island bounds.
    /// </summary>
    public class IslandMovementController : IDisposable
    {
        private const float CenterDuration = 0.4f;

        [Inject] public SelectedIsoItemProvider SelectedIsoItemProvider { private get; set; }
        [Inject] public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }
        [Inject] public SceneLoader SceneLoader { private get; set; }

        private Bounds bounds;
        private Camera isoCamera;
        /// <summary>
        /// Non-null only from a drag that begins on the item until that drag ends; OnDrag moves
        /// this item when set and pans otherwise.
        /// </summary>
        private IsoItemState draggedItem;
        /// <summary>
        /// The grabbed tile relative to the item's origin, so the item keeps its place under the
        /// finger. Example: item at (4,6) grabbed at (5,7) gives (1,1); pointer at (8,9) then moves
        /// the item to (7,8).
        /// </summary>
        private IntVector grabOffset;
        private Tween centerTween;

        public void Init(Bounds bounds, Camera isoCamera)
        {
            this.bounds = bounds;
            this.isoCamera = isoCamera;
        }

        public void Dispose()
        {
            centerTween.Kill();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // A running centring tween would otherwise fight the user's drag.
            centerTween.Kill();
            // Cleared first, so a drag that fails the checks below pans the camera.
            draggedItem = null;

            IsoItemState selected = SelectedIsoItemProvider.SelectedIsoItem;
            // An item being placed can be dragged even if its config forbids moving.
            if (selected == null || !(selected.IsInPlacementMode || selected.Config.Behaviour.canBeMoved))
            {
                return;
            }

            IntVector gridPosition = Grid.ScreenToGridPosition(eventData.position, isoCamera);
            if (!IsOnItem(selected, gridPosition))
            {
                return;
            }

            draggedItem = selected;
            grabOffset = gridPosition - selected.TempPosition;

            // Dragging an item that was neither being placed nor moved switches it to movement
            // mode, and the context menu is shown again to match.
            if (!selected.IsInPlacementMode && !selected.IsInMovementMode)
            {
                selected.IsInMovementMode = true;
                ContextMenu.Display(selected);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (draggedItem != null)
            {
                MoveItem(Grid.ScreenToGridPosition(eventData.position, isoCamera) - grabOffset);
                return;
            }

            // The pointer's world movement since the last event is subtracted from the camera
            // position, so the ground follows the finger.
            Vector3 from = isoCamera.ScreenToWorldPoint(eventData.position - eventData.delta);
            Vector3 to = isoCamera.ScreenToWorldPoint(eventData.position);
            SetCameraPosition(isoCamera.transform.position - (to - from));
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            draggedItem = null;
        }

        /// <summary>
        /// Moves the camera so the item's middle is in the middle of the screen.
        /// </summary>
        public void CenterAt(IsoItemState isoItem)
        {
            Vector3 target = Grid.WorldPositionUsingAlignment(isoItem.Origin, isoItem.Config.Size, Alignment.Center);
            // Clamped before tweening, so the camera never animates outside the bounds; z is kept
            // so only x and y move.
            Vector3 clamped = Clamp(new Vector3(target.x, target.y, isoCamera.transform.position.z));

            centerTween.Kill();
            centerTween = DOTween.Sequence()
                .Join(isoCamera.transform.DOMoveX(clamped.x, CenterDuration).SetEase(Ease.OutQuad))
                .Join(isoCamera.transform.DOMoveY(clamped.y, CenterDuration).SetEase(Ease.OutQuad));
        }

        /// <summary>
        /// Looked up when needed: this controller lives longer than the context menu scene.
        /// </summary>
        private IslandContextMenuController ContextMenu
        {
            get { return (IslandContextMenuController) SceneLoader.GetLoadedController(typeof(IslandContextMenuController)); }
        }

        private void MoveItem(IntVector position)
        {
            // Nothing happens while the pointer stays on the same tile, which avoids repeating the
            // validation and menu update.
            if (position.X == draggedItem.TempPosition.X && position.Y == draggedItem.TempPosition.Y)
            {
                return;
            }

            draggedItem.TempPosition = position;

            IsoItemViewController viewController = IsoItemViewControllerService.GetViewController(draggedItem);
            viewController.SetPosition(Grid.GridToWorldPosition(position));
            viewController.ValidatePosition(position);
            ContextMenu.Update();
        }

        private void SetCameraPosition(Vector3 position)
        {
            isoCamera.transform.position = Clamp(position);
        }

        /// <summary>
        /// Keeps the camera view inside the bounds; on an axis where the view is wider than the
        /// bounds the camera stays on the bounds' middle.
        /// </summary>
        private Vector3 Clamp(Vector3 position)
        {
            // An orthographic size is half the view height in world units.
            float halfHeight = isoCamera.orthographicSize;
            float halfWidth = halfHeight * isoCamera.aspect;

            position.x = ClampAxis(position.x, bounds.min.x + halfWidth, bounds.max.x - halfWidth, bounds.center.x);
            position.y = ClampAxis(position.y, bounds.min.y + halfHeight, bounds.max.y - halfHeight, bounds.center.y);
            return position;
        }

        private static float ClampAxis(float value, float min, float max, float center)
        {
            // min exceeds max when the view is wider than the bounds. Example: bounds 0 to 1000
            // with halfWidth 600 give min 600 and max 400, so the camera sits at 500.
            return min > max ? center : Mathf.Clamp(value, min, max);
        }

        private static bool IsOnItem(IsoItemState isoItem, IntVector gridPosition)
        {
            int size = isoItem.Config.Size;
            // The footprint is size by size tiles from TempPosition, with the upper edge excluded;
            // size 2 at (3,3) covers tiles 3 and 4 on each axis.
            return gridPosition.X >= isoItem.TempPosition.X && gridPosition.X < isoItem.TempPosition.X + size &&
                   gridPosition.Y >= isoItem.TempPosition.Y && gridPosition.Y < isoItem.TempPosition.Y + size;
        }
    }
}
