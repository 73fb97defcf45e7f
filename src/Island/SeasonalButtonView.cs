/*
 * Holds the scene references for a seasonal HUD button: the button and its transform, a fade
 * group, a notification badge, an animator and a timer label.
 */
using Alsanor.Adv5.Core;
using Alsanor.Adv5.Hud;
using UnityEngine;
using UnityEngine.UI;
using NotificationBadgeView = Alsanor.Adv5.Core.NotificationBadgeView;

namespace Alsanor.Adv5.Island
{
    public class SeasonalButtonView : ResourceHudView
    {
        public Button Button;
        public RectTransform ButtonTransform;
        public CanvasGroup CanvasGroup;
        public NotificationBadgeView NotificationBadge;
        public Animator ButtonAnimator;
        public TMPro.TextMeshProUGUI TimerText;
    }
}
