/*
 * Exercises fleet and planet commands through the UI, and each test gets a new default campaign
 * from the constructor. Tests pick a fleet or open a planet, answer or cancel a dialogue, then
 * compare the faction's gold, supplies, planets and capital and the fleet's flags with expected
 * values. CommandFleet, AskRestore and OpenHelion reach the recurring starting screens. Player and
 * Now are properties, so every read reflects the live faction and controller state.
 */
using Xunit;

// T09 wasteland restore, T10 recruit/disband, T15 train/rest/sleep/wake, T16 planet buildings, T17 capital.
// Ashfall (planet 9) is the wasteland next to Marcus Hale's fleet; Solar Concord knows Ecological Revival (policy 22).
public class FleetPlanetTests : Play
{
    /// <summary>
    /// xUnit creates a new class instance for every test, so no test sees another test's moves or
    /// spending.
    /// </summary>
    public FleetPlanetTests() => NewCampaign();

    // Left click on a map tile, then the fleet's move.
    void ClickMap(int x, int y)
    {
        ClickTile(x, y);
        Do("wait 2");
    }

    Faction Player => Informations.Instance.GetFaction(Controller.playFaction);

    State Now => CurrentState("StrategyController");

    /// <summary>
    /// Reads Behaviour.enabled of the Button component, not its interactable flag.
    /// </summary>
    bool Enabled(string path) => Get<UnityEngine.UI.Button>(path).enabled;

    // Picks the player's i-th fleet and opens its commands without moving it.
    void CommandFleet(int i)
    {
        PickFleet(i);
        Do($"click mainCtrl/fleetListBack/fleetHeadButton(Clone)[{i}]");
        // Guards every later command so that it is issued from the fleet command screen.
        Assert.IsType<StrategyFleetMainState>(Now);
    }

    // Marcus Hale's fleet moves from Castra onto the wasteland Ashfall and asks to restore it.
    string AskRestore()
    {
        PickFleet(1);
        ClickMap(66, 42);
        Assert.IsType<StrategyFleetMainState>(Now);
        // Returns the screen text after the dialogue has had five seconds to show, so callers can
        // match the cost question.
        return Do("click FleetMenuCtrl/normalCaptureButton", "wait 5");
    }

    [Fact]
    public void T09_FleetOnAWastelandRestoresItAndClaimsIt()
    {
        int exp = Informations.Instance.GetCommander(3).exp;
        Assert.Contains("talkText: First Consul, restoring Ashfall will cost 3000 supplies. Shall we begin?", AskRestore());
        Assert.Contains("talkText: The restoration of Ashfall has begun.", Do("click dialogueCtrl/okButton", "wait 3"));
        Do("key MouseLeftButton", "wait 1");
        Planet ashfall = Informations.Instance.GetPlanet(9);
        Fleet marcus = Player.fleets[1];
        // Ashfall now belongs to faction 1 and is no longer a wasteland. Supplies are 0 because
        // the restoration cost all 3000 of the starting stock.
        Assert.Equal((1, false, 0), (ashfall.faction, ashfall.isWasteland, Player.supply));
        Assert.Contains(9, Player.planets);
        Assert.True(marcus.actOver);
        // The restoring commander gains 10 experience.
        Assert.Equal(exp + 10, Informations.Instance.GetCommander(marcus.commander).exp);
        Assert.IsType<StrategyMainState>(Now);
        NoErrors();
    }

    [Fact]
    public void T09_RestoreNeedsTheSuppliesAndCancelKeepsTheCommands()
    {
        CommandFleet(0);
        // Training fleet 0 first pushes supplies below the 3000 that the restoration needs.
        Do("click FleetMenuCtrl/normalTrainButton", "wait 5", "click dialogueCtrl/okButton", "wait 3", "key MouseLeftButton", "wait 1");
        Assert.True(Player.supply < 3000);
        AskRestore();
        // Without enough supplies the OK button is disabled, and only cancel is left to leave the
        // question.
        Assert.False(Enabled("dialogueCtrl/okButton"));
        Do("click dialogueCtrl/cancelButton", "wait 1");
        // Cancel returns to the fleet's commands rather than the main map, and the planet stays a
        // wasteland.
        Assert.IsType<StrategyFleetMainState>(Now);
        Assert.True(Informations.Instance.GetPlanet(9).isWasteland);
        NoErrors();
    }

