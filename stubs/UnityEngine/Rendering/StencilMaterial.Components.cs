// Stand-in for UnityEngine.UI.StencilMaterial and the stencil enums of UnityEngine.Rendering: a
// stencil material is a copy of its base with the stencil settings as float properties.
namespace UnityEngine.Rendering
{
    public enum StencilOp { Keep = 0 }

    public enum CompareFunction { NotEqual = 6 }

    public enum ColorWriteMask { All = 15 }
}

namespace UnityEngine.UI
{
    using UnityEngine.Rendering;

    public static class StencilMaterial
    {
        /// <summary>The base itself when there is no stencil to test; otherwise a copy carrying the settings.</summary>
        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction, ColorWriteMask colorWriteMask)
        {
            if (baseMat == null || stencilID <= 0) return baseMat;
            var mat = new Material(baseMat);
            mat.name = baseMat.name + " stencil " + stencilID + " " + compareFunction;
            mat.SetFloat("_Stencil", stencilID);
            mat.SetFloat("_StencilOp", (float)operation);
            mat.SetFloat("_StencilComp", (float)compareFunction);
            return mat;
        }
    }
}
