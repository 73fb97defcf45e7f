// Stand-in for UnityEngine.ScriptableObject: a data asset made by CreateInstance, which runs its Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject) Activator.CreateInstance(type, true);
            instance.name = "";
            foreach (var message in new[] { "Awake", "OnEnable" })
            {
                var method = Component.FindMethod(type, message);
                if (method != null && method.GetParameters().Length == 0)
                {
                    method.Invoke(instance, null);
                }
            }

            return instance;
        }
    }
}
