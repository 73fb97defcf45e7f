using System.Collections;
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    public static class AnimatorExtensions
    {
        /// <summary>
        /// Clears every trigger of the animator, so a trigger set before does not fire a
        /// transition later.
        /// </summary>
        public static void ResetAllTriggers(this Animator animator)
        {
            foreach (AnimatorControllerParameter parameter in animator.parameters)
            {
                if (parameter.type == AnimatorControllerParameterType.Trigger)
                {
                    animator.ResetTrigger(parameter.nameHash);
                }
            }
        }

        /// <summary>
        /// Jumps straight to the state, without a transition.
        /// </summary>
        public static void SetAnimationState(this Animator animator, string stateName)
        {
            animator.Play(stateName, 0, 0f);
        }

        /// <summary>
        /// Ends once the state is the animator's current state on its first layer.
        /// </summary>
        public static IEnumerator WaitForStateBecomeActive(this Animator animator, string stateName)
        {
            while (!animator.GetCurrentAnimatorStateInfo(0).IsName(stateName))
            {
                yield return null;
            }
        }

        /// <summary>
        /// Ends once the state has become active and then played to its end or been left.
        /// </summary>
        public static IEnumerator WaitForStateComplete(this Animator animator, string stateName)
        {
            yield return animator.WaitForStateBecomeActive(stateName);

            while (animator != null)
            {
                var state = animator.GetCurrentAnimatorStateInfo(0);
                if (!state.IsName(stateName) || state.normalizedTime >= 1f)
                {
                    yield break;
                }

                yield return null;
            }
        }
    }
}
