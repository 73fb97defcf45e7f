// Stand-in for Alsanor.Services.Core.Storage of the SBS client SDK: the key-value storage the config service caches into (files, or memory for WebGL) and the stand-in server's folder.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Alsanor.Services.Core.Storage
{
    /// <summary>
    /// Where the SDK keeps what it caches on the device.
    /// </summary>
    public interface ISbsStorage
    {
        string Load(string key);

        void Save(string key, string value);

        void Delete(string key);
    }

    /// <summary>
    /// Keeps each key in a file under persistentDataPath/sbs/cache/.
    /// </summary>
    internal class SbsFileStorage : ISbsStorage
    {
        public string Load(string key)
        {
            var path = PathOf(key);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public void Save(string key, string value)
        {
            File.WriteAllText(PathOf(key), value);
        }

        public void Delete(string key)
        {
            File.Delete(PathOf(key));
        }

        private static string PathOf(string key)
        {
            return Path.Combine(SbsFolder.Get("cache"), key + ".json");
        }
    }

    /// <summary>
    /// WebGL has no file system to cache into: the values stay in memory for the session.
    /// </summary>
    public class WebGLSbsStorage : ISbsStorage
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public string Load(string key)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : null;
        }

        public void Save(string key, string value)
        {
            values[key] = value;
        }

        public void Delete(string key)
        {
            values.Remove(key);
        }
    }

    /// <summary>
    /// The stand-in server's files: persistentDataPath/sbs/ and the folders under it, made on use.
    /// persistentDataPath is read at each call, so a test that points it elsewhere gets a fresh server.
    /// </summary>
    internal static class SbsFolder
    {
        public static string Get(params string[] parts)
        {
            var path = Path.Combine(Application.persistentDataPath, "sbs");
            foreach (var part in parts)
            {
                path = Path.Combine(path, SafeName(part));
            }

            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// A file name made of the given name, with anything a path could stumble on replaced by '_'.
        /// </summary>
        public static string SafeName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return "_";
            }

            var chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (!char.IsLetterOrDigit(chars[i]) && chars[i] != '-' && chars[i] != '_' && chars[i] != '.')
                {
                    chars[i] = '_';
                }
            }

            var safe = new string(chars);
            return safe == "." || safe == ".." ? "_" : safe;
        }

        /// <summary>
        /// Reads a file holding one id, or makes a new one (a GUID as 32 hex digits), writes it there and returns it.
        /// </summary>
        public static string ReadOrMakeId(string fileName)
        {
            var path = Path.Combine(Get(), fileName);
            if (File.Exists(path))
            {
                var id = File.ReadAllText(path).Trim();
                if (id.Length > 0)
                {
                    return id;
                }
            }

            var newId = Guid.NewGuid().ToString("N");
            File.WriteAllText(path, newId);
            return newId;
        }

        public static void WriteId(string fileName, string id)
        {
            File.WriteAllText(Path.Combine(Get(), fileName), id);
        }
    }
}
