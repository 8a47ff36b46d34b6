/*
 * Loads LevelOne to give Clock's delayed actions real hosts, then counts runs over frames and
 * checks what the flags do to those hosts. The event list tool is driven inside InProjectFolder by
 * the host's events and generate commands, reading the saved JSON and the generated file. The
 * geometry helpers are checked first on plain numbers, then on a scaled mesh and on box colliders
 * in the scene.
 */
using System.IO;
using BelveNo.Utils;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 26 to 28: the helpers nothing in the game calls, used as the README's example uses them,
/// and the editor's event list tool through the host's commands.
/// </summary>
public class ToolTests : GameTest
{
    [Fact]
    public void Job26_LaunchAfterRunsTheActionAfterTheDelay_RepeatsWhenRecursive_ThenTogglesOrDestroysItsHost()
    {
        Load("LevelOne");
        MonoBehaviour lHost = Any("PNJ").GetComponent<PNJ>();
        MonoBehaviour lOther = Any("Teleporter").GetComponent<Teleporter>();
        int lOnce = 0;
        int lTicks = 0;
        // Three timers start: a single run after 1 s that toggles the PNJ's active state, a run
        // every 0.5 s on the Teleporter, and a 1 s timer that destroys the Teleporter.
        Clock.LaunchAfter(lHost, () => lOnce++, 1f, pToggleSetActiveAfter: true);
        Clock.LaunchAfter(lOther, () => lTicks++, true, 0.5f);
        Clock.LaunchAfter(lOther, () => { }, 1f, pDestroyAfter: true);

        // 45 frames must fall short of the 1 s delay and 55 must reach it. By then the repeating
        // action has run twice.
        Do("frames 45");
        Assert.Equal(0, lOnce);
        Assert.True(Shown("PNJ"));
        Do("frames 10");
        Assert.Equal(1, lOnce);
        Assert.False(Shown("PNJ"));
        Assert.Equal(2, lTicks);
        Assert.DoesNotContain(Engine.SceneObjects, pObject => pObject.name == "Teleporter");
    }

    [Fact]
    public void Job27_EventListToolSavesTheListAndGeneratesTheEnum_AndWritesNothingForAnEmptyList()
    {
        InProjectFolder(() =>
        {
            // An empty list generates no file.
            Do("events", "generate");
            Assert.False(File.Exists(BuildOrEditorScript.TOOL_OUTPUT_PATH));

            Do("events OnJump OnLand", "generate");
            Assert.Contains("OnLand", File.ReadAllText(EConfigLoader.TOOL_JSON_PATH));
            string[] lLines = File.ReadAllLines(BuildOrEditorScript.TOOL_OUTPUT_PATH);
            Assert.Equal(new[] { BuildOrEditorScript.TOOL_COMMENT, "public enum EventType", "{", "    OnJump,", "    OnLand,", "}" }, lLines);

            // Generating from an empty list afterwards leaves the earlier file as it was.
            Do("events", "generate");
            Assert.Equal(lLines, File.ReadAllLines(BuildOrEditorScript.TOOL_OUTPUT_PATH));
        });
    }

    [Fact]
    public void Job28_GeometryHelpers_PointInTriangle_Areas_Volumes_PointInCollider()
    {
        Assert.True(UtilsCollision.IsPointInsideTriangle(new Vector3(0.2f, 0.2f, 0f), Vector3.zero, Vector3.right, Vector3.up));
        Assert.False(UtilsCollision.IsPointInsideTriangle(new Vector3(1f, 1f, 0f), new[] { Vector3.zero, Vector3.right, Vector3.up }));
        // The legs 3 and 4 give 3 × 4 / 2 = 6.
        Assert.Equal(0.5f, UtilsCollision.TriangleArea(Vector3.zero, Vector3.right, Vector3.up), 4);
        Assert.Equal(6f, UtilsCollision.TriangleArea(Vector3.zero, new Vector3(3f, 0f, 0f), new Vector3(0f, 4f, 0f)), 4);
        // The volume's sign follows the order of the points, so only its size is checked.
        Assert.Equal(1f / 6f, Mathf.Abs(UtilsCollision.TetrahedronVolume(Vector3.zero, Vector3.right, Vector3.up, Vector3.forward)), 4);

        // A closed tetrahedron mesh on an object scaled by 2: 8 times 1/6.
        Load("LevelOne");
        GameObject lShape = new GameObject("Shape");
        lShape.transform.localScale = new Vector3(2f, 2f, 2f);
        Mesh lMesh = new Mesh
        {
            vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.forward },
            triangles = new[] { 0, 2, 1, 0, 1, 3, 0, 3, 2, 1, 2, 3 },
        };
        Assert.Equal(8f / 6f, UtilsCollision.MeshVolume(lMesh, lShape.transform), 4);

        // The box is unit-sized on an object scaled by 2, so it spans −1 to 1 on each axis. (0.5,
        // 0.5, 0) is inside it and (1.5, 0, 0) is not.
        BoxCollider lBox = lShape.AddComponent<BoxCollider>();
        Bounds lBounds = lBox.bounds;
        Assert.True(UtilsCollision.IsPointInsideCollider(new Vector3(0.5f, 0.5f, 0f), lBox, ref lBounds));
        Assert.False(UtilsCollision.IsPointInsideCollider(new Vector3(1.5f, 0f, 0f), lBox, ref lBounds));
        // Farther than the box's diagonal, or behind another box, a point is outside all the same.
        Assert.False(UtilsCollision.IsPointInsideCollider(new Vector3(10f, 0.5f, 0f), lBox, ref lBounds));
        // The blocker spans 1.5 to 2.5 on x and stands between the box and the point at 3.
        GameObject lBlocker = new GameObject("Blocker");
        lBlocker.transform.position = new Vector3(2f, 0f, 0f);
        lBlocker.AddComponent<BoxCollider>();
        Assert.False(UtilsCollision.IsPointInsideCollider(new Vector3(3f, 0f, 0f), lBox, ref lBounds));
    }
}
