// Stand-in for UnityEngine.JsonUtility: JSON of the fields Unity serializes (public or [SerializeField], not static, readonly or [NonSerialized]), through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            // A null field holding a [Serializable] class is written as null here, while Unity
            // writes a default instance of that class in its place.
            return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json)
        {
            return (T) FromJson(json, typeof(T));
        }

        /// <summary>
        /// This stub also parses into types derived from Object and into top-level arrays or simple
        /// values, while Unity supports only plain classes and structs here and throws for Object
        /// types.
        /// </summary>
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject(json, type, Settings);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        private class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                var types = new List<Type>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                {
                    types.Insert(0, t);
                }

                foreach (var t in types)
                {
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((field.IsPublic || field.GetCustomAttribute<SerializeField>() != null)
                            && !field.IsInitOnly && field.GetCustomAttribute<NonSerializedAttribute>() == null && IsSerializable(field.FieldType))
                        {
                            members.Add(field);
                        }
                    }
                }

                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                property.Ignored = false;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }

                return contract;
            }

            /// <summary>What Unity serializes in a field: simple values, Unity's value types, [Serializable] classes and structs, and arrays and lists of these.</summary>
            private static bool IsSerializable(Type type)
            {
                if (type.IsArray)
                {
                    return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
                }

                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return IsSerializableElement(type.GetGenericArguments()[0]);
                }

                return IsSerializableElement(type);
            }

            private static bool IsSerializableElement(Type type)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
                {
                    return true;
                }

                // Fields that refer to Object types are left out here, while Unity's ToJson writes
                // them as an instanceID.
                if (typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.IsArray
                    || typeof(Delegate).IsAssignableFrom(type) || type.IsGenericTypeDefinition)
                {
                    return false;
                }

                if (type.IsValueType && type.Namespace == "UnityEngine")
                {
                    return true;
                }

                if (type.Namespace != null && type.Namespace.StartsWith("System"))
                {
                    return false;
                }

                return type.GetCustomAttribute<SerializableAttribute>() != null && !type.GetInterfaces().Contains(typeof(System.Collections.IEnumerable));
            }
        }
    }
}
