/*
 * Reaches battles along scripted routes (ReachBattle, AttackOrison, WinAtOrison, or a new campaign
 * with DeclareWar and month-by-month moves). It then checks the engagement in BattleController's
 * static fields, the live battle in the Board component, and the strategy map's state. Battle
 * tests make a move, end a turn, or end turns in a loop and then inspect troops, tiles, TP and
 * turn counts. Several loops send clicks until a state changes, each with a fixed cap on the
 * number of tries.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// T06 attack with a fleet, T07 capture; B01-B05 the battle's start and the player's turn.
public class WarTests : Play
{
    /// <summary>
    /// Found by object name each time, since the Board object exists only while the Battle scene is
    /// loaded.
    /// </summary>
    BattleController Board => Engine.Find("Board").GetComponent<BattleController>();

    State Map => CurrentState("StrategyController");

    [Fact]
    public void T06_B01_AttackOnAFortifiedPlanetOpensTheBattleAgainstItsFort()
    {
        ReachBattle();
        Assert.Equal("Battle", Engine.CurrentScene);
        // The engagement is fixed in BattleController's static fields: commander 3 attacks, there
        // is no defending fleet, and the planet and system ids are both 7.
        Assert.Equal(3, BattleController.attackFleet.commander);
        Assert.Null(BattleController.defenceFleet);
        Assert.Equal((7, 7, 1), (BattleController.planetId, BattleController.systemId, BattleController.noPlanetFleetType));
        Assert.Equal(1, Informations.Instance.planetWarCount[6]);

        Assert.True(Board.playerAttack);
        // The player's side moves first and the turn count starts at 1.
        Assert.Equal(new[] { Sides.Player, Sides.Enemy }, Board.sideTurn);
        Assert.Equal(1, Board.turnCount);
        // There is one player troop per unit of the attacking fleet. The other side may be troops
        // or forts, so only the two together must be non-empty.
        Assert.Equal(BattleController.attackFleet.units.Count, Board.playerTroops.Count);
        Assert.NotEmpty(Board.enemyTroops.Concat(Board.forts));
        Assert.IsType<BattlePlayerTurnState>(CurrentState("Board"));
        NoErrors();
    }

    // War on the Vex Directorate; Marcus Hale flies two months east and attacks Unit Seven, whose neighbour Director Kael
    // comes to its aid: a space battle with an aid fleet, on a map of its own, the Bombard Gun reaching 2 to 5 cells.
    [Fact]
    public void B01_ASpaceBattleWithAnAidFleetBuildsItsBoard()
    {
        NewCampaign();
        DeclareWar(2);
        Do("click mainCtrl/fleetButton");
        // Two month-long legs: each selects the fleet, moves it, rests it and ends the month.
        foreach ((int x, int y) in new[] { (70, 38), (74, 36) })
        {
            Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
            ClickTile(x, y);
            Do("click FleetMenuCtrl/normalRestButton", "wait 1");
            EndMonth();
        }
        Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        // In the third month the fleet moves to 76,35 and attacks 77,34 next to it; the OK answer
        // confirms the attack.
        ClickTile(76, 35);
        Do("click FleetMenuCtrl/normalAttackButton");
        ClickTile(77, 34);
        Answer("okButton");
        Do("wait 2");
        ReadOnToTheBattle();

        Assert.Equal((11, 4), (BattleController.defenceFleet.commander, BattleController.defenceAidFleet.commander));
        // The board is 18 by 18, which gives 324 tiles.
        Assert.Equal(18 * 18, Board.tiles.Count);
        Assert.Equal(BattleController.defenceAidFleet.units.Count, Board.enemyAidTroops.Count);
        Troop bombard = Board.playerTroops.First(t => t.unit.Mold == 3);
        // Weapon 1's range measured as distances from the bombard's cell; the distinct sorted
        // values must be exactly 2 to 5, which rules out cells at distance 0 and 1.
        Assert.Equal(new[] { 2, 3, 4, 5 }, Board.GetWeaponRange(bombard, bombard.Weapons[1].ability, true).Select(p => p.Distance(bombard.point)).Distinct().OrderBy(d => d));
        Assert.IsType<BattlePlayerTurnState>(CurrentState("Board"));
        NoErrors();
    }

    // War on the Free Traders' Guild; Director Kael flies two months west and attacks Tobin Marsh: in the Guild's turns
    // its frigates launch torpedoes (the tube's 2 energy, then a turn to reload) and its flagship fires the Singularity
    // Cannon (weapon 4) at a cell, hitting the circle around it, and the battle is fought to its end.
    [Fact]
    public void B15_TheGuildFlagshipFiresAtACellAndTheBattleIsFoughtToItsEnd()
    {
        NewCampaign(1);
        DeclareWar(3);
        Do("click mainCtrl/fleetButton", "click mainCtrl/fleetListBack/fleetHeadButton(Clone)[0]");
        ClickTile(76, 32);
        Do("click FleetMenuCtrl/normalRestButton", "wait 1");
        EndMonth();
        Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[0]");
        ClickTile(73, 30);
        Do("click FleetMenuCtrl/normalAttackButton");
        ClickTile(72, 30);
        Answer("okButton");
        Do("wait 2");
        ReadOnToTheBattle();

        Assert.Equal((4, 17), (BattleController.attackFleet.commander, BattleController.defenceFleet.commander));
        // Mold 12 is the Guild flagship, and its first weapon must carry ability 4.
        Troop guild = Board.enemyTroops.First(t => t.unit.Mold == 12);
        Assert.Equal(4, guild.Weapons[0].ability.id);
        string seen = "";
        // Ends enemy turns up to four times, appending each turn's text, until the cannon's name
        // has appeared.
        for (int i = 0; i < 4 && !seen.Contains("ablityName: Singularity Cannon ×2"); i++) seen += EndTurn();
        Assert.Contains("ablityName: Singularity Cannon ×2", seen);
        Assert.Contains("troopStatusText(Clone): Torpedo Warhead", seen);
        // Every Mold 1 troop must end with 18 energy after firing and reloading.
        Assert.All(Board.enemyTroops.Where(t => t.unit.Mold == 1), t => Assert.Equal(18, t.currentEnergy));
        FightOn(guild);
        NoErrors();
    }

    [Fact]
    public void T06_BackReturnsToTheTargetsAndRightMouseToTheCommands()
    {
        AttackOrison();
        // Cancelling the confirmation stays on the strategy map in the attack state, where a click
        // on a fleet that is not adjacent is ignored.
        Do("click dialogueCtrl/cancelButton");
        Assert.IsType<StrategyFleetAttackState>(Map);
        Assert.Equal("Strategy", Engine.CurrentScene);
        ClickTile(60, 35);   // own fleet, not next to us: ignored
        Assert.IsType<StrategyFleetAttackState>(Map);
        Do("key MouseRightButton", "wait 1");
        Assert.IsType<StrategyFleetMainState>(Map);
        NoErrors();
    }

    [Fact]
    public void B02_B03_EndingTheTurnAsksFirstThenTheFortActsAndTheNextTurnAddsTP()
    {
        ReachBattle();
        int tp = Board.playerTP;
        // The first end-turn click only asks (menu text 607). Cancelling keeps the player's turn
        // 1.
        string screen = Do("click mainUICtrl/endTurnButton", "wait 3");
        Assert.Contains(LanguageCollect.Instance.GetMenuName(607), screen);
        Do("click dialogueCtrl/cancelButton", "wait 1");
        Assert.IsType<BattlePlayerTurnState>(CurrentState("Board"));
        Assert.Equal(1, Board.turnCount);

        Do("click mainUICtrl/endTurnButton", "wait 3", "click dialogueCtrl/okButton", "wait 3");
        // Left-clicks through the enemy's turn, up to ten times, until the player's turn returns.
        for (int i = 0; i < 10 && !(CurrentState("Board") is BattlePlayerTurnState); i++)
            Do("key MouseLeftButton", "wait 2");
        Assert.IsType<BattlePlayerTurnState>(CurrentState("Board"));
        Assert.Equal(2, Board.turnCount);
        // Each new turn adds Informations.tacticsAutoAdd to the TP; 10 TP with an add of 3 would
        // make 13.
        Assert.Equal(tp + Informations.tacticsAutoAdd, Board.playerTP);
        Assert.All(Board.playerTroops, t => Assert.False(t.actionOver));
        NoErrors();
    }

    [Fact]
    public void B04_B05_TroopMovesAndTheMoveIsTakenBack()
    {
        ReachBattle();
        Troop flagship = Board.playerTroops[0];
        Point start = flagship.point;
        ClickCell(start.x, start.y);
        Assert.IsType<BattlePlayerTroopMoveState>(CurrentState("Board"));
        // Nine cells away is out of reach, so the click changes nothing.
        ClickCell(start.x, start.y + 9);   // out of reach: ignored
        Assert.IsType<BattlePlayerTroopMoveState>(CurrentState("Board"));

        ClickCell(start.x, start.y + 2);
        Assert.IsType<BattlePlayerTroopControlState>(CurrentState("Board"));
        Assert.Equal((start.x, start.y + 2), (flagship.point.x, flagship.point.y));
        Assert.Same(flagship, Board.GetTile(flagship.point).troop);

        // The first right click takes the move back to the start cell; the second leaves the troop
        // for the turn state.
        Do("key MouseRightButton", "wait 1");
        Assert.IsType<BattlePlayerTroopMoveState>(CurrentState("Board"));
        Assert.Equal((start.x, start.y), (flagship.point.x, flagship.point.y));
        Do("key MouseRightButton", "wait 1");
        Assert.IsType<BattlePlayerTurnState>(CurrentState("Board"));
        NoErrors();
    }
    [Fact]
    public void T07_AssaultWearsDownTheDefenceOfAPlanetWithoutFort()
    {
        WinAtOrison();
        EndMonth();
        Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        ClickTile(72, 44);   // onto Orison, its fort gone
        Planet orison = Informations.Instance.GetPlanet(7);
        // The defence is taken before the assault so the drop can be measured; 200 falling to 170
        // would read "Defence -30."
        int defense = orison.defense;
        Do("click FleetMenuCtrl/normalCaptureButton", "wait 1");
        Assert.IsType<StrategyFleetCaptureState>(Map);
        Assert.False(Shown("captureCtrl/nuclearButton") || Shown("captureCtrl/plagueButton"));   // the fleet has neither

        string said = Do("click captureCtrl/assaultButton", "wait 3");
        // Clicks through the assault report, up to five times, until the capture state closes.
        for (int i = 0; i < 5 && Map is StrategyFleetCaptureState; i++)
            Do("key MouseLeftButton", "wait 2");
        Assert.IsType<StrategyMainState>(Map);
        Assert.True(orison.defense < defense && orison.defense > 0);
        Assert.Contains($"Orison was assaulted. Defence -{defense - orison.defense}.", said);
        // A worn but nonzero defence leaves the planet at faction 0, not captured.
        Assert.Equal(0, orison.faction);
        NoErrors();
    }
}
