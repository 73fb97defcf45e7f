/*
 * Logs the funnel step, then turns off the scene chest picker; EnableSceneChestsCommand is the
 * matching step that turns it back on.
 */
using NLog;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;


namespace Alsanor.Adv5.Tutorial
{
	public class DisableSceneChestsCommand : ICommand
	{
		readonly Log Log = Log.Logger<DisableSceneChestsCommand>();

		[Inject]
		public SceneChestPicker SceneChestPicker { private get; set; }

		public DisableSceneChestsCommand()
		{
		}


		public void Execute()
		{
			Log.Info("funnel: disable scene chests");
			SceneChestPicker.Disable();
		}
	}
}
