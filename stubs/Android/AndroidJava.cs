// Stand-in for Unity's bridge to Java (AndroidJavaObject / AndroidJavaClass): a Java class name reaches the stand-in class
// of the same full name in this assembly (com.unity3d.player.UnityPlayer, java.lang.String, java.lang.reflect.Array,
// com.selledor.unity3d.PPFacade), and a call finds the public method by name and by its arguments, as JNI does.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's AndroidJavaObject, this class is not IDisposable. Its lookup failures are
    /// plain System.Exception objects carrying a Java-style message, where Unity throws
    /// AndroidJavaException.
    /// </summary>
    public class AndroidJavaObject
    {
        readonly Type type;
        // The stand-in instance; for a class, null (the object stands for the class itself).
        readonly object instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = FindClass(className);
            object[] a = Unwrap(args);
            foreach (ConstructorInfo c in type.GetConstructors())
                if (Fits(c.GetParameters(), a)) { instance = Run(() => c.Invoke(a)); return; }
            throw new Exception("java.lang.NoSuchMethodError: no constructor with " + a.Length + " arguments in class " + className);
        }

        internal AndroidJavaObject(Type type, object instance)
        {
            this.type = type;
            this.instance = instance;
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, false, args); }
        public T Call<T>(string methodName, params object[] args) { return Result<T>(Invoke(methodName, false, args)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, true, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(Invoke(methodName, true, args)); }

        public T GetStatic<T>(string fieldName)
        {
            FieldInfo f = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (f != null) return Result<T>(f.GetValue(null));
            PropertyInfo p = type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (p != null) return Result<T>(p.GetValue(null));
            throw new Exception("java.lang.NoSuchFieldError: no static field with name='" + fieldName + "' in class " + type.FullName);
        }

        object Invoke(string methodName, bool isStatic, object[] args)
        {
            object[] a = Unwrap(args);
            // On an AndroidJavaClass, instance is null, so a non-static Call always throws here.
            // In Unity, an AndroidJavaClass also wraps the java.lang.Class object, whose own
            // methods can be called.
            if (isStatic || instance != null)
                foreach (MethodInfo m in type.GetMethods(BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance)))
                    if (m.Name == methodName && Fits(m.GetParameters(), a)) return Run(() => m.Invoke(isStatic ? null : instance, a));
            throw new Exception("java.lang.NoSuchMethodError: no " + (isStatic ? "static" : "non-static") + " method with name='"
                + methodName + "' and " + a.Length + " arguments in class " + type.FullName);
        }

        internal static Type FindClass(string className)
        {
            Type t = typeof(AndroidJavaObject).Assembly.GetType(className);
            if (t == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
            return t;
        }

        // An AndroidJavaObject argument goes over as the object it wraps (a class as its Type).
        static object[] Unwrap(object[] args)
        {
            if (args == null) return new object[0];
            object[] a = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                AndroidJavaObject o = args[i] as AndroidJavaObject;
                a[i] = o == null ? args[i] : (o.instance ?? o.type);
            }
            return a;
        }

        static bool Fits(ParameterInfo[] ps, object[] a)
        {
            if (ps.Length != a.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                Type p = ps[i].ParameterType;
                if (a[i] == null ? p.IsValueType : !p.IsInstanceOfType(a[i])) return false;
            }
            return true;
        }

        static T Result<T>(object r)
        {
            if (r == null) return default(T);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(r.GetType(), r);
            return (T)r;
        }

        // An exception thrown on the Java side comes out as itself.
        static object Run(Func<object> call)
        {
            try { return call(); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null) { }
    }
}
