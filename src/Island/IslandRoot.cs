/*
 * Lists the sub-scene root types for the island: eight in GetSubScenes, four deferred ones, and a
 * two-type tutorial set. IslandController loads the tutorial set instead of the deferred list when
 * started for the funnel.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Landmark;
using System;
using Alsanor.Adv5.Hud;
using Alsanor.Adv5.SceneBrowser;
using UnityEngine;

namespace Alsanor.Adv5.Island
{
    public class IslandRoot : SceneRoot<IslandRoot, IslandController>
    {
        /// <summary>
        /// Passed to InitDebugToolsCommand when IslandController's child scenes finish
        /// initializing.
        /// </summary>
        public GameObject DebugToolsPrefab;

        public override Type[] GetSubScenes()
        {
            return new[]
            {
                typeof(HudRoot),
                typeof(IslandIsometryRoot),
                typeof(IslandConstructionRoot),
                typeof(IslandTooltipsRoot),
                typeof(IslandContextMenuRoot),
                typeof(IslandUIRoot),
                typeof(DooberUIRoot),
                typeof(StarboxPopupRoot)
            };
        }

        public override Type[] GetDeferredSubScenes()
        {
            return new[]
            {
                typeof(SceneBrowserRoot),
                typeof(ShopPopupRoot),
                typeof(PhotobookRoot),
                typeof(LandmarkPopupRoot)
            };
        }
        
        /// <summary>
        /// A subset of the deferred scenes: the shop popup and the scene browser only.
        /// </summary>
        public Type[] GetDeferredTutorialScenes()
        {
            return new[]
            {
                typeof(ShopPopupRoot),
                typeof(SceneBrowserRoot)
            };
        }
    }
}
