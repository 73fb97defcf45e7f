/*
 * Parts of one star bar entry: its animator, event dispatcher, transforms, fill images and
 * divider. FillMinMaxPosition is neither serialized nor shown in the inspector, so it only holds
 * values set at runtime.
 */
using UnityEngine;
using UnityEngine.UI;
using Alsanor.Adv5.Core;

namespace Alsanor.Adv5.HiddenObject
{
    public class StarView : MonoBehaviour
    {
        public Animator Animator;
        public AnimationEventDispatcher AnimationEventDispatcher;
        public RectTransform StarTransform;
        public RectTransform TooltipAnchor;
        public Image FillGlow;
        public Image Fill;
        public Image BoostFill;
        public AnimationCurve DividerCurve;
        public Image Divider;
        [HideInInspector, System.NonSerialized] public Vector2 FillMinMaxPosition;
    }
}
