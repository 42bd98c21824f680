// Stand-in for MaskableGraphic.RecalculateMasking: no stencil is computed, so the graphic only
// rebuilds its material.
namespace UnityEngine.UI
{
    public abstract partial class MaskableGraphic
    {
        public virtual void RecalculateMasking() { SetMaterialDirty(); }
    }
}
