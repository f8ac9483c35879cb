/*
 * Named lookup of child objects: a serialized key and GameObject list is turned lazily into a
 * dictionary, and each part's activeSelf at build time is recorded so InitActiveStatus can restore
 * it. Get, ContainKeys and Add all go through ReInit, so lookups work even before Awake has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class ObjectPart : MonoBehaviour
{
    [Serializable]
    public class MyDictionaryEntry
    {
        public string key;
        public GameObject value;
    }

    [FormerlySerializedAs("parts")]
    [SerializeField]
    [HideInInspector]
    public List<MyDictionaryEntry> parts;

    private Dictionary<string, GameObject> _myDictionary;
    private Dictionary<string, UnityEngine.Object> _myDictionaryClassBase;
    private Dictionary<string, bool> _activeDict;

    void Awake()
    {
        ReInit();
    }

    private void ReInit(bool force = false)
    {
        if (_myDictionary == null || force)
        {
            _myDictionary = new Dictionary<string, GameObject>();
            _myDictionaryClassBase = new Dictionary<string, UnityEngine.Object>();
            _activeDict = new Dictionary<string, bool>();
            foreach (MyDictionaryEntry pair in parts)
            {
                // The first entry for a key wins, and entries whose object is missing are skipped.
                if (!_myDictionary.ContainsKey(pair.key) && pair.value != null)
                {
                    _myDictionary.Add(pair.key, pair.value);
                    _activeDict.Add(pair.key, pair.value.activeSelf);
                }
            }
        }
    }

    /// <summary>
    /// Restores the active states recorded by the last ReInit, so a build must already have
    /// happened.
    /// </summary>
    public void InitActiveStatus()
    {
        foreach (string k in _activeDict.Keys)
        {
            _myDictionary[k].SetActive(_activeDict[k]);
        }
    }

    public GameObject Get(string key)
    {
        ReInit();
        // A missing key is logged and null is returned instead of throwing.
        if (_myDictionary.ContainsKey(key))
            return _myDictionary[key].gameObject;
        else
            Debug.Log("Parts Error " + key);
        return null;
    }

    public T Get<T>(string key)
    {
        var g = Get(key);
        return g == null ? default(T) : g.GetComponent<T>();
    }

    public void Add(string key, GameObject g)
    {
        MyDictionaryEntry e = new MyDictionaryEntry();
        e.key = key;
        e.value = g;
        if (parts == null)
            parts = new List<MyDictionaryEntry>();
        parts.Add(e);
        // Forcing the rebuild also re-records the active state of every part as it is now.
        ReInit(true);
    }

    public bool ContainKeys(string key)
    {
        ReInit();
        if (_myDictionary == null)
            return false;
        return _myDictionary.ContainsKey(key);
    }
}
