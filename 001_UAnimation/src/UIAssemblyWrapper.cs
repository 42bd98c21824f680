/*
 * Exposes a parameterless toggle that passes the configured show and hide delays to
 * InvertVisibleDelay.
 */
using UnityEngine;

public class UIAssemblyWrapper : UIAssembly
{
    public float showDelay;
    public float hideDelay;

    #region axis

    public void AutoChangeVisible()
    {
        InvertVisibleDelay(showDelay, hideDelay);
    }
    #endregion
}
