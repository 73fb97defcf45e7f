/*
 * Scene id and clue threshold that gate the pinch-to-zoom tutorial.
 */
namespace Alsanor.Adv5.Tutorial
{
	public class HiddenObjectTutorialConstants
	{
		public const string PinchToZoomTutorialScene = "001-04";
		public const int MinumCluesRequired = 1;
	}
}
