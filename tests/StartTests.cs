/*
 * Plays from the main menu through level selection into a level and checks the scene dump that
 * show prints. It checks the map name, which level buttons exist, the starting HUD values and that
 * the countdown timer ticks down one second at a time.
 */
using Xunit;

public class StartTests : Play
{
    [Fact]
    public void MenuThenLevelSelectionThenALevelCountingDown()
    {
        string selection = Do("frames 1", "click Menu.StartNextScene", "frames 2", "click LevelSelection.PromptOutLevelSelection", "frames 1", "show");
        Assert.Contains("Scene: Level_Selection", selection);
        Assert.Contains("\"Map - Kingdom\"", selection);
        Assert.Contains("LevelSelection.chooseLevelOne", selection);
        Assert.DoesNotContain("LevelSelection.chooseLevelTwo", selection);

        Do("click LevelSelection.MapShiftRight", "click LevelSelection.chooseLevelOne", "frames 12", "wait 1");
        string hud = Do("show PlayerStatue", "show SpawnManager");
        Assert.Contains("Scene: LostCity_Level1", hud);
        Assert.Contains("LivesText  \"20\"", hud);
        Assert.Contains("CurrencyText  \"300\"", hud);
        // Twelve frames to load plus one second of waiting leave 18 on the timer, and one more
        // second shows 17.
        Assert.Contains("CountDownTimer  \"18\"", hud);
        Assert.Contains("CountDownTimer  \"17\"", Do("wait 1", "show SpawnManager"));
    }
}
