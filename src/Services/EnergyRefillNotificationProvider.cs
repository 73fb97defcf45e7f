/*
 * Schedules one local notification for the moment energy will be full again, found by adding the
 * remaining refill time to the given time.
 */
using System;
using System.Collections.Generic;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Tells the player when the energy is full again.
    /// </summary>
    public class EnergyRefillNotificationProvider : ILocalNotificationProvider
    {
        [Inject]
        public EnergyStateService EnergyStateService { private get; set; }

        [Inject]
        public LocalisationService LocalisationService { private get; set; }

        public IEnumerable<LocalNotification> GetNotifications(DateTime now)
        {
            // GetNotifications is an iterator, so this check runs when the result is enumerated,
            // not when the method is called. If energy is already full, the sequence is empty.
            if (!EnergyStateService.IsFullEnergy())
            {
                // The fire time is now plus the time left; for example, 90 minutes left gives now
                // plus 90 minutes.
                yield return new LocalNotification(
                    LocalisationService.GetText("notification.energy_refill.title"),
                    LocalisationService.GetText("notification.energy_refill.body"),
                    now + EnergyStateService.GetCompleteRefillTimeLeft());
            }
        }
    }
}
