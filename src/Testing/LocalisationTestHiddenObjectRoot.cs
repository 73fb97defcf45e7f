/*
 * Gives LocalisationTestHiddenObjectController, through the SceneRoot pairing, its scene's title
 * label, item-names label and back button.
 */
using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Testing
{
	public class LocalisationTestHiddenObjectRoot : SceneRoot<LocalisationTestHiddenObjectRoot, LocalisationTestHiddenObjectController>
	{
		public TextMeshProUGUI TitleText;
		public TextMeshProUGUI ItemNamesText;
		public Button BackButton;
	}
}
