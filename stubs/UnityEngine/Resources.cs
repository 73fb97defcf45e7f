// Stand-in for UnityEngine.Resources: a TextAsset is read from data/Resources/<path>.<txt|json|bytes|...>; any other asset type is a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        /// <summary>The asset at the path: a TextAsset when a file is there, otherwise null.</summary>
        public static Object Load(string path)
        {
            // Unity's untyped Load returns whatever asset sits at the path, but this stub only
            // looks for text files.
            return Load(path, typeof(TextAsset));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T) Load(path, typeof(T));
        }

        private static Object Load(string path, Type type)
        {
            string key = Application.DataRoot + "|" + type.FullName + ":" + path;
            if (Loaded.TryGetValue(key, out var asset) && asset != null)
            {
                return asset;
            }

            // Any other asset type gets a new blank object even when nothing exists at the path,
            // where Unity would return null.
            asset = type.IsAssignableFrom(typeof(TextAsset)) ? LoadText(path) : Placeholder(type, Path.GetFileName(path));
            if (asset != null)
            {
                Loaded[key] = asset;
            }

            return asset;
        }

        private static TextAsset LoadText(string path)
        {
            string basePath = Path.Combine(Application.DataRoot, "Resources", path);
            foreach (var extension in TextExtensions)
            {
                if (File.Exists(basePath + extension))
                {
                    return new TextAsset(File.ReadAllBytes(basePath + extension)) { name = Path.GetFileName(path) };
                }
            }

            return null;
        }

        private static Object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject))
            {
                return new GameObject(name);
            }

            if (typeof(Component).IsAssignableFrom(type))
            {
                return new GameObject(name, type).GetComponent(type);
            }

            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var instance = ScriptableObject.CreateInstance(type);
                instance.name = name;
                return instance;
            }

            var placeholder = (Object) Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }
    }
}
