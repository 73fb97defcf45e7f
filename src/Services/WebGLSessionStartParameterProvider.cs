/*
 * Copies every parsed query parameter into the call's data, overwriting any key that is already
 * present.
 */
using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
	using Alsanor.Adv5.Core;
	using Tracking.Parameters;

    public class WebGLSessionStartParameterProvider : WebGLParameterProvider
    {
		public WebGLSessionStartParameterProvider()
		{
		}

        public override void AddParametersTo(Dictionary<string, object> data)
        {
            // Requires QueryParameters to be non-null, or the loop throws.
            foreach (var param in parameters.QueryParameters)
            {
                data[param.Key] = param.Value;
            }
        }
    }
}
