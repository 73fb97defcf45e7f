// Stand-in for UnityEngine.MonoBehaviour: the script base with coroutines, stepped by the EngineLoop.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                // Unity logs this message and returns null instead of throwing.
                throw new System.InvalidOperationException("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            }

            var coroutine = new Coroutine(this, routine);
            _coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
                _coroutines.Remove(routine);
            }
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in _coroutines.ToList())
            {
                coroutine.Stop();
            }

            _coroutines.Clear();
        }

        internal override void OnDisabledInternal()
        {
            if (!gameObject.activeInHierarchy)
            {
                StopAllCoroutines();
            }
        }

        internal override void DestroyComponent()
        {
            StopAllCoroutines();
            base.DestroyComponent();
        }
    }
}
