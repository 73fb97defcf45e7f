using System;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Settings
{
	/// <summary>
	/// One panel of the settings popup. The popup shows one panel at a time: showing a panel runs
	/// Init, leaving it runs OnHide and then Dispose, so Init may run again on the same instance.
	/// </summary>
	public abstract class SettingsPanelController : IDisposable
	{
		private readonly GameObject panel;

		[Inject] public InjectionFactory InjectionFactory { protected get; set; }
		[Inject] public LocalisationService LocalisationService { protected get; set; }

		protected SettingsPanelController(GameObject panel)
		{
			this.panel = panel;
		}

		public virtual void Init()
		{
		}

		public void SetActive(bool active)
		{
			panel.SetActive(active);
		}

		public virtual void OnHide()
		{
		}

		public virtual void Dispose()
		{
		}
	}
}
