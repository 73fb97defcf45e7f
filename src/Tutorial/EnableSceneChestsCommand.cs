/*
 * Logs the funnel step, then turns the scene chest picker back on, reversing what
 * DisableSceneChestsCommand switched off.
 */
using NLog;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;


namespace Alsanor.Adv5.Tutorial
{
	public class EnableSceneChestsCommand : ICommand
	{
		readonly Log Log = Log.Logger<EnableSceneChestsCommand>();

		[Inject]
		public SceneChestPicker SceneChestPicker { private get; set; }

		public EnableSceneChestsCommand()
		{
		}
			
		public void Execute()
		{
			Log.Info("funnel: enable scene chests");
			SceneChestPicker.Enable();
		}
	}
}
