/*
 * Scene references that MaterialRewardsTestController uses: the label it lists materials in, and
 * its grant and close buttons.
 */
using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Testing
{
	public class MaterialRewardsTestRoot : SceneRoot<MaterialRewardsTestRoot, MaterialRewardsTestController>
	{
		public TextMeshProUGUI MaterialsText;
		public Button GrantButton;
		public Button CloseButton;
	}
}
