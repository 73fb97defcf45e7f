/*
 * Initialises the achievement service. Only when Google Play Games is connected in the social
 * state does it authenticate and then update all achievements; otherwise it returns an empty
 * coroutine so the command finishes without waiting.
 */
namespace Alsanor.Adv5.Start
{
    using Services;
    using Core;
    using Alsanor.Coroutines;
    using System.Collections;

    public class InitAchievementServiceCommand : ICommandAsync
    {
        [Inject]
        public IAchievementService AchievementService { private get; set; }

        [Inject]
        public SocialStateService SocialStateService { private get; set; }

        public IEnumerator Execute()
        {
            AchievementService.Init();
            if (SocialStateService.GooglePlayGamesStateService.IsConnected())
            {
                return AchievementService.Authenticate().ContinueWith(() => AchievementService.UpdateAllAchievements());
            }
            else
            {
                return Coroutines.Empty();
            }

        }
    }
}
