/*
 * These xUnit tests drive the start menu and its options screens by typed host commands through
 * Play, whose constructor boots the game in a fresh data folder with reset statics. After each
 * step they check the current state of the "StartGame" state machine (or "StrategyController" on
 * the map), the static settings on Controller and SoundController, and the values saved in
 * config.cg2. Restart boots again on the same folder, so only what was written to the config
 * carries over. Every test ends with NoErrors, which fails on any error the engine logged during
 * the run.
 */
using System.IO;
using UnityEngine;
using Xunit;

// Start menu: boot (S01), language (S02), exit (S10), controls (S11), credits (S12), video (S13), audio (S14), helper (S15).
public class OptionsTests : Play
{
    /// <summary>
    /// Leaving the first-run screen saves the config with CheckLanguage set (see the second S02
    /// test), so later steps find a config file and boot lands on the title menu.
    /// </summary>
    const string Title = "click languageSetting/backButton";   // leaves the first-run language screen
    const string Options = "click configButton";

    /// <summary>
    /// Opens a new ES2Reader for each call and disposes it after reading one tagged value, so
    /// repeated reads never share a reader.
    /// </summary>
    T Config<T>(string tag)
    {
        using (ES2Reader reader = ES2Reader.Create("config.cg2")) return reader.Read<T>(tag);
    }

    /// <summary>
    /// dataPath is the per-test temporary folder set up by Play, so false means nothing has saved
    /// the config yet in this test.
    /// </summary>
    bool ConfigWritten => File.Exists(Path.Combine(dataPath, "config.cg2"));

    [Fact]
    public void S01_BootLoadsDataAndOpensTheFirstRunLanguageScreen()
    {
        Assert.IsType<StartLanguageState>(CurrentState("StartGame"));
        Assert.NotNull(Informations.Instance.GetFaction(1));
        Assert.Equal(20, Informations.Instance.customCommanderTable.Length);
        // Every one of the 20 custom commander slots starts with figure 0.
        Assert.All(Informations.Instance.customCommanderTable, c => Assert.Equal(0, c.figure));
        Assert.Equal("EN", Controller.languageSelect);
        Assert.Equal("Music/Theme", SoundController.Instance.backgroundMusic);
        Assert.False(ConfigWritten);
        Assert.StartsWith("commands:", Host.Run("wait x"));   // a command without its number is answered, not thrown
        NoErrors();
    }

    [Fact]
    public void S01_StoredResolutionNoLongerOfferedFallsBackToTheCurrentOneAndRewritesConfig()
    {
        Do(Title);
        string file = Path.Combine(dataPath, "config.cg2");
        // Swaps the stored 1920x1080 for 1024x768, which the next assertions expect to fall back
        // to the current resolution.
        File.WriteAllText(file, File.ReadAllText(file).Replace("VideoResolutionX\t1920", "VideoResolutionX\t1024").Replace("VideoResolutionY\t1080", "VideoResolutionY\t768"));
        Restart();
        Assert.IsType<StartMainState>(CurrentState("StartGame"));
        // Reading 1920x1080 back after the restart shows that boot wrote the fallback resolution
        // to the config.
        Assert.Equal(1920, Config<int>("VideoResolutionX"));
        Assert.Equal(1080, Config<int>("VideoResolutionY"));
        Assert.True(Screen.fullScreen);
        NoErrors();
    }

    [Fact]
    public void S01_S15_SettingsSavedLaterSurviveARestartAndBootOpensTheTitleMenu()
    {
        // The helper toggle is not saved by itself; the volume change that follows writes the config.
        Do(Title, Options, "click optionButton", "click helperPanel/showHelperLeftButton",
           "click optionUIController/audioButton", "click audioPanel/musicDownButton");
        Restart();
        Assert.IsType<StartMainState>(CurrentState("StartGame"));
        // needHelp stays false after the restart only because the later volume change saved the
        // whole config, helper flag included.
        Assert.False(Controller.needHelp);
        // One music step down from full gives 0.9, since each step is 0.1.
        Assert.Equal(0.9f, SoundController.Instance.backgroundMusicVolume, 3);
        NoErrors();
    }

