/*
 * Adds WebGL base parameters to every call: the Facebook id under two keys, the session id, fixed
 * -1 values, and the client version and build number.
 */
using System.Collections.Generic;

namespace Alsanor.Adv5.Services
{
	using Alsanor.Adv5.Core;
	using Tracking.Parameters;

    public class WebGLDefaultParameterProvider : WebGLParameterProvider
    {
		public WebGLDefaultParameterProvider()
		{
		}

		[Inject]
		public ClientConfigService ClientConfigService { private get; set; }

        public override void AddParametersTo(Dictionary<string, object> data)
        {
            data["mid"] = parameters.FacebookId;
            data["s"] = parameters.FacebookId;
            data["sid"] = parameters.SessionId;
			// Sent as the fixed value -1.
			data["pt"] = -1;
			data["age"] = -1;
			data["version"] = ClientConfigService.LocalVersion.ToString();
			data["bvn"] = ClientConfigService.BuildNumber.ToString();
        }
    }
}
