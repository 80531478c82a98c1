/*
 * Loads the player's scenes in the test's own process through InProcess and calls the game's
 * classes directly, to pin rules of playing a made level: how toilet capacity is split, the win
 * share and the clipboard import markers.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Rules that playing a made level rests on: toilet capacity, the 0.3 share, the import markers.</summary>
public class LevelPlayRuleTests
{
    static LevelCreatorSharedParams Shared() => UnityEngine.Object.FindObjectOfType<LevelCreatorSharedParams>();

    /// <summary>
    /// Fills the shared params object as the level list would for a level held in memory: the JSON
    /// is passed as data and not as a file name, and the list is the scene to go back to.
    /// </summary>
    static void PlayFromData(string json)
    {
        InProcess.Load("AvatarsAndLevelsList");
        InProcess.Wait(0.1f);
        var shared = Shared();
        shared.levelData = json;
        shared.isLoadingFromFilename = false;
        shared.previousSceneName = "AvatarsAndLevelsList";
        SceneManager.LoadScene("LevelPreview");
        InProcess.Wait(0.2f);
    }

    [Fact]
    public void SixDropsAreSharedOutAmongTheToilets()
    {
        PlayFromData(LevelFiles.Json("L", new[] { 30f, 40f, 50f }, new[] { LevelFiles.Turd }));
        // One turd, which play pads to six, spread over three toilets gives each toilet room for
        // 2.
        Assert.Equal(new[] { 2, 2, 2 }, UnityEngine.Object.FindObjectsOfType<ToiletCollider>().Select(t => t.maxFillCount));
    }

    [Theory]
    [InlineData(1, "EditorLevelFailed")]
    [InlineData(2, "EditorLevelComplete")]
    public void TheLevelIsWonWhenTheToiletsHoldMoreThanThreeTenths(int drops, string result)
    {
        PlayFromData(LevelFiles.Json("L", new[] { 45f }, Enumerable.Repeat(LevelFiles.Turd, 6).ToArray()));
        var turds = UnityEngine.Object.FindObjectsOfType<PlayableTurd>().Select(t => t.gameObject).ToList();
        foreach (var turd in turds.Take(drops))
        {
            // The turd is released from the sling and placed just above the toilet at x 45, then
            // given 0.6 s to fall in.
            turd.GetComponent<Rigidbody2D>().isKinematic = false;
            turd.transform.position = new Vector3(45, 1, 0);
            InProcess.Wait(0.6f);
        }
        var manager = UnityEngine.Object.FindObjectOfType<LevelGameplayManager>();
        // The toilet's share is drops out of six: 1 gives 0.167, which is not above 0.3 and fails,
        // while 2 gives 0.333 and wins.
        Assert.Equal(drops / 6f, UnityEngine.Object.FindObjectOfType<ToiletCollider>().Amount, 3);
        // Removing the unused turds leaves none to throw, so the level ends.
        foreach (var turd in turds.Skip(drops)) manager.RemoveProjectile(turd);
        InProcess.Wait(1.5f);
        Assert.Equal(result, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AnImportNeedsBothMarkersAroundTheLevel()
    {
        InProcess.Load("AvatarsAndLevelsList");
        InProcess.Wait(0.1f);
        var list = UnityEngine.Object.FindObjectOfType<LevelList>();
        var level = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"levelName\":\"x\"}"));
        Shared().levelData = null;
        // One marker on either side of the level is not enough, so levelData stays null.
        GUIUtility.systemCopyBuffer = level + "##ATLEVELEND##";
        list.PlayLevelImport();
        GUIUtility.systemCopyBuffer = "##ATLEVELSTART##" + level;
        list.PlayLevelImport();
        Assert.Null(Shared().levelData);
        // Text before and after the markers is ignored, and the base64 between them is decoded
        // into levelData.
        GUIUtility.systemCopyBuffer = "mail: ##ATLEVELSTART##" + level + "##ATLEVELEND## thanks";
        list.PlayLevelImport();
        Assert.Equal("{\"levelName\":\"x\"}", Shared().levelData);
        Assert.False(Shared().isLoadingFromFilename);
        Assert.Equal("AvatarsAndLevelsList", Shared().previousSceneName);
        InProcess.Wait(0.5f);
        Assert.Equal("LevelPreview", SceneManager.GetActiveScene().name);
    }
}
