/*
 * Scene root for the context menu. It exposes the sliding panel and its fading canvas group, one
 * view per context-menu state, and the panel's animation settings.
 */
using UnityEngine;
using Alsanor.Adv5.Core;

#pragma warning disable 618

namespace Alsanor.Adv5.Island
{
    public class IslandContextMenuRoot : SceneRoot<IslandContextMenuRoot, IslandContextMenuController>
    {
        /// <summary>
        /// The controller animates this panel's anchored Y while the canvas group below fades with
        /// it.
        /// </summary>
        public RectTransform Panel;
        public CanvasGroup PanelCanvasGroup;

        public ContextMenuDecorationsView DecorationsView;
        public ContextMenuBuildingsView BuildingsView;
        public ContextMenuPlacementView PlacementView;
        public ContextMenuMovementView MovementView;
        public ContextMenuObstaclesView ObstaclesView;
        public ContextMenuTimerView TimerView;
        public ContextMenuConstructionView ConstructionView;
        public ContextMenuRegionView RegionView;
        public ContextMenuLandmarksView LandmarksView;

        public ContextMenuAnimationsAndEffectsView ContextMenuAnimationsAndEffectsView;
    }
}
