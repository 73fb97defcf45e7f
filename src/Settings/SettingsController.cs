using System.Collections;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Settings
{
	/// <summary>
	/// Settings popup opened from the island. It starts on the basic panel; the tabs switch to the
	/// advanced panel and, in the CI environment only, the debug panel. Closing unblurs the island,
	/// whose unblur action brings its UI back.
	/// </summary>
	public class SettingsController : PopupSceneController<SettingsController, SettingsRoot>
	{
		[Inject] public BlurController BlurController { private get; set; }

		private SettingsBasicController basicController;
		private SettingsAdvancedController advancedController;
		private SettingsDebugController debugController;
		private SettingsPanelController activePanel;

		public IEnumerator Init(RectTransform origin)
		{
			basicController = InjectionFactory.Create<SettingsBasicController>(SceneRoot.BasicPanel);
			advancedController = InjectionFactory.Create<SettingsAdvancedController>(SceneRoot.AdvancedPanel);
			debugController = InjectionFactory.Create<SettingsDebugController>(SceneRoot.DebugPanel);

			basicController.SetActive(false);
			advancedController.SetActive(false);
			debugController.SetActive(false);
			SceneRoot.DebugTabButton.gameObject.SetActive(AppEnvironment.GetCurrent() == AppEnvironment.CI);

			ShowPanel(basicController);
			return base.Init()
				.ContinueWith(() => Display(origin))
				.ContinueWith(() => AddListeners());
		}

		/// <summary>
		/// The counter lives on the debug panel, which keeps it while other panels are shown.
		/// </summary>
		public void IncrementSimulatedHOGameplaysCounter()
		{
			debugController.IncrementSimulatedHOGameplaysCounter();
		}

		public void Close()
		{
			RemoveListeners();
			HideActivePanel();
			BlurController.Unblur();
			Hide();
		}

		protected override void AddListeners()
		{
			base.AddListeners();
			SceneRoot.BasicTabButton.onClick.AddListener(() => ShowPanel(basicController));
			SceneRoot.AdvancedTabButton.onClick.AddListener(() => ShowPanel(advancedController));
			SceneRoot.DebugTabButton.onClick.AddListener(() => ShowPanel(debugController));
			SceneRoot.CloseButton.onClick.AddListener(OnCloseAction);
		}

		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			SceneRoot.BasicTabButton.onClick.RemoveAllListeners();
			SceneRoot.AdvancedTabButton.onClick.RemoveAllListeners();
			SceneRoot.DebugTabButton.onClick.RemoveAllListeners();
			SceneRoot.CloseButton.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// The close button and the back button both close the popup.
		/// </summary>
		protected override void OnCloseAction()
		{
			Close();
		}

		private void ShowPanel(SettingsPanelController panel)
		{
			if (panel == activePanel)
			{
				return;
			}

			HideActivePanel();
			activePanel = panel;
			activePanel.SetActive(true);
			activePanel.Init();
		}

		private void HideActivePanel()
		{
			if (activePanel == null)
			{
				return;
			}

			activePanel.OnHide();
			activePanel.Dispose();
			activePanel.SetActive(false);
			activePanel = null;
		}
	}
}
