// Stand-in for Unity's Android Java bridge: this machine is no Android device, so making one throws, as Unity does off Android.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("AndroidJavaObject: Java classes exist only on Android (" + className + ")");
        }

        public T Get<T>(string fieldName)
        {
            throw new Exception("AndroidJavaObject: no Java object");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            throw new Exception("AndroidJavaObject: no Java object");
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new Exception("AndroidJavaObject: no Java object");
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
