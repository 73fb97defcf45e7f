// Stand-in for UnityEngine.Object: names, life (destroyed objects compare equal to null), Instantiate, Destroy and the finders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name ?? GetType().Name; }
            set { _name = value; }
        }

        public int GetInstanceID()
        {
            // The ID is the runtime's identity hash, which two live objects can share, unlike
            // Unity's instance IDs, which are unique.
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return GetInstanceID();
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static void Destroy(Object obj, float delay = 0f)
        {
            if (obj == null)
            {
                return;
            }

            EngineLoop.QueueDestroy(obj, Time.time + delay);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored and any object is destroyed, unlike Unity, which
        /// refuses to destroy assets unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (obj != null)
            {
                obj.DestroyNow();
            }
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
            {
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T) CloneObject(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }

        /// <summary>
        /// worldPositionStays is not read, unlike Unity, where true keeps the clone's world
        /// position under the new parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T) CloneObject(original, parent);
        }

        private static Object CloneObject(Object original, Transform parent)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }

            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = (Object) original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject cloneGo = GameObject.CloneTree(sourceGo, map, parent);
            cloneGo.name = sourceGo.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Value is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }

            cloneGo.Activate(true);
            return original is GameObject ? cloneGo : map[original];
        }

        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            // Every instance field, private and unserialized ones too, is copied, unlike Unity,
            // which copies only serialized fields and leaves the rest at their defaults.
            for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.Name == "_gameObject" || field.Name == "_started" || field.Name == "_awoken" || field.Name == "_coroutines")
                    {
                        continue;
                    }

                    object value = field.GetValue(source);
                    // A UnityEvent gets a fresh empty instance, so listeners set in the Inspector
                    // are lost too, unlike Unity, which keeps them; other reference values that
                    // are neither mapped objects, lists nor Object arrays stay shared with the
                    // original, where Unity copies serializable data by value.
                    if (value is Object o && map.TryGetValue(o, out var mapped))
                    {
                        value = mapped;
                    }
                    else if (value is Events.UnityEventBase)
                    {
                        // Listeners added at run time stay with the original, as in Unity.
                        value = Activator.CreateInstance(value.GetType(), true);
                    }
                    else if (value is IList list && !(value is Array) && list.GetType().IsGenericType)
                    {
                        var newList = (IList) Activator.CreateInstance(list.GetType());
                        foreach (var item in list)
                        {
                            newList.Add(item is Object io && map.TryGetValue(io, out var m) ? m : item);
                        }

                        value = newList;
                    }
                    else if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                    {
                        var newArray = (Array) array.Clone();
                        for (int i = 0; i < newArray.Length; i++)
                        {
                            if (newArray.GetValue(i) is Object ao && map.TryGetValue(ao, out var am))
                            {
                                newArray.SetValue(am, i);
                            }
                        }

                        value = newArray;
                    }

                    field.SetValue(target, value);
                }
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (var go in GameObject.AllObjects.ToList())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }

                if (type.IsInstanceOfType(go))
                {
                    result.Add(go);
                }

                result.AddRange(go.Components.Where(type.IsInstanceOfType));
            }

            return result.ToArray();
        }
    }
}
