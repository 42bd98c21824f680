/*
 * A keyed list of GameObject references set in the inspector. After deserialization it is rebuilt
 * into a dictionary for lookup by key. The lookups log an error and return null for unknown keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UICollections : MonoBehaviour, ISerializationCallbackReceiver
{
    private Dictionary<string, GameObject> _referenceMap;

    [Serializable]
    public class UIReference
    {
        [SerializeField]
        private string _key;
        [SerializeField]
        private GameObject _target;

        public string key => _key;
        public GameObject gameObject => _target;
        public bool isAlive => gameObject != null;
    }

    [SerializeField]
    private List<UIReference> _references = new List<UIReference>();
    
    public void OnAfterDeserialize()
    {
        // The map exists only after deserialization; until then Count and the lookups have no map
        // to read.
        _referenceMap = new Dictionary<string, GameObject>(_references.Count);
        for (int i = 0; i < _references.Count; i++)
        {
            var key = _references[i].key;
            if (_referenceMap.ContainsKey(key)) {
                // A duplicate key aborts the rebuild by throwing during deserialization.
                throw new Exception("dupliate key:" + key);
            }
            _referenceMap.Add(key, _references[i].gameObject);
        }
    }

    public int Count => _referenceMap.Count;

    public void OnBeforeSerialize()
    {
    }

    public Component GetComponent(string key, Type type)
    {
        if (_referenceMap.ContainsKey(key))
        {
            var go = _referenceMap[key];
            // A key whose target was destroyed gets a separate error from a key that is absent.
            if (go == null)
            {
                Debug.LogError("Missing reference :" + key,gameObject);
                return null;
            }

            return _referenceMap[key].gameObject.GetComponent(type);
        }

        Debug.LogError(name + ",UICollections not contains :"+ key,gameObject);
        return null;
    }

    public GameObject Get(string key)
    {
        if (_referenceMap.ContainsKey(key))
        {
            return _referenceMap[key].gameObject;
        }

        Debug.LogError(name + ",UICollections not contains :" + key, gameObject);
        return null;
    }

    public bool Contains(string key)
    {
        // True even when the referenced object has been destroyed.
        if (_referenceMap.ContainsKey(key))
            return true;
        return false;
    }
}
