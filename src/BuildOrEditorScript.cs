/*
 * Writes a C# enum source file from the event names an EConfigLoader reads from JSON. GenerateEnum
 * gets the list, then writes a header comment, the enum declaration and one member per name to
 * _OutputPath.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class BuildOrEditorScript : ScriptableObject
{
    [SerializeField]
    private EConfigLoader _ConfigLoader;
    [SerializeField] 
    private string _OutputPath = "Assets/Scripts/Data/EventType.cs"; 
    public const string TOOL_CLASS_NAME = "public enum EventType";
    public const string TOOL_NAME = "Build/Generate or Build";
    public const string TOOL_COMMENT = "// Made by Selrovel : JSON TOOL";

    public const string TOOL_OUTPUT_PATH = "Assets/Scripts/Data/EventType.cs";
    public const string TOOL_OUTPUT_PATH_BUILD = "Builds/MyGame";
    public const string TOOL_GAME_EXE = "MyGame.exe";

    public void GenerateEnum() {

        // With no loader assigned, a fresh one is created, and it reads from its default JSON
        // path.
        if (_ConfigLoader == null)
        {
            _ConfigLoader = CreateInstance<EConfigLoader>();
        }

        List<string> events = _ConfigLoader.LoadEvents();

        // An empty list leaves any existing output file untouched rather than writing an enum with
        // no members.
        if (events.Count == 0)
        {
            return;
        }

        // StreamWriter replaces the file's contents, and the using block flushes and closes it.
        using (StreamWriter writer = new StreamWriter(_OutputPath))
        {
            writer.WriteLine(TOOL_COMMENT);
            writer.WriteLine(TOOL_CLASS_NAME);
            writer.WriteLine("{");
            foreach (string evt in events)
            {
                // Each name is written as given with a trailing comma, so names Jump and Land give
                // "Jump," and "Land,"; the names must already be valid identifiers.
                writer.WriteLine($"    {evt},");
            }
            writer.WriteLine("}");
        }

    }
}
