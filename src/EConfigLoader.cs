/*
 * Loads and saves a list of event names as JSON through Unity's JsonUtility, using EConfig as the
 * serialised shape so the list sits under an "events" key; both calls replace the cached
 * _EventConfig.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using BelveNo.Utils;

/// <summary>
/// The wrapper class is needed because JsonUtility serialises objects, not a bare list.
/// </summary>
[System.Serializable]
public class EConfig
{
    public List<string> events = new List<string>();
}

public class EConfigLoader : ScriptableObject
{
    [SerializeField]
    private string jsonPath = "Assets/Scripts/Data/Events.json"; 
    public const string TOOL_JSON_PATH = "Assets/Scripts/Data/Events.json"; 
    public const string TOOL_SAVED_PRINT = "Events saved to JSON.";

    private EConfig _EventConfig;

    public List<string> LoadEvents()
    {
        // A missing file yields an empty list, which makes GenerateEnum stop without writing.
        if (!File.Exists(jsonPath))
        {
            return new List<string>();
        }

        string jsonString = File.ReadAllText(jsonPath);
        _EventConfig = JsonUtility.FromJson<EConfig>(jsonString);
        // Returns the cached config's own list, so a caller that changes it also changes the
        // cache.
        return _EventConfig.events;
    }

    public void SaveEvents(List<string> events) {

        _EventConfig = new EConfig
        {
            events = events
        };

        // Passing true asks for indented, readable JSON.
        string jsonString = JsonUtility.ToJson(_EventConfig, true);
        File.WriteAllText(jsonPath, jsonString);

        Debug.Log(TOOL_SAVED_PRINT.WithColour(Color.cyan));

    }
}
