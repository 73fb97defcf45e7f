/*
 * Unity component holding six editable score estimates, one per star count.
 */
using UnityEngine;

namespace Alsanor.Adv5.Settings {
	public class AutoplaySettings : MonoBehaviour {
		public int[] ScoreEstimatesPerStar = {262400, 340800, 436800, 478400, 539200, 539200};
	}
}
