/*
 * Debug command that places a "TEST" floating text over each iso item in the state service,
 * skipping null entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Settings
{
    public class SpawnFloatingTextForAllItems : ICommand
    {
        [Inject] public IsoItemStateService IsoItemStateService { get; set; }
        [Inject] public FloatingTextController FloatingTextController { get; set; }

        public void Execute()
        {
            foreach (var isoItemState in IsoItemStateService.IsoItems)
            {
                if (isoItemState == null)
                {
                    continue;
                }

                var position = Grid.GridToWorldPosition(isoItemState.Origin);
                position += FloatingTextController.GetItemOffsetForSize(isoItemState.Config.Size);
                // The grid origin is turned into a world position and shifted by the offset for
                // the item's size; z is then forced to 0 so every label sits on one plane.
                position.z = 0f;
                FloatingTextController.SpawnOrQueue(position, new List<string>() { "TEST" });
            }
        }
    }
}
