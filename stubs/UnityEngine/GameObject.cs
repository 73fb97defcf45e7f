// Stand-in for UnityEngine.GameObject: holds components and a Transform tree; activation drives the behaviours' life cycle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> AllObjects = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();
        internal bool dontDestroyOnLoad;

        /// <summary>An object of a blank placeholder scene (see SceneManager).</summary>
        internal bool IsPlaceholder;
        private bool _activeSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene = SceneManagement.SceneManager.ActiveSceneForNewObjects;
            AllObjects.Add(this);
            AddComponent(components.Any(c => typeof(RectTransform).IsAssignableFrom(c)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var type in components.Where(c => !typeof(Transform).IsAssignableFrom(c)))
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            scene = SceneManagement.SceneManager.ActiveSceneForNewObjects;
            AllObjects.Add(this);
            AddComponent(rectTransform ? typeof(RectTransform) : typeof(Transform));
        }

        public SceneManagement.Scene scene { get; internal set; }

        public Transform transform
        {
            get { return (Transform) Components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any string is kept as the tag in this stub, while Unity throws when the tag set is not
        /// one defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept here, while Unity rejects a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !_activeSelf)
                {
                    return false;
                }

                var parent = transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }

            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive)
            {
                Activate(isActive);
            }
        }

        internal void Activate(bool active)
        {
            if (active && !activeInHierarchy)
            {
                return;
            }

            foreach (var component in Components.ToList())
            {
                if (component is Behaviour behaviour)
                {
                    behaviour.OnActivation(active);
                }
            }

            foreach (Transform child in transform.Children.ToList())
            {
                if (child.gameObject._activeSelf)
                {
                    child.gameObject.Activate(active);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T) AddComponent(typeof(T));
        }

        /// <summary>
        /// Asking for a Transform here adds a second Transform after the first, while Unity refuses
        /// and gives null.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            // As in Unity, the components a [RequireComponent] names are added first when missing.
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1 })
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }

            if (componentType == typeof(RectTransform) && Components.Count > 0)
            {
                // As in Unity, a RectTransform takes the place of the object's Transform.
                UseRectTransform();
                return transform;
            }

            var component = (Component) Activator.CreateInstance(componentType, true);
            component.Attach(this);
            Components.Add(component);
            if (component is Behaviour behaviour && activeInHierarchy)
            {
                behaviour.OnActivation(true);
            }

            return component;
        }

        /// <summary>Swaps a plain Transform for a RectTransform, as Unity does when a UI component is added.</summary>
        internal void UseRectTransform()
        {
            Transform old = transform;
            if (old is RectTransform)
            {
                return;
            }

            var rect = new RectTransform();
            rect.Attach(this);
            rect.CopyLocal(old);
            rect.TakePlaceOf(old);
            Components[0] = rect;
        }

        internal void RemoveComponent(Component component)
        {
            Components.Remove(component);
        }

        public T GetComponent<T>()
        {
            return (T) (object) GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            Component found = Components.FirstOrDefault(type.IsInstanceOfType);
            if (found == null && IsPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                // An object of a blank placeholder scene holds whatever component is asked of it.
                found = AddComponent(type);
            }

            return found;
        }

        public T[] GetComponents<T>()
        {
            return Components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }

            result.AddRange(Components.OfType<T>());
            foreach (Transform child in transform.Children)
            {
                child.gameObject.CollectInChildren(result, includeInactive);
            }
        }

        /// <summary>
        /// Inactive objects are searched too in this stub, while Unity's form without
        /// includeInactive returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (var found in t.gameObject.Components.OfType<T>())
                {
                    return found;
                }
            }

            return default(T);
        }

        /// <summary>
        /// options is ignored here, while Unity with RequireReceiver reports an error when no
        /// component has the method.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (var component in Components.ToList())
            {
                component.InvokeMessage(methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.Trim('/').Split('/');
                var root = AllObjects.FirstOrDefault(g => g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
                var found = root == null ? null : root.transform.Find(string.Join("/", parts.Skip(1)));
                return parts.Length == 1 ? root : found == null ? null : found.gameObject;
            }

            return AllObjects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        internal override void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }

            foreach (Transform child in transform.Children.ToList())
            {
                child.gameObject.DestroyNow();
            }

            if (activeInHierarchy)
            {
                foreach (var behaviour in Components.OfType<Behaviour>().ToList())
                {
                    behaviour.OnActivation(false);
                }
            }

            foreach (var component in Components.ToList())
            {
                component.DestroyComponent();
            }

            transform.DetachFromParent();
            destroyed = true;
            AllObjects.Remove(this);
        }

        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, Transform parent)
        {
            var clone = new GameObject(source.name, source.transform is RectTransform);
            clone._activeSelf = false;
            clone.tag = source.tag;
            clone.IsPlaceholder = source.IsPlaceholder;
            clone.layer = source.layer;
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.CopyLocal(source.transform);
            if (parent != null)
            {
                clone.transform.SetParent(parent, false);
            }

            foreach (var component in source.Components.Skip(1))
            {
                var copy = (Component) Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                clone.Components.Add(copy);
                map[component] = copy;
            }

            foreach (Transform child in source.transform.Children)
            {
                GameObject childClone = CloneTree(child.gameObject, map, clone.transform);
                childClone._activeSelf = child.gameObject._activeSelf;
            }

            clone._activeSelf = source._activeSelf;
            return clone;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
