/*
 * Holds the star Image whose fillAmount the star bar controller sets.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alsanor.Adv5.SceneBrowser
{
    public class SceneBrowserStarView : MonoBehaviour
    {
        public Image StarImage;
    }
}
