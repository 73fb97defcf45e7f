using UnityEngine.UI;
using UnityEngine.Video;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Cliffhanger
{
    /// <summary>
    /// Scene references for a full-screen video and the button that skips it.
    /// </summary>
    public class CliffhangerRoot : SceneRoot<CliffhangerRoot, CliffhangerController>
    {
        public VideoPlayer VideoPlayer;
        public Button SkipButton;
    }
}
