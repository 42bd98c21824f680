/*
 * ScriptableObject asset, created from the asset menu, that holds a serialized array of other
 * ScriptableObject references.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PreloadAssets")]
public class PreloadAssets : ScriptableObject {
	[SerializeField]
	private ScriptableObject[] _assets;
}
