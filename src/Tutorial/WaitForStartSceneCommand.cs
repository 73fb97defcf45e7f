/*
 * Yields each frame until scene scoring becomes active, then logs the current scene id; it has no
 * timeout, so it waits as long as scoring stays inactive.
 */
using System.Collections;
using NLog;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;

namespace Alsanor.Adv5.Tutorial
{

	public class WaitForStartSceneCommand : ICommandAsync
	{
		readonly Log Log = Log.Logger<WaitForStartSceneCommand>();

		[Inject]
		public SceneScoring SceneScoring { private get; set; }

		[Inject]
		public HiddenObjectSession Session { private get; set; }

		public WaitForStartSceneCommand()
		{
		}

		public IEnumerator Execute()
		{
			while (!SceneScoring.IsActive)
				yield return null;
			
			Log.Info("funnel: scene started: {0}", Session.Scene.Id);
		}
	}
}
