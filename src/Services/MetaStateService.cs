/*
 * Keeps the MetaState from Init and reports its LastModified time as a Unix timestamp.
 */
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Services
{
	public class MetaStateService
	{
		private MetaState meta;

		public void Init(MetaState meta)
		{
			this.meta = meta;
		}

		public long LastModifiedTimestamp()
		{
			return meta.LastModified.ToUnixTimestamp();
		}
	}
}
