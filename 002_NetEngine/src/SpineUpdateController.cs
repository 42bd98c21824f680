/*
 * Stops a SkeletonAnimation from updating while its renderer is not visible to any camera. At
 * Start the animation is switched off if the renderer is not already visible. The visibility
 * callbacks then switch it on and off. The object must have a Renderer, and the SkeletonAnimation
 * is optional.
 */
using UnityEngine;

/// <summary>
/// 此组件标记在骨骼动画上，
/// 当该骨骼动画消失在视野以外时，骨骼动画终止播放！
/// Mark hierarchy for saving cpu.
/// </summary>
public class SpineUpdateController : MonoBehaviour {
	
    void Start()
    {
        var renderer = this.GetComponent<Renderer>();
        if (renderer == null)
        {
            // Without a renderer the visibility callbacks never fire, so Start throws instead of
            // silently doing nothing.
            throw new System.Exception("SpineUpdateController can only be added to gameObject,whilch has renderer");
        }
        else
        {
            // OnBecameInvisible is not raised for a renderer that was never visible, so that
            // starting state is handled here.
            if (!renderer.isVisible)
            {
                SkeletonAnimation spine = this.GetComponent<SkeletonAnimation>();
                if (spine)
                {
                    spine.enabled = false;   
                }
            }
        }
    }

    void OnBecameVisible()
    {
        SkeletonAnimation spine = this.GetComponent<SkeletonAnimation>();
        if (spine)
        {
            spine.enabled = true;
        }
    }

    void OnBecameInvisible()
    {
        SkeletonAnimation spine = this.GetComponent<SkeletonAnimation>();
        if (spine)
        {
            spine.enabled = false;
        }
	}
}
