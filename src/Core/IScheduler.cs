/*
 * Declares a disposable scheduler that is driven through ILifeCycleUpdate, is initialized from an
 * epoch time and exposes the current UTC time. Each scheduling call takes a name and returns an
 * IDisposable handle.
 */
using System;
using NLog;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Core {
    public interface IScheduler : ILifeCycleUpdate, IDisposable {
        void Init(DateTime epochTime);
        /// <summary>
        /// Left unset, the optional arguments give a one-shot call with zero delay, since
        /// default(TimeSpan) is zero.
        /// </summary>
        IDisposable Schedule(string name, Action<DateTime, float> action, TimeSpan timeSpan, bool recurring = false, TimeSpan delay = default(TimeSpan));
        IDisposable Schedule(string name, Action action, TimeSpan timeSpan, bool recurring = false, TimeSpan delay = default(TimeSpan));
        IDisposable ScheduleSecond(string name, Action tickAction);
        IDisposable ScheduleSecond(string name, Action<DateTime, float> tickAction);
        void ScheduleOnNextFrame(string name, Action action);

        double UtcTimeStamp { get; }
        DateTime UtcNow { get; }
    }
}
