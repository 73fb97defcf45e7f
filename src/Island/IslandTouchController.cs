using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Island
{
    /// <summary>
    /// Handles taps on the island: a tap on an item with a ready tooltip runs the tooltip's action,
    /// a tap on another item selects it, and a tap on empty ground deselects. Taps are ignored
    /// while the selected item is being placed or moved.
    /// </summary>
    public class IslandTouchController
    {
        [Inject] public IslandSelectionProvider IslandSelectionProvider { private get; set; }
        [Inject] public SelectedIsoItemProvider SelectedIsoItemProvider { private get; set; }
        [Inject] public IslandTooltipsController IslandTooltipsController { private get; set; }
        [Inject] public InjectionFactory InjectionFactory { private get; set; }

        public void Init()
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            IsoItemState selected = SelectedIsoItemProvider.SelectedIsoItem;
            if (selected != null && (selected.IsInPlacementMode || selected.IsInMovementMode))
            {
                return;
            }

            IsoItemState isoItem = IslandSelectionProvider.GetIsoItemAt(eventData.position);
            if (isoItem == null)
            {
                InjectionFactory.Create<DeselectionCommand>().Execute();
                return;
            }

            if (isoItem == selected)
            {
                return;
            }

            if (IslandTooltipsController.HasTooltipAction(isoItem))
            {
                InjectionFactory.Create<ExecuteTooltipActionCommand>(isoItem).Execute();
                return;
            }

            InjectionFactory.Create<SelectionCommand>(isoItem).Execute();
        }
    }
}
