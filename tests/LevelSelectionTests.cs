/*
 * Drives the main menu into level selection and checks which level buttons the saved progress
 * turns on. Progress is kept in PlayerPrefs keys made of player_progress_ and then a map digit and
 * a level digit, which the tests set before Restart or Host.Start. Levels reports the active
 * buttons of the map on screen, and MapShiftLeft and MapShiftRight step through the three maps in
 * a ring.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelSelectionTests : Play
{
    /// <summary>
    /// Joins the names of the active level buttons, so a map with levels one and two open gives
    /// "One,Two".
    /// </summary>
    static string Levels() => string.Join(",", new[] { "One", "Two", "Three", "Four", "Five" }
        .Where(n => Named("LevelSelection.chooseLevel" + n).activeSelf));

    [Fact]
    public void MapsWrapAroundAndOfferOnlyTheirUnlockedLevels()
    {
        // Key 22 opens level two of map 2, which the trace below shows to be Lost City.
        PlayerPrefs.SetInt("player_progress_22", 1);
        Restart();
        Do("click Menu.StartNextScene", "frames 2", "click LevelSelection.PromptOutLevelSelection", "frames 1");
        Assert.Equal("Map - Kingdom", Text("MapTitle"));
        Assert.Equal("One", Levels());

        Do("click LevelSelection.MapShiftLeft", "frames 1");
        Assert.Equal("Map - Underground", Text("MapTitle"));
        Assert.Contains("sprite=UndergroundMap", Do("show MapImage"));
        // From Underground, two steps right pass Kingdom and land on Lost City, and two more wrap
        // past Underground back to Kingdom.
        Do("click LevelSelection.MapShiftRight", "click LevelSelection.MapShiftRight", "frames 1");
        Assert.Equal("Map - Lost City", Text("MapTitle"));
        Assert.Equal("One,Two", Levels());
        Do("click LevelSelection.MapShiftRight", "click LevelSelection.MapShiftRight", "frames 1");
        Assert.Equal("Map - Kingdom", Text("MapTitle"));

        Do("key Escape", "frames 1");
        Assert.True(Named("ExitMenu").activeSelf);
        Do("click LevelSelection.PromptOutExitMenu");
        Assert.False(Named("ExitMenu").activeSelf);
        Do("click LevelSelection.GoBackMainMenu", "frames 1");
        Assert.Equal("Main_Menu", Engine.SceneName);
    }

    [Fact]
    public void ALevelButtonRecordsTheNextLevelShowsTheLoadingScreenAndOpensTheLevelAndLevelFiveRecordsItself()
    {
        Do("click Menu.StartNextScene", "frames 2", "click LevelSelection.MapShiftRight", "click LevelSelection.PromptOutLevelSelection", "click LevelSelection.chooseLevelOne");
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("NextMapToUnlock"), PlayerPrefs.GetInt("NextLevelToUnlock")));

        // Six frames into loading, the screen shows 30% with its slider at 0.3 and the menu music
        // no longer playing, and three more frames reach the level scene.
        string loading = Do("frames 6", "show");
        Assert.Contains("\"Loading ...   30.00%\"", loading);
        Assert.Contains("LoadingSlider  slider=0.3", loading);
        Assert.Matches("Hint  \"Hint: [^\"]+\" alpha=0\\.\\d", loading);
        Assert.DoesNotContain("playing=MenuMusic", loading);

        Do("frames 3");
        Assert.Equal("LostCity_Level1", Engine.SceneName);

        // Level five records itself, so winning it unlocks nothing that an earlier choice recorded.
        Do("quit");
        // Key 25 opens level five of Lost City.
        PlayerPrefs.SetInt("player_progress_25", 1);
        Host.Start();
        Do("click Menu.StartNextScene", "frames 2", "click LevelSelection.MapShiftRight", "click LevelSelection.PromptOutLevelSelection", "frames 1");
        Do("click LevelSelection.chooseLevelFive", "frames 12");
        Assert.Equal((1, 4), (PlayerPrefs.GetInt("NextMapToUnlock"), PlayerPrefs.GetInt("NextLevelToUnlock")));
        PlayerStatue.stageCondition = true;
        // After this win the Lost City buttons are still One and Five, so winning level five
        // opened no other level.
        Do("frames 1", "click ScoreBoard.ReturnMenu", "frames 1", "click LevelSelection.MapShiftRight", "click LevelSelection.PromptOutLevelSelection", "frames 1");
        Assert.Equal("One,Five", Levels());
    }

    [Fact]
    public void AWinUnlocksTheNextLevelAndProgressSurvivesARestart()
    {
        WinLostCityOne();
        Assert.Equal("You Win!", Text("ResultTitle"));
        Do("click ScoreBoard.ReturnMenu", "frames 1", "click LevelSelection.MapShiftRight", "click LevelSelection.PromptOutLevelSelection", "frames 1");
        Assert.Equal("One,Two", Levels());

        // The same buttons after Restart show that the opening of level two was kept.
        Restart();
        Do("click Menu.StartNextScene", "frames 2", "click LevelSelection.MapShiftRight", "click LevelSelection.PromptOutLevelSelection", "frames 1");
        Assert.Equal("One,Two", Levels());
        // One step right from Lost City reaches Underground, where only level one is open.
        Do("click LevelSelection.MapShiftRight", "frames 1");
        Assert.Equal("One", Levels());
    }

    [Fact]
    public void ResetPlayerProgressLeavesOnlyTheFirstLevelOfEachMap()
    {
        // Opens all fifteen levels, keys 11 to 35.
        for (int map = 1; map <= 3; map++)
            for (int level = 1; level <= 5; level++)
                PlayerPrefs.SetInt("player_progress_" + map + level, 1);
        Restart();
        Do("click Menu.StartNextScene", "frames 2");

        // The designer's switch, set before the DataManager wakes.
        var resetting = new GameObject("DataManager");
        resetting.SetActive(false);
        resetting.AddComponent<DataManager>().resetPlayerProgress = true;
        resetting.SetActive(true);

        Restart();
        Do("click Menu.StartNextScene", "frames 2", "click LevelSelection.PromptOutLevelSelection", "frames 1");
        Assert.Equal("One", Levels());
        // One step left from Kingdom is Underground, which is also back to level one.
        Do("click LevelSelection.MapShiftLeft", "frames 1");
        Assert.Equal("One", Levels());
    }
}
