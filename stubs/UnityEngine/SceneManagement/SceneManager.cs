// Stand-in for UnityEngine.SceneManagement.SceneManager: a scene is a blank placeholder holding the root component
// registered for its name (as Unity's build settings list the scenes, or a loaded scene bundle with no root), its serialized fields given blank objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Type> Registry = new Dictionary<string, Type>();
        private static readonly List<Scene> Loaded = new List<Scene>();
        private static int _nextHandle = 1;
        private static Scene _active;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static event Action<Scene> sceneUnloaded;

        internal static Scene ActiveSceneForNewObjects
        {
            get { return _active; }
        }

        /// <summary>Names a scene and the root component its placeholder holds (null: an empty scene).</summary>
        public static void Register(string sceneName, Type rootComponent)
        {
            Registry[sceneName] = rootComponent;
        }

        public static Scene GetSceneByName(string name)
        {
            return Loaded.FirstOrDefault(s => s.name == name);
        }

        internal static GameObject[] GetRoots(Scene scene)
        {
            return GameObject.AllObjects.Where(g => g.transform.parent == null && g.scene == scene).ToArray();
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Check(sceneName);
            EngineLoop.NextFrame(() => Build(sceneName, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Check(sceneName);
            var operation = new AsyncOperation();
            EngineLoop.NextFrame(() =>
            {
                try
                {
                    Build(sceneName, mode);
                }
                finally
                {
                    operation.Complete();
                }
            });
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var operation = new AsyncOperation();
            EngineLoop.NextFrame(() =>
            {
                Unload(scene);
                operation.Complete();
            });
            return operation;
        }

        private static void Check(string sceneName)
        {
            if (!Registry.ContainsKey(sceneName))
            {
                // Unity logs this message as an error rather than throwing, and its LoadSceneAsync
                // then returns null; here both load calls throw before anything is queued.
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            }
        }

        private static void Unload(Scene scene)
        {
            // A scene that is not loaded is ignored here, including the invalid one GetSceneByName
            // gives for an unknown name, and its operation still completes; the last loaded scene
            // can also be unloaded, leaving no valid active scene, whereas Unity rejects an
            // invalid scene and refuses to unload the last one.
            if (!Loaded.Remove(scene))
            {
                return;
            }

            foreach (var root in GetRoots(scene))
            {
                Object.DestroyImmediate(root);
            }

            if (_active == scene)
            {
                _active = Loaded.FirstOrDefault();
            }

            sceneUnloaded?.Invoke(scene);
        }

        private static void Build(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var old in Loaded.ToList())
                {
                    // Roots flagged dontDestroyOnLoad are kept but not moved anywhere, whereas
                    // Unity moves them into its separate DontDestroyOnLoad scene.
                    foreach (var root in GetRoots(old).Where(r => !r.dontDestroyOnLoad))
                    {
                        Object.DestroyImmediate(root);
                    }

                    Loaded.Remove(old);
                    sceneUnloaded?.Invoke(old);
                }
            }

            var scene = new Scene(sceneName, _nextHandle++);
            Loaded.Add(scene);
            var previous = _active;
            _active = scene;
            Type rootType = Registry[sceneName];
            if (rootType != null)
            {
                var go = new GameObject(sceneName, true) { IsPlaceholder = true };
                go.SetActive(false);
                var root = go.AddComponent(rootType);
                FillFields(root, go.transform, new HashSet<Type> { rootType });
                go.SetActive(true);
            }

            if (mode == LoadSceneMode.Additive && previous.IsValid() && Loaded.Contains(previous))
            {
                _active = previous;
            }

            sceneLoaded?.Invoke(scene, mode);
        }

        /// <summary>Gives each serialized field of a Component, GameObject or serializable class type a new blank object of that type.</summary>
        public static void FillFields(object target, Transform parent, HashSet<Type> path)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsNotSerialized || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
                        || field.GetValue(target) != null && !field.FieldType.IsValueType && !(field.GetValue(target) is IList))
                    {
                        continue;
                    }

                    object value = Blank(field.FieldType, field.Name, parent, path);
                    if (value != null)
                    {
                        field.SetValue(target, value);
                    }
                }
            }
        }

        private static object Blank(Type type, string name, Transform parent, HashSet<Type> path)
        {
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }

            // String fields are left null here, while Unity's serializer gives a serialized string
            // field an empty string.
            if (type.IsAbstract || type.IsInterface || type.IsValueType || type == typeof(string) || type.IsGenericTypeDefinition || path.Contains(type))
            {
                return null;
            }

            var inner = new HashSet<Type>(path) { type };
            if (type == typeof(GameObject))
            {
                var go = new GameObject(name, true) { IsPlaceholder = true };
                go.transform.SetParent(parent, false);
                return go;
            }

            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, true) { IsPlaceholder = true };
                go.transform.SetParent(parent, false);
                if (typeof(Transform).IsAssignableFrom(type) && type.IsInstanceOfType(go.transform))
                {
                    return go.transform;
                }

                go.SetActive(false);
                var component = go.AddComponent(type);
                FillFields(component, go.transform, inner);
                go.SetActive(true);
                return component;
            }

            if (typeof(Object).IsAssignableFrom(type) || type.GetCustomAttribute<SerializableAttribute>() != null)
            {
                if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    return null;
                }

                object instance = Activator.CreateInstance(type, true);
                if (instance is Object o)
                {
                    o.name = name;
                }

                FillFields(instance, parent, inner);
                return instance;
            }

            return null;
        }
    }
}
