using System;

namespace Alsanor.Adv5.Core
{
    public static class DisposableExtension
    {
        /// <summary>
        /// Disposes what is there; null is ignored.
        /// </summary>
        public static void SafeDispose(this IDisposable disposable)
        {
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
