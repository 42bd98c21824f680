/*
 * Resolves a bare file name to the asset path of an entry in the serialized page reference list,
 * returning null when nothing matches.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "DynamicUICollection")]
public class DynamicUIPageCollection : ScriptableObject, ISerializationCallbackReceiver
{
	[SerializeField, ObjectType(typeof(UIAssembly), false)] ObjectLightRef[] _uiPages;

	/// <summary>
	/// Return uiasset path by filename
	/// </summary>
	/// <param name="fileName"></param>
	/// <returns></returns>
	public string FindAssetPath(string fileName)
	{
		// The first match wins, so duplicate names resolve to the earliest entry.
		foreach (var kv in _uiPages)
		{
			string name = kv.fileNameWithoutExtension;
			if (name == fileName)
				return kv.assetPath;
		}
		return null;
	}

	public void OnAfterDeserialize()
	{ }

	public void OnBeforeSerialize()
	{
	}
}
