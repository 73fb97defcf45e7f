using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Testing
{
	public class LocalisationTestRoot : SceneRoot<LocalisationTestRoot, LocalisationTestController>
	{
		/// <summary>
		/// Placed over the debug button that opened the test.
		/// </summary>
		public RectTransform Panel;
		public TextMeshProUGUI LanguageText;
		public TextMeshProUGUI TextsText;
		public Button CloseButton;
	}
}
