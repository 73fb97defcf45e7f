/*
 * Scene root listing the speech bubble views and background groups, both indexed by Position.
 */
using UnityEngine;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelSpeechBubbleRoot
        : SceneRoot<FunnelSpeechBubbleRoot, FunnelSpeechBubbleController>
    {
        public SpeechBubbleView[] SpeechBubbles;
        public CanvasGroup[] Backgrounds;
    }
}
