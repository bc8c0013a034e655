using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// B17 the winning exit from a battle: Marcus Hale (Solar Concord) beats the lone flagship of a custom faction made in
// the scenario editor on the wasteland next to him. T40: an AI fleet attacks the custom faction's lone flagship.
// T45: the custom faction (side 3) holds against an attack and keeps a ship it took.
// T11: that ship is moved from the garage into her fleet. T08: a custom faction falls and its officer is our prisoner.
public class CaptureTests : Play
{
    /// <summary>
    /// Shorthand for a faction looked up by id.
    /// </summary>
    static Faction F(int id) => Informations.Instance.GetFaction(id);

    BattleController Board => Engine.Find("Board").GetComponent<BattleController>();

    // A custom faction (side button given) led by Ada on Ashfall (66,42), the wasteland next to the Solar Concord's
    // second fleet; the Solar Concord (faction 1) is played when concord is true, else the custom faction.
    void AshfallCampaign(int side, bool concord)
    {
        FirstRun();
        OpenScenarioEditor();
        MakeFaction(side);
        // Planet button 2 is Ashfall.
        Do("click editSnrCtrl/changePlanetButton", "click editSnrCtrl/planetButtonBack/customPlanetButton(Clone)[2]", "click editSnrCtrl/planetOKButton",
            "click editSnrCtrl/saveButton", "click editSnrCtrl/nextButton");
        // The custom faction is played only when its head is picked; otherwise the default
        // selection plays the Solar Concord.
        if (!concord) Do("click selectCtrl/customFactionHeads[0]");
        Do("click selectCtrl/startButton", "click campaignSetting/okButton");
        CloseTheGoals();
        Do("wait 1");
        // Only the custom faction's start has lines to read before the map.
        if (!concord) ReadOn();
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
    }

    State Now => CurrentState("Board");

