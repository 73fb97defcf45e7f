/*
 * Keeps a single shared pool of reusable IPoolable objects, grouped by their exact runtime type.
 * Release resets an object through its own Release method and appends it to its type's list.
 * TryGet removes the most recently released object of the requested type, so reuse is last in,
 * first out.
 */
using System;
using System.Collections.Generic;

namespace Alsanor.Coroutines
{
    public class ObjectPool
    {
        private static ObjectPool s_instance = new ObjectPool();

        private readonly Dictionary<Type, List<IPoolable>> _instances =
            new Dictionary<Type, List<IPoolable>>();

        public static ObjectPool Get()
        {
            return s_instance;
        }

        public void Release(IPoolable obj)
        {
            obj.Release();
            List<IPoolable> list;
            // A type's list is created when the first object of that type is released, and it is
            // kept even after it is emptied.
            if (!_instances.TryGetValue(obj.GetType(), out list))
            {
                list = new List<IPoolable>();
                _instances[obj.GetType()] = list;
            }

            list.Add(obj);
        }

        public bool TryGet<T>(out T result)
        {
            object value;
            if (TryGet(typeof (T), out value))
            {
                // This cast cannot fail, because the list for typeof(T) holds only objects whose
                // runtime type is exactly T.
                result = (T) value;
                return true;
            }

            result = default(T);
            return false;
        }

        public bool TryGet(Type type, out object result)
        {
            List<IPoolable> list;
            // Lookup is by exact type, so a request for a base class or an interface finds
            // nothing; keys come from GetType, which is never an interface.
            if (_instances.TryGetValue(type, out list) && list.Count > 0)
            {
                result = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                return true;
            }

            result = null;
            return false;
        }
    }

    public static class PoolablExtensions
    {
        /// <summary>
        /// Lets callers return any object to the pool; null and values that are not IPoolable are
        /// ignored.
        /// </summary>
        public static void ReleaseIfPoolable(this object obj)
        {
            var poolable = obj as IPoolable;
            if (poolable != null)
            {
                ObjectPool.Get().Release(poolable);
            }
        }
    }
}
