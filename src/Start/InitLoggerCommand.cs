/*
 * Picks logger prefabs from the app environment at construction. Execute resets the NLog factory
 * and creates the Logger object when the scene has none.
 */
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
	public class InitLoggerCommand : ICommand
	{
		private readonly NLogConfig defaultPrefab;
		private readonly NLogConfig webGLPrefab;
		public static string GameObjectName = "Logger";

		public InitLoggerCommand(StartPrefabs startPrefabs)
		{
			// Outside CI both fields hold LoggerPrefab. Only in CI do they differ, taking the
			// debug and WebGL variants.
			defaultPrefab = AppEnvironment.GetCurrent() != AppEnvironment.CI ? startPrefabs.LoggerPrefab : startPrefabs.LoggerDebugPrefab;
			webGLPrefab = AppEnvironment.GetCurrent() != AppEnvironment.CI ? startPrefabs.LoggerPrefab : startPrefabs.LoggerWebGLPrefab;
		}

		private readonly NLog.Log Log = NLog.Log.Logger<InitLoggerCommand>();

		[Inject]
		public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

		public void Execute()
		{
			ErrorAnalyticsService.AddBreadcrumb("init logger");
			NLog.LoggerFactory.Reset();
			var loggerGo = GameObject.Find(GameObjectName);
			// A Logger object already in the scene is kept as it is, so a repeated run neither
			// duplicates it nor switches prefab.
			if (loggerGo == null)
			{
				var logger = Object.Instantiate(defaultPrefab);
				logger.name = GameObjectName;
			}
			Log.Info("Start");
		}
	}
}
