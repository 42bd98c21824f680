/*
 * Component that ties an SMapObject asset to a scene object; it holds only that reference.
 */
using UnityEngine;

public class SMapCommonObjectController : MonoBehaviour {

	public SMapObject obj;
}
