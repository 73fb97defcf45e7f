using UnityEngine;
using TMPro;

namespace Alsanor.Adv5.Island
{
	/// <summary>
	/// Colors and images for one character's photobook panel.
	/// </summary>
	public class CharacterPanelView : MonoBehaviour
	{
		[Header("Title")]
		public TextMeshProUGUI CharacterName;	// character name
		public Color CharacterAvailable;// color for the available text
		public Color CharacterUnknown;	// color for the unknown text
		[Header("Images")]
		public CharacterImageView[] CharacterImages; 	// images

		// Colors
		public Color CollectionComplete;	// color of the text if it is completed
		public Color CollectionInProgress;	// color of the text if its not completed

		[Header("Glow Highlight")]
		public Color ActiveCollection;
	}
}
