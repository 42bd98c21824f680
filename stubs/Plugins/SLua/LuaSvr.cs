// Stand-in for SLua's LuaSvr, LuaSvrFlag and the attributes the scripts mark classes and binders with.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SLua
{
    [Flags]
    public enum LuaSvrFlag
    {
        LSF_BASIC = 0,
        /// <summary>Accepted; the stand-in has no remote debugger to start.</summary>
        LSF_DEBUG = 1,
    }

    /// <summary>
    /// Creates the Lua state, registers the bound classes and runs the main script.
    /// </summary>
    public class LuaSvr
    {
        public static LuaState mainState { get; private set; }

        public LuaState luaState { get; private set; }

        public LuaSvr()
        {
            luaState = new LuaState();
            mainState = luaState;
        }

        /// <summary>
        /// Runs every [LuaBinder] class's GetBindList() in the order of their numbers, then the
        /// UnityEvent wrappers (SLua.LuaUnityEvent_*), reporting progress in percent to tick,
        /// and calls complete when all are registered.
        /// </summary>
        public void init(Action<int> tick, Action complete, LuaSvrFlag flag = LuaSvrFlag.LSF_BASIC)
        {
            var assemblies = scriptAssemblies();
            var binders = assemblies.SelectMany(types)
                .Select(t => new { type = t, attr = (LuaBinderAttribute)Attribute.GetCustomAttribute(t, typeof(LuaBinderAttribute)) })
                .Where(b => b.attr != null)
                .OrderBy(b => b.attr.order)
                .ToList();
            var regs = new List<Action<IntPtr>>();
            foreach (var b in binders)
                regs.AddRange((Action<IntPtr>[])b.type.GetMethod("GetBindList").Invoke(null, null));
            foreach (var t in assemblies.SelectMany(types).Where(t => t.Namespace == "SLua" && t.Name.StartsWith("LuaUnityEvent_") && typeof(LuaObject).IsAssignableFrom(t)))
                regs.Add((Action<IntPtr>)Delegate.CreateDelegate(typeof(Action<IntPtr>), t.GetMethod("reg", BindingFlags.Public | BindingFlags.Static)));

            for (int i = 0; i < regs.Count; i++)
            {
                regs[i](luaState.L);
                if (tick != null) tick((i + 1) * 100 / regs.Count);
            }
            if (tick != null && regs.Count == 0) tick(100);
            if (complete != null) complete();
        }

        /// <summary>Runs the script main (read through LuaState's loader) and then its global main().</summary>
        public object start(string main)
        {
            if (string.IsNullOrEmpty(main)) return null;
            byte[] bytes = LuaState.loadFile(main);
            if (bytes == null) throw new Exception("can not find the main script " + main);
            object ret;
            if (!luaState.doBuffer(bytes, main, out ret)) return null;
            var f = luaState["main"] as LuaFunction;
            return f != null ? f.call() : ret;
        }

        /// <summary>This assembly and those built on it, as Unity's script assemblies.</summary>
        static Assembly[] scriptAssemblies()
        {
            var self = typeof(LuaSvr).Assembly;
            string name = self.GetName().Name;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == self || a.GetReferencedAssemblies().Any(r => r.Name == name))
                .ToArray();
        }

        static IEnumerable<Type> types(Assembly a)
        {
            try { return a.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
    public class CustomLuaClassAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }

    /// <summary>Marks a class whose static GetBindList() LuaSvr runs; lower numbers run first.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class LuaBinderAttribute : Attribute
    {
        public int order;

        public LuaBinderAttribute(int order)
        {
            this.order = order;
        }
    }

    public class Lua3rdDLL
    {
        /// <summary>Names the Lua module a native luaopen_ function opens.</summary>
        [AttributeUsage(AttributeTargets.Method)]
        public class LualibRegAttribute : Attribute
        {
            public string luaName;

            public LualibRegAttribute(string luaName)
            {
                this.luaName = luaName;
            }
        }
    }
}
