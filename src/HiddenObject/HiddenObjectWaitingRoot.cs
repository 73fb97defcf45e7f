/*
 * Holds the waiting screen's title and the countdown text that the waiting controller rewrites
 * each second.
 */
using TMPro;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    public class HiddenObjectWaitingRoot : SceneRoot<HiddenObjectWaitingRoot, HiddenObjectWaitingController>
    {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI CountdownText;
    }
}
