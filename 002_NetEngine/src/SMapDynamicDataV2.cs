/*
 * Plain data for a named set of detail objects that belong to the map given by mapName.
 */
using UnityEngine;

public class SMapDynamicDataV2
{
    public string name;
    public string mapName;
    public SMapDynamicDataDetailObject[] objects;

}
