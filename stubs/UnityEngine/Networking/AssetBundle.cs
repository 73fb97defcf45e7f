// Stand-in for UnityEngine.AssetBundle and AssetBundleRequest: a bundle file is a JSON object from asset name to text (or null); LoadAsset<TextAsset> gives the text, any other asset type a blank placeholder named after the asset; a scene bundle holds its scenes as "<scene>.unity": null, and loading it makes them loadable by name. A serialized asset is a JSON object naming its class in "$type": its fields are read from the object, its sprites and other engine objects are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        // Asset paths in file order with their text (null for an asset that is not text).
        private readonly List<KeyValuePair<string, string>> _assets;
        private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();
        private bool _unloaded;

        private AssetBundle(string name, List<KeyValuePair<string, string>> assets)
        {
            this.name = name;
            _assets = assets;
        }

        /// <summary>
        /// Reads a bundle file: a JSON object from asset path to text or null; a nested JSON
        /// object or array stands for the JSON text it spells. A scene bundle's "<scene>.unity"
        /// entries make those scenes loadable by name. Gives null for anything else, as Unity
        /// does for data that is not a bundle.
        /// </summary>
        internal static AssetBundle FromBytes(string name, byte[] data)
        {
            JObject root;
            try
            {
                root = JToken.Parse(Encoding.UTF8.GetString(data)) as JObject;
            }
            catch (JsonException)
            {
                return null;
            }

            if (root == null)
            {
                return null;
            }

            var assets = new List<KeyValuePair<string, string>>();
            foreach (var property in root.Properties())
            {
                JToken value = property.Value;
                string text = value.Type == JTokenType.Null ? null
                    : value.Type == JTokenType.String ? (string) value
                    : value.ToString(Formatting.None);
                assets.Add(new KeyValuePair<string, string>(property.Name, text));
                if (property.Name.EndsWith(".unity"))
                {
                    SceneManagement.SceneManager.Register(Path.GetFileNameWithoutExtension(property.Name), null);
                }
            }

            return new AssetBundle(name, assets);
        }

        /// <summary>The bundle's name taken from its URL: the last part of the path, without the query.</summary>
        internal static string NameFromUrl(string url)
        {
            string path = Networking.WebSource.StripQuery(url);
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        public bool Contains(string name)
        {
            return Find(name) != null;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T) LoadAsset(name, typeof(T));
        }

        private Object LoadAsset(string name, Type type)
        {
            CheckLoaded();
            var asset = Find(name);
            return asset == null ? null : Load(asset.Value, type);
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return LoadAllAssets(typeof(T)).Cast<T>().ToArray();
        }

        private Object[] LoadAllAssets(Type type)
        {
            CheckLoaded();
            // Text assets answer a request for text; the other assets (null in the file) answer a
            // request for any other type.
            bool wantsText = type == typeof(TextAsset);
            return _assets.Where(asset => type == typeof(Object) || (SerializedType(asset.Value) != null
                    ? type.IsAssignableFrom(SerializedType(asset.Value))
                    : wantsText == (asset.Value != null)))
                .Select(asset => Load(asset, type))
                .Where(asset => asset != null)
                .ToArray();
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            return LoadAssetAsync(name, typeof(T));
        }

        private AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var request = new AssetBundleRequest();
            EngineLoop.NextFrame(() => request.Finish(LoadAsset(name, type), null));
            return request;
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object
        {
            return LoadAllAssetsAsync(typeof(T));
        }

        private AssetBundleRequest LoadAllAssetsAsync(Type type)
        {
            var request = new AssetBundleRequest();
            EngineLoop.NextFrame(() =>
            {
                Object[] all = LoadAllAssets(type);
                request.Finish(all.FirstOrDefault(), all);
            });
            return request;
        }

        /// <summary>Frees the bundle; with unloadAllLoadedObjects the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (var asset in _loaded.Values)
                {
                    DestroyImmediate(asset);
                }
            }

            _loaded.Clear();
            _unloaded = true;
            destroyed = true;
        }

        private void CheckLoaded()
        {
            if (_unloaded)
            {
                throw new InvalidOperationException("The AssetBundle '" + name + "' has been unloaded.");
            }
        }

        /// <summary>
        /// Finds an asset the way Unity matches names: the whole path (any case), else a path that
        /// ends with the name or that the name ends with, else the file name with or without its
        /// extension.
        /// </summary>
        private KeyValuePair<string, string>? Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            string wanted = name.Replace('\\', '/');
            var matches = new Func<string, bool>[]
            {
                key => string.Equals(key, wanted, StringComparison.OrdinalIgnoreCase),
                key => key.EndsWith("/" + wanted, StringComparison.OrdinalIgnoreCase)
                       || wanted.EndsWith("/" + key, StringComparison.OrdinalIgnoreCase),
                key => string.Equals(Path.GetFileName(key), wanted, StringComparison.OrdinalIgnoreCase)
                       || string.Equals(Path.GetFileNameWithoutExtension(key), wanted, StringComparison.OrdinalIgnoreCase)
            };
            foreach (var match in matches)
            {
                foreach (var asset in _assets)
                {
                    if (match(asset.Key))
                    {
                        return asset;
                    }
                }
            }

            return null;
        }

        private Object Load(KeyValuePair<string, string> asset, Type type)
        {
            bool wantsText = type.IsAssignableFrom(typeof(TextAsset));
            if (wantsText && asset.Value == null && type == typeof(TextAsset))
            {
                return null;
            }

            string key = (wantsText && asset.Value != null ? typeof(TextAsset) : type).FullName + ":" + asset.Key;
            Object loaded;
            if (_loaded.TryGetValue(key, out loaded) && loaded != null)
            {
                return loaded;
            }

            string assetName = Path.GetFileNameWithoutExtension(asset.Key);
            Type serialized = SerializedType(asset.Value);
            loaded = serialized != null && type.IsAssignableFrom(serialized)
                ? Deserialize(serialized, JObject.Parse(asset.Value), assetName)
                : wantsText && asset.Value != null
                ? new TextAsset(asset.Value) { name = assetName }
                : Placeholder(type, assetName);
            _loaded[key] = loaded;
            return loaded;
        }

        /// <summary>The class a serialized asset names in "$type", or null for any other asset.</summary>
        private static Type SerializedType(string value)
        {
            if (value == null || !value.StartsWith("{\"$type\""))
            {
                return null;
            }

            string typeName = (string) JObject.Parse(value)["$type"];
            return AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetTypes().FirstOrDefault(t => t.Name == typeName && typeof(Object).IsAssignableFrom(t)))
                .FirstOrDefault(t => t != null);
        }

        private static Object Deserialize(Type type, JObject json, string name)
        {
            Object asset = Placeholder(type, name);
            foreach (var property in json.Properties().Where(p => p.Name != "$type"))
            {
                var field = type.GetField(property.Name);
                if (field == null)
                {
                    continue;
                }

                Type elementType = field.FieldType.IsArray ? field.FieldType.GetElementType() : null;
                if (typeof(Object).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(asset, Placeholder(field.FieldType, name + "." + property.Name));
                }
                else if (elementType != null && typeof(Object).IsAssignableFrom(elementType))
                {
                    var array = Array.CreateInstance(elementType, ((JArray) property.Value).Count);
                    for (int i = 0; i < array.Length; i++)
                    {
                        array.SetValue(Placeholder(elementType, name + "." + property.Name + i), i);
                    }

                    field.SetValue(asset, array);
                }
                else
                {
                    field.SetValue(asset, property.Value.ToObject(field.FieldType));
                }
            }

            return asset;
        }

        private static Object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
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

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; private set; }

        public Object[] allAssets { get; private set; }

        internal void Finish(Object loadedAsset, Object[] loadedAssets)
        {
            asset = loadedAsset;
            allAssets = loadedAssets ?? (loadedAsset == null ? new Object[0] : new[] { loadedAsset });
            Complete();
        }
    }
}
