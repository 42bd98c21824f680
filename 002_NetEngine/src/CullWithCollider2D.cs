/*
 * Turns a target object on or off as 2D trigger colliders enter and leave this object's trigger.
 * Update keeps the target's active state matched to the last trigger event.
 */
using UnityEngine;

public class CullWithCollider2D : MonoBehaviour
{
    public GameObject target;

    bool _inTrigger;

    void Awake()
    {
        // LayerMask.NameToLayer returns -1 when no layer named MAP_CULLING exists.
        this.gameObject.layer = LayerMask.NameToLayer("MAP_CULLING");
        
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        target.SetActive(true);
        // _inTrigger reflects only the most recent enter or exit event from any collider, not a
        // count of overlapping colliders.
        _inTrigger = true;
    }

    void OnTriggerExit2D(Collider2D other)
    {
        target.SetActive(false);
        _inTrigger = false;
    }

    public bool isTargetActive
    {
        get
        {
            return target.activeSelf;
        }
    }

    private void OnEnable()
    {
        if (target == null)
        {
            target = this.gameObject;
        }
        target.SetActive(true);
    }

    //silly, cause setActive(true,false) event can't fired in editor mode,so we must manually check status of every update
    void Update()
    {
        // If anything else changes the target's active state, this sets it back to match
        // _inTrigger on the next frame.
        if (this._inTrigger && !isTargetActive)
        {
            target.SetActive(true);
        }else if (!this._inTrigger && isTargetActive)
        {
            target.SetActive(false);
        }
    }
}
