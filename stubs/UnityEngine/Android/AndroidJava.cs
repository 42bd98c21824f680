// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy):
// a plain stand-in that lets the Android-only paths run. The "Java side" is C# classes registered
// under Java class names (AndroidJavaRuntime.Register); calls, fields and statics are matched by
// name through reflection. A few device classes are built in (see AndroidDevice.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>The registry of stand-in Java classes, by Java class name.</summary>
    public static class AndroidJavaRuntime
    {
        static readonly Dictionary<string, Type> _classes = new Dictionary<string, Type>();
        static bool _builtIns;

        /// <summary>Makes <paramref name="backing"/> answer for the Java class <paramref name="javaClassName"/>.</summary>
        public static void Register(string javaClassName, Type backing)
        {
            if (!_builtIns) { _builtIns = true; AndroidDevice.RegisterBuiltIns(); }
            _classes[javaClassName] = backing;
        }

        internal static Type Find(string javaClassName)
        {
            if (!_builtIns) { _builtIns = true; AndroidDevice.RegisterBuiltIns(); }
            if (_classes.TryGetValue(javaClassName, out var t)) return t;
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + javaClassName);
        }

        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;

        internal static object Unwrap(object a) { return a is AndroidJavaObject o ? o.backing : a; }

        internal static object Invoke(Type type, object target, string name, object[] args)
        {
            args = (args ?? new object[0]).Select(Unwrap).ToArray();
            var flags = Any | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            var m = type.GetMethods(flags).FirstOrDefault(x => x.Name == name && Fits(x.GetParameters(), args));
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: " + name);
            var ps = m.GetParameters();
            var converted = args.Select((a, i) => Convert(a, ps[i].ParameterType)).ToArray();
            try { return m.Invoke(target, converted); }
            catch (TargetInvocationException ex) { throw ex.InnerException is AndroidJavaException j ? j : new AndroidJavaException(ex.InnerException.Message); }
        }

        static bool Fits(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                var a = args[i];
                if (a == null) { if (ps[i].ParameterType.IsValueType) return false; continue; }
                if (!ps[i].ParameterType.IsInstanceOfType(a) && !(a is IConvertible && typeof(IConvertible).IsAssignableFrom(ps[i].ParameterType))) return false;
            }
            return true;
        }

        static object Convert(object a, Type t)
        {
            if (a == null || t.IsInstanceOfType(a)) return a;
            return System.Convert.ChangeType(a, t);
        }

        internal static MemberInfo Member(Type type, string name, bool isStatic)
        {
            var flags = Any | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            return (MemberInfo)type.GetField(name, flags) ?? type.GetProperty(name, flags)
                ?? throw new AndroidJavaException("java.lang.NoSuchFieldError: " + name);
        }

        internal static object Get(Type type, object target, string name)
        {
            var m = Member(type, name, target == null);
            return m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target);
        }

        internal static void Set(Type type, object target, string name, object value)
        {
            var m = Member(type, name, target == null);
            if (m is FieldInfo f) f.SetValue(target, Convert(Unwrap(value), f.FieldType));
            else ((PropertyInfo)m).SetValue(target, Convert(Unwrap(value), ((PropertyInfo)m).PropertyType));
        }

        internal static T Result<T>(object r)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)))
                return r == null ? default(T) : (T)(object)new AndroidJavaObject(r);
            if (r == null) return default(T);
            return (T)Convert(r, typeof(T));
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly object backing;
        internal readonly Type javaType;

        public AndroidJavaObject(string className, params object[] args)
        {
            javaType = AndroidJavaRuntime.Find(className);
            var unwrapped = (args ?? new object[0]).Select(AndroidJavaRuntime.Unwrap).ToArray();
            backing = Activator.CreateInstance(javaType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, unwrapped, null);
        }

        internal AndroidJavaObject(object backing)
        {
            this.backing = backing;
            javaType = backing.GetType();
        }

        internal AndroidJavaObject(Type staticType)
        {
            javaType = staticType;
        }

        public void Call(string methodName, params object[] args) { AndroidJavaRuntime.Invoke(javaType, backing, methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return AndroidJavaRuntime.Result<T>(AndroidJavaRuntime.Invoke(javaType, backing, methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { AndroidJavaRuntime.Invoke(javaType, null, methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return AndroidJavaRuntime.Result<T>(AndroidJavaRuntime.Invoke(javaType, null, methodName, args)); }
        /// <summary>
        /// A C# property of that name answers here as well as a field, while Unity reads only Java
        /// fields.
        /// </summary>
        public T Get<T>(string fieldName) { return AndroidJavaRuntime.Result<T>(AndroidJavaRuntime.Get(javaType, backing, fieldName)); }
        public void Set<T>(string fieldName, T val) { AndroidJavaRuntime.Set(javaType, backing, fieldName, val); }
        public T GetStatic<T>(string fieldName) { return AndroidJavaRuntime.Result<T>(AndroidJavaRuntime.Get(javaType, null, fieldName)); }
        public void SetStatic<T>(string fieldName, T val) { AndroidJavaRuntime.Set(javaType, null, fieldName, val); }
        /// <summary>
        /// This releases nothing, unlike Unity, where Dispose frees the object's Java reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(AndroidJavaRuntime.Find(className)) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        /// <summary>Called by the Java side: runs the C# method of that name.</summary>
        public virtual object Invoke(string methodName, object[] args)
        {
            var wrapped = (args ?? new object[0]).Select(a => a == null || a is string || a.GetType().IsPrimitive || a is AndroidJavaObject ? a : new AndroidJavaObject(a)).ToArray();
            var m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == wrapped.Length);
            if (m == null) throw new AndroidJavaException("No such proxy method: " + javaInterface + "." + methodName);
            try { return m.Invoke(this, wrapped); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
        }
    }
}
