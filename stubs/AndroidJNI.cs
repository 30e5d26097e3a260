// Stand-in for Unity's Android JNI bridge: the phone is a device that is not here, so every call
// answers a new blank object where an object is asked for and the default value otherwise.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        protected static T Blank<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("") : default; }

        public T Call<T>(string methodName, params object[] args) { return Blank<T>(); }
        public void Call(string methodName, params object[] args) { }
        public T Get<T>(string fieldName) { return Blank<T>(); }
        public T GetStatic<T>(string fieldName) { return Blank<T>(); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
