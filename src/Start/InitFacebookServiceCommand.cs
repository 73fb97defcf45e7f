/*
 * Returns the enumerator from IFacebookService.Init, so the async command runner steps through
 * Facebook initialization.
 */
using System.Collections;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
	public class InitFacebookServiceCommand : ICommandAsync
	{
		[Inject]
		public IFacebookService FacebookService { private get; set; }

		public IEnumerator Execute()
		{
			return FacebookService.Init();
		}
	}
}
