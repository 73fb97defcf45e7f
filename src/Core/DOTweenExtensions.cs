using System.Collections;
using DG.Tweening;

namespace Alsanor.Adv5.Core
{
    public static class DOTweenExtensions
    {
        /// <summary>
        /// Kills the tween if there is one; a tween that has not been made yet is no error.
        /// </summary>
        public static void SafeKill(this Tween tween, bool complete = false)
        {
            if (tween != null)
            {
                tween.Kill(complete);
            }
        }

        /// <summary>
        /// Ends when the tween has completed or been killed.
        /// </summary>
        public static IEnumerator Await(this Tween tween)
        {
            while (tween.IsActive() && !tween.IsComplete())
            {
                yield return null;
            }
        }
    }
}
