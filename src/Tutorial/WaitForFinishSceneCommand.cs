/*
 * Yields each frame until the hidden object session reports the scene finished, then logs the
 * scene id; it has no timeout.
 */
using System.Collections;
using NLog;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.HiddenObject;

namespace Alsanor.Adv5.Tutorial
{

	public class WaitForFinishSceneCommand : ICommandAsync
	{
		readonly Log Log = Log.Logger<WaitForFinishSceneCommand>();

		[Inject]
		public HiddenObjectSession Session { get; set; }

		public WaitForFinishSceneCommand()
		{
		}

		public IEnumerator Execute()
		{
			while (!Session.FinishedScene)
				yield return null;

			Log.Info("funnel: scene finished: {0}", Session.Scene.Id);
		}
	}
}
