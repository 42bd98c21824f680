// Stand-in for spine-unity's SkeletonUtilityBone: a transform standing for a skeleton bone by name.
using UnityEngine;

public class SkeletonUtilityBone : MonoBehaviour
{
    public string boneName;
}
