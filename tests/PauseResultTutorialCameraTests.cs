/*
 * Covers pausing, the result screen, the tutorial, camera touch control and the idle timeout, all
 * through the Play command host. Pause checks read the spawn countdown before and after waiting to
 * see whether game time moved. The tutorial test walks a fixed list of command groups and checks
 * the chat text after each group. Camera checks compare the camera's x position and field of view
 * against their limits. Lives and gold are set directly on PlayerStatue to force a loss or a win.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PauseResultTutorialCameraTests : Play
{
    /// <summary>
    /// Reads the wave countdown from the first active SpawnManager; tests compare two readings to
    /// tell whether game time runs.
    /// </summary>
    static float Countdown() => Find<SpawnManager>().GetCountDown();

    [Fact]
    public void PauseFreezesTheLevelAndItsMenusLeadToSettingsInstructionsAndLevelSelection()
    {
        OpenLevel(1);
        Do("frames 1");
        // Both HUD texts are compared as one tuple, so a failure shows both values.
        Assert.Equal(("20", "300"), (Text("LivesText"), Text("CurrencyText")));
        Do("key Escape", "frames 1");
        Assert.True(PlayerStatue.isPausing && Named("PauseMenu").activeSelf);
        float countdown = Countdown();
        Do("wait 2");
        // Two seconds of waiting while paused leave the countdown exactly where it was.
        Assert.Equal(countdown, Countdown());
        Do("click PlayerStatue.PauseResumeScreen", "frames 1");
        Assert.False(PlayerStatue.isPausing || Named("PauseMenu").activeSelf);
        // After resuming, the countdown must have dropped below the frozen value.
        Assert.True(Countdown() < countdown);

        // Losing app focus opens the same pause state and menu as Escape.
        Do("app-pause", "frames 1");
        Assert.True(PlayerStatue.isPausing && Named("PauseMenu").activeSelf);
        Do("click PlayerStatue.ForwardToSettingMenu");
        Assert.True(Named("SettingMenu").activeSelf && !Named("PauseMenu").activeSelf);
        Do("click SoundManager.ReturnMenu");
        Assert.True(!Named("SettingMenu").activeSelf && Named("PauseMenu").activeSelf);
        // Escape from the settings menu closes both menus and unpauses in one step.
        Do("click PlayerStatue.ForwardToSettingMenu", "key Escape", "frames 1");
        Assert.False(PlayerStatue.isPausing || Named("SettingMenu").activeSelf || Named("PauseMenu").activeSelf);

        // Opening the instructions pauses the game; one left shift from the tower pages lands on
        // the abandoned tower page.
        Do("click PlayerStatue.PromptOutInstruction", "click PlayerStatue.PromptOutTowerInstruction", "frames 1", "click Instruction.ShiftLeftInstruction", "frames 1");
        Assert.True(PlayerStatue.isPausing);
        Assert.Contains("texture=AbandonedTowerPage", Do("show Tower_Show_Detail"));
        Do("click Instruction.ReturnInstruction", "click PlayerStatue.PromptOutInstruction", "frames 1");
        // Returning from the instructions and prompting again closes the list and resumes play.
        Assert.False(PlayerStatue.isPausing || Named("InstructionList").activeSelf);

        Do("key Escape", "frames 1", "click PlayerStatue.QuitScene", "frames 1");
        Assert.Equal("Level_Selection", Engine.SceneName);
    }

    [Fact]
    public void LivesRunningOutShowsYouLoseWithItsSoundOnceAndReturnGoesToLevelSelection()
    {
        OpenLevel(1);
        // One life means the first enemy to reach the base ends the level.
        PlayerStatue.lives = 1;
        Do("click WaveManager.StartWave");
        // The loop is capped at 1000 frames so a level that never ends fails the test instead of
        // hanging; one more frame lets the result text fill.
        for (int i = 0; i < 1000 && !Named("ScoreBoard").activeSelf; i++)
            Do("frames 1");
        Do("frames 1");
        Assert.Equal("You Lose!", Text("ResultTitle"));
        // Gold is still the starting 300 because nothing was built.
        Assert.StartsWith("HP Remaining            : 0\nGolds Remaining       : 300\n", Text("ResultDetails"));
        Assert.Contains("playing=LoseSound", Do("show ScoreBoard"));
        Assert.All(Named("Stars").GetComponentsInChildrenOf<RawImage>(), s => Assert.Equal("StarEmpty", s.texture.name));
        // After four seconds the lose sound has stopped and isn't started again.
        Do("wait 4");
        Assert.DoesNotContain("playing=LoseSound", Do("show ScoreBoard"));
        Do("click ScoreBoard.ReturnMenu", "frames 1");
        Assert.Equal("Level_Selection", Engine.SceneName);
    }

    [Fact]
    public void AWinScoresAStarForEachGoalMetAndPauseCannotBeToggledAfterTheResult()
    {
        // Starting the win from 10 lives instead of 20 leaves two stars filled and the last one
        // empty.
        WinLostCityOne(10);
        Do("frames 1");
        Assert.Equal("You Win!", Text("ResultTitle"));
        Assert.Equal(new[] { "Star", "Star", "StarEmpty" }, Named("Stars").GetComponentsInChildrenOf<RawImage>().Select(s => s.texture.name));
        Assert.Contains("playing=WinSound", Do("show ScoreBoard"));
        // Once the result shows, Escape keeps the game paused but the pause menu doesn't open.
        Do("key Escape", "frames 1");
        Assert.True(PlayerStatue.isPausing);
        Assert.False(Named("PauseMenu").activeSelf);
    }

    [Fact]
    public void TheTutorialStartsPausedAndSkipUnpauses()
    {
        // No right shifts open the first level of the first map, Kingdom.
        OpenLevel(0);
        Assert.Equal("Kingdom_Level1", Engine.SceneName);
        Assert.True(PlayerStatue.isPausing && Named("TutorialRequest").activeSelf);
        Do("click Tutorial.SkipTutorial", "frames 1");
        Assert.False(PlayerStatue.isPausing || Named("Tutorial").activeSelf);
        float countdown = Countdown();
        Do("wait 1");
        Assert.True(Countdown() < countdown);
    }

    [Fact]
    public void TutorialStepsAdvanceByTapOnlyOnTextAndWaitForThePlayersActionWhileHoldingTheCountdown()
    {
        // The seed is set before the level opens so the whole tutorial run draws the same random
        // values.
        Do("seed 5");
        OpenLevel(0);
        Do("click Tutorial.ProceedTutorial", "frames 1");
        Assert.Equal("Hey~ I will\nteach you\nhow to play.", Text("TutorialChat"));
        // Three proceeds reach the build step, which doesn't pause the game.
        for (int i = 0; i < 3; i++)
            Do("click Tutorial.ProceedNextStepTutorial", "frames 2");
        Assert.Equal("Let's try to build\na tower now!", Text("TutorialChat"));
        Assert.False(PlayerStatue.isPausing);
        // A proceed on a step that waits for an action doesn't advance it, and the countdown is
        // held near 20 despite two seconds passing.
        Do("click Tutorial.ProceedNextStepTutorial", "wait 2");
        Assert.Equal("Let's try to build\na tower now!", Text("TutorialChat"));
        Assert.InRange(Countdown(), 19.9f, 20f);

        Build("Node_5");
        // Building the tower moves the tutorial on, and that step pauses the game.
        Do("frames 3");
        Assert.Equal("Great Jobs!\nYou success to build tower.", Text("TutorialChat"));
        Assert.True(PlayerStatue.isPausing);
        for (int i = 0; i < 9; i++)
            Do("click Tutorial.ProceedNextStepTutorial", "frames 2");
        Assert.Equal("Click on it", Text("TutorialChat"));
        // The step that waits for the start wave button also holds the countdown.
        Do("wait 1");
        Assert.InRange(Countdown(), 19.9f, 20f);
        Do("click WaveManager.StartWave", "frames 2");
        Assert.Equal("Well Done!", Text("TutorialChat"));
        Do("wait 2");
        // Two seconds after "Well Done!" the panel hides until the wave ends.
        Assert.False(Named("TutorialPanel").activeSelf);

        // The wave's end brings the panel back; then each step waits for its own action.
        string next = "click Tutorial.ProceedNextStepTutorial";
        // Each entry is a group of commands and the chat text that must show once they have all
        // run; next repeats the proceed click.
        foreach (var (commands, chat) in new[]
        {
            (new[] { "wait 25" }, "I think you know\nhow to build towers right?"),
            (new[] { next, "frames 2", next, "frames 3" }, "Let's try to build\nanother tower now!"),
            (new[] { "tap Node_8", "click ShopManager.PurchaseCannonTower", "frames 1", "click ShopManager.ConfirmAction", "frames 4" }, "Tap the tower"),
            (new[] { "tap TowerCannon(Clone)", "frames 3" }, "Good job! You can\nsee 4 functions\nprompt out at the bottom side"),
            (new[] { next, "frames 3" }, "Select the mutate button"),
            (new[] { "click ActionManager.MutateTower", "frames 3" }, "Nice! You can see\nmutation progress now."),
            (new[] { next, "frames 3" }, "Let's select the different tower to test the mutation!"),
            (new[] { "tap TowerArrow(Clone)", "frames 3" }, "After selected,\nclick OK to proceed it"),
            (new[] { "click MutateManager.MutateConfirm", "frames 3" }, "Well Done!"),
            (new[] { "wait 40" }, "Since you know how to build and mutate towers"),
            (new[] { next, "frames 2", next, "frames 3", "tap Node_11", "click ShopManager.PurchaseArrowTower", "frames 1", "click ShopManager.ConfirmAction", "frames 4" }, "Tap the tower"),
            (new[] { "tap TowerArrow(Clone)", "frames 3" }, "Select the enhance button"),
            (new[] { "click ActionManager.EnhanceTower", "frames 3" }, "Gratz, you can insert elements\ninto towers now"),
            (new[] { next, "frames 2", next, "frames 2", next, "frames 3" }, "Go Back and Upgraded tower Now"),
            (new[] { "click EnhanceManager.EnhanceCancel", "frames 2", "tap TowerArrow(Clone)", "frames 2", "click ActionManager.UpgradeTower", "frames 2", "click ActionManager.UpgradeTower", "frames 3" }, "Select the enhance button"),
            (new[] { "click ActionManager.EnhanceTower", "frames 3" }, "Select the unlocked socket"),
            (new[] { "click EnhanceManager.SocketOneNewElement", "frames 3" }, "Try to insert\none element first"),
            (new[] { "click ShopManager.PurchaseFireElement", "frames 3" }, "After socketed,\nclick OK to proceed it"),
            (new[] { "click EnhanceManager.EnhanceConfirm", "frames 4" }, "Great Job!"),
            (Enumerable.Repeat(new[] { next, "frames 2" }, 5).SelectMany(c => c).ToArray(), "Good Luck!"),
            (new[] { "wait 60" }, "Hey, I forget\nto tell you\nsomething."),
            (Enumerable.Repeat(new[] { next, "frames 2" }, 8).SelectMany(c => c).ToArray(), "Good Luck!"),
        })
        {
            Do(commands);
            Assert.Equal(chat, Text("TutorialChat"));
        }
        // Up to 200 seconds of waiting let the last waves play out to the result.
        for (int i = 0; i < 200 && !Named("ScoreBoard").activeSelf; i++)
            Do("wait 1");
        Assert.Equal("You Win!", Text("ResultTitle"));
        Assert.False(Named("TutorialPanel").activeSelf);
    }

    [Fact]
    public void OneFingerPansWithinBoundsThatFollowTheZoomTwoFingersZoomWithinLimits()
    {
        OpenLevel(1);
        Transform cam = Named("CameraController").transform;
        Camera camera = cam.GetComponent<Camera>();
        Do("touch 100 0", "frames 1");
        // One 100-pixel drag moves the camera left from x 4 by 100 / 0.02 / 70 * 0.02, about 1.43,
        // to about 2.57, while y stays at 14.
        Assert.Equal(4f - 100f / 0.02f / 70f * 0.02f, cam.position.x, 3);
        Assert.Equal(14f, cam.position.y);
        for (int i = 0; i < 10; i++)
            Do("touch 100 0", "frames 1");
        // After ten more drags the camera is held at the left bound of -6, within one step's
        // overshoot.
        Assert.InRange(cam.position.x, 4f - 10f, 4f - 10f + 1.5f);

        Do("pinch 50", "frames 1");
        // A pinch of 50 zooms in to 55 degrees, and pinching further stays at that limit.
        Assert.Equal(55f, camera.fieldOfView, 3);
        Do("pinch 200", "frames 1");
        Assert.Equal(55f, camera.fieldOfView, 3);
        Do("pinch -200", "frames 1");
        // Pinching out stops at 75 degrees however far it goes.
        Assert.Equal(75f, camera.fieldOfView, 3);
        Do("pinch -100", "frames 1");
        Assert.Equal(75f, camera.fieldOfView, 3);

        for (int i = 0; i < 10; i++)
            Do("touch 100 0", "frames 1");
        // Zoomed out, the left bound moves 2.5 further, to -8.5.
        Assert.InRange(cam.position.x, 4f - 12.5f, 4f - 12.5f + 1.5f);
        Assert.Equal(14f, cam.position.y);
    }

    [Fact]
    public void FiveIdleSecondsCloseTheActionPanelAndRangeRingsButNotWhileBuilding()
    {
        OpenLevel(1);
        Build("Node_5");
        Do("tap TowerArrow(Clone)", "frames 1");
        Tower tower = Named("TowerArrow(Clone)").GetComponent<Tower>();
        Assert.True(tower.lineRenderer.enabled);
        // Four idle seconds leave the action panel up at y 200 with the range ring shown.
        Do("wait 4");
        Assert.Equal(200f, Named("ActionManager").transform.position.y);
        Do("wait 1.2");
        // Past five idle seconds the panel is moved to y -100 and the range ring is turned off.
        Assert.Equal(-100f, Named("ActionManager").transform.position.y);
        Assert.False(tower.lineRenderer.enabled);

        // While the shop is open for building, six idle seconds don't close it.
        Do("tap Node_8", "wait 6");
        Assert.Equal(200f, Named("ShopManager").transform.position.y);
    }
}

static class ChildImages
{
    /// <summary>
    /// Collects T from the direct children only, in child order; grandchildren are skipped, and a
    /// child without T gives a null entry.
    /// </summary>
    public static T[] GetComponentsInChildrenOf<T>(this GameObject parent) where T : Component
        => Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).GetComponent<T>()).ToArray();
}
