/*
 * Keeps a game clock and a list of timers. UtcNow adds the real time passed since the last Init to
 * the epoch given there. Schedule and its shortcuts add entries, OnUpdate runs the entries that
 * are due once per frame, and disposing a returned handle stops its timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// The game's clock and timers. The clock runs from the epoch given to Init (the server time)
    /// by the time passed since; timers run in OnUpdate, each frame.
    /// </summary>
    public class Scheduler : IScheduler
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly TimeSpan OneSecond = TimeSpan.FromSeconds(1);

        private readonly List<Entry> entries = new List<Entry>();
        private DateTime epochTime = DateTime.UtcNow;
        private float epochRealtime;

        public DateTime UtcNow
        {
            get { return epochTime.AddSeconds(Time.realtimeSinceStartup - epochRealtime); }
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC by the game's clock.
        /// </summary>
        public double UtcTimeStamp
        {
            get { return (UtcNow - UnixEpoch).TotalSeconds; }
        }

        public void Init(DateTime epochTime)
        {
            // A local time is turned into UTC; a time of Unspecified kind is taken as UTC already.
            this.epochTime = epochTime.Kind == DateTimeKind.Local ? epochTime.ToUniversalTime() : epochTime;
            epochRealtime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// The action first runs after delay plus timeSpan, then every timeSpan when recurring; it
        /// gets the time and the seconds since it was scheduled or last ran.
        /// </summary>
        public IDisposable Schedule(string name, Action<DateTime, float> action, TimeSpan timeSpan, bool recurring = false, TimeSpan delay = default(TimeSpan))
        {
            var now = UtcNow;
            // The first due time counts the delay as well as the interval: with timeSpan 5s and
            // delay 2s the action first runs 7s from now, then every 5s if recurring.
            var entry = new Entry(name, action, timeSpan, recurring, now, now + delay + timeSpan);
            entries.Add(entry);
            return entry;
        }

        public IDisposable Schedule(string name, Action action, TimeSpan timeSpan, bool recurring = false, TimeSpan delay = default(TimeSpan))
        {
            return Schedule(name, (now, elapsed) => action(), timeSpan, recurring, delay);
        }

        public IDisposable ScheduleSecond(string name, Action tickAction)
        {
            return Schedule(name, tickAction, OneSecond, true);
        }

        public IDisposable ScheduleSecond(string name, Action<DateTime, float> tickAction)
        {
            return Schedule(name, tickAction, OneSecond, true);
        }

        public void ScheduleOnNextFrame(string name, Action action)
        {
            // A zero interval is due at once, so the action runs on the next OnUpdate.
            Schedule(name, action, TimeSpan.Zero);
        }

        /// <summary>
        /// Runs the timers that are due, in the order they were scheduled.
        /// </summary>
        public void OnUpdate()
        {
            var now = UtcNow;
            // Iterating a copy lets actions schedule or dispose timers while this loop runs. A
            // timer added during the loop is not seen until the next call.
            foreach (var entry in entries.ToArray())
            {
                if (!entry.IsDisposed && entry.Due <= now)
                {
                    entry.Run(now);
                }
            }

            // One-shot timers mark themselves disposed when they run, so this drops them together
            // with the timers disposed through their handles.
            entries.RemoveAll(entry => entry.IsDisposed);
        }

        /// <summary>
        /// Drops every timer.
        /// </summary>
        public void Dispose()
        {
            foreach (var entry in entries)
            {
                entry.Dispose();
            }

            entries.Clear();
        }

        public override string ToString()
        {
            return string.Format("Scheduler {0} ({1} timers)", UtcNow, entries.Count);
        }

        private class Entry : IDisposable
        {
            private readonly string name;
            private readonly Action<DateTime, float> action;
            private readonly TimeSpan interval;
            private readonly bool recurring;
            private DateTime lastRun;

            public Entry(string name, Action<DateTime, float> action, TimeSpan interval, bool recurring, DateTime now, DateTime due)
            {
                this.name = name;
                this.action = action;
                this.interval = interval;
                // A zero or negative interval is never recurring, so such a timer runs once
                // instead of on every frame.
                this.recurring = recurring && interval > TimeSpan.Zero;
                Due = due;
                lastRun = now;
            }

            public DateTime Due { get; private set; }

            public bool IsDisposed { get; private set; }

            public void Run(DateTime now)
            {
                // The first run measures from scheduling, so its elapsed time includes any delay.
                var elapsed = (float) (now - lastRun).TotalSeconds;
                lastRun = now;
                if (recurring)
                {
                    // Adding the interval to the old due time keeps a steady cadence despite frame
                    // jitter. If the result is still past, as after a long stall, the missed runs
                    // are skipped: with interval 1s, due 10s and now 13.5s, the result is 11s,
                    // which is past, so the next run is at 14.5s.
                    Due = Due + interval;
                    if (Due <= now)
                    {
                        Due = now + interval;
                    }
                }
                else
                {
                    IsDisposed = true;
                }

                // The due time or disposal is set before the action runs, so an action that throws
                // is not run again for the same due time.
                action(now, elapsed);
            }

            public void Dispose()
            {
                IsDisposed = true;
            }

            public override string ToString()
            {
                return name;
            }
        }
    }
}
