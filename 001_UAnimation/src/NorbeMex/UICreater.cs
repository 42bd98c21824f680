/*
 * Creates a stock uGUI button through DefaultControls with empty resources, attaches
 * UICommonButton to it and returns that component.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace NorbeMex
{
    public class UICreater
    {
        public static UICommonButton CreateButton()
        {
            var button = UnityEngine.UI.DefaultControls.CreateButton(new UnityEngine.UI.DefaultControls.Resources());
            return button.gameObject.AddComponent<UICommonButton>();
        }
    }
}
