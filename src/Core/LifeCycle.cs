/*
 * Relays Unity's Update, pause and quit callbacks to plain C# events. Each event starts with an
 * empty handler, so it can be invoked without a null check.
 */
using System;
using UnityEngine;

namespace Alsanor.Adv5.Core
{
    public class LifeCycle : MonoBehaviour
    {
        public event Action OnUpdate = () => { };
        public event Action<bool> OnApplicationPauseAction = a => { };
        public event Action OnApplicationQuitAction = () => { };

        void Update()
        {
            OnUpdate();
        }

        void OnApplicationPause(bool isPaused)
        {
            OnApplicationPauseAction(isPaused);
        }

        void OnApplicationQuit()
        {
            OnApplicationQuitAction();
        }
    }
}
