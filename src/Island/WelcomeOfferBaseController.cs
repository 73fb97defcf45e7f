/*
 * Plays a popup's show and hide animations and lets the caller wait for them as coroutines. Each
 * call builds a chain that sets an animator trigger and then waits until the animation event
 * dispatcher reports the target state. Hide deactivates the object only after the closed state
 * arrives, while Display activates it before triggering. The waiter field is replaced on every
 * call, so only the most recent Hide or Display is tracked.
 */
using System.Collections;
using UnityEngine;
using Alsanor.Adv5.Core;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Island
{
    using Coroutines = Alsanor.Coroutines.Coroutines;

    public class WelcomeOfferBaseController
    {
        #region Constants

        /// <summary>
        /// Parameter names that subclasses pass to localisation lookups together with their values.
        /// </summary>
        public const string PriceParameterLocaId = "price";
        public const string DiscountParameterLocaId = "discount";
        public const string TimeLeftParameterLocaId = "time_left";
        
        public enum AnimationState
        {
            Closed,
            Open
        }
        
        /// <summary>
        /// The trigger hashes are computed once, so SetTrigger does not hash the string on each
        /// call.
        /// </summary>
        public static readonly int HideTrigger = Animator.StringToHash("hide");
        public static readonly int ShowTrigger = Animator.StringToHash("show");
        
        #endregion
        
        #region Serialized fields

        private readonly Animator animator;
        private readonly GameObject gameObject;
        private readonly AnimationEventDispatcher animationEventDispatcher;

        #endregion
        
        #region Private fields

        private WaitForAnimationState<AnimationState> waitForAnimation;

        #endregion
        
        #region Constructors

        public WelcomeOfferBaseController(Animator animator, GameObject gameObject, AnimationEventDispatcher animationEventDispatcher)
        {
            this.animationEventDispatcher = animationEventDispatcher;
            this.gameObject = gameObject;
            this.animator = animator;
        }

        #endregion

        #region Public methods
        public IEnumerator Hide()
        {
            animator.ResetAllTriggers();
            // The waiter is created as soon as Hide is called, with Open as its starting state,
            // before the returned enumerator runs and sets the trigger.
            waitForAnimation = new WaitForAnimationState<AnimationState>(animationEventDispatcher, AnimationState.Open);
            return Coroutines.Empty()
                .ContinueWith(() => animator.SetTrigger(HideTrigger))
                .ContinueWith(() => waitForAnimation.Await(AnimationState.Closed))
                .ContinueWith(() => gameObject.SetActive(false));
        }

        public IEnumerator Display()
        {
            animator.ResetAllTriggers();
            waitForAnimation = new WaitForAnimationState<AnimationState>(animationEventDispatcher, AnimationState.Closed);
            // The object is activated before the show trigger is set, because an animator on an
            // inactive object does not play.
            return Coroutines.Empty()
                .ContinueWith(() => gameObject.SetActive(true))
                .ContinueWith(() => animator.SetTrigger(ShowTrigger))
                .ContinueWith(() => waitForAnimation.Await(AnimationState.Open));
        }
        #endregion

    }
}
