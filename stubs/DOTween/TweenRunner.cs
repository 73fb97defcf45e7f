// Stand-in for DOTween's engine component: a hidden MonoBehaviour that advances every playing tween by the frame's time.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class TweenRunner : MonoBehaviour
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();
        private static TweenRunner _instance;

        internal static void Add(Tween tween)
        {
            EnsureRunner();
            Tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            Tweens.Remove(tween);
        }

        internal static YieldInstruction WaitForCompletion(Tween tween)
        {
            EnsureRunner();
            return _instance.StartCoroutine(WaitWhileRunning(tween));
        }

        private static IEnumerator WaitWhileRunning(Tween tween)
        {
            while (tween.active && !tween.isComplete)
            {
                yield return null;
            }
        }

        private static void EnsureRunner()
        {
            if (_instance != null)
            {
                return;
            }

            if (!ReferenceEquals(_instance, null))
            {
                // The world was torn down (the runner destroyed with it): its tweens go too.
                Tweens.Clear();
            }

            var go = new GameObject("[DOTween]");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<TweenRunner>();
        }

        private void Update()
        {
            foreach (var tween in Tweens.ToArray())
            {
                if (!tween.active || !tween.isPlaying || tween.sequenceParent != null)
                {
                    continue;
                }

                try
                {
                    tween.Goto(tween.elapsed + Time.deltaTime);
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a tween whose setter or callback fails is killed, the others go on.
                    Debug.LogException(e);
                    tween.Deactivate();
                }
            }
        }
    }
}
