/*
 * Adds the timestamp passed in at construction under "tscreated", and -1 under "duration", to each
 * call made while it is registered.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Adv5.Services
{
	using Alsanor.Adv5.Core;
	using Tracking.Parameters;

    public class WebGLSessionEndParameterProvider : IParameterProvider
    {
        private readonly long lastSessionEndTimestamp;

        public WebGLSessionEndParameterProvider(long lastSessionEndTimestamp)
        {
            this.lastSessionEndTimestamp = lastSessionEndTimestamp;
        }

        public void AddParametersTo(Dictionary<string, object> data)
        {
            data["tscreated"] = lastSessionEndTimestamp;
            data["duration"] = -1;
        }
    }
}
