using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The placement rules the level editor rests on, through its own drag handling.</summary>
public class PlacementRuleTests
{
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.02f, "expected " + expected + ", was " + actual);

    static string Commands(params string[] lines) => string.Join("\n", lines) + "\n";

    static string Choose(string section, string button, string name) =>
        Commands("click Canvas/" + button, "wait 0.1", "click Canvas/Panel/Sections/" + section + "/ScrollView/Content/" + name, "wait 0.3");

    /// <summary>Drags a placed object by a world offset and returns where it is left.</summary>
    static Vector3 Drag(GameObject g, Vector3 by)
    {
        var cam = Camera.main;
        Input.pointer = cam.WorldToScreenPoint(g.transform.position);
        Input.pointerDown = true;
        InProcess.Wait(0.05f);
        float pixelsPerUnit = 1f / (0.085f * 0.9f * 96f / Screen.dpi);
        Input.pointer += by * pixelsPerUnit;
        InProcess.Wait(0.05f);
        Input.pointerDown = false;
        InProcess.Wait(0.1f);
        return g.transform.position;
    }

    [Fact]
    public void ObjectsSnapToTheGroundOrOntoAFlatTopAndNeverLeftOfTheSlingOrAboveTheTopLine()
    {
        InProcess.Load("AvatarsAndLevelsList");
        InProcess.Wait(0.2f);
        Program.Run(new StringReader(Commands("click Canvas/Levels/Scroll/Content/New", "wait 0.5") + Choose("Backgrounds", "BackgroundButton", "Desert")
            + Choose("Grounds", "GroundsButton", "Crate") + Choose("Obstacles", "ObstacleButton", "Cactus") + Choose("Toilets", "ToiletButton", "Toilet")));
        Assert.Equal("LevelCreator", SceneManager.GetActiveScene().name);
        var crate = GameObject.Find("Crate(Clone)");
        var cactus = GameObject.Find("Cactus(Clone)");
        var toilet = GameObject.Find("Toilet(Clone)");
        Near(new Vector3(0.11f, -2, 0), crate.transform.position);
        Near(new Vector3(0.11f, 0, 0), toilet.transform.position);

        // A ground-only object dropped in the air lands on the ground below it.
        Near(new Vector3(cactus.transform.position.x + 2, -1.5f, 0), Drag(cactus, new Vector3(2, 3, 0)));
        // A toilet moved off the crate lands on the ground, and back over it sits on its flat top.
        var onGround = Drag(toilet, new Vector3(6, 1, 0));
        Assert.Equal(-2, onGround.y, 2);
        Near(new Vector3(0.11f, 0, 0), Drag(toilet, new Vector3(-onGround.x + 0.5f, 3, 0)));
        // Left of the sling the move is refused and the object goes back to where the drag began.
        Near(new Vector3(0.11f, 0, 0), Drag(toilet, new Vector3(-4, 0, 0)));
        // An object that does not snap keeps its spot, unless above the top line.
        Program.Run(new StringReader(Choose("Obstacles", "ObstacleButton", "Balloon")));
        var balloon = GameObject.Find("Balloon(Clone)");
        var free = balloon.transform.position;
        Near(free + new Vector3(1, 1, 0), Drag(balloon, new Vector3(1, 1, 0)));
        Near(free + new Vector3(1, 1, 0), Drag(balloon, new Vector3(0, 6, 0)));
    }
}
