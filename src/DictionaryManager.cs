/*
 * Serves parsed JSON data sets by key and keeps each one in an in-memory Hashtable after first
 * use. Init and OnApplicationPause both reset that table and reload an index asset whose "data"
 * node maps each key to a resource id. Get fills the table on first request, from the stored
 * player preference string if one exists, otherwise from the resource the index names, and then
 * writes that resource text into player preferences under the same key. Callers must go through
 * Init first, since Get reads both the table and the index.
 */
using UnityEngine;
using System.Collections;
using System;

public class DictionaryManager: SingletonMonoBehaviour<DictionaryManager>
{
    private const string DICTIONARIES_ASSET = "Dictionaries";
    private const string BUCKET = "http://assets.example/RogueSharks/Resources/";
    private Hashtable dictionaries;

    // Dictionary of our Dictionaries.
    private JSONNode dictionaryInfo;

    public JSONNode Get(string dictionaryKey)
    {
        PlayerPrefs.DeleteKey (dictionaryKey);

        if (!IsDictionaryLoaded(dictionaryKey))
        {
            // Load from cache if it exists
            if(IsDictionaryCached(dictionaryKey))
            {
                AddDictionary(dictionaryKey, JSON.Parse(PlayerPrefs.GetString(dictionaryKey)));
            } 
            else if(DictionaryExists(dictionaryKey))
            {
                // The index supplies the resource name, so a key whose id is "X" loads the text
                // asset at Dictionaries/X.
                TextAsset dictionaryAsset = Resources.Load<TextAsset>(DICTIONARIES_ASSET + "/" + (string)dictionaryInfo["data"][dictionaryKey]["id"]);
                AddDictionary(dictionaryKey, JSON.Parse(dictionaryAsset.text));
                PlayerPrefs.SetString(dictionaryKey, dictionaryAsset.text);
            }
        }
        
        // A key that was neither loaded nor found in the index returns null here, since the
        // Hashtable indexer gives null for a missing key.
        return (JSONNode)dictionaries[dictionaryKey];
    }

    public void ChangeWorld(string world)
    {

    }

    private void AddDictionary(string key, JSONNode dict)
    {
        // Hashtable.Add throws on a duplicate key, which is why Get checks IsDictionaryLoaded
        // before adding.
        dictionaries.Add(key, dict);
    }

    private bool IsDictionaryLoaded(string dictionaryKey)
    {
        return dictionaries[dictionaryKey] != null;
    }

    private static bool IsDictionaryCached(string dictionaryKey)
    {
        return !string.IsNullOrEmpty(PlayerPrefs.GetString(dictionaryKey));
    }

    private bool DictionaryExists(string dictionaryKey)
    {
        // Only keys listed with an id in the index's data node can be loaded from resources.
        return dictionaryInfo["data"][dictionaryKey]["id"] != null;
    }

    private IEnumerator RetrieveDictionary(string key, string filename)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            string url = BUCKET + "Dictionaries/" + filename;
            WWW www = new WWW(url);
            yield return www;

            Debug.Log(url);

            try
            {
                JSONNode dict = JSON.Parse(www.text);
                if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text) && IsDictNewerThanOtherDict(dict, (JSONNode)dictionaries[key]))
                {
                    dictionaries[key] = dict;
                    PlayerPrefs.SetString(key, www.text);
                    Debug.Log(www.text);
                }
            }
            catch
            {

            }
        }
    }

    private bool IsDictNewerThanOtherDict(JSONNode dict, JSONNode otherDict)
    {
        if (dict["timestamp"] == null|| otherDict["timestamp"] == null)
        {
            return false;
        }

        return Convert.ToDateTime((string)dict["timestamp"]) > Convert.ToDateTime((string)otherDict["timestamp"]);
    }

    private void OnApplicationPause (bool paused)
    {
        // A pause drops every loaded set and rereads the index, so later Get calls load each set
        // again.
        dictionaries = new Hashtable ();
        dictionaryInfo = JSON.Parse(Resources.Load<TextAsset>(DICTIONARIES_ASSET + "/" + DICTIONARIES_ASSET).text);
    }

    protected override void Init ()
    {
        dictionaries = new Hashtable ();
        dictionaryInfo = JSON.Parse(Resources.Load<TextAsset>(DICTIONARIES_ASSET + "/" + DICTIONARIES_ASSET).text);
    }
}
