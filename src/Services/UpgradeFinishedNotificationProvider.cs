/*
 * Builds one local notification for each iso item whose upgrade is in progress. Each notification
 * carries the shared upgrade-finished title and a body naming the item, and is set to fire at the
 * item's LastUpgradeFinished time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Tells the player when each building being upgraded is done.
    /// </summary>
    public class UpgradeFinishedNotificationProvider : ILocalNotificationProvider
    {
        [Inject]
        public IsoItemStateService IsoItemStateService { private get; set; }

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        public IEnumerable<LocalNotification> GetNotifications(DateTime now)
        {
            // ToList builds the list during this call, so it reflects the items as they are now;
            // with no upgrade in progress the list is empty.
            return IsoItemStateService.IsoItems
                .Where(isoItem => isoItem.IsUpgradeInProgress)
                .Select(isoItem => new LocalNotification(
                    LocalisationService.GetText("notification.upgrade_finished.title"),
                    LocalisationService.GetText("notification.upgrade_finished.body", "name", LocalisationService.GetIsoItemName(isoItem.Id)),
                    isoItem.LastUpgradeFinished))
                .ToList();
        }
    }
}
