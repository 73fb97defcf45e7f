using System;
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Receives the animation events of the animator on its object (each event calls
    /// OnAnimationEvent with the index set on the clip) and passes the index on. Dispose drops
    /// every listener.
    /// </summary>
    public class AnimationEventDispatcher : MonoBehaviour, IDisposable
    {
        public event Action<int> OnIndexedAction = index => { };

        /// <summary>
        /// Called by the animation events of the clips.
        /// </summary>
        public void OnAnimationEvent(int index)
        {
            OnIndexedAction(index);
        }

        public void Dispose()
        {
            OnIndexedAction = index => { };
        }
    }
}
