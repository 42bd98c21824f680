/*
 * Tags a GameObject with a string ID and name/value parameters. A static registry maps each ID to
 * every live instance: entries are added in Awake and removed in OnDestroy, and FindUI looks them
 * up. The parameters are serialized as two parallel lists and rebuilt into a dictionary after
 * deserialization.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIIdentifier : MonoBehaviour, ISerializationCallbackReceiver
{
	[SerializeField]
	private string _identifier;

	private Dictionary<string, string> _params = new Dictionary<string, string>();

	[SerializeField]
	List<string> _pNames = new List<string>();

	[SerializeField]
	List<string> _pValues = new List<string>();

	/// <summary>
	/// Several objects may share one ID; each list keeps registration order.
	/// </summary>
	static Dictionary<string, List<UIIdentifier>> _caches = new Dictionary<string, List<UIIdentifier>>();

	public static System.Action<UIIdentifier> onLoaded;

    /// <summary>
    /// 通过id从内存缓存查找UI
    /// </summary>
    /// <param name="id">ID.</param>
    public static UIIdentifier[] FindUIs(string id)
	{
		if (_caches.ContainsKey(id))
			return _caches[id].ToArray();
		return new UIIdentifier[0];
	}

    /// <summary>
    /// 通过ID查找UI节点
    /// </summary>
    /// <returns>The UI with identifier.</returns>
    /// <param name="id">Identifier.</param>
    public static UIIdentifier FindUI(string id)
	{
		var uis = FindUIs(id);
		if (uis.Length == 0)
			return null;
		// The first instance to register with this ID, in Awake order.
		return uis[0];
	}

    public static UIIdentifier FindUIActive(string id)
    {
        var uis = FindUIs(id);
        for (int i = 0; i < uis.Length; i++)
        {
            // Picks the first registered instance that is active in the hierarchy and skips
            // inactive ones.
            if (uis[i].gameObject.activeInHierarchy)
                return uis[i];
        }

        return null;
    }
    void Awake()
	{
		if (!_caches.ContainsKey(_identifier)) {
			_caches.Add (_identifier, new List<UIIdentifier> ());
		}
		_caches [_identifier].Add (this);

        // Raised after registration, so a handler can already find this object by its ID.
        if(onLoaded != null)
            onLoaded(this);
	}

	void OnDestroy()
	{
		if (!_caches.ContainsKey(_identifier))
			return;

		_caches[_identifier].Remove(this);
	}

    #region editor
    public void CopyFrom(UIIdentifier source)
    {
		// Outside play mode only; in play mode it logs an error but still copies.
		if(Application.isPlaying)
			Debug.LogError("set_id only can be called in editorMode");
		
        _identifier = source.ID;
        _pNames.Clear();
        _pValues.Clear();
        for (int i = 0; i < source._pNames.Count; i++)
        {
            _pNames.Add(source._pNames[i]);
        }
        for (int i = 0; i < source._pValues.Count; i++)
        {
            _pValues.Add(source._pValues[i]);
        }
        // Rebuilds the dictionary at once so Get reflects the copied parameters.
        OnAfterDeserialize();
    }
    #endregion

    #region public
    public string ID
    {
        get { return _identifier; }
    }

    public string Get(string key)
    {
        if (!Contains(key))
            return null;
        return _params[key];
    }

    public int paramsCount => _params.Count;

	public bool Contains(string key)
	{
		return _params.ContainsKey(key);
	}
	#endregion

	#region serialization
	public void OnAfterDeserialize()
	{
		_params.Clear();
		for (int i = 0; i < _pNames.Count; i++)
		{
			// Names and values are paired by index, so _pValues needs at least as many items as
			// _pNames, and a repeated name throws from Add.
			_params.Add(_pNames[i], _pValues[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		_pNames.Clear();
		_pValues.Clear();
		foreach (var item in _params)
		{
			_pNames.Add(item.Key);
			_pValues.Add(item.Value);
		}
	}
    #endregion
}
