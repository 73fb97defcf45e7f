/*
 * For each of tap, drag and pinch, holds a CanvasGroup used for fading and a RectTransform used
 * for placement; the pinch hint also has an animator.
 */
using Alsanor.Adv5.Core;
using UnityEngine;

namespace Alsanor.Adv5.Tutorial
{
    public class FunnelSceneGesturesRoot : SceneRoot<FunnelSceneGesturesRoot, FunnelSceneGesturesController>
    {
        public CanvasGroup Tap;
        public RectTransform TapRectTransform;
        public CanvasGroup Drag;
        public RectTransform DragRectTransform;
        public CanvasGroup Pinch;
        public RectTransform PinchRectTransform;
        public Animator PinchAnimator;
    }
}
