/*
 * Removes every provider from the local notification service; ResetNotificationProvidersCommand
 * clears them and initializes them again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
    public class BlockNotificationsCommand : ICommand
    {
        [Inject] public LocalNotificationService LocalNotificationService { private get; set; }

        public void Execute()
        {
            LocalNotificationService.ClearProviders();
        }
    }
}
