/*
 * Plays the title menu's flows: campaign setup, the tutorial and the scenario editor (placing
 * commanders, custom factions). Each test starts from FirstRun, called in the constructor, and
 * drives the UI through the inherited Do commands. Active reads the start scene's commanders so
 * placements can be checked. The asserts then check Controller and Informations.Instance fields.
 * Every test ends with NoErrors.
 */
using System.IO;
using UnityEngine;
using Xunit;

// S03 new campaign, S04/S05 scenario editor, S09 tutorial.
public class CampaignTests : Play
{
    public CampaignTests()
    {
        // xUnit builds a new instance for every test, so every test here begins from a fresh first
        // run.
        FirstRun();
    }

    [Fact]
    public void S03_NewCampaignWithTheChosenFactionAndSettingsStartsTheOpening()
    {
        // Faction head 1, invasion button 1, player economy 2 and AI economy 0. The asserts below
        // show these as playFaction 2, no alien invasion, and levels 2 and 0.
        Do("click startButton", "click selectCtrl/factionHeads[1]", "click selectCtrl/startButton",
            "click campaignSetting/invasionButtons[1]", "click campaignSetting/playerEBButtons[2]",
            "click campaignSetting/aiEBButtons[0]", "click campaignSetting/okButton", "wait 1");
        Assert.Equal("Story", Engine.CurrentScene);
        Assert.Equal(2, Controller.playFaction);
        Assert.Equal(25, Controller.month);
        Assert.True(Controller.teaching);
        Assert.Equal(0, Controller.teachStep);
        Assert.False(Controller.isAlienInvasion);
        Assert.Equal(2, Controller.playerEconomicsLevel);
        Assert.Equal(0, Controller.AIEconomicsLevel);
        Assert.True(Informations.Instance.GetFaction(7).alienUnlocked);
        Assert.True(Controller.unitCollections[0] && Controller.unitCollections[1]);
        // Starting a campaign writes config.cg2 under dataPath.
        Assert.True(File.Exists(Path.Combine(dataPath, "config.cg2")));
        NoErrors();
    }

    [Fact]
    public void S03_SettingsAreResetOnEachEntryAndBackStepsLeadToTheTitle()
    {
        Do("click startButton", "click selectCtrl/startButton",
            "click campaignSetting/westButton", "click campaignSetting/invasionButtons[1]",
            "click campaignSetting/eastButton", "click campaignSetting/aiEBButtons[2]");
        Assert.False(Controller.isAlienInvasion);
        Assert.Equal(3, Controller.alienDirection);   // west taken; east refused while the invasion is off
        Assert.Equal(2, Controller.AIEconomicsLevel);

        // Right mouse goes back to the faction list; re-entering the settings resets every
        // setting.
        Do("key MouseRightButton");
        Assert.IsType<SelectFactionState>(CurrentState("StartGame"));
        Do("click selectCtrl/startButton");
        // The values after re-entry are the defaults: invasion on, direction 1, both economy
        // levels 1.
        Assert.True(Controller.isAlienInvasion);
        Assert.Equal(1, Controller.alienDirection);
        Assert.Equal(1, Controller.playerEconomicsLevel);
        Assert.Equal(1, Controller.AIEconomicsLevel);

        // Two back steps, settings then faction list, reach the title menu.
        Do("click campaignSetting/backButton", "click selectCtrl/backButton");
        Assert.IsType<StartMainState>(CurrentState("StartGame"));
        Assert.Equal("StartGame", Engine.CurrentScene);
        NoErrors();
    }

    // Reads the dialogue on with the pointer on it, where a left click would not choose a tile of the tutorial's map.
    string Read() => Do("click dialogueCtrl/talkText") + ReadOn();