    [Fact]
    public void S02_LanguageIsChosenOnFirstRunAndChangedFromTheOptions()
    {
        // Button index 3 selects JP here, and index 1 selects CN further down. "LangeuageSet" is
        // the tag exactly as the config stores it.
        Do("click languageSetting/languageButton[3]", "click languageSetting/backButton");
        Assert.IsType<StartMainState>(CurrentState("StartGame"));
        Assert.Equal("JP", Config<string>("LangeuageSet"));
        Assert.True(Config<bool>("CheckLanguage"));

        Do(Options, "click languageButton", "click languageSetting/languageButton[1]", "click languageSetting/backButton");
        Assert.IsType<StartOptionMainState>(CurrentState("StartGame"));
        Assert.Equal("CN", Controller.languageSelect);
        Assert.Equal("CN", Config<string>("LangeuageSet"));
        // Only the logo of the chosen language is present after the switch.
        Assert.True(Engine.Find("logoCN") != null && Engine.Find("logoEN") == null);
        NoErrors();
    }

    [Fact]
    public void S02_TheCurrentLanguageSavesNothingAndLeavingTheFirstRunScreenStillSaves()
    {
        // Index 0 is the language already selected (EN), so clicking it writes no config and
        // leaves checkLanguage false.
        Do("click languageSetting/languageButton[0]");
        Assert.False(ConfigWritten);
        Assert.False(Controller.checkLanguage);
        Do("click languageSetting/backButton");
        Assert.True(Config<bool>("CheckLanguage"));
        Assert.Equal("EN", Config<string>("LangeuageSet"));
        Assert.IsType<StartMainState>(CurrentState("StartGame"));
        NoErrors();
    }

    [Fact]
    public void S10_ExitAsksAndQuits()
    {
        string screen = Do(Title, "click exitButton");
        Assert.Contains("startCheckCtrl/talkText: Quit the game?", screen);
        Assert.IsType<StartExitCheckState>(CurrentState("StartGame"));
        Do("click startCheckCtrl/OKButton");
        Assert.True(Engine.QuitRequested);
        NoErrors();
    }

    [Fact]
    public void S10_CancelOrRightMouseReturnsToAWorkingMenu()
    {
        Do(Title, "click exitButton", "click startCheckCtrl/cancelButton");
        Assert.IsType<StartMainState>(CurrentState("StartGame"));
        Assert.Null(Engine.Find("startCheckCtrl"));
        // The right mouse button followed by a short wait closes the question. The exit click that
        // follows proves the menu takes input again.
        Do("click exitButton", "key MouseRightButton", "wait 0.5");
        Assert.IsType<StartMainState>(CurrentState("StartGame"));
        Do("click exitButton");
        Assert.IsType<StartExitCheckState>(CurrentState("StartGame"));
        Assert.False(Engine.QuitRequested);
        NoErrors();
    }

    [Fact]
    public void S11_ControlsScreenShowsAndGoesBack()
    {
        string screen = Do(Title, Options, "click controlButton");
        Assert.IsType<StartControlState>(CurrentState("StartGame"));
        Assert.Contains("controlCtrl/titleText: Controls", screen);
        Do("click controlCtrl/back");
        Assert.IsType<StartOptionMainState>(CurrentState("StartGame"));
        Assert.Null(Engine.Find("controlCtrl"));
        NoErrors();
    }

    [Fact]
    public void S12_CreditsShowAndGoBack()
    {
        string screen = Do(Title, Options, "click developerButton");
        Assert.IsType<StartDeveloperState>(CurrentState("StartGame"));
        Assert.Contains("developer/devoleper: Credits", screen);
        Assert.Contains("developer/designer: Game design", screen);
        Do("click developer/back");
        Assert.IsType<StartOptionMainState>(CurrentState("StartGame"));
        Assert.Null(Engine.Find("developer"));
        NoErrors();
    }

