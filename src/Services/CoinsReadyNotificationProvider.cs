using System;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Tells the player when the first building is full of coins: a building fills at FillRate
    /// coins a second up to Max after its last collect.
    /// </summary>
    public class CoinsReadyNotificationProvider : ILocalNotificationProvider
    {
        [Inject]
        public IsoItemStateService IsoItemStateService { private get; set; }

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        public IEnumerable<LocalNotification> GetNotifications(DateTime now)
        {
            var fullTimes = IsoItemStateService.IsoItems
                .Where(isoItem => isoItem.Level > 0 && isoItem.Config.Coins.Max > 0 && isoItem.Config.Coins.FillRate > 0)
                .Select(isoItem => isoItem.LastCoinsCollect.AddSeconds(isoItem.Config.Coins.Max / isoItem.Config.Coins.FillRate))
                .Where(fullTime => fullTime > now)
                .ToList();

            if (fullTimes.Count > 0)
            {
                yield return new LocalNotification(
                    LocalisationService.GetText("notification.coins_ready.title"),
                    LocalisationService.GetText("notification.coins_ready.body"),
                    fullTimes.Min());
            }
        }
    }
}
