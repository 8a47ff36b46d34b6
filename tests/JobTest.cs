using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the job tests look at: scene objects shown or hidden (GameTest.Find sees only shown
/// ones), their texts, and the player.
/// </summary>
public abstract class JobTest : GameTest
{
    /// <summary>
    /// The live scene object of that name, shown or hidden.
    /// </summary>
    protected static GameObject Any(string pName)
    {
        return Engine.SceneObjects.First(pObject => pObject.name == pName);
    }

    protected static bool Shown(string pName)
    {
        return Any(pName).activeInHierarchy;
    }

    protected static string TextOf(string pName)
    {
        return Any(pName).GetComponent<Text>().text;
    }

    protected static Vector3 PlayerPos => Player.Instance.transform.position;

    protected static string Mode => Player.Instance.DoAction.Method.Name;
}
