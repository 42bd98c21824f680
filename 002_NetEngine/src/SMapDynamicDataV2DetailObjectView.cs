/*
 * Component that ties one SMapDynamicDataDetailObject to a scene object; it holds only the
 * reference.
 */
using UnityEngine;
using LitJson;

public class SMapDynamicDataV2DetailObjectView : MonoBehaviour
{
    public SMapDynamicDataDetailObject data;
}
