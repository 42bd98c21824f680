/*
 * Turns curve assets into easing functions: EaseCurve wraps an AnimationCurve sampled by Ease, and
 * CustomEase loads such assets by name through a replaceable loader, Resources.Load by default,
 * caching each one found so later lookups reuse it.
 */
using UnityEngine;
using System.Collections.Generic;
namespace UAnimation
{

    public class EaseCurve:ScriptableObject
    {
        [SerializeField]
        public AnimationCurve curve = new AnimationCurve(); 

        public float Ease(float t)
        {
            return curve.Evaluate(t);
        }
    }

    static public class CustomEase
    {
        static public System.Func<string, EaseCurve> loader = UnityEngine.Resources.Load<EaseCurve>;

        static Dictionary<string, EaseCurve> _curveMap = new Dictionary<string, EaseCurve>();

        static public Tween.EaseFunction GetEaseFunc(string name)
        {
            if(!_curveMap.ContainsKey(name))
            {
                EaseCurve curve = loader(name);
                if(curve!=null)
                {
                    _curveMap.Add(name, curve);
                }
                else
                {
                    Debug.LogErrorFormat("Can not find a curve named: {0} at path:{1} ", name, name+".asset");
                }
            }
            // The returned delegate is bound to the cached asset, so edits to its curve affect
            // every tween using it.
            return _curveMap[name].Ease;
        }

    }
}
