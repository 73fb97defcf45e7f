// Stand-in for the Google Play Games wrapper (its SDK is not part of the first commit): sign-in succeeds at once and achievement steps are written to the log.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Services
{
    public class GooglePlayGamesAchievementService : IAchievementService
    {
        private readonly NLog.Log Log = NLog.Log.Logger<GooglePlayGamesAchievementService>();

        [Inject]
        public InjectionFactory InjectionFactory { private get; set; }

        [Inject]
        public IGameStateService GameStateService { private get; set; }

        [Inject]
        public SocialStateService SocialStateService { private get; set; }

        private List<IncrementalAchievement> achievements = new List<IncrementalAchievement>();
        private bool isAuthenticated;

        public void Init()
        {
            achievements = new List<IncrementalAchievement>
            {
                InjectionFactory.Create<PhotoAchievement>()
            };
        }

        /// <summary>
        /// The choice is kept in the game state, so a player who signed out is not signed in
        /// again on the next start.
        /// </summary>
        public IEnumerator Authenticate()
        {
            isAuthenticated = true;
            GameStateService.Save(SocialStateService.GooglePlayGamesStateService.Connect);
            Log.Info("signed in to Google Play Games");
            return Coroutines.Coroutines.Empty();
        }

        public bool IsAuthenticated()
        {
            return isAuthenticated;
        }

        public void SignOut()
        {
            isAuthenticated = false;
            GameStateService.Save(SocialStateService.GooglePlayGamesStateService.Disconnect);
            Log.Info("signed out of Google Play Games");
        }

        public void UpdateAllAchievements()
        {
            foreach (var achievement in achievements)
            {
                Report(achievement);
            }
        }

        public void UpdateIncrementalAchievement<T>() where T : IncrementalAchievement
        {
            foreach (var achievement in achievements.OfType<T>())
            {
                Report(achievement);
            }
        }

        /// <summary>
        /// Nothing is reported while signed out; the steps are reported again after signing in.
        /// </summary>
        private void Report(IncrementalAchievement achievement)
        {
            if (!isAuthenticated)
            {
                return;
            }

            var steps = achievement.GetSteps();
            Log.Info("achievement {0}: {1} steps", achievement.Id, steps);
        }
    }
}
