/*
 * Greys out a button's visuals while it is disabled. It listens to UICommonButton's enable-change
 * event and sets the opposite value on a UIEffectGroup.
 */
using UnityEngine;
using System;

namespace NorbeMex
{
    [RequireComponent(typeof(UICommonButton))]
    [System.Obsolete]
    public class  UIButtonGrey: MonoBehaviour
    {
        private UIEffectGroup _effectGroup;
        public UIEffectGroup effectGroup
        {
            get{
                // Adds a new UIEffectGroup on first access rather than searching for one that is
                // already attached.
                if(_effectGroup==null)
                {
                    _effectGroup=gameObject.AddComponent<UIEffectGroup>(); 
                }
                return _effectGroup;
            }
        }

        void Awake()
        {
            var commonBtn=GetComponent<UICommonButton>();
            commonBtn.eventOnEnableChange+=(enable)=>{
                effectGroup.enableGrey=!enable;
            };
            
        }
    }
}
