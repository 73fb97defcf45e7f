/*
 * Finds a LifeCycle object in the scene or instantiates one from the prefab. It then hands that
 * object to LifeCycleService together with a one-minute background threshold.
 */
using System;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
	public class InitLifeCycleServiceCommand : ICommand
	{
		private readonly LifeCycle lifeCyclePrefab;
		public InitLifeCycleServiceCommand(LifeCycle lifeCyclePrefab)
		{
			this.lifeCyclePrefab = lifeCyclePrefab;
		}

		[Inject]
		public LifeCycleService LifeCycleService { private get; set; }

		[Inject]
		public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

		public void Execute()
		{
			ErrorAnalyticsService.AddBreadcrumb("init life cycle service");

			GameObject gameObject = GameObject.Find("LifeCycle");
			LifeCycle lifeCycle = null;
			if (gameObject == null)
			{
				lifeCycle = UnityEngine.Object.Instantiate(lifeCyclePrefab);
				// Renamed without the (Clone) suffix so that GameObject.Find locates it on a later
				// run instead of creating a duplicate.
				lifeCycle.name = "LifeCycle";
			}
			else
			{
				lifeCycle = gameObject.GetComponent<LifeCycle>();
			}

			LifeCycleService.Init(lifeCycle, BackgroundThreshold());
		}

		/// <summary>
		/// Fixed at one minute. How the threshold is applied is decided inside
		/// LifeCycleService.Init.
		/// </summary>
		private TimeSpan BackgroundThreshold()
		{
			return TimeSpan.FromMinutes(1);
		}
	}
}
