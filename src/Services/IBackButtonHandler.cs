namespace Alsanor.Adv5.Services
{
	/// <summary>
	/// A scene controller that reacts to the device's back button while it is the topmost one.
	/// </summary>
	public interface IBackButtonHandler
	{
		void OnBackButton();
	}
}