    [Fact]
    public void S11_S12_S13_S14_S15_RightMouseClosesEachOptionsScreen()
    {
        Do(Title, Options);
        // Each entry holds one or more commands separated by '\n' and is split at the Do call. The
        // audio and video panels can only be reached through optionButton, which opens the helper
        // panel first.
        foreach (string open in new[] { "click controlButton", "click developerButton", "click optionButton",
                                        "click optionButton\nclick optionUIController/audioButton",
                                        "click optionButton\nclick optionUIController/videoButton" })
        {
            Do(open.Split('\n'));
            Do("key MouseRightButton", "wait 0.5");
            Assert.IsType<StartOptionMainState>(CurrentState("StartGame"));
        }
        // After every sub-screen has closed back to the options menu, one more right click leaves
        // the options for the title menu.
        Do("key MouseRightButton", "wait 0.5");
        Assert.IsType<StartMainState>(CurrentState("StartGame"));
        NoErrors();
    }

    [Fact]
    public void S13_AppliedResolutionIsSavedOnlyAfterOk()
    {
        // The resolution list runs 1280x720, 1600 wide, 1920x1080. Two left steps from 1920x1080
        // reach 1280x720, and screenLeftButton switches full screen off.
        Do(Title, Options, "click optionButton", "click optionUIController/videoButton",
           "click videoPanel/leftButton", "click videoPanel/leftButton", "click videoPanel/screenLeftButton");
        string screen = Do("click videoPanel/applyButton");
        Assert.IsType<StartOptionVideoCheckState>(CurrentState("StartGame"));
        // Applying starts a 15-second countdown. The screen already shows the new mode, but
        // Controller.videoResolutionX keeps 1920 until OK is pressed.
        Assert.Contains("startCheckCtrl/timeCount: 15", screen);
        Assert.Equal(1280, Screen.width);
        Assert.False(Screen.fullScreen);
        Assert.Equal(1920, Controller.videoResolutionX);

        Do("click startCheckCtrl/OKButton");
        Assert.IsType<StartOptionVideoState>(CurrentState("StartGame"));
        // Only the OK click saves the resolution and the window mode to the config.
        Assert.Equal(1280, Config<int>("VideoResolutionX"));
        Assert.Equal(720, Config<int>("VideoResolutionY"));
        Assert.False(Config<bool>("FullScreen"));
        NoErrors();
    }

    [Fact]
    public void S13_ResolutionIndexStopsAtTheFirstAndLastEntry()
    {
        Do(Title, Options, "click optionButton", "click optionUIController/videoButton");
        // 1920x1080 is the last entry, so a right click stays on it. From there, two of the three
        // left clicks reach 1280x720 and the third changes nothing.
        Assert.Contains("videoPanel/resolutionText: 1920x1080", Do("click videoPanel/rightButton", "show"));
        Assert.Contains("videoPanel/resolutionText: 1280x720", Do("click videoPanel/leftButton", "click videoPanel/leftButton", "click videoPanel/leftButton", "show"));
        NoErrors();
    }

    [Fact]
    public void S13_TimeoutCancelOrRightMouseRevertTheResolution()
    {
        Do(Title, Options, "click optionButton", "click optionUIController/videoButton");
        // These are the three ways to leave the check without OK: letting the 15 seconds run out,
        // the cancel button, and the right mouse button.
        foreach (string[] answer in new[] { new[] { "wait 15" }, new[] { "click startCheckCtrl/cancelButton" }, new[] { "key MouseRightButton", "wait 0.5" } })
        {
            // One left step from 1920x1080 gives 1600 wide. The loop can repeat this step because
            // each revert puts the panel back on 1920x1080.
            Do("click videoPanel/leftButton", "click videoPanel/applyButton");
            Assert.Equal(1600, Screen.width);
            Do(answer);
            Assert.IsType<StartOptionVideoState>(CurrentState("StartGame"));
            Assert.Equal(1920, Screen.width);
            Assert.Contains("videoPanel/resolutionText: 1920x1080", Do("show"));
        }
        // None of the three reverted tries reached the config.
        Assert.Equal(1920, Config<int>("VideoResolutionX"));
        NoErrors();
    }

