/*
 * Adds the current app environment id under the env key and overwrites any value already stored
 * there.
 */
using System.Collections.Generic;
using Alsanor.Tracking.Parameters;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
    public class EnvironmentParameterProvider : IParameterProvider
    {
        public void AddParametersTo(Dictionary<string, object> data)
        {
            data[TrackingKeys.Env] = AppEnvironment.GetCurrent().EnvironmentID;
        }
    }
}
