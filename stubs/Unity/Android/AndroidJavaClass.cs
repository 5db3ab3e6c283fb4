// Stands in for Unity's Android bridge: AndroidJavaClass calls the static methods of a Java class.
// The phone's Java side is not here; a class of the phone stand-in (stubs/Unity/Phone) whose full
// name is the Java class name answers instead.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        private readonly Type javaClass;

        public AndroidJavaClass(string className)
        {
            javaClass = typeof(AndroidJavaClass).Assembly.GetType(className)
                ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }

        private object Invoke(string methodName, object[] args)
        {
            MethodInfo m = javaClass.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length)
                ?? throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            return m.Invoke(null, args);
        }
    }
}
