using Newtonsoft.Json;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
	/// <summary>
	/// The saved "update" section, about offering the player a newer client: the client version at
	/// which the optional update was last offered.
	/// </summary>
	public class ClientUpdateState
	{
		[JsonProperty("offered_at")]
		private string updateOfferedAtVersion;

		[JsonIgnore]
		public string UpdateOfferedAtVersion
		{
			get { return updateOfferedAtVersion; }
			set
			{
				Assert.InWriteMode();
				updateOfferedAtVersion = value;
			}
		}
	}
}
