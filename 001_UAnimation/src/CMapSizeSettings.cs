using UnityEngine;

/// <summary>
/// Only holds the map size set in the inspector.
/// </summary>
public class CMapSizeSettings : MonoBehaviour
{
	public int mapWidth = 5760;
    public int mapHeight = 1280;

    // Use this for initialization
    void Start ()
     {


    }
	
	// Update is called once per frame
	void Update ()
     {
    }

 
}
