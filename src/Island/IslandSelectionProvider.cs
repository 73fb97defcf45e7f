/*
 * Maps a screen point to an island item for taps. Init must be called with the iso camera before
 * GetIsoItemAt. GetIsoItemAt converts the point to world space and tests every enabled 2D collider
 * in the scene against it. It falls back to the grid lookup when no collider on a visible item
 * view matches.
 */
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Finds the item under a screen point: an item whose hit collider contains the point wins,
    /// the one drawn on top first; otherwise the item on the grid tile under the point.
    /// </summary>
    public class IslandSelectionProvider
    {
        [Inject]
        public GridMap GridMap { private get; set; }

        [Inject]
        public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }

        private Camera isoCamera;

        public void Init(Camera isoCamera)
        {
            this.isoCamera = isoCamera;
        }

        public IsoItemState GetIsoItemAt(Vector2 screenPosition)
        {
            Vector3 worldPosition = isoCamera.ScreenToWorldPoint(screenPosition);

            // Every Collider2D in the scene is scanned on each call. Colliders with no IsoItemView
            // parent, inactive views and views the service has no controller for are dropped, and
            // the highest sorting order wins the tap.
            IsoItemViewController hit = Object.FindObjectsOfType<Collider2D>()
                .Where(collider => collider.enabled && ContainsPoint(collider, worldPosition))
                .Select(collider => collider.GetComponentInParent<IsoItemView>())
                .Where(view => view != null && view.gameObject.activeInHierarchy)
                .Select(view => IsoItemViewControllerService.GetViewController(view))
                .Where(controller => controller != null)
                .OrderByDescending(controller => controller.GetSortingOrder())
                .FirstOrDefault();

            if (hit != null)
            {
                return hit.IsoItem;
            }

            return GridMap.IsoItemAt(Grid.WorldToGridPosition(worldPosition));
        }

        /// <summary>
        /// Only the collider's axis-aligned bounds are tested, not its shape, with inclusive edges
        /// and z ignored, so a point in a box corner outside the sprite still counts.
        /// </summary>
        private static bool ContainsPoint(Collider2D collider, Vector3 worldPosition)
        {
            Bounds bounds = collider.bounds;
            return worldPosition.x >= bounds.min.x && worldPosition.x <= bounds.max.x &&
                   worldPosition.y >= bounds.min.y && worldPosition.y <= bounds.max.y;
        }
    }
}
