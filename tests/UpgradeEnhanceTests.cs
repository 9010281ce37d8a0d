/*
 * Checks tower upgrades, the abandoned tower's panel and element sockets through the action and
 * enhance panels. Socket opens the enhance panel, fills the sockets it is given, leaves the other
 * one as it was, and confirms. Later Socket calls therefore build on what is already in the
 * sockets. Element effects are measured with enemies spawned by Play.Spawn: bullet timing, damage,
 * reach and what happens to a hit enemy.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class UpgradeEnhanceTests : Play
{
    /// <summary>
    /// The only arrow tower in the scene; the tests below build just one.
    /// </summary>
    static Tower Arrow() => Named("TowerArrow(Clone)").GetComponent<Tower>();

    void Upgrade(int times)
    {
        for (int i = 0; i < times; i++)
            Do("click ActionManager.UpgradeTower", "frames 1");
    }

    /// <summary>Puts elements in sockets one and two through the enhance panel, then OK.</summary>
    void Socket(string one, string two)
    {
        // Taps the tower only when the action panel is hidden below zero; otherwise the enhance
        // button already refers to it.
        if (Named("ActionManager").transform.position.y < 0)
            Do("tap TowerArrow(Clone)", "frames 1");
        Do("click ActionManager.EnhanceTower", "frames 1");
        // A null element skips that socket, so whatever it held stays there and isn't charged
        // again.
        if (one != null)
            Do("click EnhanceManager.SocketOneNewElement", "click ShopManager.Purchase" + one + "Element", "frames 1");
        if (two != null)
            Do("click EnhanceManager.SocketTwoNewElement", "click ShopManager.Purchase" + two + "Element", "frames 1");
        Do("click EnhanceManager.EnhanceConfirm", "frames 2");
    }

    [Fact]
    public void UpgradeChargesRaisesTheLevelImageOpensSocketsAndStopsAtFive()
    {
        OpenLevel(1);
        Build("Node_5");
        Do("tap TowerArrow(Clone)", "frames 1");
        Assert.Equal(200f, Named("ActionManager").transform.position.y);
        Assert.True(Arrow().lineRenderer.enabled);
        // At level 1 the upgrade costs 50 gold.
        Assert.Equal("$ 50", Text("UpgradePrice"));
        Assert.All(new[] { "UpgradeTower", "EnhanceTower", "MutateTower", "DestroyTower" }, b => Assert.True(Named("ActionManager." + b).activeSelf));

        Upgrade(1);
        Assert.Equal("Upgrade Successful", Text("ActionNotification"));
        Assert.Equal("- 50", Text("CurrencyNotification"));
        // 300 starting gold, minus 50 for the arrow tower, minus 50 for the upgrade, leaves 200.
        Assert.Equal(200f, PlayerStatue.currency);
        Assert.Equal(2, Arrow().GetLevel());
        Assert.Contains("texture=Level2", Do("show LevelImage"));

        Do("click ActionManager.EnhanceTower", "frames 1");
        // At level 2, socket one is still locked; the next upgrade to level 3 opens it.
        Assert.Contains("sprite=SocketLocked", Do("show EnhanceManager.SocketOneNewElement"));
        Do("click EnhanceManager.EnhanceCancel", "frames 1", "tap TowerArrow(Clone)", "frames 1");
        Upgrade(1);
        Do("click ActionManager.EnhanceTower", "frames 1");
        Assert.Contains("sprite=SocketEmpty", Do("show EnhanceManager.SocketOneNewElement"));
        Assert.Contains("sprite=SocketLocked", Do("show EnhanceManager.SocketTwoNewElement"));
        Do("click EnhanceManager.EnhanceCancel", "frames 1", "tap TowerArrow(Clone)", "frames 1");

        // 40 gold isn't enough for the next upgrade, so the level stays at 3.
        PlayerStatue.currency = 40;
        Upgrade(1);
        Assert.Equal("No Enough Gold To Upgrade", Text("ActionNotification"));
        Assert.Equal(3, Arrow().GetLevel());
        PlayerStatue.currency = 1000;
        // Of three clicks, two reach level 5 and cost 100 together; the third is refused with the
        // max-level notice.
        Upgrade(3);
        Assert.Equal(5, Arrow().GetLevel());
        Assert.Equal("Tower Has Reach Max Level!", Text("ActionNotification"));
        Assert.Equal(900f, PlayerStatue.currency);
        Do("click ActionManager.EnhanceTower", "frames 1");
        // Level 5 opens socket two.
        Assert.Contains("sprite=SocketEmpty", Do("show EnhanceManager.SocketTwoNewElement"));
    }

    [Fact]
    public void TheAbandonedTowerOffersOnlyDestroy()
    {
        OpenLevel(1);
        Create("Node_5", "Abandoned");
        Do("tap TowerAbandoned(Clone)", "frames 1");
        // The panel buttons are read in the order upgrade, enhance, mutate, destroy.
        Assert.Equal(new[] { false, false, false, true },
            new[] { "UpgradeTower", "EnhanceTower", "MutateTower", "DestroyTower" }.Select(b => Named("ActionManager." + b).activeSelf));
    }

    [Fact]
    public void SocketsTakeBoughtElementsAndOkChargesAndPutsOrbitingElementsOnTheTower()
    {
        OpenLevel(1);
        Build("Node_5");
        Do("tap TowerArrow(Clone)", "frames 1");
        Upgrade(2);
        // At level 3 only socket one is open, so clicking socket two gives the locked notice.
        Do("click ActionManager.EnhanceTower", "frames 1", "click EnhanceManager.SocketTwoNewElement", "frames 1");
        Assert.Equal("Socket is locked", Text("ActionNotification"));

        Do("click EnhanceManager.SocketOneNewElement");
        // A socket click turns the shop to element items and hides the tower items.
        Assert.True(Named("ShopManager.PurchaseFireElement").activeSelf);
        Assert.False(Named("ShopManager.PurchaseArrowTower").activeSelf);
        Do("click ShopManager.PurchaseFireElement", "frames 1");
        Assert.Equal("Socket Updated!", Text("ActionNotification"));
        Assert.Contains("sprite=SocketFire", Do("show EnhanceManager.SocketOneNewElement"));
        Do("click EnhanceManager.SocketOneNewElement", "click ShopManager.PurchaseFireElement", "frames 1");
        // Buying the same element for the same socket is refused.
        Assert.Equal("Unable to insert repeated element", Text("ActionNotification"));

        float gold = PlayerStatue.currency;
        Do("click EnhanceManager.EnhanceConfirm", "frames 2");
        // OK charges 20 gold for the one new element.
        Assert.Equal(gold - 20, PlayerStatue.currency);
        GameObject fire = Named("ElementFire(Clone)");
        Assert.Equal(Arrow().transform, fire.transform.parent);
        Vector3 before = fire.transform.position;
        Do("wait 1");
        Assert.NotEqual(before, fire.transform.position);
        // The element moves but keeps its distance from the tower, so it orbits the tower as its
        // child.
        Assert.Equal(Vector3.Distance(before, Arrow().transform.position), Vector3.Distance(fire.transform.position, Arrow().transform.position), 3);

        // Cancel discards the water pick: fire stays as the only element object and no gold is
        // taken.
        Do("tap TowerArrow(Clone)", "frames 1", "click ActionManager.EnhanceTower", "frames 1", "click EnhanceManager.SocketOneNewElement",
            "click ShopManager.PurchaseWaterElement", "frames 1", "click EnhanceManager.EnhanceCancel", "frames 2");
        Assert.Single(Engine.Live(), g => g.name.StartsWith("Element") && g.name.EndsWith("(Clone)"));
        Assert.NotNull(Maybe("ElementFire(Clone)"));
        Assert.Equal(gold - 20, PlayerStatue.currency);
    }

    [Fact]
    public void EarthAddsDamageLightningAndWaterFireFasterLightningAndFireReachFurtherAndOnlyChangedSocketsAreCharged()
    {
        OpenLevel(1);
        Build("Node_1");
        PlayerStatue.currency = 1000;
        Do("tap TowerArrow(Clone)", "frames 1");
        Upgrade(4);
        Socket("Earth", null);
        // 1000 minus four upgrades (200) minus one earth element (20).
        Assert.Equal(800f - 20f, PlayerStatue.currency);
        // Half a unit above Node_8 is outside this tower's reach, so no bullet is fired.
        Vector3 beyondRange = Named("Node_8").transform.position + new Vector3(0, 0.5f, 0);
        Enemy far = Spawn(Find<EnemyManager>().soldier, beyondRange, 1)[0];
        Do("frames 3");
        Assert.Empty(Bullets());
        Object.Destroy(far.gameObject);

        // Places a stationary air force target with 1000 HP on a path that only holds Node_1. It
        // notes the frame (0–59) in which each new bullet appears, reports the first bullet's
        // damage, then removes the target and runs 20 frames to let bullets clear.
        List<float> Volleys(Vector3 at, out float damage)
        {
            Enemy target = Object.Instantiate(Find<EnemyManager>().airForce, at, Quaternion.identity).GetComponent<Enemy>();
            target.SetOffset(new Vector3(0, at.y, 0));
            target.SetPath(new List<Transform> { Named("Node_1").transform, Named("Node_1").transform });
            target.startHP = 1000;
            target.startMS = 0;
            var frames = new List<float>();
            var seen = new HashSet<Bullet>();
            for (int i = 0; i < 60; i++)
            {
                Do("frames 1");
                foreach (Bullet b in Bullets().Where(b => seen.Add(b)))
                    frames.Add(i);
            }
            damage = seen.First().GetDamage();
            Object.Destroy(target.gameObject);
            Do("frames 20");
            return frames;
        }
        List<float> plain = Volleys(new Vector3(1, 3, 1), out float earthDamage);
        // Earth at level 5: 2 base + 2 * 4 * 0.2 + 2 * 0.25 = 2 + 1.6 + 0.5 = 4.1.
        Assert.Equal(2f + 2f * 4 * 0.2f + 2f * 0.25f, earthDamage, 4);

        float gold = PlayerStatue.currency;
        Socket(null, "Lightning");
        // Only the socket that changed is charged: lightning costs 20, and swapping earth for
        // water another 20.
        Assert.Equal(gold - 20, PlayerStatue.currency);
        Socket("Water", null);
        Assert.Equal(gold - 40, PlayerStatue.currency);
        List<float> magnetic = Volleys(new Vector3(1, 3, 1), out float pairDamage);
        Assert.Equal(3.6f, pairDamage, 4);
        // The gap between the second and third bullets is shorter with water and lightning than it
        // was with earth alone.
        Assert.True(magnetic[2] - magnetic[1] < plain[2] - plain[1], $"{magnetic[2] - magnetic[1]} vs {plain[2] - plain[1]}");

        // With fire in socket one, the same out-of-range enemy is now fired at.
        Socket("Fire", null);
        Spawn(Find<EnemyManager>().soldier, beyondRange, 1);
        Do("frames 3");
        Assert.NotEmpty(Bullets());
    }

    [Fact]
    public void ElementsInATowersSocketsActOnTheEnemiesItsBulletsHit()
    {
        OpenLevel(1);
        Build("Node_1");
        PlayerStatue.currency = 1000;
        Do("tap TowerArrow(Clone)", "frames 1");
        Upgrade(4);

        // A fighter (armor 1) walks in from the start; returns once the tower's first bullet hit it.
        Enemy Hit(string one, string two)
        {
            foreach (GameObject old in GameObject.FindGameObjectsWithTag("_Minion"))
                Object.Destroy(old);
            Socket(one, two);
            Enemy enemy = Spawn(Find<EnemyManager>().fighter, new Vector3(-2, 0.5f, 2), 1)[0];
            // A stun chance of 1 makes the lightning stun certain, so the check below doesn't
            // depend on a random roll.
            enemy.stunningChance = 1f;
            enemy.startHP = 1000;
            Do("frames 1");
            for (int i = 0; i < 100 && enemy.GetHP() == 1000f; i++)
                Do("frames 1");
            return enemy;
        }
        Assert.NotNull(Hit("Fire", null).transform.Find("EffectFire(Clone)"));

        Enemy water = Hit("Water", null);
        Do("wait 1.1");
        // One second after the water hit, the fighter's speed reads 2.
        Assert.Equal(2f, water.GetMS());

        Assert.True(Hit("Lightning", null).transform.GetChild(0).Find("Stun").gameObject.activeSelf);

        // Socket two now gets water for the first time; earlier calls left it empty.
        Enemy push = Hit("Fire", "Water");
        Do("wait 1.1");
        Vector3 before = push.transform.position;
        Do("wait 1");
        Assert.True(Vector3.Distance(before, push.transform.position) < 1f, "fire and water did not push back");

        // Lightning with earth takes off exactly 3.6 from 1000.
        Assert.Equal(1000f - 3.6f, Hit("Lightning", "Earth").GetHP(), 3);

        // Socket two still holds earth from the previous call, so this is fire with earth.
        Assert.NotNull(Hit("Fire", null).transform.Find("EffectToxic(Clone)"));

        Enemy cut = Hit("Water", null);
        Do("wait 1.1");
        // Water again with earth still in socket two must take at least 250 HP within about a
        // second.
        Assert.True(cut.GetHP() <= 750f, "water and earth did not cut HP: " + cut.GetHP());
    }
}
