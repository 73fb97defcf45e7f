namespace Alsanor.Adv5.Services
{
	/// <summary>
	/// Attribution tracking: app events and purchases.
	/// </summary>
	public interface IAdjustService
	{
		void Init();

		void Track(string eventToken);

		void TrackPurchase(double price, string currencyCode);
	}
}