    [Fact]
    public void T10_DisbandingAUnitFreesCommandForANewRecruit()
    {
        CommandFleet(0);
        Fleet aurelia = Player.fleets[0];
        int units = aurelia.units.Count;
        Assert.Contains("tipText: Recruit units at our planet, or disband them.", Do("click FleetMenuCtrl/normalRecruitButton", "show"));
        // Slot 1 is disbanded rather than slot 0, which holds the flagship and cannot be
        // disbanded.
        Do("click fleetFromationCtrl/unitSolts[1]/unitButton(Clone)", "click fleetFromationCtrl/disbandButton");
        Assert.Equal(units - 1, aurelia.units.Count);
        int supply = Player.supply;
        Do("click fleetFromationCtrl/recruitBack/unitRecruitButton(Clone)[0]", "click fleetFromationCtrl/recruitButton");
        Assert.Equal(units, aurelia.units.Count);
        // Recruiting the first unit type costs 200 gold (3000 to 2800) and 100 supplies.
        Assert.Equal((2800, supply - 100), (Player.gold, Player.supply));
        Assert.Equal(5, Informations.Instance.GetPlanet(1).shipProduced);
        // The recruit ends the fleet's action for the month, so backing out then lands on the main
        // map.
        Assert.True(aurelia.actOver);
        Do("click fleetFromationCtrl/backButton");
        Assert.IsType<StrategyMainState>(Now);
        NoErrors();
    }

    [Fact]
    public void T15_TrainingSpendsSuppliesAndRestEndsTheFleetsMonth()
    {
        CommandFleet(0);
        Fleet aurelia = Player.fleets[0];
        // Read before training, so the dialogue text and the supply drop can both be checked
        // against the same cost.
        int cost = aurelia.GetTrainCost();
        Assert.Contains($"Training the fleet of Aurelia Voss costs {cost} supplies.", Do("click FleetMenuCtrl/normalTrainButton", "wait 5"));
        Assert.Contains("talkText: The fleet will train:", Do("click dialogueCtrl/okButton", "wait 3"));
        Do("key MouseLeftButton", "wait 1");
        // Supplies start at 3000, so a training cost of, say, 300 would leave 2700.
        Assert.Equal(3000 - cost, Player.supply);
        Assert.True(aurelia.actOver);

        CommandFleet(1);
        // Rest has no dialogue. One click ends the fleet's month and returns to the main map.
        Do("click FleetMenuCtrl/normalRestButton");
        Assert.True(Player.fleets[1].actOver);
        Assert.IsType<StrategyMainState>(Now);
        NoErrors();
    }

    [Fact]
    public void T15_SleepAsksWhenTheFleetHasNotActedAndWakeUndoesIt()
    {
        CommandFleet(1);
        Fleet marcus = Player.fleets[1];
        // The question appears because the fleet has not acted this month, and cancelling it
        // leaves the fleet awake.
        Assert.Contains("The fleet has not acted this month. Let it sleep anyway?", Do("click FleetMenuCtrl/normalSleepButton", "wait 5"));
        Do("click dialogueCtrl/cancelButton", "wait 1");
        Assert.False(marcus.isSleep);
        Do("click FleetMenuCtrl/normalSleepButton", "wait 5", "click dialogueCtrl/okButton", "wait 1");
        // Confirming sets both isSleep and actOver.
        Assert.True(marcus.isSleep && marcus.actOver);

        // A sleeping fleet can still be picked, and its menu offers the wake button.
        PickFleet(1);
        Assert.IsType<StrategyFleetMainState>(Now);
        Do("click FleetMenuCtrl/sleepAwakeButton", "wait 1");
        Assert.False(marcus.isSleep);
        NoErrors();
    }

    [Fact]
    public void T10_RecruitNeedsRoomUnderTheCommandersMilitaryAndTheFlagshipStays()
    {
        CommandFleet(0);
        Fleet aurelia = Player.fleets[0];
        int units = aurelia.units.Count;
        Do("click FleetMenuCtrl/normalRecruitButton", "click fleetFromationCtrl/recruitBack/unitRecruitButton(Clone)[0]");
        Assert.False(Enabled("fleetFromationCtrl/recruitButton"));   // 69 of 70 command used, a frigate needs 5
        // Clicking the disabled recruit button changes nothing. Slot 0 is then selected to show
        // that the flagship has no disband button.
        Do("click fleetFromationCtrl/recruitButton", "click fleetFromationCtrl/unitSolts[0]/unitButton(Clone)");
        Assert.False(Shown("fleetFromationCtrl/disbandButton"));   // the flagship stays
        Do("click fleetFromationCtrl/backButton");
        Assert.Equal(units, aurelia.units.Count);
        // Nothing was spent or recruited, so the unit count and actOver are unchanged and the
        // fleet menu is still open.
        Assert.False(aurelia.actOver);
        Assert.IsType<StrategyFleetMainState>(Now);
        NoErrors();
    }

    [Fact]
    public void T10_InSpaceAFleetCanOnlyDisband()
    {
        PickFleet(1);
        // Tile 66, 41 is open space, away from every planet of the player.
        ClickMap(66, 41);
        Assert.Contains("tipText: Away from our planets units can only be disbanded.", Do("click FleetMenuCtrl/normalDisbandButton", "show"));
        Assert.False(Shown("fleetFromationCtrl/recruitBack/unitRecruitButton(Clone)"));
        NoErrors();
    }

