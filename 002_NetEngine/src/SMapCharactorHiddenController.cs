/*
 * Tints a skeleton character and changes its height offset when a Default-layer collider covers
 * the point at its feet. Start needs a SkeletonAnimation on this object and an
 * SMapCharactorRenderer under the parent. CheckHidden runs whenever the position changes and when
 * the character becomes visible.
 */
using UnityEngine;

public class SMapCharactorHiddenController : MonoBehaviour {
	
    private Vector3 lastCheckPosition;
    private SkeletonAnimation spine;
    private SMapCharactorRenderer sMapCharactorRenderer;
    public Vector2 offsetBottom;
    public Color hiddenColor;
    public Color normalColor;
    public float hiddenHeightOffset;

    // Use this for initialization
    void Start () {
        spine = GetComponent<SkeletonAnimation>();
        sMapCharactorRenderer = transform.parent.GetComponentInChildren<SMapCharactorRenderer>();
    }
    
    // Update is called once per frame
    void Update () {
        if (lastCheckPosition!= transform.position)
        {
            CheckHidden();
            lastCheckPosition = transform.position;
        }
    }

    void OnBecameVisible()
    {
        CheckHidden();
    }

    void CheckHidden()
    {
        // offsetBottom moves the probe from the transform to the feet, and only the Default layer
        // is tested.
        var collider = Physics2D.OverlapPoint(new Vector2(transform.position.x, transform.position.y) + offsetBottom, 1 << (LayerMask.NameToLayer("Default")));
        if (collider!=null)
        {
            // A collider with a lower z than the character's real z hides it, which applies
            // hiddenColor and hiddenHeightOffset. Otherwise, or when there is no collider, the
            // normal color and a zero offset are applied.
            if (collider.gameObject.transform.position.z < sMapCharactorRenderer.RealPosition().z)
            {
                SetSpineColor(hiddenColor);
                sMapCharactorRenderer.UpdateHeightOffset(hiddenHeightOffset);
            }
            else
            {
                SetSpineColor(normalColor);
                sMapCharactorRenderer.UpdateHeightOffset(0);
            }
        }else
        {
            SetSpineColor(normalColor);
            sMapCharactorRenderer.UpdateHeightOffset(0);
        }
    }

    void SetSpineColor(Color color)
    {
        spine.color = color;
    }
}
