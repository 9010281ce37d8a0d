/*
 * Covers wave timing, enemy movement, mega minions and fading notices, driving frames one at a
 * time and reading minions by their _Minion tag. SpawnedUntil keeps a growing list of every minion
 * seen so far, so enemies that die still count toward the total and the spawn order. Spawn
 * settings are changed directly on SpawnManager before the wave starts to force group sizes and
 * mega minions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WaveTests : Play
{
    /// <summary>
    /// Finds minions by tag, so only those alive and active in this frame are counted.
    /// </summary>
    static List<GameObject> Minions() => GameObject.FindGameObjectsWithTag("_Minion").ToList();

    /// <summary>Runs frames until the number of enemies spawned so far reaches count; returns them in spawn order.</summary>
    List<GameObject> SpawnedUntil(int count)
    {
        // Capped at 2000 frames; minions new in the same frame are added in descending instance ID
        // order.
        var seen = new List<GameObject>();
        for (int i = 0; i < 2000 && seen.Count < count; i++)
        {
            Do("frames 1");
            seen.AddRange(Minions().Where(m => !seen.Contains(m)).OrderBy(m => -m.GetInstanceID()));
        }
        return seen;
    }

    [Fact]
    public void CountdownNoticesStartWaveGroupsAndTheWaveEndBonus()
    {
        OpenLevel(1);
        // 16.2 seconds in, the countdown announces 3.
        Do("wait 16.2");
        Assert.Equal("Wave Coming in 3!", Text("ActionNotification"));
        Do("wait 1");
        Assert.Equal("Wave Coming in 2!", Text("ActionNotification"));
        // Two fighters make the fighter group long enough for a build to land in its middle.
        Find<SpawnManager>().fighterSpawnNumber = 2;
        // Starting early jumps the notice to 1, hides the button and plays the wave start sound
        // for about two seconds.
        Do("click WaveManager.StartWave", "frames 1");
        Assert.Equal("Wave Coming in 1!", Text("ActionNotification"));
        Assert.False(Named("WaveManager.StartWave").activeSelf);
        Assert.Contains("playing=WaveStart", Do("show SpawnManager"));
        Assert.DoesNotContain("playing=WaveStart", Do("wait 2.1", "show SpawnManager"));

        // A tower's path check in the middle of the fighter group leaves the group as it is.
        SpawnedUntil(3);
        // Placing a tower triggers a path check after the third spawn, while the fighter group is
        // still spawning.
        Create("Node_8", "Abandoned");
        List<GameObject> wave = SpawnedUntil(4);
        Assert.Equal(new[] { "Soldier(Clone)", "Soldier(Clone)", "Fighter(Clone)", "Fighter(Clone)" }, wave.Select(m => m.name));
        Assert.Equal("Wave  1 / 3", Text("WaveNumber"));

        float before = PlayerStatue.currency;
        // Waits until every minion is gone; two more frames let the wave end bonus of 100 arrive.
        for (int i = 0; i < 3000 && Minions().Count > 0; i++)
            Do("frames 1");
        Do("frames 2");
        Assert.Equal("This Wave is End", Text("ActionNotification"));
        Assert.Equal(before + 100, PlayerStatue.currency);
        Do("wait 10");
        Assert.Equal("Wave  2 / 3", Text("WaveNumber"));
    }

    [Fact]
    public void EnemiesWalkAroundTowersFlyNodeToNodeHitTheBaseAndDropGold()
    {
        OpenLevel(1);
        Create("Node_5", "Abandoned");
        Do("click WaveManager.StartWave");
        // The first node is raised 3 units to the air force's flying height.
        Vector3 blocked = Named("Node_5").transform.position, firstNode = Named("Node_1").transform.position + new Vector3(0, 3, 0);
        List<GameObject> wave = SpawnedUntil(4);
        GameObject soldier = wave[0], airForce = wave[3];

        float closestToTower = float.MaxValue, closestToFirstNode = float.MaxValue, lives = PlayerStatue.lives;
        float furthest = float.MinValue, stepBack = 0;
        // Each frame tracks the soldier's largest drop in x after a new maximum, its smallest flat
        // distance to the blocked node, and the air force's closest pass over Node_1.
        for (int i = 0; i < 1000 && soldier != null; i++)
        {
            stepBack = System.Math.Max(stepBack, furthest - soldier.transform.position.x);
            furthest = System.Math.Max(furthest, soldier.transform.position.x);
            closestToTower = System.Math.Min(closestToTower, new Vector2(soldier.transform.position.x - blocked.x, soldier.transform.position.z - blocked.z).magnitude);
            if (airForce != null)
                closestToFirstNode = System.Math.Min(closestToFirstNode, Vector3.Distance(airForce.transform.position, firstNode));
            Do("frames 1");
        }
        Assert.True(closestToTower > 1.5f, "the soldier walked over the tower's node");
        Assert.True(stepBack < 0.01f, "the soldier stepped back " + stepBack);
        Assert.True(closestToFirstNode < 0.2f, "the air force did not fly over Node_1");
        // Each soldier that reaches the base costs 1.5 lives, so the loss must be a nonzero
        // multiple of 1.5.
        Assert.True(lives - PlayerStatue.lives >= 1.5f && (lives - PlayerStatue.lives) % 1.5f == 0, "the soldier did not cost 1.5 lives at the base");

        Enemy fighter = wave[2].GetComponent<Enemy>();
        fighter.SetHP(2);
        Do("frames 1");
        // At HP 2 the bar is 0.4 wide and orange (1, 165/255, 0).
        Assert.Equal(0.4f, fighter.hpBarUI.rectTransform.sizeDelta.x, 3);
        Assert.Equal(new Color(1f, 165f / 255f, 0f, 1f), fighter.hpBarUI.color);
        float gold = PlayerStatue.currency;
        fighter.SetHP(0);
        Do("frames 1");
        Assert.True(fighter == null);
        // Killing the fighter gives 8 gold.
        Assert.Equal(gold + 8, PlayerStatue.currency);
    }

    [Fact]
    public void AMegaMinionHasDoubleHpAndDestroysTowersNearItThenTheChanceBuildsUpAndGroupsRepeat()
    {
        OpenLevel(1);
        SpawnManager spawn = Find<SpawnManager>();
        // A chance of 1 on wave 1 makes the first spawn a mega minion.
        spawn.waveToSpawnMegaMinion = 1;
        spawn.chanceToSpawnMegaMinion = 1f;
        Create("Node_1", "Abandoned");
        Assert.NotNull(Engine.Live().FirstOrDefault(g => g.name == "TowerAbandoned(Clone)"));

        Do("click WaveManager.StartWave");
        List<GameObject> wave = SpawnedUntil(2);
        Do("frames 1");
        Enemy mega = wave[0].GetComponent<Enemy>();
        Assert.Equal(2f, mega.transform.localScale.x);
        Assert.Equal(6f, mega.GetHP());
        Assert.Equal(1f, wave[1].transform.localScale.x);
        // Spawning the mega minion resets the chance to 0.
        Assert.Equal(0f, spawn.chanceToSpawnMegaMinion);
        Assert.Equal(1.5f, mega.GetMS());
        mega.SetSlowing(true);
        Do("wait 0.6");
        // Slowing takes its speed from 1.5 to 1.25.
        Assert.Equal(1.25f, mega.GetMS());

        Do("wait 2");
        // Passing near Node_1, the mega minion has destroyed the abandoned tower there.
        Assert.Null(Engine.Live().FirstOrDefault(g => g.name == "TowerAbandoned(Clone)"));
        SpawnedUntil(4);
        Assert.Equal(1, Minions().Count(m => m.transform.localScale.x == 2f));

        // The next wave may bring one more: the chance grows by 1 / spawnWaveNumber after each miss.
        spawn.megaMinionNumber = 1;
        for (int i = 0; i < 5000 && Text("WaveNumber") != "Wave  2 / 3"; i++)
            Do("frames 1");
        Do("wait 0.1");
        // After wave 1, the chance has grown to exactly one over the wave count.
        Assert.Equal(1f / spawn.spawnWaveNumber, spawn.chanceToSpawnMegaMinion);
        // Wave 2 repeats the soldier group after the air force.
        Assert.Equal(new[] { "Soldier(Clone)", "Soldier(Clone)", "Fighter(Clone)", "AirForce(Clone)", "Soldier(Clone)", "Soldier(Clone)" },
            SpawnedUntil(6).Select(m => m.name));
    }

    [Fact]
    public void ANoticeAppearsFadesOverItsSpeedAndHoldsWhilePaused()
    {
        OpenLevel(1);
        // Choosing a tower in the shop raises a notice without building.
        Do("tap Node_5", "click ShopManager.PurchaseArrowTower", "frames 1");
        Assert.Contains("\"Arrow Tower Selected\"  at", Do("show ActionNotification"));
        Do("wait 1.5");
        // 1.5 seconds in, the notice has faded to half.
        Assert.Contains("alpha=0.5", Do("show ActionNotification"));
        Do("key Escape", "frames 1");
        string paused = Do("show ActionNotification");
        // While paused, two seconds change nothing in the notice's dump.
        Assert.Equal(paused, Do("wait 2", "show ActionNotification"));
        // After resuming, 1.6 more seconds finish the fade and the notice is deactivated.
        Do("key Escape", "wait 1.6");
        Assert.False(Named("ActionNotification").activeSelf);
    }
}
