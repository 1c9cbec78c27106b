// Stand-in for UnityEngine.AndroidJavaObject: makes the C# replacement (in stubs/) of the Java
// class of that full name and calls its methods by name.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            instance = Activator.CreateInstance(typeof(AndroidJavaObject).Assembly.GetType(className, true), args);
        }

        public void Call(string methodName, params object[] args)
        {
            instance.GetType().GetMethods().First(m => m.Name == methodName && m.GetParameters().Length == args.Length).Invoke(instance, args);
        }
    }
}
