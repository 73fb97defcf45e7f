namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// An achievement reached in steps, e.g. one step per completed photo. Its progress is read
    /// from the game state, so reporting it again is harmless.
    /// </summary>
    public abstract class IncrementalAchievement
    {
        /// <summary>
        /// The achievement's id in the platform's achievement list.
        /// </summary>
        public abstract string Id { get; }

        public abstract int GetSteps();
    }
}
