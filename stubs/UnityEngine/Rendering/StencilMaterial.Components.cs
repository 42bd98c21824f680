// Stand-in for UnityEngine.UI.StencilMaterial and the stencil enums of UnityEngine.Rendering: a
// stencil material is a copy of its base with the stencil settings as float properties, shared by
// every caller asking for the same base and settings.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum StencilOp { Keep = 0, Zero = 1, Replace = 2, IncrementSaturate = 3, DecrementSaturate = 4, Invert = 5, IncrementWrap = 6, DecrementWrap = 7 }

    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }

    [System.Flags]
    public enum ColorWriteMask { Alpha = 1, Blue = 2, Green = 4, Red = 8, All = 15 }
}

namespace UnityEngine.UI
{
    using UnityEngine.Rendering;

    public static class StencilMaterial
    {
        class MatEntry
        {
            public Material baseMat, customMat;
            public int count, stencilId, readMask, writeMask;
            public StencilOp operation;
            public CompareFunction compareFunction;
            public ColorWriteMask colorMask;
        }

        static readonly List<MatEntry> m_List = new List<MatEntry>();

        static StencilMaterial() { PlayerLoop.onReset += m_List.Clear; }

        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction, ColorWriteMask colorWriteMask)
        {
            return Add(baseMat, stencilID, operation, compareFunction, colorWriteMask, 255, 255);
        }

        /// <summary>The base itself when no stencil is asked for; otherwise a shared copy carrying the settings.</summary>
        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction, ColorWriteMask colorWriteMask, int readMask, int writeMask)
        {
            if ((stencilID <= 0 && colorWriteMask == ColorWriteMask.All) || baseMat == null) return baseMat;
            foreach (var e in m_List)
                if (e.baseMat == baseMat && e.stencilId == stencilID && e.operation == operation && e.compareFunction == compareFunction
                    && e.readMask == readMask && e.writeMask == writeMask && e.colorMask == colorWriteMask)
                {
                    e.count++;
                    return e.customMat;
                }
            var entry = new MatEntry
            {
                count = 1, baseMat = baseMat, stencilId = stencilID, operation = operation, compareFunction = compareFunction,
                readMask = readMask, writeMask = writeMask, colorMask = colorWriteMask,
                customMat = new Material(baseMat) { hideFlags = HideFlags.HideAndDontSave },
            };
            entry.customMat.name = string.Format("Stencil Id:{0}, Op:{1}, Comp:{2}, WriteMask:{3}, ReadMask:{4}, ColorMask:{5} ({6})",
                stencilID, operation, compareFunction, writeMask, readMask, colorWriteMask, baseMat.name);
            entry.customMat.SetFloat("_Stencil", stencilID);
            entry.customMat.SetFloat("_StencilOp", (float)operation);
            entry.customMat.SetFloat("_StencilComp", (float)compareFunction);
            entry.customMat.SetFloat("_StencilReadMask", readMask);
            entry.customMat.SetFloat("_StencilWriteMask", writeMask);
            entry.customMat.SetFloat("_ColorMask", (float)colorWriteMask);
            m_List.Add(entry);
            return entry.customMat;
        }

        public static void Remove(Material customMat)
        {
            if (customMat == null) return;
            var e = m_List.Find(x => x.customMat == customMat);
            if (e == null || --e.count > 0) return;
            Object.DestroyImmediate(e.customMat);
            m_List.Remove(e);
        }

        public static void ClearAll()
        {
            foreach (var e in m_List) Object.DestroyImmediate(e.customMat);
            m_List.Clear();
        }
    }
}
