/*
 * Builds one rich-text line per resource and hands them all to the floating text controller, at a
 * point above the item's view that is offset according to the item's size. Each line is a colour
 * tag holding the resource's colour as six hex digits, followed by a sign, the absolute amount and
 * the resource's icon string.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Floats the gained or spent amounts above an item, one coloured line per resource, e.g.
    /// "+15 coins" in the coin colour or "-300 coins" for a purchase.
    /// </summary>
    public class ShowFloatingNumberCommand : ICommand
    {
        private readonly List<DooberResource> resources;
        private readonly IsoItemState isoItem;

        public ShowFloatingNumberCommand(List<DooberResource> resources, IsoItemState isoItem)
        {
            this.resources = resources;
            this.isoItem = isoItem;
        }

        [Inject] public FloatingTextController FloatingTextController { private get; set; }
        [Inject] public IsoItemViewControllerService IsoItemViewControllerService { private get; set; }

        public void Execute()
        {
            IsoItemViewController viewController = IsoItemViewControllerService.GetViewController(isoItem);
            // The offset is looked up by footprint size, so items of different sizes get their
            // text at different heights.
            Vector3 worldPos = viewController.GetViewCenterPosition() + FloatingTextController.GetItemOffsetForSize(isoItem.Config.Size);

            List<string> texts = resources.Select(ToText).ToList();
            FloatingTextController.SpawnOrQueue(worldPos, texts);
        }

        private string ToText(DooberResource resource)
        {
            Color color = FloatingTextController.GetColorForResource(resource.Type);
            // Zero counts as a gain and shows as +0.
            string sign = resource.Amount >= 0 ? "+" : "-";
            // Each channel is scaled from 0–1 to 0–255 and truncated: 1.0 gives FF and 0.5 gives
            // 127.5, which becomes 7F.
            return string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}{4}{5}</color>",
                (int) (color.r * 255), (int) (color.g * 255), (int) (color.b * 255),
                sign, Mathf.Abs(resource.Amount), FloatingTextController.GetIconStringForResource(resource.Type));
        }
    }
}