    // The first of the player's planets, Helion, from the planet list.
    Planet OpenHelion()
    {
        Do("click mainCtrl/planetButton", "click mainCtrl/planetListBack/plaentListButton(Clone)[0]");
        Assert.IsType<StrategyPlanetManageState>(Now);
        // Returns the planet behind the first entry of the faction's planet list, so assertions
        // read its live fields.
        return Informations.Instance.GetPlanet(Player.planets[0]);
    }

    /// <summary>
    /// The path is kept without an index, so tests append [n]. Substring(6) drops the six
    /// characters of "click " to give the bare path.
    /// </summary>
    const string Surface = "click planetCtrl/surfaceBack/surfaceBuildingIconBack(Clone)";

    [Fact]
    public void T16_BuildUpgradeAndPullDownBuildings()
    {
        Planet helion = OpenHelion();
        Assert.Contains("planetCtrl/buyCost: Build: 600 gold", Do(Surface + "[3]", "click planetCtrl/buyListBack/buildingBuyButton(Clone)[2]", "show"));   // an empty slot: the buy list, its Trade Hub
        Assert.Contains("talkText: First Consul, Trade Hub is done on Helion.", Do("click planetCtrl/buildNewButton", "wait 3"));
        Do("key MouseLeftButton", "wait 1");
        // The gold check is 3000 - 600 = 2400. Surface icon [3] is surfaceBuilding index 2, one
        // below the icon index, because icon [0] is the headquarters.
        Assert.Equal((9, 1, 2400), (helion.surfaceBuilding[2], helion.surfaceBuildingLevel[2], Player.gold));

        Assert.Contains("planetCtrl/upgradeCost: Upgrade: 40 labour", Do(Surface + "[0]", "show"));   // headquarters, level 2
        Do("click planetCtrl/upgradeButton", "wait 5", "key MouseLeftButton", "wait 1");
        // The upgrade uses 40 labour, so 100 - 40 = 60, and the headquarters goes from level 2 to
        // level 3.
        Assert.Equal((3, 60), (helion.HQlevel, helion.labourPoint));

        Assert.Contains("pull down Trade Hub?", Do(Surface + "[3]", "click planetCtrl/removeButton", "wait 3", "show"));
        Do("click dialogueCtrl/okButton", "wait 5", "key MouseLeftButton", "wait 1");
        // Pulling down the Trade Hub uses 50 labour (60 to 10) and sets index 2 back to 0.
        Assert.Equal((0, 10), (helion.surfaceBuilding[2], helion.labourPoint));

        Do("click planetCtrl/backButton");
        Assert.IsType<StrategyMainState>(Now);
        NoErrors();
    }

    [Fact]
    public void T16_RemovalNeedsLabourAndAsksFirstAndForeignPlanetsAreViewOnly()
    {
        Planet helion = OpenHelion();
        Do("click planetCtrl/orbitBack/surfaceBuildingIconBack(Clone)[0]");   // pulling it down takes 160 labour, Helion has 100
        Assert.False(Enabled("planetCtrl/removeButton"));
        // Icon [1] is surfaceBuilding[0]. Cancelling the question keeps the building and all 100
        // labour.
        Do(Surface + "[1]", "click planetCtrl/removeButton", "wait 3", "click dialogueCtrl/cancelButton", "wait 1");
        Assert.Equal((9, 100), (helion.surfaceBuilding[0], helion.labourPoint));

        Do("click planetCtrl/backButton");
        ClickMap(72, 44);   // Orison, nobody's planet
        Assert.IsType<StrategyPlanetManageState>(Now);
        Assert.False(Shown("planetCtrl/buildPanelButton"));
        // On a planet of no faction the build panel is hidden, and the surface icons are present
        // but disabled.
        Assert.False(Enabled(Surface.Substring(6) + "[0]"));
        NoErrors();
    }

    [Fact]
    public void T17_MoveTheCapitalAfterTheMarshalAsks()
    {
        OpenHelion();   // the capital is Castra
        Assert.Contains("move the capital to Helion? It costs 500 gold.", Do("click planetCtrl/setBaseButton", "wait 4"));
        Do("click dialogueCtrl/cancelButton", "wait 1");
        // After cancelling, the capital stays at planet 2.
        Assert.Equal(2, Player.capital);
        Do("click planetCtrl/setBaseButton", "wait 4", "click dialogueCtrl/okButton", "wait 1");
        // Confirming makes planet 1 the capital, costs 500 gold (3000 to 2500) and sets
        // changeCapitalTime to 1.
        Assert.Equal((1, 2500, 1), (Player.capital, Player.gold, Player.changeCapitalTime));
        // Helion is now the capital, so its set-capital button is hidden.
        Assert.False(Shown("planetCtrl/setBaseButton"));
        NoErrors();
    }
}