    [Fact]
    public void S14_VolumesGoToTheSoundControllerAndTheConfig()
    {
        Do(Title, Options, "click optionButton", "click optionUIController/audioButton");
        Assert.IsType<StartOptionAudioState>(CurrentState("StartGame"));
        // Two music steps from 100% leave 80%, and one sound step leaves 90%. The same numbers
        // appear as fractions in SoundController and under the "MusicVolumn" and "SoundVolumn"
        // tags.
        string screen = Do("click audioPanel/musicDownButton", "click audioPanel/musicDownButton", "click audioPanel/soundDownButton", "show");
        Assert.Contains("audioPanel/musicCount: 80%", screen);
        Assert.Contains("audioPanel/soundCount: 90%", screen);
        Assert.Equal(0.8f, SoundController.Instance.backgroundMusicVolume, 3);
        Assert.Equal(0.9f, SoundController.Instance.effectVolume, 3);
        Assert.Equal(0.8f, Config<float>("MusicVolumn"), 3);
        Assert.Equal(0.9f, Config<float>("SoundVolumn"), 3);
        Do("click audioPanel/backButton");
        Assert.IsType<StartOptionMainState>(CurrentState("StartGame"));
        NoErrors();
    }

    [Fact]
    public void S14_VolumeStopsAtFullAndAtSilence()
    {
        // Music starts at full, so the up click has to keep it at 1.
        Do(Title, Options, "click optionButton", "click optionUIController/audioButton", "click audioPanel/musicUpButton");
        Assert.Equal(1f, Controller.musicVolumn);
        // Ten steps take sound from 1.0 to 0. The eleventh checks that it stays at 0 rather than
        // going negative.
        for (int i = 0; i < 11; i++) Do("click audioPanel/soundDownButton");
        Assert.Equal(0f, Controller.soundVolumn);
        Assert.Equal(0f, SoundController.Instance.effectVolume);
        NoErrors();
    }

    [Fact]
    public void S15_HelperButtonsToggleTheFlags()
    {
        Do(Title, Options, "click optionButton");
        // optionButton opens the helper panel directly, so its state is the first options
        // sub-state.
        Assert.IsType<StartOptionHelperState>(CurrentState("StartGame"));
        // A single click on either arrow is expected to leave each of the three flags off.
        string screen = Do("click helperPanel/showHelperLeftButton", "click helperPanel/showBigMapGridRightButton", "click helperPanel/showBattleGridLeftButton", "show");
        Assert.False(Controller.needHelp);
        Assert.False(Controller.isStrategyGridView);
        Assert.False(Controller.isBattleGridView);
        Assert.Contains("helperPanel/showHelperStatus: Off", screen);
        Do("click helperPanel/backButton");
        Assert.IsType<StartOptionMainState>(CurrentState("StartGame"));
        NoErrors();
    }

    [Fact]
    public void S13_S14_S15_MapOptionsChangeTheSameSettings()
    {
        // Tutorial without the guided steps: the quickest way onto the strategy map.
        Do(Title, "click tutorialButton", "click startCheckCtrl/OKButton", "wait 5");
        // Declining the question skips the guided steps. The left clicks then read on and the
        // mission panel is closed to reach the map.
        ReadOn();
        Answer("cancelButton");
        Do("wait 2");
        for (int i = 0; i < 4; i++) Do("key MouseLeftButton", "wait 1");
        Do("click missionCtrl/backButton", "wait 1");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));

        // The map's own options open on the helper panel first. The big-map grid left button turns
        // the strategy grid off, which is checked below by the absence of mapGrid.
        Do("click mainCtrl/optionButton", "click helperPanel/showBigMapGridLeftButton",
           "click optionUIController/audioButton", "click audioPanel/soundDownButton",
           "click optionUIController/videoButton", "click videoPanel/leftButton", "click videoPanel/applyButton");
        // The map has its own video check state, which OK confirms just as it does on the start
        // menu.
        Assert.IsType<StrategyOptionVideoCheckState>(CurrentState("StrategyController"));
        Do("click startCheckCtrl/OKButton", "click optionUIController/helperButton", "click helperPanel/backButton");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        Assert.Null(Engine.Find("mapGrid"));
        Assert.Equal(0.9f, Config<float>("SoundVolumn"), 3);
        // One left step from 1920 saved 1600, showing that the map panels write to the same config
        // tags as the start menu.
        Assert.Equal(1600, Config<int>("VideoResolutionX"));
        NoErrors();
    }
}
