/*
 * Drives the tower action panel's mutate and destroy flows through the Play command host, then
 * checks gold, notifications and which tower objects remain on each node. Each test sets gold on
 * PlayerStatue directly and builds towers with Build or Create. Select feeds the two-tower choice
 * into the mutate panel. The mutation tests check the result icon, the chance, the gold charged
 * and the outcome. The destroy tests check the confirmation dialog, the refund and that the node
 * can be built on again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MutateDestroyTests : Play
{
    /// <summary>
    /// Reads the tower the node's own Node component holds, so a check can ask what sits on a node
    /// rather than search by object name.
    /// </summary>
    static GameObject TowerOn(string node) => Named(node).GetComponent<Node>().GetTower();

    void Select(string first, string second)
    {
        // The action panel is parked below zero while hidden, so the first tower is tapped only
        // then; if the panel is already up, the tower it was opened for stays the first choice.
        if (Named("ActionManager").transform.position.y < 0)
            Do("tap " + first, "frames 1");
        Do("click ActionManager.MutateTower", "frames 1");
        // A null second tower leaves only one tower chosen, which is how the two-tower rule is
        // reached below.
        if (second != null)
            Do("tap " + second, "frames 1");
    }

    [Fact]
    public void TwoTowersShowTheResultAndChanceAndConfirmTurnsOneIntoTheMutatedTowerAndTheOtherAbandoned()
    {
        OpenLevel(1);
        PlayerStatue.currency = 1000;
        Build("Node_5");
        Build("Node_8", "PurchaseCannonTower");
        Select("TowerArrow(Clone)", "TowerCannon(Clone)");
        // Do returns only what a show command printed, so each Contains checks one image line of
        // the mutate panel.
        Assert.Contains("First_Mutate_Tower  texture=TowerArrowIcon alpha=1", Do("show MutateManager"));
        Assert.Contains("Second_Mutate_Tower  texture=TowerCannonIcon alpha=1", Do("show MutateManager"));
        Assert.Contains("Result_Mutate_Tower  texture=TowerMachineGunIcon alpha=1", Do("show MutateManager"));
        Assert.Equal("20%", Text("MutateChance"));

        // The fixed seed makes the chance roll come out as a success, and three frames let the
        // swap of both towers finish.
        Do("seed 11", "click MutateManager.MutateConfirm", "frames 3");
        // Starting from 1000, the arrow tower (50) and cannon tower (80) were paid for by Build,
        // and the mutation itself costs 30.
        Assert.Equal(1000f - 50 - 80 - 30, PlayerStatue.currency);
        Assert.Equal("- 30", Text("CurrencyNotification"));
        Assert.Equal("Mutation Successful", Text("ActionNotification"));
        // The code doesn't fix which node receives the mutated tower and which the abandoned one,
        // so the names are sorted before they are compared.
        Assert.Equal(new[] { "TowerAbandoned(Clone)", "TowerMachineGun(Clone)" }, new[] { TowerOn("Node_5").name, TowerOn("Node_8").name }.OrderBy(k => k));
        Assert.Null(Maybe("TowerArrow(Clone)"));
        Assert.Null(Maybe("TowerCannon(Clone)"));
        // A closed mutate panel is moved to y -100 rather than deactivated.
        Assert.Equal(-100f, Named("MutateManager").transform.position.y);
    }

    [Fact]
    public void EachPairHasItsResultLevelsRaiseTheChanceAndMissingTowersOrGoldStopIt()
    {
        OpenLevel(1);
        PlayerStatue.currency = 1000;
        Build("Node_5");
        Build("Node_8", "PurchaseCannonTower");
        Build("Node_11", "PurchaseLaserTower");
        // Each tuple is first tower, second tower and expected result; Cannon+Laser and
        // Laser+Cannon both give Inferno.
        foreach (var (a, b, result) in new[] { ("Arrow", "Cannon", "MachineGun"), ("Cannon", "Laser", "Inferno"), ("Laser", "Arrow", "Aura"), ("Laser", "Cannon", "Inferno") })
        {
            Select("Tower" + a + "(Clone)", "Tower" + b + "(Clone)");
            Assert.Equal("Tower" + result + "Icon", Named("Result_Mutate_Tower").GetComponent<RawImage>().texture.name);
            // Cancel hides the action panel too, so the next Select taps the first tower again.
            Do("click MutateManager.MutateCancel", "frames 2");
        }

        // Two upgrades take the arrow tower from level 1 to level 3.
        Do("tap TowerArrow(Clone)", "frames 1", "click ActionManager.UpgradeTower", "frames 1", "click ActionManager.UpgradeTower", "frames 2");
        Select("TowerArrow(Clone)", "TowerLaser(Clone)");
        // With the arrow tower at level 3, the chance shows 40% instead of 20%; the percent sign
        // is stripped and the number is compared to three decimal places.
        Assert.Equal(40f, float.Parse(Text("MutateChance").TrimEnd('%')), 3);
        // 20 gold is below the mutation's cost of 30, so the confirm is refused and both towers
        // stay.
        PlayerStatue.currency = 20;
        Do("click MutateManager.MutateConfirm", "frames 2");
        Assert.Equal("No Enough Gold To Mutate", Text("ActionNotification"));
        Assert.NotNull(Maybe("TowerArrow(Clone)"));
        Do("click MutateManager.MutateCancel", "frames 2");

        PlayerStatue.currency = 1000;
        Select("TowerArrow(Clone)", null);
        Do("click MutateManager.MutateConfirm", "frames 2");
        Assert.Equal("No Enough 2 Towers To Mutate", Text("ActionNotification"));
        // A refused mutation charges nothing: gold is still exactly what was set.
        Assert.Equal(1000f, PlayerStatue.currency);
    }

    [Fact]
    public void DestroyAsksCancelKeepsConfirmRefundsAndFreesTheNode()
    {
        OpenLevel(1);
        Build("Node_5");
        Build("Node_8", "PurchaseCannonTower");
        // Destroy doesn't act at once; it opens the Confirmation dialog with its message.
        Do("tap TowerCannon(Clone)", "frames 1", "click ActionManager.DestroyTower", "frames 1");
        Assert.Equal("Confirm Destroy Tower?", Text("Message"));
        Do("click Confirmation.CancelAction", "frames 2");
        Assert.NotNull(Maybe("TowerCannon(Clone)"));
        Assert.Equal(-100f, Named("Confirmation").transform.position.y);

        float gold = PlayerStatue.currency;
        Do("tap TowerCannon(Clone)", "frames 1", "click ActionManager.DestroyTower", "frames 1", "click Confirmation.ConfirmAction", "frames 2");
        Assert.Null(Maybe("TowerCannon(Clone)"));
        // Destroying the level-1 cannon tower returns 8 gold, and the notification shows the same
        // amount.
        Assert.Equal(gold + 8, PlayerStatue.currency);
        Assert.Equal("+ 8", Text("CurrencyNotification"));
        // Building on Node_8 again succeeds only because destroying the tower freed the node.
        Build("Node_8");
        Assert.Equal("TowerArrow(Clone)", TowerOn("Node_8").name);
    }

    [Fact]
    public void EachTowerKindRefundsWhatItWasBuiltFromTimesLevelTimesReturnGold()
    {
        OpenLevel(1);
        PlayerStatue.currency = 1000;
        Build("Node_5");
        Do("tap TowerArrow(Clone)", "frames 1", "click ActionManager.UpgradeTower", "frames 2");
        Build("Node_11", "PurchaseLaserTower");
        // Create places the mutated kinds directly, without paying for a mutation.
        Create("Node_4", "MachineGun");
        Create("Node_9", "Inferno");
        Create("Node_15", "Aura");
        // Each tuple is a tower kind and its expected refund; the arrow tower was upgraded once,
        // while the others are at level 1.
        foreach (var (tower, refund) in new[] { ("TowerArrow", 10f), ("TowerLaser", 10f), ("TowerMachineGun", 13f), ("TowerInferno", 18f), ("TowerAura", 15f) })
        {
            float gold = PlayerStatue.currency;
            Do("tap " + tower + "(Clone)", "frames 1", "click ActionManager.DestroyTower", "frames 1", "click Confirmation.ConfirmAction", "frames 2");
            // The tower name is the failure message, so a failing kind is named in the test
            // output.
            Assert.True(Maybe(tower + "(Clone)") == null, tower);
            Assert.Equal(gold + refund, PlayerStatue.currency, 3);
        }
    }
}
