/*
 * Drives a confirm dialog: the constructor hides the view, Display sets the message, binds both
 * buttons and shows it, and Dispose clears all button listeners and hides it again.
 */
using UnityEngine;
using System;

namespace Alsanor.Adv5.Settings {
	public class ConfirmPopupController : IDisposable {
		ConfirmPopupRoot view;

		public ConfirmPopupController(ConfirmPopupRoot view) {
			this.view = view;
			// popup is inactive at beginning
			view.gameObject.SetActive(false);
		}

		public void Display(string text, Action confirmAction, Action cancleAction) {
			view.ConfirmText.text = text;
			// Dispose runs before the callback, so a callback that calls Display again keeps its
			// new listeners.
			view.ConfirmButton.onClick.AddListener(() => {
				Dispose();
				confirmAction();
			});
			view.CancelButton.onClick.AddListener(() => {
				Dispose();
				cancleAction();
			});
			view.gameObject.SetActive(true);
		}

		public void Dispose() {
			view.ConfirmButton.onClick.RemoveAllListeners();
			view.CancelButton.onClick.RemoveAllListeners();
			view.gameObject.SetActive(false);
		}
	}
}
