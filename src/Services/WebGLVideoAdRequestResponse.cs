/*
 * Reply parsed by the proxy's request callback; a key missing from the JSON leaves its field
 * false.
 */
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
	public class WebGLVideoAdRequestResponse
	{
		[JsonProperty("available")]
		public bool IsAvailable;

		[JsonProperty("adblocker")]
		public bool IsAdblockerEnabled;
	}
}
