/*
 * Chooses a tween's ease function either from a static method located by name through reflection
 * or from an EaseCurve asset, and falls back to Tween.EaseFunc.EaseLinear when neither is set.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UAnimation
{
    /// <summary>
    /// 缓动函数选择：代码实现（程序集/类型/方法）或曲线资源
    /// </summary>
    [Serializable]
    public class EaseFuncSelector
    {
        public bool codeImplements;

        public EaseCurve curve;

        public string funcLongName;

        /// <summary>
        /// The list of loaded assemblies is read once on first use and then shared by every
        /// selector, so assemblies loaded later are not searched.
        /// </summary>
        private static Assembly[] _assemblys;

        public EaseFuncSelector()
        {
        }

        public static Assembly[] assemblys
        {
            get
            {
                if (_assemblys == null)
                {
                    _assemblys = AppDomain.CurrentDomain.GetAssemblies();
                }

                return _assemblys;
            }
        }

        public Tween.EaseFunction func
        {
            get
            {
                if (codeImplements)
                {
                    if (string.IsNullOrEmpty(funcLongName))
                    {
                        return Tween.EaseFunc.EaseLinear;
                    }

                    // funcLongName holds three slash-separated parts: the assembly's simple name,
                    // the full type name, and the name of a public static method whose signature
                    // fits Tween.EaseFunction.
                    var longNames = funcLongName.Split('/');
                    var assembly = assemblys.First(arg => arg.GetName().Name == longNames[0]);
                    var type = assembly.GetType(longNames[1]);
                    var method = type.GetMethod(longNames[2], BindingFlags.Static | BindingFlags.Public);
                    if (method == null)
                    {
                        return Tween.EaseFunc.EaseLinear;
                    }

                    return (Tween.EaseFunction)Delegate.CreateDelegate(typeof(Tween.EaseFunction), method);
                }

                if (curve == null)
                {
                    return Tween.EaseFunc.EaseLinear;
                }

                return curve.Ease;
            }
        }

        public bool hasFunc
        {
            get
            {
                // && binds tighter than ||, so a non-null curve makes this true even when
                // codeImplements is false.
                return codeImplements && !string.IsNullOrEmpty(funcLongName) || curve != null;
            }
        }
    }
}
