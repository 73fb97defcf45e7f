using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// The canvas the item bubbles are drawn on and the bubble templates.
    /// </summary>
    public class IslandTooltipsRoot : SceneRoot<IslandTooltipsRoot, IslandTooltipsController>
    {
        public CanvasGroup CanvasGroup;
        public RectTransform Container;
        public TimerTooltipView TimerTooltipPrefab;
        public CoinsTooltipView CoinsTooltipPrefab;
    }
}
