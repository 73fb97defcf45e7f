// Stand-in for Unity's player loop: each frame runs Start for new behaviours, Update, the coroutines, LateUpdate, the end of frame, and advances the time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        private static readonly List<KeyValuePair<Object, float>> PendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> Messages = new Dictionary<string, MethodInfo>();
        private static readonly List<Action> FrameActions = new List<Action>();

        /// <summary>Game seconds that one frame lasts.</summary>
        public static float FrameTime = 1f / 30f;

        internal static void Register(Behaviour behaviour)
        {
            if (!Behaviours.Contains(behaviour))
            {
                Behaviours.Add(behaviour);
            }
        }

        internal static void Unregister(Behaviour behaviour)
        {
            Behaviours.Remove(behaviour);
        }

        internal static void QueueDestroy(Object obj, float time)
        {
            PendingDestroys.Add(new KeyValuePair<Object, float>(obj, time));
        }

        /// <summary>Runs an action once at the start of the next frame (the engine's own asynchronous work).</summary>
        public static void NextFrame(Action action)
        {
            FrameActions.Add(action);
        }

        internal static MethodInfo GetMessage(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (!Messages.TryGetValue(key, out var method))
            {
                method = Component.FindMethod(type, name);
                if (method != null && method.GetParameters().Length != 0)
                {
                    method = null;
                }

                Messages[key] = method;
            }

            return method;
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            var actions = FrameActions.ToList();
            FrameActions.Clear();
            foreach (var action in actions)
            {
                Guard(action);
            }

            foreach (var behaviour in Behaviours.OfType<MonoBehaviour>().Where(b => !b._started).ToList())
            {
                if (behaviour._isEnabledInLoop && !behaviour._started)
                {
                    behaviour._started = true;
                    behaviour.CallMessage("Start");
                }
            }

            CallAll("Update");
            StepCoroutines(false);
            CallAll("LateUpdate");
            StepCoroutines(true);
            DestroyPending();
            Time.Advance(FrameTime);
        }

        /// <summary>Runs frames until the given game seconds have passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end)
            {
                Step();
            }
        }

        /// <summary>Runs frames until the condition holds or the game seconds are spent; tells whether it holds.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds = 60f)
        {
            float end = Time.time + seconds;
            while (!condition())
            {
                if (Time.time >= end)
                {
                    return false;
                }

                Step();
            }

            return true;
        }

        /// <summary>Destroys every object and forgets every behaviour, as if the program started anew.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.AllObjects.Where(g => g.transform.parent == null).ToList())
            {
                go.DestroyNow();
            }

            GameObject.AllObjects.Clear();
            Behaviours.Clear();
            PendingDestroys.Clear();
            FrameActions.Clear();
        }

        private static void CallAll(string message)
        {
            foreach (var behaviour in Behaviours.ToList())
            {
                if (behaviour._isEnabledInLoop && behaviour.enabled && (!(behaviour is MonoBehaviour mb) || mb._started))
                {
                    behaviour.CallMessage(message);
                }
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (var owner in GameObject.AllObjects.ToList().SelectMany(g => g.Components.OfType<MonoBehaviour>()).ToList())
            {
                foreach (var coroutine in owner._coroutines.ToList())
                {
                    if (coroutine.WaitsForEndOfFrame == endOfFrame && coroutine.CanResume())
                    {
                        coroutine.Step();
                    }
                }
            }
        }

        private static void DestroyPending()
        {
            var due = PendingDestroys.Where(p => p.Value <= Time.time).ToList();
            foreach (var pair in due)
            {
                PendingDestroys.Remove(pair);
                pair.Key.DestroyNow();
            }
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
