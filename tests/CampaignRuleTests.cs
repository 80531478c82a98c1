/*
 * Drives a loaded level directly inside one process to check three turn rules. A throw pulled only
 * a little returns the projectile to its resting state, a closet turns solid once full, and the
 * end scene depends on the first star marker.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Rules the turns rest on: cancelling a throw, closing a closet, the win and loss branch.</summary>
public class CampaignRuleTests
{
    [Fact]
    public void ACancelledThrowLeavesTheStateWaitingToThrow()
    {
        InProcess.Load("level1_3");
        InProcess.Wait(1.1f);
        var game = GameManager.instance;
        // The projectile is sent in from (-3, -3). The wait lets it reach the catapult before the
        // drag starts.
        game.UseProjectile(game.levelData.projectiles[0], new Vector3(-3, -3, -1));
        InProcess.Wait(1.2f);
        var projectile = game.currentProjectile;
        projectile.SendMessage("OnMouseDown");
        Assert.Equal(GameManager.STATE_PROJECTILE_DRAGGING, game.state);
        // A one-unit pull ends the drag with no throw. The projectile goes back to (0, 0, -1), and
        // kinematic keeps physics from moving it.
        projectile.transform.position += new Vector3(-1, -1, 0);
        projectile.SendMessage("OnMouseUp");
        Assert.Equal(GameManager.STATE_WAITING_TO_THROW, game.state);
        Assert.Equal(new Vector3(0, 0, -1), projectile.transform.position);
        Assert.True(projectile.GetComponent<Rigidbody2D>().isKinematic);
    }

    [Fact]
    public void AClosetClosesAtItsFillCountAndItsPitTurnsSolid()
    {
        InProcess.Load("level1_9");
        InProcess.Wait(0.2f);
        var closet = GameObject.Find("Closet").GetComponent<Closet>();
        var pit = closet.transform.GetChild(0).GetComponent<Collider2D>();
        Assert.Equal(2, closet.maxFillCount);
        // The same drop is passed twice, so the count follows calls, not distinct objects.
        var drop = new CollisionData { collider2d = Object.Instantiate(Campaign.kinds[0].prefab).GetComponent<Collider2D>() };
        closet.OnDroppedInside(drop);
        Assert.False(closet.IsFilled());
        Assert.True(pit.isTrigger);
        // The second drop reaches maxFillCount of 2. The pit stops being a trigger, and each drop
        // adds SCORE_TARGET_DROP to the level score.
        closet.OnDroppedInside(drop);
        Assert.True(closet.IsFilled());
        Assert.False(pit.isTrigger);
        Assert.Equal(2 * GameManager.SCORE_TARGET_DROP, CommonVars.levelScore);
    }

    [Theory]
    [InlineData(0, "LevelFailed")]
    [InlineData(1, "LevelUp")]
    public void TheEndBranchesOnTheFirstStarMarker(int aboveMarker, string scene)
    {
        InProcess.Load("level2_4");
        InProcess.Wait(1.1f);
        // A star score one below the marker fails and one equal to it wins. With a marker of 300,
        // for example, 299 leads to LevelFailed and 300 to LevelUp.
        CommonVars.starScore = GameManager.instance.levelData.starScoreMarkers[0] - 1 + aboveMarker;
        GameManager.instance.AllProjectilesUsed();
        InProcess.Wait(1.1f);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }
}
