/*
 * Holds a debug tools GameObject prefab given at construction and an IInjector supplied by
 * property injection, as an ICommand.
 */
using strange.extensions.injector.api;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Start
{
	public class InitDebugToolsCommand : ICommand
	{
		private readonly GameObject debugToolsPrefab;

		public InitDebugToolsCommand(GameObject debugToolsPrefab)
		{
			this.debugToolsPrefab = debugToolsPrefab;
		}

		[Inject]
		public IInjector Injector { get; set; }

		public void Execute()
		{
		}
	}
}
