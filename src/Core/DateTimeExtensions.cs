using System;

namespace Alsanor.Adv5.Core
{
    public static class DateTimeExtensions
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Whole seconds since 1970-01-01 UTC; the fraction of a second is dropped.
        /// </summary>
        public static long ToUnixTimestamp(this DateTime dateTime)
        {
            return (long) (dateTime.ToUniversalTime() - Epoch).TotalSeconds;
        }

        public static DateTime FromUnixTimestamp(this long timestamp)
        {
            return Epoch.AddSeconds(timestamp);
        }
    }
}
