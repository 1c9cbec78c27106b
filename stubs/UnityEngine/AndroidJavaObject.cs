// Stand-in for UnityEngine.AndroidJavaObject: makes the C# replacement class of the Java class's full name (in this assembly) and calls its methods by reflection.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            Type type = typeof(AndroidJavaObject).Assembly.GetType(className);
            if (type == null) throw new Exception("AndroidJavaObject: no class " + className);
            instance = Unwrap(() => Activator.CreateInstance(type, args ?? new object[0]));
        }

        public void Call(string methodName, params object[] args)
        {
            args = args ?? new object[0];
            MethodInfo method = Find(methodName, args);
            if (method == null) throw new Exception("AndroidJavaObject: no method " + instance.GetType().FullName + "." + methodName + " for these arguments");
            Unwrap(() => method.Invoke(instance, args));
        }

        private MethodInfo Find(string name, object[] args)
        {
            foreach (MethodInfo m in instance.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                if (m.Name != name) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length) continue;
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                {
                    Type p = ps[i].ParameterType;
                    fits = args[i] == null ? !p.IsValueType : p.IsInstanceOfType(args[i]);
                }
                if (fits) return m;
            }
            return null;
        }

        // Throws what the called code threw, not the reflection wrapper.
        private static object Unwrap(Func<object> call)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
