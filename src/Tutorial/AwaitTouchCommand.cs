/*
 * Covers the screen with an additively loaded touch overlay that exposes one clickable rectangle,
 * given by a rect and a pivot, and waits until it is pressed. After the press it can fire a
 * "Pressed" trigger on an animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Tutorial
{
    public class AwaitTouchCommand : ICommandAsync
    {
        private readonly Animator animator;
        private readonly Rect buttonRect;
        private readonly Vector2 buttonPivot;
        /// <summary>
        /// Hashed once per instance so SetTrigger does not look the trigger up by string on each
        /// press.
        /// </summary>
        readonly int PressedAnimationTrigger = Animator.StringToHash("Pressed");

        public AwaitTouchCommand(Rect buttonRect, Vector2 buttonPivot)
        {
            this.buttonRect = buttonRect;
            this.buttonPivot = buttonPivot;
        }

        /// <summary>
        /// Use this overload when a press should also set the animator trigger; with the other
        /// constructor animator stays null and the trigger step does nothing.
        /// </summary>
        public AwaitTouchCommand(Rect buttonRect, Vector2 buttonPivot, Animator animator)
        {
            this.animator = animator;
            this.buttonRect = buttonRect;
            this.buttonPivot = buttonPivot;
        }

        [Inject] public SceneLoader SceneLoader { private get; set; }

        /// <summary>
        /// The steps run strictly in order: the scene load, then the wait for a press inside
        /// buttonRect, then the optional trigger.
        /// </summary>
        public IEnumerator Execute()
        {
            return SceneLoader.Load<FunnelTouchOverlayController>(typeof(FunnelTouchOverlayRoot), LoadSceneMode.Additive)
                .ContinueWith<FunnelTouchOverlayController>((controller) => controller.InitAndAwaitTouch(buttonRect, buttonPivot))
                .ContinueWith(() => { HandleButtonPress(); });
        }

        void HandleButtonPress()
        {
            if (animator != null)
            {
                animator.SetTrigger(PressedAnimationTrigger);
            }
        }
    }
}
