using System.Collections;
using System.Linq;
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Testing
{
	/// <summary>
	/// Debug scene listing the settings screen's texts in the current language, one "key: text"
	/// line each, so translations can be checked without opening every screen.
	/// </summary>
	public class LocalisationTestController : SceneController<LocalisationTestController, LocalisationTestRoot>
	{
		public static readonly string[] TestKeys = {
			"popup.settings.music",
			"popup.settings.sound",
			"popup.settings.faq",
			"popup.settings.notifications.title",
			"popup.settings.notifications.energy",
			"popup.settings.notifications.timer",
			"popup.settings.notifications.coins",
			"popup.settings.notifications.reminders",
			"popup.settings.hard_reload_button",
			"popup.settings.error_button",
			"popup.settings.reset_user_button",
			"popup.social.connect",
			"popup.social.logout",
			"popup.social.login"
		};

		/// <summary>
		/// The panel takes the position of the given transform.
		/// </summary>
		public IEnumerator Init(RectTransform anchor)
		{
			SceneRoot.Panel.position = anchor.position;
			SceneRoot.LanguageText.text = LocalisationService.CurrentLanguage.ToString();
			SceneRoot.TextsText.text = string.Join("\n", TestKeys.Select(key => key + ": " + LocalisationService.GetText(key)));
			SceneRoot.CloseButton.onClick.AddListener(Close);
			return base.Init();
		}

		private void Close()
		{
			SceneRoot.CloseButton.onClick.RemoveAllListeners();
			SceneLoader.Unload(typeof(LocalisationTestRoot));
		}
	}
}
