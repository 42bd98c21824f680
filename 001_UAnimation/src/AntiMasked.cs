/*
 * Makes a UI graphic draw only where the stencil buffer differs from its mask's reference value,
 * so it shows outside the mask rather than inside it. Enabling or disabling the component marks
 * the material dirty, so uGUI applies or removes the modifier.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AntiMasked : MonoBehaviour,UnityEngine.UI.IMaterialModifier {

    void OnEnable() {
        GetComponent<Graphic>().SetMaterialDirty();
    }

    void OnDisable()
    {
        GetComponent<Graphic>().SetMaterialDirty();
    }

    //UI材质修改
    public Material GetModifiedMaterial(Material baseMaterial)
    {
        if (!enabled)
            return baseMaterial;

        // The reference value is read from the base material that the mask has already set up.
        int stencilId = (int)baseMaterial.GetFloat("_Stencil");
        return UnityEngine.UI.StencilMaterial.Add(baseMaterial, stencilId, UnityEngine.Rendering.StencilOp.Keep, UnityEngine.Rendering.CompareFunction.NotEqual, UnityEngine.Rendering.ColorWriteMask.All);
    }

}
