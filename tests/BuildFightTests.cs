/*
 * Plays level 1 of the tower game through the Play helpers: Do runs scripted taps, clicks and
 * frame steps, and the assertions read back currency, notification texts, tower clones, bullets
 * and enemy hit points. Towers go onto named nodes through Build, which takes an optional shop
 * button, or through Create. Enemies come from the EnemyManager's prefabs through Spawn, and each
 * wait is a loop of single frames that stops early once the awaited bullet, hit or death appears.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class BuildFightTests : Play
{
    [Fact]
    public void ANodeTakesAPreviewThatConfirmChargesOnceThePathCheckPasses()
    {
        OpenLevel(1);
        // The price label reads $ 50, the amount that the confirm below takes from 300 to leave
        // 250.
        Assert.Equal("$ 50", Named("ShopManager.PurchaseArrowTower").transform.Find("Price").GetComponent<Text>().text);
        Do("tap Start_Point");
        Assert.Equal(-100f, Named("ShopManager").transform.position.y);

        // Picking a shop item only previews the tower: the clone stands on the node at (2, 0.5, 2)
        // with its NavMeshObstacle still disabled.
        Do("tap Node_5", "click ShopManager.PurchaseArrowTower", "frames 1");
        Assert.Equal("Arrow Tower Selected", Text("ActionNotification"));
        Assert.Contains("sprite=TowerArrowButtonHighlighted", Do("show ShopManager.PurchaseArrowTower"));
        GameObject tower = Named("TowerArrow(Clone)");
        Assert.Equal(new Vector3(2, 0.5f, 2), tower.transform.position);
        Assert.False(tower.GetComponent<NavMeshObstacle>().enabled);

        // The gold is still 300 one frame after confirming and drops to 250 a frame later, when
        // the obstacle also turns on, so the charge lands a frame after the confirm.
        Do("click ShopManager.ConfirmAction", "frames 1");
        Assert.Equal(300f, PlayerStatue.currency);
        Do("frames 1");
        Assert.Equal(250f, PlayerStatue.currency);
        Assert.Equal("- 50", Text("CurrencyNotification"));
        Assert.True(tower.GetComponent<NavMeshObstacle>().enabled);

        // A cancelled cannon preview leaves no clone and costs nothing.
        Do("tap Node_8", "click ShopManager.PurchaseCannonTower", "frames 1", "click ShopManager.CancelAction", "frames 2");
        Assert.Null(Maybe("TowerCannon(Clone)"));
        Assert.Equal(250f, PlayerStatue.currency);

        // Create puts the abandoned tower on Node_8, two units along x from the Node_5 tower,
        // without charging any gold.
        Create("Node_8", "Abandoned");
        Assert.Equal(new Vector3(4, 0.5f, 2), Named("TowerAbandoned(Clone)").transform.position);
        Assert.Equal(250f, PlayerStatue.currency);
    }

    [Fact]
    public void NoGoldSelectsNothingAndATowerThatCutsEveryPathIsRemovedFree()
    {
        OpenLevel(1);
        // 40 is below the arrow tower's price of 50.
        PlayerStatue.currency = 40;
        Do("tap Node_5", "click ShopManager.PurchaseArrowTower", "frames 1");
        Assert.Equal("No Enought Gold To Purchase", Text("ActionNotification"));
        Assert.Null(Maybe("TowerArrow(Clone)"));

        PlayerStatue.currency = 300;
        Do("click ShopManager.CancelAction", "frames 1");
        // Node_2 is the node whose tower would cut every path, so the tower is taken away and the
        // 300 gold stays.
        Build("Node_2");
        Assert.Null(Maybe("TowerArrow(Clone)"));
        Assert.Equal("Tower is Unable to Build on This Node", Text("ActionNotification"));
        Assert.Equal(300f, PlayerStatue.currency);
    }

    [Fact]
    public void ATowerShootsBulletsThatDealDamageLessArmorAndKill()
    {
        OpenLevel(1);
        Build("Node_5");
        // The soldier stands two units from the tower. The frame caps on the waits make a missed
        // shot fail an assertion instead of looping forever.
        Enemy soldier = Spawn(Find<EnemyManager>().soldier, new Vector3(0, 0.5f, 2), 1)[0];
        for (int i = 0; i < 200 && Bullets().Length == 0; i++)
            Do("frames 1");
        Bullet bullet = Bullets().Single();
        Assert.Equal(2f, bullet.GetDamage());
        for (int i = 0; i < 100 && bullet != null; i++)
            Do("frames 1");
        // The soldier's 3 hit points lose 2 damage less 0.5 armor, which leaves 1.5.
        Assert.Equal(3f - (2f - 0.5f), soldier.GetHP());
        float gold = PlayerStatue.currency;
        for (int i = 0; i < 200 && soldier != null; i++)
            Do("frames 1");
        Assert.True(soldier == null);
        Assert.Equal(gold + 5, PlayerStatue.currency);
    }

    [Fact]
    public void SingleTargetFiresOnceMultiTargetAtEveryEnemyArmorNeverHealsAndLevelsAddDamage()
    {
        OpenLevel(1);
        Build("Node_5", "PurchaseCannonTower");
        Enemy[] fighters = Spawn(Find<EnemyManager>().fighter, new Vector3(2, 0.5f, 0), 3);
        for (int i = 0; i < 200 && Bullets().Length == 0; i++)
            Do("frames 1");
        // The cannon fires one bullet at each fighter, three in all.
        Assert.Equal(3, Bullets().Length);

        // At 0.5 damage the cannon's shots stay under the fighters' armor, and a full volley later
        // every fighter's hit points are unchanged, not raised.
        Named("TowerCannon(Clone)").GetComponent<Tower>().damage = 0.5f;
        for (int i = 0; i < 200 && Bullets().Length > 0; i++)
            Do("frames 1");
        float[] hp = fighters.Select(f => f.GetHP()).ToArray();
        for (int i = 0; i < 200 && Bullets().Length == 0; i++)
            Do("frames 1");
        for (int i = 0; i < 200 && Bullets().Length > 0; i++)
            Do("frames 1");
        Assert.Equal(hp, fighters.Select(f => f.GetHP()));

        Build("Node_8");
        // Two upgrades take the arrow tower from level 1 to level 3.
        Do("tap TowerArrow(Clone)", "frames 1", "click ActionManager.UpgradeTower", "frames 1", "click ActionManager.UpgradeTower", "frames 1");
        Assert.Equal(3, Named("TowerArrow(Clone)").GetComponent<Tower>().GetLevel());
        Spawn(Find<EnemyManager>().soldier, new Vector3(4, 0.5f, 0), 3);
        Bullet arrow = null;
        for (int i = 0; i < 200 && arrow == null; i++)
        {
            Do("frames 1");
            // Only bullets above 1 damage count, which leaves out the cannon's weakened shots.
            arrow = Bullets().FirstOrDefault(b => b.GetDamage() > 1f);
        }
        Assert.Single(Bullets(), b => b.GetDamage() > 1f);
        // The base damage is 2, plus 20% of it for each level above 1: 2 + 2 × 2 × 0.2 = 2.8.
        Assert.Equal(2f + 2f * 2 * 0.2f, arrow.GetDamage(), 4);
    }

    [Fact]
    public void TheLaserHitsHarderTheLongerItStaysOnOneTargetAndAnAuraBuffsTowersInRange()
    {
        OpenLevel(1);
        Build("Node_5", "PurchaseLaserTower");
        Enemy fighter = Spawn(Find<EnemyManager>().fighter, new Vector3(2, 0.5f, 0), 1)[0];
        Do("frames 1");
        var drops = new System.Collections.Generic.List<float>();
        float last = fighter.GetHP();
        for (int i = 0; i < 100 && drops.Count < 3; i++)
        {
            Do("frames 1");
            if (fighter.GetHP() < last)
            {
                drops.Add(last - fighter.GetHP());
                last = fighter.GetHP();
            }
        }
        Assert.True(drops[1] > drops[0] && drops[2] > drops[1], string.Join(", ", drops));
        Assert.True(Named("Laser").activeSelf);

        Build("Node_8");
        Create("Node_11", "Aura");
        Do("frames 1");
        Tower arrow = Named("TowerArrow(Clone)").GetComponent<Tower>();
        // The aura on Node_11 gives the arrow tower a buff level of 0.1 and shows its buff effect.
        Assert.Equal(0.1f, arrow.GetBuffLevel(), 4);
        Assert.True(arrow.buffEffect.activeSelf);
        Spawn(Find<EnemyManager>().soldier, new Vector3(4, 0.5f, 0), 1);
        for (int i = 0; i < 200 && !Bullets().Any(); i++)
            Do("frames 1");
        // The buff scales the arrow's 2 damage by 1.1, which gives 2.2.
        Assert.Equal(2.2f, Bullets().First().GetDamage(), 4);
    }
}
