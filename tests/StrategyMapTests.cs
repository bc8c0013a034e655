/*
 * Drives the strategy map through scripted input and checks the result three ways: the state of
 * the StrategyController's state machine, the screen text that Do returns, and the game data in
 * Informations, plus save files on disk. Each test builds its starting point with NewCampaign or
 * FirstRun and then issues click, key, wait and show commands. A fleet's undo point, the selected
 * fleet and the month counter carry over from one command to the next, so the order of clicks
 * matters. Reaching the hire offer takes several month ends in a row.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Strategy map: enter (T01), navigate and select (T02), commander level-ups (T03), end the month (T04), move a fleet (T05),
// save (T36), quick save and load (T37), exit to the title (T38), AI month (T39), new month (T43), hiring a rogue (T44).
public class StrategyMapTests : Play
{
    /// <summary>
    /// Expression-bodied, so the controller is looked up again on every access rather than cached;
    /// after a quick load the test reads whatever controller the scene holds then.
    /// </summary>
    StrategyController Map => Get<StrategyController>("StrategyController");

    /// <summary>
    /// Tests compare this with Assert.IsType, which needs the exact state type, so a subclass state
    /// would fail the check.
    /// </summary>
    State MapState => CurrentState("StrategyController");

    /// <summary>
    /// Resolved through Controller.playFaction on every access, so the fleets and gold read after a
    /// reload or a month end belong to the faction present at that moment.
    /// </summary>
    Faction Player => Informations.Instance.GetFaction(Controller.playFaction);

    /// <summary>
    /// Forwards the tile's coordinates and appends a one-unit wait so the move or menu settles
    /// before any assertion; the returned text joins both outputs.
    /// </summary>
    string ClickTile(BiasPoint point) => ClickTile(point.x, point.y) + Do("wait 1");

    [Fact]
    public void T01_NewCampaignOpensTheMapOnTheCapitalAfterTheGoals()
    {
        FirstRun();
        Do("click startButton", "click selectCtrl/startButton", "click campaignSetting/okButton", "wait 10");
        // The goals dialog comes up before the map takes commands, so its OK button must be
        // visible here.
        Assert.True(Shown("gameGoalCtrl/okButton"));
        // The trailing "show" adds the current screen text, which the faction-name check below
        // relies on.
        string screen = Do("click gameGoalCtrl/okButton", "wait 1", "show");
        Assert.IsType<StrategyMainState>(MapState);
        Assert.False(Controller.isBeginning);
        Assert.False(Shown("gameGoalCtrl/okButton"));
        Assert.Contains("mainCtrl/factionName: Solar Concord", screen);
        Assert.Contains(Player.capital, Player.planets);
        // PointtoPos turns the greatest planet's tile into a world position. Only x and y are
        // compared with the camera, leaving its depth out.
        Vector3 greatest = Map.PointtoPos(Informations.Instance.GetPlanet(Player.GetGreatestPlanet()).point);
        Assert.Equal((greatest.x, greatest.y), (Camera.main.transform.position.x, Camera.main.transform.position.y));
        Assert.True(Shown("mainCtrl/endMonthButton"));
        NoErrors();
    }

    [Fact]
    public void T01_CampaignGoalsCloseOnTheRightMouseButton()
    {
        FirstRun();
        // The right mouse button alone has to close the goals, with no OK click.
        Do("click startButton", "click selectCtrl/startButton", "click campaignSetting/okButton", "wait 10", "key MouseRightButton", "wait 1");
        Assert.IsType<StrategyMainState>(MapState);
        Assert.False(Shown("gameGoalCtrl/okButton"));
        Assert.True(Shown("mainCtrl/endMonthButton"));
        NoErrors();
    }

    [Fact]
    public void T02_FleetAndPlanetListsAndTheMapSelectWhatToCommand()
    {
        NewCampaign();
        string screen = Do("click mainCtrl/fleetButton");
        Assert.Contains("fleetHeadButton(Clone)/heroName: Aurelia Voss", screen);
        // The second list entry is commander 3's fleet. Choosing a fleet from the list goes
        // straight to the move state, with no command menu first.
        Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        Assert.Equal(3, Map.selectFleet.commander);
        Assert.IsType<StrategyFleetMoveState>(MapState);
        // Cancelling also clears selectFleet, so nothing stays selected for the next click on the
        // map.
        Do("key MouseRightButton");
        Assert.IsType<StrategyMainState>(MapState);
        Assert.Null(Map.selectFleet);

        Do("click mainCtrl/planetButton", "click mainCtrl/planetListBack/plaentListButton(Clone)[0]");
        Assert.IsType<StrategyPlanetManageState>(MapState);
        NoErrors();
    }

    [Fact]
    public void T02_ATileWithPlanetAndFleetAsksWhichAndOtherFactionsFleetsAreOnlyShown()
    {
        NewCampaign();
        // At the start planet 1's tile holds both a planet and a fleet, so a click asks which one
        // is meant instead of picking one.
        ClickTile(Informations.Instance.GetPlanet(1).point);
        Assert.IsType<StrategyChooseFleetPlaentState>(MapState);
        Do("key MouseRightButton");
        Assert.IsType<StrategyMainState>(MapState);

        // A fleet of faction 2 can be selected from its tile, but it lands in the fleet main
        // state, not the move state.
        Fleet enemy = Informations.Instance.GetFaction(2).fleets[0];
        ClickTile(enemy.point);
        Do("click tileSelectFleetButton", "wait 1");
        Assert.Same(enemy, Map.selectFleet);
        Assert.IsType<StrategyFleetMainState>(MapState);   // shown, not moved
        Do("key MouseRightButton");
        Assert.IsType<StrategyMainState>(MapState);
        NoErrors();
    }

    [Fact]
    public void T05_FleetMovesToAReachableTileAndTheMoveIsUndone()
    {
        NewCampaign();
        Fleet fleet = Player.fleets.First(f => f.commander == 3);
        BiasPoint start = fleet.point;
        // Picks the first reachable tile with no planet and no fleet, so the click below is a
        // plain move and not a chooser or an attack.
        BiasPoint target = Map.GetMovePoints(fleet, true).First(p => Map.GetStrategyPoint(p).planet == null && Map.GetStrategyPoint(p).fleet == null);
        Do("click mainCtrl/fleetButton", "click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        ClickTile(target);
        Assert.Equal((target.x, target.y), (fleet.point.x, fleet.point.y));
        // moveBackPoint keeps the start tile as the undo target while point holds the new tile.
        Assert.Equal((start.x, start.y), (fleet.moveBackPoint.x, fleet.moveBackPoint.y));
        Assert.IsType<StrategyFleetMainState>(MapState);
        Assert.Same(fleet, Map.GetStrategyPoint(target).fleet);

        // Right click after a move undoes it. The fleet goes back to start, the target tile is
        // emptied, and the state returns to move so another target can be picked.
        Do("key MouseRightButton", "wait 1");
        Assert.Equal((start.x, start.y), (fleet.point.x, fleet.point.y));
        Assert.IsType<StrategyFleetMoveState>(MapState);
        Assert.Same(fleet, Map.GetStrategyPoint(start).fleet);
        Assert.Null(Map.GetStrategyPoint(target).fleet);
        NoErrors();
    }

    [Fact]
    public void T05_NoMoveOutOfRangeOrOntoAForeignFort()
    {
        NewCampaign();
        Fleet fleet = Player.fleets.First(f => f.commander == 3);
        BiasPoint start = fleet.point;
        Do("click mainCtrl/fleetButton", "click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        // Twenty tiles east is taken to be out of range, so the click is ignored and the move
        // state stays.
        ClickTile(new BiasPoint(start.x + 20, start.y));
        Assert.IsType<StrategyFleetMoveState>(MapState);
        Planet fort = Informations.Instance.GetPlanet(3);
        // Planet 3 is a foreign fort; clicking it neither moves the fleet nor leaves the move
        // state.
        ClickTile(fort.point);
        Assert.Equal((start.x, start.y), (fleet.point.x, fleet.point.y));
        Assert.IsType<StrategyFleetMoveState>(MapState);
        ClickTile(start);   // its own tile: commands without moving
        Assert.IsType<StrategyFleetMainState>(MapState);
        // Because the fleet stayed on its own tile, the undo point equals the start and an undo
        // would change nothing.
        Assert.Equal((start.x, start.y), (fleet.moveBackPoint.x, fleet.moveBackPoint.y));
        NoErrors();
    }

    [Fact]
    public void T04_T39_T43_EndingTheMonthLetsTheOtherFactionsActAndOpensANewMonth()
    {
        NewCampaign();
        // Gold is taken before the month ends so the check below can show that the month's
        // accounts were applied.
        int gold = Player.gold;
        string seen = EndMonth();
        // Expects menu text 527 with the player leader's localized title filled in.
        Assert.Contains(LanguageCollect.Instance.GetMenuName(527, LanguageCollect.Instance.GetMenuName(Player.leaderTitle)), seen);
        Assert.Contains("enemyMonthCtrl/factionText: Vex Directorate", seen);
        // The enemy faction banner appears during the month (it is in seen) but is gone once the
        // month is over.
        Assert.False(Shown("enemyMonthCtrl/factionText"));
        Assert.Contains("reportCtrl/goldLinePanel/reportLine(Clone)/reportName: Planet income", seen);
        Assert.Contains("tipText: " + LanguageCollect.Instance.GetMenuName(3934), seen);
        // The month counter moves from 25 to 26; the research test below shows it still at 25 when
        // the month end is cancelled, and the screen reads Month 2.
        Assert.Equal(26, Controller.month);
        // A month end writes the autosave slot 0 file, the slot the player can't save into by
        // hand.
        Assert.True(File.Exists(Path.Combine(dataPath, "savedata0.cg2")));
        Assert.NotEqual(gold, Player.gold);
        Assert.IsType<StrategyMainState>(MapState);
        Assert.Contains("mainCtrl/histroyTime: Year 3042, Month 2", Do("show"));
        NoErrors();
    }

    // Ends months until a wandering commander offers to join.
    string EndMonthsUntilAnOffer(bool hire)
    {
        string seen = "";
        // Up to four month ends, stopping as soon as an offer appears. seen is reassigned, not
        // appended, so it holds only the last month's text. The hire flag tells EndMonth how to
        // answer the offer.
        for (int i = 0; i < 4 && !seen.Contains("hireCtrl/candidateHirText"); i++) seen = EndMonth(hire);
        Assert.Contains("hireCtrl/candidateHirText", seen);
        return seen;
    }

    [Fact]
    public void T44_T03_AHiredCommanderJoinsAndIsPromotedOnArrival()
    {
        NewCampaign();
        int fleets = Player.fleets.Count;
        string seen = EndMonthsUntilAnOffer(true);
        Assert.Equal(fleets + 1, Player.fleets.Count);
        // Single requires exactly one fleet led by commander 30 or 31 and throws on none or
        // several, so the id of the newly hired commander must be unique among the player's
        // fleets.
        Commander hired = Informations.Instance.GetCommander(Player.fleets.Single(f => f.commander >= 30 && f.commander <= 31).commander);
        // Once hired, the commander must be gone from rogueList.
        Assert.DoesNotContain(Informations.Instance.rogueList, r => r.id == hired.id);
        Assert.Contains(LanguageCollect.Instance.GetMenuName(442, LanguageCollect.Instance.GetMenuName(hired.name)), seen);
        Assert.Contains("commanderLevelUpCtrl/commanderName: " + LanguageCollect.Instance.GetMenuName(hired.name), seen);
        // Menu texts 442 and 3342 are each filled with the hired commander's localized name, and
        // the level-up panel names the commander too.
        Assert.Contains(LanguageCollect.Instance.GetMenuName(3342, LanguageCollect.Instance.GetMenuName(hired.name)), seen);
        // Arriving raises the hire to two stars. The next check makes sure the level-up panel is
        // closed again.
        Assert.Equal(2, hired.star);
        Assert.False(Shown("commanderLevelUpCtrl/okButton") && Engine.Find("commanderLevelUpCtrl").activeSelf);
        NoErrors();
    }

    [Fact]
    public void T44_ARefusedCommanderStaysWandering()
    {
        NewCampaign();
        int fleets = Player.fleets.Count;
        string seen = EndMonthsUntilAnOffer(false);
        // Takes the first line holding the hire panel's commander name and keeps the text after ":
        // "; "hireCtrl/commanderName: X" yields "X".
        string refused = seen.Split('\n').First(l => l.Contains("hireCtrl/commanderName: ")).Split(": ")[1];
        Assert.Equal(fleets, Player.fleets.Count);
        // The refused commander is still in rogueList, matched by localized name because only the
        // name is known from the screen.
        Assert.Contains(Informations.Instance.rogueList, r => LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(r.id).name) == refused);
        Assert.Contains(" goes on wandering.", seen);
        NoErrors();
    }

    [Fact]
    public void T04_TheResearchReminderLeadsToResearch()
    {
        NewCampaign();
        // The left click moves past the month-end message to the research reminder. Cancelling it
        // opens the policy state and leaves the month at 25.
        Do("click mainCtrl/endMonthButton", "wait 3", "key MouseLeftButton");
        Do("click dialogueCtrl/cancelButton", "wait 1");
        Assert.IsType<StrategyPolicyState>(MapState);
        Assert.Equal(25, Controller.month);
        NoErrors();
    }

    [Fact]
    public void T36_SaveWritesTheSlotAndAnExistingSlotAsksFirst()
    {
        NewCampaign();
        string file = Path.Combine(dataPath, "savedata1.cg2");
        Do("click mainCtrl/saveButton", "click saveLoadCtrl/slots[1]", "click saveLoadCtrl/saveLoadButton", "wait 1");
        Assert.True(File.Exists(file));
        // A year-2000 write time marks the file, so a later save shows up as a change of year.
        File.SetLastWriteTimeUtc(file, new System.DateTime(2000, 1, 1));
        Do("click saveLoadCtrl/saveLoadButton", "wait 3");
        // Saving into a slot that already has a file asks "Overwrite" first. Cancelling leaves the
        // file untouched, and the year stays 2000.
        Assert.Contains("Overwrite", Do("key MouseLeftButton", "show"));
        Do("click dialogueCtrl/cancelButton", "wait 1");
        Assert.Equal(2000, File.GetLastWriteTimeUtc(file).Year);
        // Confirming with OK rewrites the file, so its write year is no longer 2000.
        Do("click saveLoadCtrl/slots[1]", "click saveLoadCtrl/saveLoadButton", "wait 3", "key MouseLeftButton", "click dialogueCtrl/okButton", "wait 1");
        Assert.NotEqual(2000, File.GetLastWriteTimeUtc(file).Year);
        Do("click saveLoadCtrl/backButton");
        Assert.IsType<StrategyMainState>(MapState);
        NoErrors();
    }

    [Fact]
    public void T36_TheAutosaveSlotCannotBeSavedInto()
    {
        NewCampaign();
        // Selecting slot 0 shows menu text 58, and the save button then writes no file.
        Assert.Contains(LanguageCollect.Instance.GetMenuName(58), Do("click mainCtrl/saveButton", "click saveLoadCtrl/slots[0]"));
        Do("click saveLoadCtrl/saveLoadButton", "wait 1");
        Assert.False(File.Exists(Path.Combine(dataPath, "savedata0.cg2")));
        Do("key MouseRightButton");
        Assert.IsType<StrategyMainState>(MapState);
        NoErrors();
    }

    [Fact]
    public void T37_QuickSaveAndQuickLoadUseTheQuickSlot()
    {
        NewCampaign();
        // Quick load stays hidden until a quick save exists.
        Assert.False(Shown("mainCtrl/quickLoadButton"));   // nothing to load yet
        Do("click mainCtrl/systemButton");
        Assert.Contains(LanguageCollect.Instance.GetMenuName(5947), Do("click mainCtrl/quickSaveButton"));
        Do("wait 1");
        // The file name comes from Controller.quickSaveSlot, in the same savedataN.cg2 pattern as
        // slots 0 and 1.
        Assert.True(File.Exists(Path.Combine(dataPath, "savedata" + Controller.quickSaveSlot + ".cg2")));
        Fleet fleet = Player.fleets.First(f => f.commander == 3);
        BiasPoint start = fleet.point;
        Do("click mainCtrl/fleetButton", "click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        // The fleet is moved after the quick save. The two right clicks back out of the fleet's
        // states before loading.
        ClickTile(Map.GetMovePoints(fleet, true).First(p => Map.GetStrategyPoint(p).planet == null && Map.GetStrategyPoint(p).fleet == null));
        Do("key MouseRightButton", "key MouseRightButton", "wait 1");

        Do("click mainCtrl/systemButton", "click mainCtrl/quickLoadButton", "wait 5");
        // The quick load reloads the Strategy scene, and commander 3's fleet is looked up again in
        // the loaded data.
        Assert.Equal("Strategy", Engine.CurrentScene);
        Assert.IsType<StrategyMainState>(MapState);
        Fleet loaded = Player.fleets.First(f => f.commander == 3);
        Assert.Equal((start.x, start.y), (loaded.point.x, loaded.point.y));
        NoErrors();
    }

    [Fact]
    public void T38_ExitAsksAndLeadsToTheTitle()
    {
        NewCampaign();
        // Cancelling the exit prompt keeps the Strategy scene. OK further down moves to StartGame
        // in its main state.
        Do("click mainCtrl/systemButton", "click mainCtrl/exitButton", "wait 3", "key MouseLeftButton", "click dialogueCtrl/cancelButton", "wait 1");
        Assert.Equal("Strategy", Engine.CurrentScene);
        Assert.IsType<StrategyMainState>(MapState);
        Do("click mainCtrl/systemButton", "click mainCtrl/exitButton", "wait 3", "key MouseLeftButton", "click dialogueCtrl/okButton", "wait 3");
        Assert.Equal("StartGame", Engine.CurrentScene);
        Assert.IsType<StartMainState>(CurrentState("StartGame"));
        NoErrors();
    }
}
