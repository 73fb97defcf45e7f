/*
 * Stores one sale's id, start and end times and next reminder time, with Json.NET writing the
 * times as Unix timestamps; the setters call Assert.InWriteMode before assigning. The extension
 * methods judge a sale against a given time. A sale is active before EndTime, is in its last
 * chance for LastChanceInHours after that, and is expired once that window has passed.
 */
using System;
using Newtonsoft.Json;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Island;

namespace Alsanor.Adv5.Services
{
    public class SaleState
    {
        /// <summary>
        /// Length in hours of the last-chance window that follows EndTime.
        /// </summary>
        [JsonIgnore]
        public const int LastChanceInHours = 24;
        /// <summary>
        /// Hours that SaleStateService adds to NextReminderTime each time an active sale is shown.
        /// </summary>
        [JsonIgnore]
        public const int NextReminderInHours = 24;

        [JsonProperty("id")]
        private string id;

        [JsonConverter(typeof(UnixDateTimeConverter))]
        [JsonProperty("reminder")]
        private DateTime nextReminderTime;

        [JsonProperty("end"), JsonConverter(typeof(UnixDateTimeConverter))]
        private DateTime endTime;

        [JsonProperty("start"), JsonConverter(typeof(UnixDateTimeConverter))]
        private DateTime startTime;

        [JsonIgnore]
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                Assert.InWriteMode();
                id = value;
            }
        }

        [JsonIgnore]
        public DateTime NextReminderTime
        {
            get
            {
                return nextReminderTime;
            }
            set
            {
                Assert.InWriteMode();
                nextReminderTime = value;
            }
        }

        [JsonIgnore]
        public DateTime EndTime
        {
            get
            {
                return endTime;
            }
            set
            {
                Assert.InWriteMode();
                endTime = value;
            }
        }

        [JsonIgnore]
        public DateTime StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                Assert.InWriteMode();
                startTime = value;
            }
        }
    }

    public static class SaleStateExtensions
    {
        public static TimeSpan GetTimeLeft(this SaleState sale, DateTime now)
        {
            // Negative once the sale has ended.
            return sale.EndTime - now;
        }

        public static bool IsActive(this SaleState sale, DateTime now)
        {
            return now < sale.EndTime;
        }

        public static bool IsActiveAndPassedReminder(this SaleState sale, DateTime now)
        {
            // A reminder is due while the sale runs and now is past NextReminderTime. A sale
            // created with DateTime.MinValue as its reminder time passes this check at once.
            return IsActive(sale, now) && now > sale.NextReminderTime;
        }

        public static bool IsLastChance(this SaleState sale, DateTime now)
        {
            // With EndTime at 12:00 and a 24-hour window, 20:00 that day counts as last chance,
            // and so does 11:00 the next day.
            return !IsActive(sale, now) && now < sale.EndTime.AddHours(SaleState.LastChanceInHours);
        }

        public static bool IsActiveOrLastChance(this SaleState sale, DateTime now)
        {
            return IsActive(sale, now) || IsLastChance(sale, now);
        }

        public static bool IsExpired(this SaleState sale, DateTime now)
        {
            return !IsActive(sale, now) && now > sale.EndTime.AddHours(SaleState.LastChanceInHours);
        }
    }
}
