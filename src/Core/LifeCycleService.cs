using System;
using System.Collections.Generic;
using NLog;
using UnityEngine;
using UnityEngine.SceneManagement;
using Alsanor.Adv5.HardReload;
using Alsanor.Adv5.Services;
using Alsanor.Coroutines;

namespace Alsanor.Adv5.Core
{
    /// <summary>
    /// Turns the LifeCycle component's callbacks into the game's: registered services are updated
    /// each frame, and going to and coming back from the background are announced. A return after
    /// more than the background threshold restarts the game through a hard reload, unless hard
    /// reload is disabled (while an ad or a purchase has the app in the background).
    /// </summary>
    public class LifeCycleService
    {
        private readonly Log Log = NLog.Log.Logger<LifeCycleService>();

        private readonly List<ILifeCycleUpdate> services = new List<ILifeCycleUpdate>();
        private LifeCycle lifeCycle;
        private TimeSpan backgroundThreshold;
        private bool isInBackground;
        private float enteredBackgroundTime;
        private int hardReloadDisabledCount;

        public event Action OnEnterBackground = () => { };

        public event Action OnReturnFromBackground = () => { };

        [Inject]
        public SceneLoader SceneLoader { private get; set; }

        public void Init(LifeCycle lifeCycle, TimeSpan backgroundThreshold)
        {
            this.lifeCycle = lifeCycle;
            this.backgroundThreshold = backgroundThreshold;
            lifeCycle.OnUpdate += Update;
            lifeCycle.OnApplicationPauseAction += OnApplicationPause;
            lifeCycle.OnApplicationQuitAction += OnApplicationQuit;
        }

        public void RegisterService(ILifeCycleUpdate service)
        {
            services.Add(service);
        }

        /// <summary>
        /// Disable and enable calls pair up: hard reload is back once every disable is matched.
        /// </summary>
        public void DisableHardReload()
        {
            hardReloadDisabledCount++;
        }

        public void EnableHardReload()
        {
            hardReloadDisabledCount = Math.Max(0, hardReloadDisabledCount - 1);
        }

        private void Update()
        {
            foreach (var service in services.ToArray())
            {
                service.OnUpdate();
            }
        }

        private void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                EnterBackground();
            }
            else
            {
                ReturnFromBackground();
            }
        }

        private void OnApplicationQuit()
        {
            EnterBackground();
        }

        private void EnterBackground()
        {
            if (isInBackground)
            {
                return;
            }

            isInBackground = true;
            enteredBackgroundTime = Time.realtimeSinceStartup;
            OnEnterBackground();
        }

        private void ReturnFromBackground()
        {
            if (!isInBackground)
            {
                return;
            }

            isInBackground = false;
            var timeInBackground = TimeSpan.FromSeconds(Time.realtimeSinceStartup - enteredBackgroundTime);
            OnReturnFromBackground();
            if (timeInBackground > backgroundThreshold && hardReloadDisabledCount == 0)
            {
                Log.Info("back after {0}, reloading", timeInBackground);
                SceneLoader.Load<HardReloadController>(typeof(HardReloadRoot), LoadSceneMode.Single).StartAndCatch();
            }
        }
    }
}
