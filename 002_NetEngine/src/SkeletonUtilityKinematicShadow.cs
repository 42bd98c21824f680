/*
 * Builds a hidden physics copy of this object at Start and then lets physics run only on the copy.
 * The original loses its joints, rigidbodies and colliders. The copy keeps those but loses this
 * script and its SkeletonUtilityBone components once pairing is done. Each physics step moves the
 * copy's root rigidbody to this transform's pose. It then writes each paired copy bone's local
 * pose back onto the matching original bone. shadowTable maps each copy bone to its original.
 */
using UnityEngine;

public class SkeletonUtilityKinematicShadow : MonoBehaviour {
    public Transform parent;
    System.Collections.Generic.Dictionary<Transform, Transform> shadowTable;
    GameObject shadowRoot;
    public bool hideShadow = true;

    void Start () {
        // The clone includes this component, which is why it is destroyed on the copy below.
        shadowRoot = (GameObject)Object.Instantiate(gameObject);
        if (hideShadow) shadowRoot.hideFlags = HideFlags.HideInHierarchy;

        if (parent == null)
            shadowRoot.transform.parent = transform.root;
        else
            shadowRoot.transform.parent = parent;

        shadowTable = new System.Collections.Generic.Dictionary<Transform, Transform>();
        Destroy(shadowRoot.GetComponent<SkeletonUtilityKinematicShadow>());
        shadowRoot.transform.position = transform.position;
        shadowRoot.transform.rotation = transform.rotation;

        // scale is the world length of one local x unit, so a lossy scale of 2 gives 2.
        Vector3 b1Pos = transform.TransformPoint(Vector3.right);
        float scale = Vector3.Distance(transform.position, b1Pos);

        // The copy is reset to unit scale, and each joint's connectedAnchor is multiplied by scale
        // to compensate.
        shadowRoot.transform.localScale = Vector3.one;

        Joint[] joints = shadowRoot.GetComponentsInChildren<Joint>();
        for (int i = 0; i < joints.Length; i++) {
            joints[i].connectedAnchor *= scale;
        }

        Joint[] destroyJoints = GetComponentsInChildren<Joint>();
        for (int i = 0; i < destroyJoints.Length; i++) {
            Destroy(destroyJoints[i]);
        }
        Rigidbody[] destroyBodies = GetComponentsInChildren<Rigidbody>();
        for (int i = 0; i < destroyBodies.Length; i++) {
            Destroy(destroyBodies[i]);
        }
        Collider[] destroyColliders = GetComponentsInChildren<Collider>();
        for (int i = 0; i < destroyColliders.Length; i++) {
            Destroy(destroyColliders[i]);
        }

        //remove skeleton utility from shadow
        SkeletonUtilityBone[] bones = shadowRoot.GetComponentsInChildren<SkeletonUtilityBone>();
        SkeletonUtilityBone[] nonshadowBones = GetComponentsInChildren<SkeletonUtilityBone>();
        for (int i = 0; i < nonshadowBones.Length; i++) {
            // The object carrying this script is skipped; only its descendant bones are paired.
            if (nonshadowBones[i].gameObject == this.gameObject) continue;
            for (int o = 0; o < bones.Length; o++) {
                // Only copy bones that carry a Rigidbody are paired, and each original bone takes
                // the first copy bone with the same boneName.
                if (bones[o].GetComponent<Rigidbody>() == null) continue;
                if (bones[o].boneName == nonshadowBones[i].boneName) {
                    shadowTable.Add(bones[o].transform, nonshadowBones[i].transform);
                    break;
                }
            }
        }

        for (int i = 0; i < bones.Length; i++)
            Destroy(bones[i]);
    }

    /// <summary>
    /// Requires a Rigidbody on the copy's root, which is this object's clone.
    /// </summary>
    void FixedUpdate () {
        shadowRoot.GetComponent<Rigidbody>().MovePosition(transform.position);
        shadowRoot.GetComponent<Rigidbody>().MoveRotation(transform.rotation);

        foreach (System.Collections.Generic.KeyValuePair<Transform, Transform> pair in this.shadowTable) {
            pair.Value.localPosition = pair.Key.localPosition;
            pair.Value.localRotation = pair.Key.localRotation;
        }
    }
}