    // The whole tutorial: each step's tip, the step done as it asks, then the rebels' fleet beaten for its mission.
    [Fact]
    public void S09_TheTutorialIsPlayedThroughToItsMission()
    {
        Do("click tutorialButton");
        // Confirming the tutorial loads the map with its own settings: faction 4, player economy
        // 2, invasion on.
        Do("click startCheckCtrl/OKButton", "wait 5");
        Assert.Equal("Strategy", Engine.CurrentScene);
        Assert.Equal(4, Controller.playFaction);
        Assert.Equal(2, Controller.playerEconomicsLevel);
        Assert.True(Controller.isAlienInvasion);
        // No fleet of faction 4 has commander 23 when the tutorial begins.
        Assert.DoesNotContain(Informations.Instance.GetFaction(4).fleets, f => f.commander == 23);
        Read();
        Answer("okButton");
        Assert.Contains("tipText: Select the highlighted fleet.", Read());
        // After the first dialogue the tutorial is at step 1, not yet done.
        Assert.Equal((1, false), (Controller.teachStep, Controller.teachStepSuccess));

        Fleet rhea = Informations.Instance.GetFaction(4).fleets[0];
        int units = rhea.units.Count;
        Assert.Contains("tipText: Recruit a unit.", Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[0]", "click FleetMenuCtrl/normalRecruitButton"));
        Read();
        // Recruits the first unit on offer; the fleet grows by exactly one.
        Do("click fleetFromationCtrl/recruitBack/unitRecruitButton(Clone)[0]", "click fleetFromationCtrl/recruitButton");
        Assert.Equal(units + 1, rhea.units.Count);
        Assert.Contains("tipText: Open Technology in the policy menu.", Do("click fleetFromationCtrl/backButton") + Read());
        Assert.Equal((2, false), (Controller.teachStep, Controller.teachStepSuccess));

        Assert.Contains("tipText: Apply the policy shown.", Do("click mainCtrl/policy2Button"));
        Read();
        Do("click policyCtrl/applyButton", "wait 1");
        // Applying the shown policy sets policyStatus[2].learned to 1.
        Assert.Equal(1, Informations.Instance.GetFaction(4).policyStatus[2].learned);
        Assert.Contains("tipText: Select the highlighted planet.", Do("click policyCtrl/backButton") + Read());

        Planet dustfall = Informations.Instance.GetPlanet(5);
        // Index of the first empty (0) surface building slot on planet 5.
        int slot = System.Array.IndexOf(dustfall.surfaceBuilding, 0);
        Assert.Contains("tipText: Build a new building.", Do("click mainCtrl/planetListBack/plaentListButton(Clone)[0]"));
        Read();
        // The icon buttons are offset by one from surfaceBuilding, so slot 2 clicks icon [3].
        Do($"click planetCtrl/surfaceBack/surfaceBuildingIconBack(Clone)[{slot + 1}]", "click planetCtrl/buildNewButton");
        Read();
        Assert.NotEqual(0, dustfall.surfaceBuilding[slot]);
        Assert.Contains("tipText: End the month.", Do("click planetCtrl/backButton") + Read());
        // Building moves the tutorial to step 4, end the month.
        Assert.Equal(4, Controller.teachStep);

        Do("click mainCtrl/endMonthButton");
        // Up to 60 rounds answering whichever prompt shows (report, hire offer, dialogue, else a
        // click and a wait) until the mission panel opens.
        for (int i = 0; i < 60 && !(CurrentState("StrategyController") is StrategyMissionUIState); i++)
        {
            string screen = Do("show");
            if (screen.Contains("reportCtrl/OKText")) Do("click reportCtrl/OKButton");
            else if (screen.Contains("hireCtrl/candidateHirText")) Do("click hireCtrl/candidateHireButton");
            else if (Shown("dialogueCtrl/okButton")) Do("click dialogueCtrl/okButton");
            else Do("key MouseLeftButton", "wait 2");
        }
        Assert.Contains("missionCtrl/missionDetail: Defeat the rebel fleet within two months.", Do("show"));
        // The step counter goes back to 0 once the mission appears.
        Assert.Equal(0, Controller.teachStep);

        Do("click missionCtrl/backButton", "wait 1", "click mainCtrl/fleetButton", "click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        // Faction 30 has a single fleet, tied to rebelPlanet 6.
        Fleet rebels = Assert.Single(Informations.Instance.GetFaction(30).fleets);
        Assert.Equal(6, rebels.rebelPlanet);
        // The tile right of the rebels is the move target; the attack then targets the rebels' own
        // tile.
        ClickTile(rebels.point.x + 1, rebels.point.y);
        Do("click FleetMenuCtrl/normalAttackButton");
        ClickTile(rebels.point.x, rebels.point.y);
        // Check then OK, the same answers that start the auto battle in BattleTests B19.
        Answer("checkButton");
        Answer("okButton");
        Assert.Contains("Mission \"Crush the rebellion\" accomplished.", Read());
        NoErrors();
    }

    [Fact]
    public void S09_CancellingTheTutorialKeepsTheTitleMenu()
    {
        // Both cancel and right mouse back out of the tutorial question.
        Do("click tutorialButton", "click startCheckCtrl/cancelButton");
        Do("click tutorialButton", "key MouseRightButton");
        Assert.IsType<StartMainState>(CurrentState("StartGame"));
        Assert.Equal("StartGame", Engine.CurrentScene);
        // Backing out sets no faction: playFaction stays 0.
        Assert.Equal(0, Controller.playFaction);
        Do("click startButton");
        Assert.IsType<SelectFactionState>(CurrentState("StartGame"));
        NoErrors();
    }

    /// <summary>
    /// Reads the start scene's commander list on each call, so it shows the editor's latest
    /// changes.
    /// </summary>
    ActiveCommander Active(int i) => Get<StartSceneController>("StartGame").activeCommanders[i];

    // The third faction on offer, as the placing screen lists them.
    const string JoinFaction3 = "click editSnrCtrl/flagButtonBack/customFlagButton(Clone)[2]";

    [Fact]
    public void S04_CommandersTakePartAndStartInTheirPlaces()
    {
        OpenScenarioEditor();
        // Every commander takes part and the choice is applied.
        Do("click editSnrCtrl/activeButton", "click editSnrCtrl/selectAllButton", "click editSnrCtrl/activeApplyButton");
        // The second commander line joins the third faction on offer.
        string screen = Do("click editSnrCtrl/placeButton", "click editSnrCtrl/placerBack/placeCommanderLine(Clone)[1]",
            "click editSnrCtrl/factionButton", JoinFaction3, "click editSnrCtrl/joinButton");
        Assert.Contains("placeCommanderLine(Clone)/statusText: Free Traders' Guild", screen);
        Do("click editSnrCtrl/endButton");
        // The placed commander's status becomes 3, the joined faction; the unplaced one keeps
        // status 0.
        Assert.Equal((true, 0, true, 3), (Active(0).isActived, Active(0).status, Active(1).isActived, Active(1).status));

        Do("click editSnrCtrl/nextButton", "click selectCtrl/startButton", "click campaignSetting/okButton", "wait 1");
        Assert.Equal("Story", Engine.CurrentScene);
        Assert.Equal(1, Controller.playFaction);
        // Faction 3 gets a single fleet for commander 221, with lost 1.
        Fleet joined = Assert.Single(Informations.Instance.GetFaction(3).fleets, f => f.commander == 221);
        Assert.Equal(1, joined.lost);
        // Commander 220 is expected in rogueList.
        Assert.Contains(Informations.Instance.rogueList, r => r.id == 220);
        Assert.Equal("Ada Stern", LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(220).name));
        // The story opening ends on the map.
        Do("wait 10");
        Assert.Equal("Strategy", Engine.CurrentScene);
        NoErrors();
    }

    [Fact]
    public void S04_ListBackDiscardsTogglesAndDeactivatedCommandersLoseTheirPlace()
    {
        OpenScenarioEditor();
        Do("click editSnrCtrl/placeButton");   // nobody takes part yet: placing is closed
        Assert.IsType<StartEditSnrMainState>(CurrentState("StartGame"));
        // Toggling a line and leaving with back discards the toggle.
        Do("click editSnrCtrl/activeButton", "click editSnrCtrl/commanderBack/activeCommanderLine(Clone)[0]", "click editSnrCtrl/activeBackButton");
        Assert.False(Active(0).isActived);

        Do("click editSnrCtrl/activeButton", "click editSnrCtrl/selectAllButton", "click editSnrCtrl/activeApplyButton",
            "click editSnrCtrl/placeButton", "click editSnrCtrl/placerBack/placeCommanderLine(Clone)[1]",
            "click editSnrCtrl/factionButton", JoinFaction3, "click editSnrCtrl/joinButton", "click editSnrCtrl/endButton");
        // Deactivating the placed commander also resets its status to 0.
        Do("click editSnrCtrl/activeButton", "click editSnrCtrl/commanderBack/activeCommanderLine(Clone)[1]", "click editSnrCtrl/activeApplyButton");
        Assert.Equal((false, 0), (Active(1).isActived, Active(1).status));
        // Checked through the activeCount label: one of two commanders is still active.
        Assert.Equal("1 / 2", Engine.Find("editSnrCtrl/activeCount").GetComponent<UnityEngine.UI.Text>().text);

        Do("click editSnrCtrl/nextButton", "click selectCtrl/backButton");   // the faction list goes back to the editor
        Assert.IsType<StartEditSnrMainState>(CurrentState("StartGame"));
        NoErrors();
    }

    [Fact]
    public void S05_CustomFactionIsMadeAndPlayed()
    {
        OpenScenarioEditor();
        // The custom faction is made through the inherited MakeFaction.
        MakeFaction();
        Do("click editSnrCtrl/saveButton");
        CustomFaction made = Informations.Instance.customFactions[0];
        // The saved custom faction's name, leader title, leader, side, flag and gold are checked
        // together.
        Assert.Equal(("Free Worlds", "Speaker", 0, 2, 6, 2), (made.name, made.leaderTitle, made.leader, made.side, made.flag, made.gold));
        // Its leader's status becomes faction id 38.
        Assert.Equal(38, Active(0).status);

        Assert.Contains("selectCtrl/factionName: Free Worlds", Do("click editSnrCtrl/nextButton", "click selectCtrl/customFactionHeads[0]"));
        Do("click selectCtrl/startButton", "click campaignSetting/okButton", "wait 1");
        Assert.Equal(38, Controller.playFaction);
        Faction faction = Informations.Instance.GetFaction(38);
        Assert.Equal("Free Worlds", LanguageCollect.Instance.GetMenuName(faction.name));
        Assert.Equal("Speaker", LanguageCollect.Instance.GetMenuName(faction.leaderTitle));
        // In play, faction 38 has leader 220, gold 10000, status 1 and side 4.
        Assert.Equal((220, 10000, 1, 4), (faction.leader, faction.gold, faction.factionStatus, faction.factionSide));
        // It holds exactly one planet, owned by faction 38.
        Assert.Equal(38, Informations.Instance.GetPlanet(Assert.Single(faction.planets)).faction);
        Assert.True(faction.relationTable.ContainsKey(1));

        // CloseTheGoals returns the map text, where the faction's name shows.
        Assert.Contains("mainCtrl/factionName: Free Worlds", CloseTheGoals());
        NoErrors();
    }

    [Fact]
    public void S05_NewFactionNeedsALeaderAndCompleteDataAndBackOrDeleteAsksFirst()
    {
        OpenScenarioEditor();
        Do("click editSnrCtrl/newFactionButton");   // nobody takes part yet: no leader free
        Assert.IsType<StartEditSnrMainState>(CurrentState("StartGame"));

        MakeFaction();
        // Back asks first; cancel stays in the faction editor.
        Do("click editSnrCtrl/backButton", "click startCheckCtrl/cancelButton");
        Assert.IsType<StartEditFactionMainState>(CurrentState("StartGame"));
        // The typed name is empty, so save is refused and the editor stays open.
        Do("type editSnrCtrl/nameInputField ", "click editSnrCtrl/saveButton");   // no name: not saved
        Assert.IsType<StartEditFactionMainState>(CurrentState("StartGame"));
        // Confirming back discards the unsaved faction: slot 0 keeps planet 0.
        Do("click editSnrCtrl/backButton", "click startCheckCtrl/OKButton");
        Assert.IsType<StartEditSnrMainState>(CurrentState("StartGame"));
        Assert.Equal(0, Informations.Instance.customFactions[0].planet);

        MakeFaction();
        // The second commander joins flag button [12], so both statuses read 38.
        Do("click editSnrCtrl/saveButton", "click editSnrCtrl/placeButton", "click editSnrCtrl/placerBack/placeCommanderLine(Clone)[1]",
            "click editSnrCtrl/factionButton", "click editSnrCtrl/flagButtonBack/customFlagButton(Clone)[12]", "click editSnrCtrl/joinButton",
            "click editSnrCtrl/endButton");
        Assert.Equal((38, 38), (Active(0).status, Active(1).status));
        // Right mouse refuses the delete question; the faction stays.
        Do("click editSnrCtrl/deleteFactionButton", "key MouseRightButton");
        Assert.Equal("Free Worlds", Informations.Instance.customFactions[0].name);
        Do("click editSnrCtrl/deleteFactionButton", "click startCheckCtrl/OKButton");
        // Deleting frees both commanders (status 0) and empties the faction's planet.
        Assert.Equal((0, 0, 0), (Active(0).status, Active(1).status, Informations.Instance.customFactions[0].planet));
        NoErrors();
    }
}
