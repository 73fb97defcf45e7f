/*
 * Popup that lists each supported language and lets the user pick one. Init wires the confirm and
 * close buttons, builds one instantiated row per language, then returns the enumerator from
 * Display. Clicking a row highlights only that row and records its ISO code, unless it is already
 * the current language. Confirming with a recorded code runs UpdateLanguageAndReloadCommand;
 * otherwise the popup closes. Dispose destroys the rows it built.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Services;

namespace Alsanor.Adv5.Settings {
	public class LanguageSelectionPopupController
		: PopupSceneController<LanguageSelectionPopupController, LanguageSelectionPopupRoot> {
		private string selectedLanguageIsoCode;
		private List<LanguageView>   languageViews;

		public override IEnumerator Init() {
			// Empty means no change is pending, and OnConfirmClick then just closes the popup.
			selectedLanguageIsoCode = string.Empty;

			SceneRoot.ConfirmButton.onClick.AddListener(OnConfirmClick);
			SceneRoot.CloseButton.onClick.AddListener(OnCloseAction);

			InitLanguageViews();
			return Display();
		}

		private void InitLanguageViews() {
			languageViews = new List<LanguageView>();
			for(int i = 0; i < SupportedLanguages.Languages.Length; i++) {
				LanguageView view = Object.Instantiate(SceneRoot.LanguagePrefab);
				view   .transform.SetParent(SceneRoot.Content);
				view.gameObject.SetActive(true);

				view.Text.text                = SupportedLanguages.Languages[i].ToString();
				// Copied into a local so each click lambda captures its own language; capturing i
				// would read Languages.Length after the loop and go out of range.
				AlsanorSystemLanguage language  = SupportedLanguages.Languages[i];
				view.Button.onClick.AddListener(() => OnLanguageClick(view, language));
				// Starts with only the current language highlighted.
				SetLanguageViewSelected(view, IsCurrentLanguage(SupportedLanguages.Languages[i]));

				languageViews.Add(view);
			}
		}

		public override void Dispose() {
			base.Dispose();

			for(int i = 0; i < languageViews.Count; i++) {
				// Unity's overloaded null check skips rows whose objects were already destroyed.
				if(languageViews[i] != null) {
					languageViews[i].Button.onClick.RemoveAllListeners();
					Object.Destroy(languageViews[i].gameObject);
				}
			}
		}

		protected override void OnCloseAction() {
			Dispose();
			Hide();
		}

		private bool IsCurrentLanguage(AlsanorSystemLanguage language)
			=> LocalisationService.CurrentLanguage == language;

		private void OnLanguageClick(LanguageView viewClicked, AlsanorSystemLanguage language) {
			languageViews.ForEach(
				view => SetLanguageViewSelected(view, view == viewClicked)
			);

			// Picking the current language stores an empty code, so confirm closes without
			// reloading.
			selectedLanguageIsoCode = IsCurrentLanguage(language) ? string.Empty : language.ToIsoCode();
		}

		private void OnConfirmClick() {
			if(selectedLanguageIsoCode.IsNullOrEmpty()) {
				OnCloseAction();
				return;
			}

			InjectionFactory.Create<UpdateLanguageAndReloadCommand>(selectedLanguageIsoCode).Execute();
		}

		private void SetLanguageViewSelected(LanguageView view, bool isSelected) {
			view.Text.color  = isSelected ? SceneRoot.SelectedLanguageColor : SceneRoot.DefaultLanguageColor;
			view.Icon.enabled = isSelected;
		}
	}

	public class LanguageSelectionPopupRoot : PopupSceneRoot<LanguageSelectionPopupRoot, LanguageSelectionPopupController> {
		public Color           SelectedLanguageColor;
		public Color           DefaultLanguageColor;
		public Transform       Content;
		public LanguageView    LanguagePrefab;
		public UnityEngine.UI.Button ConfirmButton;
		public UnityEngine.UI.Button CloseButton;
	}
	
	public class LanguageView : MonoBehaviour {
		public UnityEngine.UI.Image Icon;
		public TMPro.TextMeshProUGUI      Text;
		public UnityEngine.UI.Button     Button;
	}
}
