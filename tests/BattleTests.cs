/*
 * Drives the battle scene through the inherited UI commands (Do, ClickCell, EndTurn) and then
 * checks the BattleController's state objects and troop fields. Board, Now and Fort are looked up
 * again on every access, so they always reflect the scene as it stands. Ship picks one of our
 * ships by its distance to the fort. Orders, MoveAndRest and FrigateInRange chain clicks into the
 * common setups. Every test ends with NoErrors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// B06-B18: the player's orders in the battle against Orison's fort (ReachBattle), the AI's turn, the end of the
// battle; B19 the auto battle on the map, T46 its result there.
public class BattleTests : Play
{
    /// <summary>
    /// Expression-bodied, so the "Board" object is found again on each use; after the refight in
    /// B18 it yields the restarted battle's troops rather than the old ones.
    /// </summary>
    BattleController Board => Engine.Find("Board").GetComponent<BattleController>();

    /// <summary>
    /// Tests compare the type of this state with the battle state classes to tell which menu or
    /// phase the board is in after each command.
    /// </summary>
    State Now => CurrentState("Board");

    /// <summary>
    /// The first fort is both the target of the attacks and the reference point Ship measures
    /// distances from.
    /// </summary>
    Troop Fort => Board.forts[0];

    // Our ship of that type nearest the fort: 1 frigate, 3 cruiser (supply and radar sweep), 10 the flagship.
    Troop Ship(int mold) => Board.playerTroops.Where(t => t.unit.Mold == mold).OrderBy(t => t.point.Distance(Fort.point)).First();

    // Selects the troop, then its own cell: its orders without moving.
    void Orders(Troop troop)
    {
        // Both clicks use the troop's current point, so this works wherever earlier moves left it.
        // The assert stops the test at once if the second click did not open the control state.
        ClickCell(troop.point.x, troop.point.y);
        ClickCell(troop.point.x, troop.point.y);
        Assert.IsType<BattlePlayerTroopControlState>(Now);
    }

    // The frigate flies towards the fort in two turns, resting after each move, and ends two cells off the fort,
    // which it sees then; in the AI's turn the fort fires at it (answered with the response given).
    string FrigateInRange(string response = "dodgeButton")
    {
        // After the two moves this frigate stands two cells off the fort, so later calls to
        // Ship(1) find it again as our nearest frigate.
        Troop frigate = Ship(1);
        // First leg: the fort's column, four rows past the frigate's own row. For example, a
        // frigate at (3,2) with the fort at (7,12) goes to (7,6).
        MoveAndRest(frigate, new Point(Fort.point.x, frigate.point.y + 4));
        EndTurn();
        // Second leg: the same column, two rows short of the fort. With the fort at (7,12) that is
        // (7,10).
        MoveAndRest(frigate, new Point(Fort.point.x, Fort.point.y - 2));
        // The response names the button that answers the fort's attack in the AI turn. The
        // returned screen text is what B15 checks.
        return EndTurn(response);
    }

    void MoveAndRest(Troop troop, Point to)
    {
        // First click selects the troop, second gives the destination. The "wait 2" lets the move
        // finish before the rest button is clicked.
        ClickCell(troop.point.x, troop.point.y);
        ClickCell(to.x, to.y);
        // Rest asks for a facing (see B09); the left click confirms the current one and ends the
        // troop's action.
        Do("wait 2", "click troopActCtrl/restButton", "key MouseLeftButton");
        // Fails when the target cell was out of reach, because the troop's point then differs from
        // the target.
        Assert.Equal((to.x, to.y), (troop.point.x, troop.point.y));
    }

    [Fact]
    public void B06_FrigateFiresAtTheFortAfterThePreviewAndTakesItsCounter()
    {
        ReachBattle();
        FrigateInRange();
        Troop frigate = Ship(1);
        Orders(frigate);

        // Index 1 is the gun; index 0 is the torpedo tube, which fires by facing instead of by
        // target.
        Do("click troopActCtrl/weaponButtons[1]");
        Assert.IsType<BattlePlayerTroopActionState>(Now);
        Assert.Equal(frigate.Weapons[1].Name, Board.actWeapon.Name);
        ClickCell(frigate.point.x + 1, frigate.point.y);   // no target there: ignored
        Assert.IsType<BattlePlayerTroopActionState>(Now);
        // Clicking the fort opens the fight preview; the screen dump below reads its text.
        ClickCell(Fort.point.x, Fort.point.y);
        string screen = Do("show");
        Assert.Contains("fightCheckCtrl/rightTroopName: Frigate", screen);
        Assert.Contains("fightCheckCtrl/rightHitRate: ", screen);

        // Snapshot taken before the fight so the asserts can compare power and energy afterwards.
        int fortPower = Fort.currentPower, power = frigate.currentPower, energy = frigate.currentEnergy;
        Do("click fightCheckCtrl/fightButton");
        // Polls up to ten times until the fight leaves the action state. The bound turns a stuck
        // state into a failed assert instead of a hang.
        for (int i = 0; i < 10 && Now is BattlePlayerTroopActionState; i++) Do("wait 1");
        Assert.IsType<BattlePlayerTurnState>(Now);
        Assert.True(frigate.actionOver);
        // Energy drops by exactly the chosen weapon's Energy cost.
        Assert.Equal(energy - frigate.Weapons[1].Energy, frigate.currentEnergy);
        Assert.True(Fort.currentPower < fortPower);
        Assert.True(frigate.currentPower < power);   // the fort fires back
        NoErrors();
    }

    [Fact]
    public void B06_RightMouseLeavesTheTargetChoiceAndTheFightPreviewCancels()
    {
        ReachBattle();
        FrigateInRange();
        Troop frigate = Ship(1);
        Orders(frigate);
        // Right mouse during the target choice goes back one step, to the troop's orders, not to
        // the turn.
        Do("click troopActCtrl/weaponButtons[1]", "key MouseRightButton", "wait 1");
        Assert.IsType<BattlePlayerTroopControlState>(Now);

        Do("click troopActCtrl/weaponButtons[1]");
        ClickCell(Fort.point.x, Fort.point.y);
        // Cancelling the preview leaves the action unspent and the fort at MaxPower, with the
        // default dodge answer from FrigateInRange.
        Do("click fightCheckCtrl/cancelButton", "wait 1");
        Assert.False(frigate.actionOver);
        Assert.Equal(Fort.MaxPower, Fort.currentPower);
        NoErrors();
    }

    // The frigate's first weapon is its Torpedo Tube: asked first, then fired in the facing the mouse shows, for the tube's 2.
    [Fact]
    public void B06_FrigateLaunchesItsTorpedoInTheFacingChosenForTheTubesEnergy()
    {
        ReachBattle();
        Troop frigate = Ship(1);
        int energy = frigate.currentEnergy;
        Orders(frigate);
        // The tube asks first. "wait 3" lets the question show before the screen text is read; the
        // left click then confirms.
        Assert.Contains("Launch Torpedo Tube?", Do("click troopActCtrl/weaponButtons[0]", "wait 3"));
        Do("key MouseLeftButton");
        // The cell just below the frigate (y + 1) gives the facing the torpedo fires in.
        ClickCell(frigate.point.x, frigate.point.y + 1);
        for (int i = 0; i < 10 && Now is BattlePlayerTroopActionState; i++) Do("wait 1");
        Assert.IsType<BattlePlayerTurnState>(Now);
        // A torpedo costs 2 energy and sets reload.
        Assert.Equal((energy - 2, true), (frigate.currentEnergy, frigate.reload));
        NoErrors();
    }

    [Fact]
    public void B07_CruiserSuppliesAFriendInReachAfterAsking()
    {
        ReachBattle();
        Troop cruiser = Ship(3);
        // First throws when no other troop stands within 2 cells, so the test relies on the
        // starting layout.
        Troop friend = Board.playerTroops.First(t => t != cruiser && t.point.Distance(cruiser.point) <= 2);
        Orders(cruiser);
        Assert.Contains("troopActCtrl/abilityTexts[0]: " + LanguageCollect.Instance.GetMenuName(2110), Do("show"));
        Do("click troopActCtrl/abilityButtons[0]");
        Assert.IsType<BattlePlayerTroopActionState>(Now);
        // The first ability button selects ability id 2, the supply.
        Assert.Equal(2, Board.actAbility.id);

        // Any of our troops more than 2 cells away serves as an out-of-reach click.
        Troop far = Board.playerTroops.First(t => t.point.Distance(cruiser.point) > 2);
        ClickCell(far.point.x, far.point.y);   // out of reach: ignored
        Assert.False(Shown("dialogueCtrl/okButton"));
        string screen = ClickCell(friend.point.x, friend.point.y) + Do("wait 3");
        Assert.Contains(LanguageCollect.Instance.GetMenuName(617, "Supply"), screen);
        Do("click dialogueCtrl/cancelButton", "wait 1");   // back to the choice of a target
        Assert.IsType<BattlePlayerTroopActionState>(Now);
        Assert.False(cruiser.actionOver);

        ClickCell(friend.point.x, friend.point.y);
        // The second pick of the friend is confirmed with OK, which spends the cruiser's action.
        Do("wait 3", "click dialogueCtrl/okButton", "wait 3");
        Assert.IsType<BattlePlayerTurnState>(Now);
        Assert.True(cruiser.actionOver);
        NoErrors();
    }

    [Fact]
    public void B08_RadarSweepAsksFirstThenCostsEnergyAndEndsTheAction()
    {
        ReachBattle();
        Troop cruiser = Ship(3);
        int energy = cruiser.currentEnergy;
        Orders(cruiser);
        Do("click troopActCtrl/abilityButtons[1]", "wait 3");
        // The question is built from menu text 614 with "2" as its argument, matching the 2 energy
        // taken after confirming.
        Assert.Contains(LanguageCollect.Instance.GetMenuName(614, "2"), Do("show"));
        Do("click dialogueCtrl/cancelButton", "wait 1");
        Assert.IsType<BattlePlayerTroopControlState>(Now);
        // Cancelling the question costs nothing and goes back to the orders.
        Assert.Equal(energy, cruiser.currentEnergy);

        Do("click troopActCtrl/abilityButtons[1]", "wait 3", "click dialogueCtrl/okButton", "wait 3");
        Assert.IsType<BattlePlayerTurnState>(Now);
        Assert.True(cruiser.actionOver);
        Assert.Equal(energy - 2, cruiser.currentEnergy);
        NoErrors();
    }

    // The flagship dives where it stands; in the next turn its button surfaces it, after asking.
    [Fact]
    public void B08_TheDivedFlagshipsButtonSurfacesIt()
    {
        ReachBattle();
        Troop flagship = Ship(10);
        Orders(flagship);
        // Dive needs no confirmation: the effect is set by the button alone, unlike surfacing
        // after the next turn.
        Do("click troopActCtrl/abilityButtons[1]", "wait 3");
        Assert.True(flagship.EffectListContain((int)TroopEffects.Dive));
        EndTurn();
        Orders(flagship);
        // The same button slot now reads Surface because the Dive effect is present.
        Assert.Contains("troopActCtrl/abilityTexts[1]: Surface", Do("show"));
        Assert.Contains("Surface this unit?", Do("click troopActCtrl/abilityButtons[1]", "wait 3"));
        Do("click dialogueCtrl/okButton", "wait 3");
        Assert.False(flagship.EffectListContain((int)TroopEffects.Dive));
        NoErrors();
    }

    // Beside the fort, the flagship's Lance shows its rolled rate; it focuses (2 energy, ending its action), and next turn the
    // Lance is sure to hit: both shots.
    [Fact]
    public void B08_FocusMakesTheFlagshipsLanceSureToHit()
    {
        ReachBattle();
        Troop flagship = Ship(10);
        // Three legs, to (5,4), (6,7) and (6,9), each closed by EndTurn. The extra EndTurn after
        // the last leg gives a turn without moving, so the Lance can fire.
        MoveAndRest(flagship, new Point(5, 4));
        EndTurn();
        MoveAndRest(flagship, new Point(6, 7));
        EndTurn();
        MoveAndRest(flagship, new Point(6, 9));   // a flagship that has moved holds its fire
        EndTurn();
        Orders(flagship);
        Do("click troopActCtrl/weaponButtons[1]");
        // One or two digits: a rolled rate below 100 before focusing.
        Assert.Matches(@"fightCheckCtrl/rightHitRate: \d\d?%", ClickCell(Fort.point.x, Fort.point.y));
        // Cancel closes the preview; right mouse then leaves the target choice for the orders,
        // where the ability buttons are.
        Do("click fightCheckCtrl/cancelButton", "wait 1", "key MouseRightButton", "wait 1");
        // Focus is the third ability. It asks first, and OK both applies it and ends the action.
        Do("click troopActCtrl/abilityButtons[2]", "wait 3", "click dialogueCtrl/okButton", "wait 3");
        // Checks energy after paying focus's 2, together with effect 18.
        Assert.Equal((38, true), (flagship.currentEnergy, flagship.EffectListContain(18)));
        EndTurn();
        Orders(flagship);
        Do("click troopActCtrl/weaponButtons[1]");
        Assert.Contains("fightCheckCtrl/rightHitRate: 100%", ClickCell(Fort.point.x, Fort.point.y));
        // The tip on the 100% rate is titled with effect 18's name, tying the sure hit to that
        // effect.
        Assert.Contains("tipData(Clone)/title: " + LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(18).name), Do("hover fightCheckCtrl/rightHitRate"));
        int fortPower = Fort.currentPower;
        Do("click fightCheckCtrl/fightButton");
        for (int i = 0; i < 10 && Now is BattlePlayerTroopActionState; i++) Do("wait 1");
        // Two hits of 40 each: a fort at 500 must end at 420.
        Assert.Equal(fortPower - 2 * 40, Fort.currentPower);
        NoErrors();
    }

    [Fact]
    public void B09_RestTurnsTheTroopWithTheMouseAndRightMouseKeepsTheOldFacing()
    {
        ReachBattle();
        Troop frigate = Ship(1);
        // Kept so both the cancelled and the confirmed rest can be compared against the starting
        // facing.
        Directions before = frigate.dir;
        Orders(frigate);
        Assert.Contains(LanguageCollect.Instance.GetMenuName(4040), Do("click troopActCtrl/restButton"));
        Assert.IsType<BattlePlayerTroopDirectState>(Now);
        // The pointer position would set the facing, but right mouse throws it away and returns to
        // the orders.
        Do("mouse 1500 300", "key MouseRightButton", "wait 1");
        Assert.Equal(before, frigate.dir);
        Assert.IsType<BattlePlayerTroopControlState>(Now);

        // A second pointer position then a left click. The NotEqual below relies on (1400, 320)
        // pointing away from the starting facing.
        Do("click troopActCtrl/restButton", "mouse 1400 320", "key MouseLeftButton", "wait 1");
        Assert.IsType<BattlePlayerTurnState>(Now);
        Assert.NotEqual(before, frigate.dir);
        Assert.True(frigate.actionOver);
        NoErrors();
    }

    [Fact]
    public void B11_DataShowsTheTroopAndBackReturnsToItsOrders()
    {
        ReachBattle();
        Troop frigate = Ship(1);
        Orders(frigate);
        string screen = Do("click troopActCtrl/dataButton");
        Assert.IsType<BattleTroopDataUIState>(Now);
        Assert.Contains("troopDataCtrl/unitName: " + frigate.Name, screen);
        // The panel shows power as "current / max".
        Assert.Contains($"troopDataCtrl/powerCount: {frigate.currentPower} / {frigate.MaxPower}", screen);
        Do("click troopDataCtrl/backButton");
        Assert.IsType<BattlePlayerTroopControlState>(Now);
        // Right mouse leaves the data view the same way the back button does.
        Do("click troopActCtrl/dataButton", "key MouseRightButton", "wait 1");
        Assert.IsType<BattlePlayerTroopControlState>(Now);
        NoErrors();
    }

    [Fact]
    public void B12_CommanderInfoShowsOurCommanderAndAbsentFleetsGiveNothing()
    {
        ReachBattle();
        string name = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(3).name);
        string screen = Do("click mainUICtrl/inforButton");
        Assert.IsType<BattleCommanderInfoState>(Now);
        Assert.Contains("commanderInfoCtrl/commanderName: " + name, screen);
        // Existing note aside: with no enemy fleet, only our commander's page is reachable.
        Assert.False(Shown("commanderInfoCtrl/enemyButton"));   // the fort has no fleet
        Do("click commanderInfoCtrl/backButton");
        Assert.IsType<BattlePlayerTurnState>(Now);
        NoErrors();
    }

    [Fact]
    public void B13_MissionShowsTheGoalsAndTheTurnLimit()
    {
        ReachBattle();
        string screen = Do("click mainUICtrl/missionButton");
        Assert.IsType<BattleMissionUIState>(Now);
        // The mission panel counts the current turn against Informations.battleTurnLimit.
        Assert.Contains("missionCtrl/turnText: Turn 1 / " + Informations.battleTurnLimit, screen);
        Do("key MouseRightButton", "wait 1");
        Assert.IsType<BattlePlayerTurnState>(Now);
        // The back button and right mouse both return to the turn.
        Do("click mainUICtrl/missionButton", "click missionCtrl/backButton");
        Assert.IsType<BattlePlayerTurnState>(Now);
        NoErrors();
    }

    // Retreat asked and confirmed: the report, the commander's line, the end screen.
    string Retreat()
    {
        // Click retreat, wait for the question, confirm it, then wait for the report to appear.
        Do("click mainUICtrl/retreatButton", "wait 3", "click dialogueCtrl/okButton", "wait 4");
        // The left click passes the commander's line and returns the end screen's text.
        return Do("key MouseLeftButton", "wait 2");
    }

    [Fact]
    public void B14_RetreatAsksFirstAndEndsTheAttackInADefeat()
    {
        ReachBattle();
        // The first click only asks; cancelling keeps the battle going.
        Assert.Contains(LanguageCollect.Instance.GetMenuName(609), Do("click mainUICtrl/retreatButton", "wait 3"));
        Do("click dialogueCtrl/cancelButton", "wait 1");
        Assert.IsType<BattlePlayerTurnState>(Now);

        string screen = Retreat() + Do("show");
        Assert.IsType<BattleEndingState>(Now);
        // The report records result 2 alongside the Defeat text on the end screen.
        Assert.Equal(2, Informations.Instance.battleReport.result);
        Assert.Contains("battleEndCtrl/battleResult: Defeat", screen);
        NoErrors();
    }

    [Fact]
    public void B15_B16_TheFortFiresAtOurFrigateAndOurCounterHitsIt()
    {
        ReachBattle();
        int fortPower = Fort.currentPower;
        // Answering with our second weapon makes the frigate fire back during the fort's attack.
        string seen = FrigateInRange("countWeapon2Button");
        Assert.Contains("fightCheckCtrl/rightTroopName: Frigate", seen);
        // Two EndTurn calls from turn 1 reach turn 3.
        Assert.Equal(3, Board.turnCount);
        Assert.True(Ship(1).currentPower < Ship(1).MaxPower);
        Assert.True(Fort.currentPower < fortPower);   // answered with our own gun
        NoErrors();
    }

    [Fact]
    public void B10_TacticWhenTheTPIsFullAndCancelKeepsIt()
    {
        ReachBattle();
        Do("click mainUICtrl/skillButton");   // TP not full yet: nothing
        Assert.IsType<BattlePlayerTurnState>(Now);
        while (Board.playerTP < Board.playerTPMax) EndTurn();

        // The expected question names commander 3's tactic, through its tactics index.
        Commander commander = Informations.Instance.GetCommander(3);
        string tactic = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTactics(commander.tactics).name);
        Assert.Contains(LanguageCollect.Instance.GetMenuName(611, tactic), Do("click mainUICtrl/skillButton", "wait 6"));
        Assert.IsType<BattlePlayerSkillState>(Now);
        // Cancelling shows menu text 613; the left click then dismisses it.
        Assert.Contains(LanguageCollect.Instance.GetMenuName(613), Do("click dialogueCtrl/cancelButton", "wait 3"));
        Do("key MouseLeftButton", "wait 1");
        Assert.IsType<BattlePlayerTurnState>(Now);
        // A cancelled tactic keeps the full TP.
        Assert.Equal(Board.playerTPMax, Board.playerTP);

        Do("click mainUICtrl/skillButton", "wait 6", "click dialogueCtrl/okButton", "wait 4");
        // Clicks through the tactic's messages, at most ten times, until the turn state returns.
        for (int i = 0; i < 10 && !(Now is BattlePlayerTurnState); i++) Do("key MouseLeftButton", "wait 1");
        Assert.IsType<BattlePlayerTurnState>(Now);
        // Using the tactic spends all TP.
        Assert.Equal(0, Board.playerTP);
        NoErrors();
    }

    [Fact]
    public void B17_LeavingTheEndScreenHandsTheReportToTheMap()
    {
        ReachBattle();
        // Read before retreating, because leaving the battle clears attackFleet.
        Fleet fleet = BattleController.attackFleet;
        Retreat();
        Do("click battleEndCtrl/retreatButton", "wait 4");
        Assert.Equal("Strategy", Engine.CurrentScene);
        // Clicks until the map has consumed the battle report, at most ten times.
        for (int i = 0; i < 10 && Informations.Instance.battleReport != null; i++) Do("key MouseLeftButton", "wait 2");
        Assert.Null(Informations.Instance.battleReport);
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        Assert.Null(BattleController.attackFleet);
        // The retreating fleet survives and stays in the player's faction.
        Assert.Contains(fleet, Informations.Instance.GetFaction(Controller.playFaction).fleets);
        // A retreat leaves planet 7's fort standing.
        Assert.True(Informations.Instance.GetPlanet(7).HasFort());
        NoErrors();
    }

    [Fact]
    public void B18_RefightAsksFirstAndStartsTheBattleAgain()
    {
        ReachBattle();
        Troop frigate = Ship(1);
        Point start = frigate.point;
        ClickCell(start.x, start.y);
        // Moves the frigate two cells down and rests, so the refight can be seen to discard this
        // progress.
        ClickCell(start.x, start.y + 2);
        Do("wait 2", "click troopActCtrl/restButton", "key MouseLeftButton");
        Retreat();
        Assert.Contains(LanguageCollect.Instance.GetMenuName(181), Do("click battleEndCtrl/refightButton", "wait 3"));
        Do("click dialogueCtrl/cancelButton", "wait 1");
        Assert.IsType<BattleEndingState>(Now);
        // Cancelling keeps the end screen with its refight button.
        Assert.True(Shown("battleEndCtrl/refightButton"));

        Do("click battleEndCtrl/refightButton", "wait 3", "click dialogueCtrl/okButton", "wait 3");
        // Up to twenty clicks through the restart's opening messages until the player's turn.
        for (int i = 0; i < 20 && !(Now is BattlePlayerTurnState); i++) Do("key MouseLeftButton", "wait 1");
        Assert.IsType<BattlePlayerTurnState>(Now);
        Assert.Equal("Battle", Engine.CurrentScene);
        Assert.Equal(1, Board.turnCount);
        // The restarted board has one troop per unit of the attacking fleet.
        Assert.Equal(BattleController.attackFleet.units.Count, Board.playerTroops.Count);
        // The moved frigate's Troop object is gone: the troops were built anew.
        Assert.DoesNotContain(frigate, Board.playerTroops);
        Assert.All(Board.playerTroops, t => Assert.False(t.actionOver));
        NoErrors();
    }

    [Fact]
    public void B19_T46_AutoBattleAsksFirstThenReportsWithoutTheBattleSceneAndTheMapClearsTheFort()
    {
        AttackOrison();
        string leader = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(Controller.playFaction).leaderTitle);
        // The check button asks about the auto battle, naming the player faction's leader title.
        Assert.Contains(LanguageCollect.Instance.GetMenuName(188, leader), Do("click dialogueCtrl/checkButton", "wait 4"));
        Do("click dialogueCtrl/cancelButton", "wait 9");   // back to the attack question
        Assert.True(Shown("dialogueCtrl/checkButton"));
        // Cancelling does not count a war on planetWarCount[6]; the confirmed auto battle then
        // reads 1.
        Assert.Equal(0, Informations.Instance.planetWarCount[6]);

        string screen = Do("click dialogueCtrl/checkButton", "wait 4", "click dialogueCtrl/okButton", "wait 4");
        Assert.Contains(LanguageCollect.Instance.GetMenuName(191, leader), screen);
        // The auto battle reports without the scene ever leaving Strategy.
        Assert.Equal("Strategy", Engine.CurrentScene);
        Assert.Equal(1, Informations.Instance.planetWarCount[6]);

        ReadUntilTheMap();
        Assert.Null(Informations.Instance.battleReport);
        Assert.Null(BattleController.attackFleet);
        // The map ends with the fort removed and planet 7 at faction 0.
        Assert.False(Informations.Instance.GetPlanet(7).HasFort());
        Assert.Equal(0, Informations.Instance.GetPlanet(7).faction);
        NoErrors();
    }
}
