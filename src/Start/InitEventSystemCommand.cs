/*
 * Reuses a GameObject named EventSystem if the scene has one, or instantiates the prefab
 * otherwise. The resulting EventSystem is then handed to EventSystemService.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Start
{
	public class InitEventSystemCommand : ICommand
	{
		private readonly EventSystem eventSystemPrefab;

		public InitEventSystemCommand(EventSystem eventSystemPrefab)
		{
			this.eventSystemPrefab = eventSystemPrefab;
		}

		[Inject]
		public EventSystemService EventSystemService { private get; set; }

		[Inject]
		public IErrorAnalyticsService ErrorAnalyticsService { private get; set; }

		public void Execute()
		{
			ErrorAnalyticsService.AddBreadcrumb("init event system");

			GameObject gameObject = GameObject.Find("EventSystem");
			EventSystem eventSystem = null;
			if (gameObject == null)
			{
				eventSystem = Object.Instantiate(eventSystemPrefab);
				// Unity adds a (Clone) suffix to instantiated objects. The rename lets a later run
				// of this command find this object through GameObject.Find instead of creating a
				// second one.
				eventSystem.name = "EventSystem";
			}
			else
			{
				eventSystem = gameObject.GetComponent<EventSystem>();
			}
			EventSystemService.Init(eventSystem);
		}
	}
}
