// Stand-in for UnityEngine.AndroidJavaClass / AndroidJavaObject (Unity engine): plain holders; there is no Java VM,
// so every call does nothing and returns the default value.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        internal AndroidJavaObject() { }

        public ReturnType Call<ReturnType>(string methodName, params object[] args) => Default<ReturnType>();
        public FieldType GetStatic<FieldType>(string fieldName) => Default<FieldType>();
        public void Dispose() { }

        static T Default<T>()
        {
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject();
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
