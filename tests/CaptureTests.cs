using System;
using System.Linq;
using UnityEngine;
using Xunit;

// B17 the winning exit from a battle: Marcus Hale (Solar Concord) beats the lone flagship of a custom faction made in
// the scenario editor on the wasteland next to him. T45/T11/T33: see the notes in the report.
public class CaptureTests : Play
{
    static Faction F(int id) => Informations.Instance.GetFaction(id);

    BattleController Board => Engine.Find("Board").GetComponent<BattleController>();

    // A custom faction (side button given) led by Ada on Ashfall (66,42), the wasteland next to the Solar Concord's
    // second fleet; the Solar Concord (faction 1) is played when concord is true, else the custom faction.
    void AshfallCampaign(int side, bool concord)
    {
        FirstRun();
        OpenScenarioEditor();
        MakeFaction(side);
        Do("click editSnrCtrl/changePlanetButton", "click editSnrCtrl/planetButtonBack/customPlanetButton(Clone)[2]", "click editSnrCtrl/planetOKButton",
            "click editSnrCtrl/saveButton", "click editSnrCtrl/nextButton");
        if (!concord) Do("click selectCtrl/customFactionHeads[0]");
        Do("click selectCtrl/startButton", "click campaignSetting/okButton", "wait 10");
        for (int i = 0; i < 8 && !Do("show").Contains("gameGoalCtrl/okText"); i++) Do("key MouseLeftButton", "wait 2");
        Do("click gameGoalCtrl/okButton", "wait 1");
        if (!concord) ReadOn();
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
    }

    void DeclareWar(int faction)
    {
        Do("click mainCtrl/diplomacyButton");
        int order = Get<DiplomacyUIController>("diplomacyCtrl").GetDiplomacyFactionList().IndexOf(faction);
        Do($"click diplomacyCtrl/flagBack/diplomacyFlagButton(Clone)[{order}]", "click diplomacyCtrl/declareWarButton");
        Answer("okButton");
        ReadOn();
        Do("click diplomacyCtrl/backButton", "wait 1");
    }

    State Now => CurrentState("Board");

    // Ends the turn (answering the question about troops that have not acted) and plays the other side's turn,
    // dodging each attack, until the player's next turn or the end of the battle.
    void EndTurn()
    {
        Do("click mainUICtrl/endTurnButton", "wait 3");
        if (Shown("dialogueCtrl/okButton")) Do("click dialogueCtrl/okButton");
        for (int i = 0; i < 40 && !(Now is BattlePlayerTurnState || Now is BattleEndingState); i++)
        {
            if (Now is BattleOtherTurnState && Shown("fightCheckCtrl/dodgeButton")) Do("click fightCheckCtrl/dodgeButton", "click fightCheckCtrl/fightButton");
            else Do("wait 1");
        }
    }

    int Reaching(Troop troop, Troop target) => Array.FindIndex(troop.Weapons.ToArray(),
        x => x != null && troop.currentEnergy >= x.Energy && Board.GetWeaponRange(troop, x.ability, true).Contains(target.point));

    // Each of our troops fires its first weapon that reaches the target, after flying as close to it as it can (a
    // troop of type 4 fires only where it stands, else it flies and rests).
    void Close(Troop target)
    {
        foreach (Troop troop in Board.playerTroops.ToList())
        {
            if (troop.isDestory || troop.isRetreat || target.isDestory || target.isRetreat || !(Now is BattlePlayerTurnState)) continue;
            Point to = troop.point;
            if (troop.unit.Type != 4 || Reaching(troop, target) < 0)
                to = Board.GetMoveArea(troop).Keys.Where(p => Board.GetTile(p).troop == null || p.Equals(troop.point))
                    .OrderBy(p => p.Distance(target.point)).First();
            ClickCell(troop.point.x, troop.point.y);
            ClickCell(to.x, to.y);
            Do("wait 2");
            int w = Shown("troopActCtrl/weaponButtons[0]") ? Reaching(troop, target) : -1;
            if (w >= 0)
            {
                Do($"click troopActCtrl/weaponButtons[{w}]");
                ClickCell(target.point.x, target.point.y);
                Do("click fightCheckCtrl/fightButton");
                for (int i = 0; i < 20 && !(Now is BattlePlayerTurnState || Now is BattleEndingState); i++) Do("key MouseLeftButton", "wait 1");
            }
            else Do("click troopActCtrl/restButton", "key MouseLeftButton");
        }
    }

    // Ends the turn and fights on, closing in on the target, until the battle is over.
    void FightOn(Troop target)
    {
        for (int turn = 0; turn < 9 && !(Now is BattleEndingState); turn++)
        {
            Close(target);
            if (Now is BattlePlayerTurnState) EndTurn();
        }
        Assert.IsType<BattleEndingState>(Now);
    }

    // Marcus Hale (Solar Concord) flies beside the wasteland and attacks the fleet on it: the battle at our first turn.
    void AttackAshfall()
    {
        Do("click mainCtrl/fleetButton", "click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        ClickTile(65, 41);
        Do("wait 2", "click FleetMenuCtrl/normalAttackButton");
        ClickTile(66, 42);
        Do("wait 4", "click dialogueCtrl/okButton", "wait 2");
        for (int i = 0; i < 20 && !(Engine.CurrentScene == "Battle" && Now is BattlePlayerTurnState); i++)
            Do("key MouseLeftButton", "wait 1");
    }

    [Fact]
    public void B17_AWonBattleIsLeftByExitAndTheBeatenFleetIsGone()
    {
        AshfallCampaign(0, true);
        DeclareWar(38);
        AttackAshfall();
        Fleet ada = BattleController.defenceFleet;
        Assert.Equal(220, ada.commander);
        FightOn(Board.enemyTroops[0]);
        Assert.Equal(0, Informations.Instance.battleReport.result);
        for (int i = 0; i < 10 && Shown("dialogueCtrl/talkUI"); i++) Do("key MouseLeftButton", "wait 1");
        string screen = Do("wait 3", "show");
        Assert.Contains("battleEndCtrl/battleResult: Victory", screen);
        Assert.Contains("battleEndCtrl/exitText: Leave", screen);

        Do("click battleEndCtrl/exitButton", "wait 4");
        Assert.Equal("Strategy", Engine.CurrentScene);
        for (int i = 0; i < 10 && Informations.Instance.battleReport != null; i++) Do("key MouseLeftButton", "wait 2");
        Assert.Null(Informations.Instance.battleReport);
        Assert.Null(BattleController.attackFleet);
        Assert.Equal((3, -1), (ada.lost, ada.point.x));   // beaten: off the map
        Assert.Equal((66, 42), (F(1).fleets[1].point.x, F(1).fleets[1].point.y));   // the winner moved in
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        NoErrors();
    }

}
