/*
 * Lifecycle states a store listener moves through, ending in disposal.
 */
namespace Alsanor.Adv5.Services
{
	public enum StoreListenerState
	{
		Uninitialized,
		Initializing,
		Initialized,
		Disposed
	}
}
