/*
 * Reply parsed by the proxy's show callback; a key missing from the JSON leaves its field false.
 */
using Newtonsoft.Json;

namespace Alsanor.Adv5.Services
{
	public class WebGLVideoAdShowResponse
	{
		[JsonProperty("success")]
		public bool IsSuccess;

		[JsonProperty("available")]
		public bool IsAvailable;
	}
}
