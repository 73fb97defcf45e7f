namespace Alsanor.Adv5.Services
{
	public class ClientUpdateStateService
	{
		private ClientUpdateState state;

		public void Init(ClientUpdateState clientUpdateState)
		{
			state = clientUpdateState;
		}

		/// <summary>
		/// Whether the optional update was offered to this client version already.
		/// </summary>
		public bool WasUpdateOffered(string clientVersion)
		{
			return state.UpdateOfferedAtVersion == clientVersion;
		}

		public void SetUpdateOffered(string clientVersion)
		{
			state.UpdateOfferedAtVersion = clientVersion;
		}
	}
}
