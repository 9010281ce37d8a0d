using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as play/ does, with PlayerPrefs in a fresh temporary file, and feeds it the
/// commands that a player's taps become.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), "td-prefs-" + Guid.NewGuid() + ".txt");

    protected Play()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
        Host.Start();
    }

    /// <summary>Runs the commands and returns what any `show` among them printed.</summary>
    protected string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands)
            Host.Exec(command, output);
        return output.ToString();
    }

    /// <summary>Quits and starts the game again on the same saved PlayerPrefs.</summary>
    protected void Restart()
    {
        Do("quit");
        Host.Start();
    }

    protected static T Find<T>() where T : Component
        => Engine.Live().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).First(c => c != null);

    protected static GameObject Named(string name) => Engine.Live().First(g => g.name == name);

    protected static GameObject Maybe(string name) => Engine.Live().FirstOrDefault(g => g.name == name);

    protected static string Text(string name) => Named(name).GetComponent<UnityEngine.UI.Text>().text;

    /// <summary>Opens a level from the level list, as a player would.</summary>
    protected void OpenLevel(int mapShiftsRight)
    {
        Do("click Menu.StartNextScene", "frames 2");
        for (int i = 0; i < mapShiftsRight; i++)
            Do("click LevelSelection.MapShiftRight");
        Do("click LevelSelection.PromptOutLevelSelection", "click LevelSelection.chooseLevelOne", "frames 12");
    }

    /// <summary>Taps a node, picks a tower in the shop and confirms; the path check runs a frame later.</summary>
    protected void Build(string node, string purchase = "PurchaseArrowTower")
        => Do("tap " + node, "click ShopManager." + purchase, "frames 1", "click ShopManager.ConfirmAction", "frames 2");

    /// <summary>Places a tower with one of the shop's Create buttons, then a tap on the node, then confirm.</summary>
    protected void Create(string node, string kind)
        => Do("tap " + node, "click ShopManager.Create" + kind + "Tower", "tap " + node, "frames 1", "click ShopManager.ConfirmAction", "frames 2");

    /// <summary>Enemies from the level's own prefab, set on the path as SpawnManager does.</summary>
    protected static Enemy[] Spawn(GameObject prefab, Vector3 at, int count)
    {
        WayPoint.CalculatePath(WayPoint.spawnPoints[0]);
        return Enumerable.Range(0, count).Select(_ =>
        {
            GameObject e = UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity);
            e.GetComponent<Enemy>().SetOffset(new Vector3(0, at.y, 0));
            e.GetComponent<Enemy>().SetPath(WayPoint.path);
            return e.GetComponent<Enemy>();
        }).ToArray();
    }

    protected static Bullet[] Bullets() => Engine.Live().Where(g => g.name == "Bullet(Clone)").Select(g => g.GetComponent<Bullet>()).ToArray();

    /// <summary>Lost City's first level with three arrow towers, played from the given lives until the result shows.</summary>
    protected void WinLostCityOne(float lives = 20)
    {
        Do("seed 3");
        OpenLevel(1);
        foreach (string node in new[] { "Node_5", "Node_8", "Node_11" })
            Build(node);
        PlayerStatue.lives = lives;
        Do("click WaveManager.StartWave");
        for (int i = 0; i < 120 && !Named("ScoreBoard").activeSelf; i++)
            Do("wait 1");
    }

    public void Dispose()
    {
        Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
        File.Delete(prefs);
    }
}
