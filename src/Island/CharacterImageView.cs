using UnityEngine;
using TMPro;

namespace Alsanor.Adv5.Island
{
	/// <summary>
	/// One character card slot in a photobook panel.
	/// </summary>
	public class CharacterImageView : MonoBehaviour
	{
		public UnityEngine.UI.Image ImageCharacterCards;	// character image
		public UnityEngine.UI.Image ImageLocked;	// lock image
		public UnityEngine.UI.Image ImageAvailable;	// available image

		public UnityEngine.UI.Image Glow;	// glow image

		/// <summary>
		/// Text for the card's amount.
		/// </summary>
		public TextMeshProUGUI Amount;

		public UnityEngine.UI.Button Button;
	}
}