    // Marcus Hale (Solar Concord) flies beside the wasteland and attacks the fleet on it: the battle at our first turn.
    void AttackAshfall()
    {
        Do("click mainCtrl/fleetButton", "click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        ClickTile(65, 41);
        Do("wait 2", "click FleetMenuCtrl/normalAttackButton");
        ClickTile(66, 42);
        Do("wait 4", "click dialogueCtrl/okButton", "wait 2");
        // Clicks go on, at most 20 times, until the battle scene reaches the player's turn.
        for (int i = 0; i < 20 && !(Engine.CurrentScene == "Battle" && Now is BattlePlayerTurnState); i++)
            Do("key MouseLeftButton", "wait 1");
    }

    [Fact]
    public void B17_AWonBattleIsLeftByExitAndTheBeatenFleetIsGone()
    {
        AshfallCampaign(0, true);
        // 38 is the custom faction's id.
        DeclareWar(38);
        AttackAshfall();
        Fleet ada = BattleController.defenceFleet;
        Assert.Equal(220, ada.commander);
        FightOn(Board.enemyTroops[0]);
        // Result 0 is the outcome that the end screen shows as Victory.
        Assert.Equal(0, Informations.Instance.battleReport.result);
        for (int i = 0; i < 10 && Shown("dialogueCtrl/talkUI"); i++) Do("key MouseLeftButton", "wait 1");
        string screen = Do("wait 3", "show");
        Assert.Contains("battleEndCtrl/battleResult: Victory", screen);
        Assert.Contains("battleEndCtrl/exitText: Leave", screen);

        Do("click battleEndCtrl/exitButton", "wait 4");
        Assert.Equal("Strategy", Engine.CurrentScene);
        // The report is cleared only after its lines are clicked through.
        for (int i = 0; i < 10 && Informations.Instance.battleReport != null; i++) Do("key MouseLeftButton", "wait 2");
        Assert.Null(Informations.Instance.battleReport);
        Assert.Null(BattleController.attackFleet);
        Assert.Equal((3, -1), (ada.lost, ada.point.x));   // beaten: off the map
        Assert.Equal((66, 42), (F(1).fleets[1].point.x, F(1).fleets[1].point.y));   // the winner moved in
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        NoErrors();
    }

    // T40: the custom faction (side 3) at war with the Vex Directorate (faction 2); Ada's lone flagship (950) flies each
    // month as near as she can to Unit Seven's fleet (commander 11, 2900), out of the reach (4) of the Vex commanders'
    // strategies until the fifth month, when she holds her ground beside it (strategy 20): in that month's AI turn it attacks her.
    Fleet AttackedByUnitSeven()
    {
        CustomCampaign(5, "click customCoCtrl/replaceStrategyButton", "click customCoCtrl/chooseSkillBack/skillLineButton(Clone)[19]",
            "click customCoCtrl/chooseSkillOKButton");
        DeclareWar(2);
        StrategyController map = Engine.Find("StrategyController").GetComponent<StrategyController>();
        Fleet ada = F(Controller.playFaction).fleets[0];
        for (int month = 0; month < 5; month++)
        {
            BiasPoint unitSeven = F(2).fleets[1].point;
            List<BiasPoint> beside = map.GetCircle(unitSeven, 1, false);
            // In months 0 to 3 every tile within 4 of any Vex fleet is avoided. In month 4 nothing
            // is avoided, so she may end beside Unit Seven.
            List<BiasPoint> reach = month < 4 ? F(2).fleets.SelectMany(f => map.GetCircle(f.point, 4, true)).ToList() : new List<BiasPoint>();
            // Reachable tiles outside the avoided set are ranked beside-first, then by map
            // distance to Unit Seven. First() throws if every reachable tile is avoided.
            BiasPoint to = map.GetMovePoints(ada, false).Where(p => !reach.Any(q => q.x == p.x && q.y == p.y)).OrderBy(p => beside.Any(q => q.x == p.x && q.y == p.y) ? 0 : 1)
                .ThenBy(p => Vector3.Distance(map.PointtoPos(p), map.PointtoPos(unitSeven))).First();
            PickFleet(0);
            ClickTile(to.x, to.y);
            // She rests in months 0 to 3. In the fifth month she uses her strategy instead, and
            // that month is ended below once it is answered.
            Do("wait 2", month < 4 ? "click FleetMenuCtrl/normalRestButton" : "click FleetMenuCtrl/strategyButton", "wait 1");
            if (month < 4) EndMonth(false);
        }
        Answer("okButton");
        ReadOn();
        // Ending at (78,35) is the outcome the planned moves are expected to reach.
        Assert.Equal((78, 35), (ada.point.x, ada.point.y));
        Do("click mainCtrl/endMonthButton");
        string screen = "";
        // The loop stops at the question whether to fight, which shows the check button.
        for (int i = 0; i < 40 && !Shown("dialogueCtrl/checkButton"); i++)
            screen = Shown("dialogueCtrl/okButton") ? Do("click dialogueCtrl/okButton") : Do("key MouseLeftButton", "wait 2");
        Assert.Contains("talkText: Speaker, Vex Directorate under Unit Seven attacks our fleet!", Do("wait 2", "show"));
        return ada;
    }

    [Fact]
    public void T40_RefusingToFightAsksAboutRetreatAndNoGoesBackToTheQuestion()
    {
        AttackedByUnitSeven();
        // Cancel refuses the fight and leads to the retreat question.
        Do("click dialogueCtrl/cancelButton", "wait 5");
        Assert.Contains("talkText: If we do not fight, our fleet will be lost. Is that your order?", Do("show"));   // retreat? OK retreats, cancel asks again
        Answer("cancelButton");
        for (int i = 0; i < 10 && !Shown("dialogueCtrl/checkButton"); i++) Do("wait 1");
        Assert.Contains("attacks our fleet!", Do("show"));
        // Asking again loses nothing: the fleet is still in play.
        Assert.Equal(0, Informations.Instance.GetFaction(Controller.playFaction).fleets[0].lost);
        NoErrors();
    }

    [Fact]
    public void T40_AnAttackOnOurFleetAnsweredByAutoBattle()
    {
        Fleet ada = AttackedByUnitSeven();
        Assert.Equal(950, ada.TotalPower);
        // Our fleet is the defender, and Unit Seven's (commander 11) the attacker.
        Assert.Same(ada, BattleController.defenceFleet);
        Assert.Equal(11, BattleController.attackFleet.commander);
        int month = Controller.month;
        // Check answers the attack by the auto battle.
        Do("click dialogueCtrl/checkButton", "wait 3");
        Answer("okButton");
        FinishMonth(month, false);
        Assert.Equal((2, -1), (ada.lost, ada.point.x));   // beaten: destroyed (lost 3), one month counted down since
        Assert.Null(Informations.Instance.battleReport);
        Assert.Equal(month + 1, Controller.month);
        NoErrors();
    }

    // T45: Ada builds a shipyard and an arms factory on Orison and fills her fleet in three months (3450, 8 escorts); at
    // war with the Solar Concord she waits four months more, then at (68,42): Marcus Hale attacks her there the next month,
    // the auto battle holds, and one of his destroyed ships (a frigate) is taken. Ends at the captured ships' panel.
    Fleet CaptureFromMarcus()
    {
        CustomCampaign(5);
        DeclareWar(1);
        BuildShipyardAndArmsFactory();
        Fleet ada = F(Controller.playFaction).fleets[0];
        // Each inner array is one month's recruits, given by recruit-list index.
        foreach (int[] units in new[] { new[] { 0, 2, 0 }, new[] { 2, 0, 0 }, new[] { 0, 0, 0 } })   // frigates and walkers
        {
            PickFleet(0);
            Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[0]", "click FleetMenuCtrl/normalRecruitButton");
            foreach (int unit in units) Do($"click fleetFromationCtrl/recruitBack/unitRecruitButton(Clone)[{unit}]", "click fleetFromationCtrl/recruitButton");
            Do("click fleetFromationCtrl/backButton", "wait 1");
            EndMonth(false);
        }
        // Flagship plus escorts come to 9 units and power 3450.
        Assert.Equal((3450, 9), (ada.TotalPower, ada.units.Count));
        for (int month = 0; month < 4; month++) EndMonth(false);
        Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[0]");
        ClickTile(68, 42);
        Do("wait 2", "click FleetMenuCtrl/normalRestButton", "wait 1", "click mainCtrl/endMonthButton");
        // The loop is capped at 200 rounds until a captured ship is offered. Each round answers
        // the attack question, a dialogue, a report or the map.
        for (int i = 0; i < 200 && !Shown("capturedUnitDealCtrl/leftUnitSolts[0]/capturedUnitButton(Clone)"); i++)
        {
            if (Shown("dialogueCtrl/checkButton"))
            {
                Assert.Contains("Solar Concord under Marcus Hale attacks our fleet!", Do("show"));
                Do("click dialogueCtrl/checkButton", "wait 3");
                Answer("okButton");
            }
            else if (Shown("dialogueCtrl/okButton")) Do("click dialogueCtrl/okButton");
            else if (Shown("reportCtrl/OKButton")) Do("click reportCtrl/OKButton");
            else if (CurrentState("StrategyController") is StrategyMainState) Do("click mainCtrl/endMonthButton");   // no ship taken yet: she waits on
            else Do("key MouseLeftButton", "wait 2");
        }
        return ada;
    }

    [Fact]
    public void T45_AShipTakenInAWonDefenceIsKeptInTheGarage()
    {
        CaptureFromMarcus();
        Faction player = F(Controller.playFaction);
        string screen = Do("wait 1", "show");
        Assert.Contains("tipText: Move the ships to keep into the garage; the rest are recycled for supplies.", screen);
        // Nothing is kept yet, and the recycle count is the single taken ship's supply.
        Assert.Contains("garageLimitCount: 0 / 5", screen);
        CapturedUnit taken = Assert.Single(player.capturedUnitsTemp);
        Assert.Contains($"recycleCount: {taken.GetSupply()}", screen);
        Do("click capturedUnitDealCtrl/leftUnitSolts[0]/capturedUnitButton(Clone)", "click capturedUnitDealCtrl/transferButtonToRight");
        screen = Do("show");
        Assert.Contains("garageLimitCount: 1 / 5", screen);
        // Moving the only ship to the garage leaves nothing to recycle.
        Assert.Contains("recycleCount: 0", screen);
        Assert.Contains("Ships moved to the garage are kept; the others are recycled.", Do("click capturedUnitDealCtrl/actButton", "wait 4", "show"));
        ReadOn();
        // Acting moves the kept ship from the temporary list to the faction's captured units.
        Assert.Same(taken, Assert.Single(player.capturedUnits));
        Assert.Empty(player.capturedUnitsTemp);
        NoErrors();
    }

    // T11: after T45 Ada flies home to Orison (72,44) the next month: the garage is open to a side-3 faction's fleet on
    // its own planet only (elsewhere the button is shown disabled). The kept ship moves into her fleet (command 26 -> 31
    // of 66), an escort is disbanded for supplies (the flagship cannot be), and back ends her month.
    [Fact]
    public void T11_AKeptShipMovesFromTheGarageIntoTheFleet()
    {
        Fleet ada = CaptureFromMarcus();
        Faction player = F(Controller.playFaction);
        Do("click capturedUnitDealCtrl/leftUnitSolts[0]/capturedUnitButton(Clone)", "click capturedUnitDealCtrl/transferButtonToRight",
            "click capturedUnitDealCtrl/actButton", "wait 4");
        ReadOn();
        FinishMonth(Controller.month - 1, false);   // the new month has begun: read its opening lines
        CapturedUnit kept = Assert.Single(player.capturedUnits);
        int count = ada.units.Count;
        Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[0]");
        ClickTile(68, 42);   // where she stands: the garage button does nothing
        Do("wait 2", "click FleetMenuCtrl/normalGarageButton", "wait 1");
        Assert.IsType<StrategyFleetMainState>(CurrentState("StrategyController"));
        // A right click leaves the fleet menu for another tile.
        Do("key MouseRightButton", "wait 1");
        ClickTile(72, 44);
        string screen = Do("wait 2", "click FleetMenuCtrl/normalGarageButton", "wait 1", "show");
        Assert.IsType<StrategyFleetGarageState>(CurrentState("StrategyController"));
        Assert.Contains("keeingUnitsCount: 1 / 5", screen);
        // Command in use is 26 of 66 before the move. The kept ship adds 5.
        Assert.Contains("leadCount: 26 / 66", screen);

        screen = Do("click fleetGarageCtrl/unitPanel/capturedUnitSolt(Clone)[0]/capturedUnitButton(Clone)", "click fleetGarageCtrl/moveButton", "wait 1", "show");
        Assert.Contains("keeingUnitsCount: 0 / 5", screen);
        Assert.Contains("leadCount: 31 / 66", screen);
        Assert.Empty(player.capturedUnits);
        // The moved ship is appended last, and its Mold is the kept ship's id.
        Assert.Equal((count + 1, kept.id), (ada.units.Count, ada.units[count].Mold));

        // Slot 0 holds the flagship, and disbanding it is refused.
        Do("click fleetGarageCtrl/fleetUnitSolts[0]/unitButton(Clone)", "click fleetGarageCtrl/disbandButton", "wait 1");
        Assert.Equal(count + 1, ada.units.Count);   // the flagship has no disband value
        Unit escort = ada.units[1];
        int supply = player.supply;
        Do("click fleetGarageCtrl/fleetUnitSolts[1]/unitButton(Clone)", "click fleetGarageCtrl/disbandButton", "wait 1");
        // Disbanding an escort removes it and adds its Disband value to the faction's supply.
        Assert.Equal((count, supply + escort.Disband), (ada.units.Count, player.supply));
        Assert.DoesNotContain(escort, ada.units);

        Do("click fleetGarageCtrl/backButton", "wait 1");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        // Leaving the garage ends the fleet's act for the month.
        Assert.True(ada.actOver);
        NoErrors();
    }

    // Free Worlds (Ada, and Bo Lind as her officer) holds Orison; Cy Hart joins the Solar Concord with the Bastion (the
    // fifth flagship on offer, which carries a nuclear strike) and Forced Defection. At war, Cy makes Ada's fleet desert
    // in month 30 (a month earlier, Free Worlds' envoys come next with a peace that reading on accepts), Marcus Hale beats
    // Bo Lind on Orison by the auto battle (month 31), and Cy strikes Orison with nuclear fire (month 32): Free Worlds has
    // no planet left and falls. Ends at the prisoner.
    void FreeWorldsFall()
    {
        FirstRun();
        Do("click customButton");
        MakeCommander(0, "Ada Stern");
        MakeCommander(1, "Bo Lind");
        MakeCommander(3, "Cy Hart", "click customCoCtrl/replaceStrategyButton", "click customCoCtrl/chooseSkillBack/skillLineButton(Clone)[2]",
            "click customCoCtrl/chooseSkillOKButton");
        Do("click customCoCtrl/mainBackButton", "click startButton");
        // Free Worlds is made on side button 1, led by the first commander.
        MakeFaction(1, 0);
        Do("click editSnrCtrl/saveButton", "click editSnrCtrl/placeButton",
            "click editSnrCtrl/placerBack/placeCommanderLine(Clone)[1]", "click editSnrCtrl/factionButton", "click editSnrCtrl/flagButtonBack/customFlagButton(Clone)[12]", "click editSnrCtrl/joinButton",
            "click editSnrCtrl/placerBack/placeCommanderLine(Clone)[2]", "click editSnrCtrl/factionButton", "click editSnrCtrl/flagButtonBack/customFlagButton(Clone)[0]", "click editSnrCtrl/joinButton",
            "click editSnrCtrl/endButton", "click editSnrCtrl/nextButton", "click selectCtrl/startButton", "click campaignSetting/okButton");
        CloseTheGoals();
        Do("wait 1");
        DeclareWar(38);
        // Cy's is the Concord's third fleet, and his flagship carries the nuclear strike.
        Fleet cy = F(1).fleets[2];
        Assert.True(cy.Nuclear);
        PickFleet(1);
        ClickTile(70, 42);   // he waits here, 5 cells from Bo Lind (73,44): out of the reach of his Assassination (disorder)
        Do("click FleetMenuCtrl/normalRestButton", "wait 1");
        while (Controller.month < 30) EndMonth();

        // From (71,42) Cy aims his Forced Defection at the fleet on Orison (72,44).
        PickFleet(2);
        ClickTile(71, 42);
        Do("wait 2", "click FleetMenuCtrl/strategyButton", "wait 1");
        ClickTile(72, 44);
        Answer("okButton");
        Assert.Contains("The enemy fleet deserts", ReadOn());
        // Lost 3 marks a fleet as destroyed.
        Assert.Equal(3, F(38).fleets[0].lost);
        EndMonth();

        // Marcus Hale attacks Orison from (71,43). After the auto battle he moves onto it.
        PickFleet(1);
        ClickTile(71, 43);
        Do("click FleetMenuCtrl/normalAttackButton");
        ClickTile(72, 44);
        Answer("checkButton");
        Do("wait 3");
        Answer("okButton");
        ReadUntilTheMap();
        Assert.Equal((72, 44), (F(1).fleets[1].point.x, F(1).fleets[1].point.y));
        EndMonth();

        // Marcus steps off Orison so that Cy can move onto its tile and strike.
        PickFleet(1);
        ClickTile(73, 44);
        Do("click FleetMenuCtrl/normalRestButton", "wait 1");
        PickFleet(2);
        ClickTile(72, 44);
        string seen = Do("wait 2", "click FleetMenuCtrl/normalCaptureButton", "wait 1", "click captureCtrl/nuclearButton", "wait 3");
        // The output is gathered, at most 40 times, until the hire screen with the prisoner
        // appears.
        for (int i = 0; i < 40 && !seen.Contains("hireCtrl/tipText"); i++) seen += Do("key MouseLeftButton", "wait 1", "show");
        Assert.Contains("Orison is ours now.", seen);
        Assert.Contains("Free Worlds is gone.", seen);
    }

    [Fact]
    public void T08_TheOfficerOfAFallenFactionIsTakenPrisonerAndReleased()
    {
        FreeWorldsFall();
        Planet orison = Informations.Instance.GetPlanet(7);
        // Orison now belongs to the Solar Concord with no defense left.
        Assert.Equal((1, 0), (orison.faction, orison.defense));
        // Status -1 marks the fallen faction.
        Assert.Equal(-1, F(38).factionStatus);
        // Bo Lind (221) is the Concord's only prisoner.
        Assert.Equal(new List<int> { 221 }, F(1).prisoners);
        string screen = Do("show");
        Assert.Contains("hireCtrl/commanderName: Bo Lind", screen);
        Assert.False(Get<UnityEngine.UI.Button>("hireCtrl/prisonerHireButton").enabled);   // prestige 280 below 10 x 10 + 308

        // A released prisoner leaves the prisoner list and returns as a rogue.
        Assert.Contains("Bo Lind has left us.", Do("click hireCtrl/releaseButton", "wait 2") + ReadOn());
        Assert.Empty(F(1).prisoners);
        Assert.Contains(Informations.Instance.rogueList, r => r.id == 221);
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        NoErrors();
    }
}
