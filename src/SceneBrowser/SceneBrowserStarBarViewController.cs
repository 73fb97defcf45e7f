/*
 * Holds a row of star images and sets each star's fill from a fraction.
 */
using UnityEngine;

namespace Alsanor.Adv5.SceneBrowser
{
    public class SceneBrowserStarBarView : MonoBehaviour
    {
        public SceneBrowserStarView[] StarViews;
    }

    public class SceneBrowserStarBarViewController
    {
        private readonly SceneBrowserStarBarView view;

        public SceneBrowserStarBarViewController(SceneBrowserStarBarView view)
        {
            this.view = view;
        }

        public void SetStarsAmount(float[] starsAmount)
        {
            // Walks the input array, so it must not be longer than StarViews. Values from 0.85 up
            // to but not including 1 show as 0.85, so 0.95 displays as 0.85 and only 1 or more
            // displays as full.
            for (var i = 0; i < starsAmount.Length; i++) {
                var starAmount = starsAmount[i];

                if (starAmount >= 0.85f && starAmount < 1) {
                    starAmount = 0.85f;
                }

                view.StarViews[i].StarImage.fillAmount = starAmount;
            }
        }
    }
}
