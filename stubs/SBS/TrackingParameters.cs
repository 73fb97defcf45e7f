// Stand-in for Alsanor.Tracking.Parameters of the tracking SDK: what adds parameters to tracking events.
using System;
using System.Collections.Generic;

namespace Alsanor.Tracking.Parameters
{
    /// <summary>
    /// Adds its parameters to an event's data.
    /// </summary>
    public interface IParameterProvider
    {
        void AddParametersTo(Dictionary<string, object> data);
    }

    /// <summary>
    /// A provider that is prepared with data ahead of one call, and disposed after it.
    /// </summary>
    public interface IPrepareParameterProvider : IParameterProvider, IDisposable
    {
        void Prepare(Dictionary<string, object> data);
    }
}
