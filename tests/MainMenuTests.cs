/*
 * Checks the main menu scene: panels that open and close through their buttons and through Escape,
 * instruction pages that wrap in both directions, music and sound volumes that are kept across
 * Restart, the sign-in notice, and the menu music carrying over into level selection as a single
 * track.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests : Play
{
    [Fact]
    public void PanelsOpenAndCloseEscapeTogglesExitAndExitGameQuits()
    {
        Do("frames 1");
        foreach (string panel in new[] { "InstructionList", "SettingMenu", "CreditMenu", "ExitMenu" })
            Assert.False(Named(panel).activeInHierarchy);
        // Each PromptOut button toggles its panel, so three panels are open together and a second
        // Credit click closes that one.
        Do("click Menu.PromptOutInstruction", "click Menu.PromptOutSettingMenu", "click Menu.PromptOutCredit");
        Assert.True(Named("InstructionList").activeInHierarchy && Named("SettingMenu").activeInHierarchy && Named("CreditMenu").activeInHierarchy);
        Do("click Menu.PromptOutCredit");
        Assert.False(Named("CreditMenu").activeInHierarchy);

        // Escape opens the exit menu and a second Escape closes it.
        Do("key Escape", "frames 1");
        Assert.True(Named("ExitMenu").activeInHierarchy);
        Do("key Escape", "frames 1");
        Assert.False(Named("ExitMenu").activeInHierarchy);

        // PromptOutExitMenu opens the closed exit menu again before ExitGame, whose quit shows in
        // Engine.HasQuit.
        Do("click Menu.PromptOutExitMenu", "click Menu.ExitGame");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void InstructionPagesWrapAroundAndReturnShowsTheList()
    {
        Do("frames 1", "click Menu.PromptOutInstruction", "click Menu.PromptOutTowerInstruction", "frames 1");
        Assert.Contains("texture=ArrowTowerPage", Do("show Tower_Show_Detail"));
        // Going left from the first tower page wraps to the abandoned-tower page, and going right
        // comes back to it.
        Do("click Instruction.ShiftLeftInstruction", "frames 1");
        Assert.Contains("texture=AbandonedTowerPage", Do("show Tower_Show_Detail"));
        Do("click Instruction.ShiftRightInstruction", "frames 1");
        Assert.Contains("texture=ArrowTowerPage", Do("show Tower_Show_Detail"));

        Do("click Instruction.ReturnInstruction");
        Assert.True(Named("InstructionList").activeInHierarchy);
        // The element pages open on the basic page and wrap the same way.
        Do("click Menu.PromptOutElementInstruction", "frames 1");
        Assert.Contains("texture=BasicElementPage", Do("show Tower_Show_Detail"));
        Do("click Instruction.ShiftLeftInstruction", "frames 1");
        Assert.Contains("texture=AdvanceElementPage", Do("show Tower_Show_Detail"));
        Do("click Instruction.ShiftRightInstruction", "frames 1");
        Assert.Contains("texture=BasicElementPage", Do("show Tower_Show_Detail"));
    }

    [Fact]
    public void VolumesFollowTheSlidersAndAreSavedForTheNextStart()
    {
        // The number after each click is the slider value passed to the handler.
        Do("frames 1", "click Menu.PromptOutSettingMenu", "click SoundManager.SetMusicVolume 0.3", "click SoundManager.SetSoundVolume 0.6", "frames 1");
        Assert.Contains("playing=MenuMusic volume=0.3", Do("show BackgroundMusic"));

        Restart();
        // After Restart the sliders read back 0.3 and 0.6, and the music plays again at 0.3.
        string sliders = Do("frames 1", "click Menu.PromptOutSettingMenu", "show SettingMenu");
        Assert.Contains("SoundManager.SetMusicVolume  slider=0.3", sliders);
        Assert.Contains("SoundManager.SetSoundVolume  slider=0.6", sliders);
        Assert.Contains("volume=0.3", Do("frames 1", "show BackgroundMusic"));
    }

    [Fact]
    public void GooglePlaySignInIgnoresTapsWhileWaiting()
    {
        Do("frames 1", "click GooglePlay.SignInGooglePlay");
        Assert.Equal("Waiting for\nGoogle Responds", Text("SignInText"));
        // While the sign-in is waiting, tapping the notice leaves it open; once a frame has passed
        // and the sign-in is done, the same tap hides it.
        Do("click GooglePlay.PromptHideSignInNotice");
        Assert.True(Named("GooglePlay.PromptHideSignInNotice").activeInHierarchy);

        Do("frames 1");
        Assert.Equal("Google Signed-In\nTap to continue...", Text("SignInText"));
        Do("click GooglePlay.PromptHideSignInNotice");
        Assert.False(Named("GooglePlay.PromptHideSignInNotice").activeInHierarchy);

        // Signing in again reports the existing sign-in instead of waiting.
        Do("click GooglePlay.SignInGooglePlay");
        Assert.Equal("You are signed-in Google\nTap to continue...", Text("SignInText"));
    }

    [Fact]
    public void StartCarriesTheMenuMusicAndGoingBackKeepsOneTrack()
    {
        Do("frames 1", "click Menu.StartNextScene", "frames 2");
        string selection = Do("show");
        Assert.Contains("Scene: Level_Selection", selection);
        // Exactly one playing= entry in the dump means a single music source plays after the scene
        // change.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(selection, "playing="));
        Assert.Contains("playing=MenuMusic", selection);

        string menu = Do("click LevelSelection.GoBackMainMenu", "frames 2", "show");
        Assert.Contains("Scene: Main_Menu", menu);
        // Going back also keeps a single track, and that track still follows the music slider.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(menu, "playing="));
        Do("click Menu.PromptOutSettingMenu", "click SoundManager.SetMusicVolume 0.2", "frames 1");
        Assert.Contains("playing=MenuMusic volume=0.2", Do("show BackgroundMusic"));
    }
}
