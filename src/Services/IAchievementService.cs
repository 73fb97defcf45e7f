using System.Collections;

namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// The platform's achievements: signing the player in and reporting their progress.
    /// </summary>
    public interface IAchievementService
    {
        void Init();

        IEnumerator Authenticate();

        bool IsAuthenticated();

        void SignOut();

        /// <summary>
        /// Reports the progress of every achievement.
        /// </summary>
        void UpdateAllAchievements();

        /// <summary>
        /// Reports the progress of the one achievement of that kind.
        /// </summary>
        void UpdateIncrementalAchievement<T>() where T : IncrementalAchievement;
    }
}
