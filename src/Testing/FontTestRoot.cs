using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Testing
{
	/// <summary>
	/// One text per font of the game, to see which glyphs each font has.
	/// </summary>
	public class FontTestRoot : SceneRoot<FontTestRoot, FontTestController>
	{
		public List<TextMeshProUGUI> Texts;
		public Button CloseButton;
	}
}
