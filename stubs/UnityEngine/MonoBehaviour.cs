// Stand-in for UnityEngine.MonoBehaviour: the script base with coroutines and Invoke, stepped by the EngineLoop.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal bool _started;

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                throw new System.InvalidOperationException("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            }

            var coroutine = new Coroutine(this, routine);
            _coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var method = FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator) method.Invoke(this, null));
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
                _coroutines.Remove(routine);
            }
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var coroutine in _coroutines.Where(c => c.Routine == routine).ToList())
            {
                StopCoroutine(coroutine);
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

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(InvokeLater(methodName, time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            StartCoroutine(InvokeLater(methodName, time, repeatRate));
        }

        public void CancelInvoke()
        {
            foreach (var coroutine in _coroutines.Where(c => c.Routine is InvokeRoutine).ToList())
            {
                StopCoroutine(coroutine);
            }
        }

        public void CancelInvoke(string methodName)
        {
            foreach (var coroutine in _coroutines.Where(c => c.Routine is InvokeRoutine r && r.MethodName == methodName).ToList())
            {
                StopCoroutine(coroutine);
            }
        }

        public bool IsInvoking(string methodName)
        {
            return _coroutines.Any(c => c.Routine is InvokeRoutine r && r.MethodName == methodName);
        }

        private IEnumerator InvokeLater(string methodName, float time, float repeatRate)
        {
            return new InvokeRoutine(this, methodName, time, repeatRate);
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

        public static void print(object message)
        {
            Debug.Log(message);
        }

        private class InvokeRoutine : IEnumerator
        {
            private readonly MonoBehaviour _owner;
            private readonly float _repeatRate;
            private float _next;

            public InvokeRoutine(MonoBehaviour owner, string methodName, float time, float repeatRate)
            {
                _owner = owner;
                MethodName = methodName;
                _repeatRate = repeatRate;
                _next = Time.time + time;
            }

            public string MethodName { get; }

            public object Current
            {
                get { return null; }
            }

            public bool MoveNext()
            {
                if (Time.time < _next)
                {
                    return true;
                }

                _owner.InvokeMessage(MethodName, null);
                if (_repeatRate < 0f)
                {
                    return false;
                }

                _next += _repeatRate;
                return true;
            }

            public void Reset()
            {
            }
        }
    }
}
