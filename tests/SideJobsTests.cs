using System;
using System.Linq;
using UnityEngine;
using Xunit;

// T12 fleet info and skill chips, T14 transfer between fleets, T32 hive mind, T10 breeding and T07 wiping a planet as the hive
// (faction 12), T33 decoding, T35 faction garage. The side-3 faction is a custom faction made in the scenario editor (custom side 6).
public class SideJobsTests : Play
{
    static Faction F(int id) => Informations.Instance.GetFaction(id);

    Faction Player => F(Controller.playFaction);

    State Now => CurrentState("StrategyController");

    /// <summary>
    /// This reads the Button component's enabled flag, not whether it is visible.
    /// </summary>
    bool Enabled(string path) => Get<UnityEngine.UI.Button>(path).enabled;

    // Opens the commands of the player's first fleet without moving it.
    void CommandFirstFleet()
    {
        // The first click on the fleet head selects the fleet; the second click on the same head
        // opens its commands without a move.
        Do("click mainCtrl/fleetButton", "click mainCtrl/fleetListBack/fleetHeadButton(Clone)[0]", "click mainCtrl/fleetListBack/fleetHeadButton(Clone)[0]");
        Assert.IsType<StrategyFleetMainState>(Now);
    }

    // The hive's fleet of that commander flies to (x, y) and attacks the tile (tx, ty): an auto battle read to its end, or
    // (map) the battle map; without a target, it rests there.
    void Fly(int commander, int x, int y, int tx = -1, int ty = -1, bool map = false)
    {
        PickFleet(Player.fleets.FindIndex(f => f.commander == commander));
        ClickTile(x, y);
        if (tx < 0)
        {
            Do("wait 2", "click FleetMenuCtrl/alienRestButton", "wait 1");
            return;
        }
        Do("wait 2", "click FleetMenuCtrl/alienAttackButton");
        ClickTile(tx, ty);
        // checkButton starts an auto battle, okButton the battle map. With the map the method
        // returns before anything is read.
        Answer(map ? "okButton" : "checkButton");
        if (map) return;
        Answer("okButton");
        ReadUntilTheMap();
    }

    [Fact]
    public void T14_UnitsAreSwappedWithTheNeighbouringFleet()
    {
        NewCampaign(2);   // the Free Traders' Guild: Dara Quell at (70,28), Tobin Marsh at (72,30)
        Fleet dara = Player.fleets[0], tobin = Player.fleets[1];
        Do("click mainCtrl/fleetButton", "click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        ClickTile(71, 28);   // Tobin moves beside Dara
        Do("wait 2", "click FleetMenuCtrl/normalTransferButton", "wait 1");
        Assert.IsType<StrategyFleetTransferSelectState>(Now);
        ClickTile(74, 30);   // not a fleet of ours
        Assert.IsType<StrategyFleetTransferSelectState>(Now);
        ClickTile(70, 28);
        Assert.IsType<StrategyFleetTransferState>(Now);
        // References are taken before the swap, so the later asserts follow the units themselves
        // and not the slot positions.
        Unit given = dara.units[1], taken = tobin.units[2];

        Do("click fleetTransferCtrl/leftUnitSolts[1]/unitButton(Clone)");
        Assert.True(Shown("fleetTransferCtrl/transferButtonToRight"));
        Assert.Contains("rightMessagePanel/transferMessage(Clone): Over the command limit.", Do("click fleetTransferCtrl/transferButtonToRight"));
        Assert.False(Enabled("fleetTransferCtrl/actButton"));   // Tobin's 55 command cannot take 5 more
        Do("click fleetTransferCtrl/backButton", "wait 1");
        Assert.IsType<StrategyFleetTransferSelectState>(Now);
        Assert.Contains(given, dara.units);
        Assert.Same(dara, given.fleet);   // the unit moved and taken back by leaving still belongs to Dara's fleet

        ClickTile(70, 28);
        // Trading one unit each way keeps both fleets within their command limit, so the act
        // button is enabled.
        Do("click fleetTransferCtrl/leftUnitSolts[1]/unitButton(Clone)", "click fleetTransferCtrl/rightUnitSolts[2]/unitButton(Clone)",
            "click fleetTransferCtrl/transferButtonLeftRight");
        Assert.True(Enabled("fleetTransferCtrl/actButton"));
        Assert.Contains("talkText: The units have moved to the fleet of Dara Quell.", Do("click fleetTransferCtrl/actButton", "wait 3"));
        ReadOn();
        Assert.IsType<StrategyMainState>(Now);
        Assert.Contains(taken, dara.units);
        Assert.Contains(given, tobin.units);
        // Only the fleet that moved and made the transfer has used its turn.
        Assert.True(tobin.actOver);
        Assert.False(dara.actOver);
        NoErrors();
    }

    [Fact]
    public void T35_TheSalvageGarageIsEnlargedForSupplies()
    {
        CustomCampaign(5);
        Assert.Equal(3, Player.factionSide);
        Assert.Contains("garageCtrl/keeingUnitsCount: 0 / 5", Do("click mainCtrl/garageButton", "wait 1", "show"));
        Do("click garageCtrl/upgradeButton");
        Answer("cancelButton");
        // The cancelled upgrade leaves both the level and the supply unchanged.
        Assert.Equal((0, 6000), (Player.garageLevel, Player.supply));

        Do("wait 1", "click garageCtrl/upgradeButton");
        Answer("okButton");
        Assert.Contains("garageCtrl/keeingUnitsCount: 0 / 8", Do("wait 1", "show"));
        // One level costs 6000 - 4000 = 2000 supply and raises the capacity from 5 to 8.
        Assert.Equal((1, 4000), (Player.garageLevel, Player.supply));
        Do("click garageCtrl/backButton", "wait 1");
        Assert.IsType<StrategyMainState>(Now);
        NoErrors();
    }

    // T32 as the hive (faction 12), the aliens entering from the south: Apostle 1 beats Wren Halloway's fleet beside the
    // entry in an auto battle for the hive's first essence, and the hive calls the dragon once, with 10 of its 11. Six
    // auto battles in nine months win 9 more; the dragon retreats from a battle, its fleet is destroyed, and 10 revive it.
    [Fact]
    public void T32_TheHiveWinsEssenceCallsTheDragonOnceAndRevivesIt()
    {
        NewCampaign(11, "click campaignSetting/southButton");
        Assert.Equal((12, 10, 10), (Player.id, Player.factionSide, Player.essence));
        Do("click mainCtrl/fleetButton", "click mainCtrl/fleetListBack/fleetHeadButton(Clone)[0]");
        ClickTile(70, 14);
        Do("wait 2", "click FleetMenuCtrl/alienAttackButton");
        ClickTile(71, 14);   // Wren Halloway's fleet on her planet
        Answer("checkButton");   // auto battle, alone
        Answer("okButton");
        string seen = "";
        // The loop is capped at 20 rounds. It stops once the map is back with no dialogue shown,
        // and it keeps every screen for the asserts.
        for (int i = 0; i < 20 && !(Now is StrategyMainState && !Shown("dialogueCtrl/talkUI")); i++) seen += Do("wait 2") + Do("key MouseLeftButton");
        Assert.Contains("talkText: We gained 1 essence.", seen);
        Assert.Contains("hiveMindCtrl/essenceCount: 11", Do("click mainCtrl/hiveMindButton", "wait 1", "show"));
        Do("click hiveMindCtrl/callDragonButton", "wait 4");
        ReadOn();
        // Calling the dragon costs 10 essence: 11 - 10 = 1.
        Assert.Equal(1, Player.essence);
        Assert.True(Controller.historyEvents[HistoryEvents.StartBlackDragon]);
        Assert.Contains(Player.fleets, f => f.commander == 69);
        Assert.Contains(Informations.Instance.alienRogueList, r => r.id == 76);
        Assert.False(Shown("hiveMindCtrl/callDragonBack"));
        Do("click hiveMindCtrl/callDragonButton", "wait 2");   // called once
        // The second call adds no fleet; the dragon stays commander 69's single fleet.
        Assert.Equal(1, Player.fleets.Count(f => f.commander == 69));
        Assert.False(Enabled("hiveMindCtrl/apostles[6]/reshapeButton"));   // apostle 76 waits three months, and 5 essence
        Do("click hiveMindCtrl/backButton", "wait 1");
        Assert.IsType<StrategyMainState>(Now);

        // The Rustline Syndicate's beaten fleets come back after three months, to (58,8) and to Wren's planet: one essence
        // a fleet beaten, two with the fleet that comes to its aid.
        Fly(69, 62, 12); EndMonth(false);
        Fly(69, 58, 10); Fly(70, 67, 12); EndMonth(false);
        Fly(69, 60, 10, 61, 9); EndMonth(false);
        Fly(70, 70, 14, 71, 14); EndMonth(false); EndMonth(false);
        Fly(69, 60, 9, 59, 8); EndMonth(false);
        Fly(69, 59, 8, 58, 8); EndMonth(false); EndMonth(false);
        Fly(70, 71, 14, 72, 15); EndMonth(false);
        Fly(70, 72, 15, 71, 14);
        // Nine EndMonth calls after month 25 give 34. One essence at the call plus 9 won gives 10.
        Assert.Equal((34, 10), (Controller.month, Player.essence));
        // The dragon attacks the unclaimed fort at (63,9) on the battle map and retreats: its fleet is destroyed.
        Fly(69, 62, 10, 63, 9, map: true);
        ReadOnToTheBattle();
        Do("click mainUICtrl/retreatButton", "wait 3", "click dialogueCtrl/okButton", "wait 4", "key MouseLeftButton", "wait 2", "click battleEndCtrl/retreatButton", "wait 4");
        Assert.Contains("talkText: The Black Wyrm has been defeated.", ReadUntilTheMap());
        Assert.True(Controller.blackDragonDead);
        Assert.DoesNotContain(Player.fleets, f => f.commander == 69);
        Fleet apostle1 = Player.fleets.First(f => f.commander == 70);
        // The position is kept because the apostle's fleet is removed when the dragon is revived.
        BiasPoint at = apostle1.point;
        Do("click mainCtrl/hiveMindButton", "wait 1");
        Assert.True(Enabled("hiveMindCtrl/apostles[0]/reviveDragonButton"));
        Do("click hiveMindCtrl/apostles[0]/reviveDragonButton", "wait 4");   // revived through Apostle 1, who takes his rest
        ReadOn();
        Fleet dragon = Player.fleets.Single(f => f.commander == 69);
        // The dragon appears where Apostle 1 stood, and the revival spends all 10 essence.
        Assert.Equal((at.x, at.y, 0), (dragon.point.x, dragon.point.y, Player.essence));
        Assert.False(Controller.blackDragonDead);
        Assert.DoesNotContain(apostle1, Player.fleets);
        Assert.Contains(Informations.Instance.alienRogueList, r => r.id == 70);
        Do("click hiveMindCtrl/backButton", "wait 1");
        Assert.IsType<StrategyMainState>(Now);
        NoErrors();
    }

    // T10 as the hive: Apostle 1's fleet is full; a Brood Ship disbanded gives back genes and command, and one is bred
    // again from the life genes and the apostle's breeding (8 of 10).
    [Fact]
    public void T10_TheHiveBreedsAUnitFromItsGenes()
    {
        NewCampaign(11);
        CommandFirstFleet();
        Fleet apostle = Player.fleets[0];
        int units = apostle.units.Count;
        Assert.Contains("tipText: Breed units, or disband them.", Do("click FleetMenuCtrl/alienBreedButton", "show"));
        Assert.IsType<StrategyFleetFormState>(Now);
        Do("click fleetFromationCtrl/unitSolts[2]/unitButton(Clone)", "click fleetFromationCtrl/disbandButton");
        // 524 is the life-gene total after the disbanded Brood Ship's genes return.
        Assert.Equal((units - 1, 524), (apostle.units.Count, Player.lifeGene));
        Do("click fleetFromationCtrl/recruitBack/unitRecruitButton(Clone)[1]", "click fleetFromationCtrl/recruitButton");
        // The Brood Ship is mold 21 and uses 8 breeding; breeding it costs 524 - 444 = 80 genes.
        Assert.Equal((units, 21, 8, 444), (apostle.units.Count, apostle.units[units - 1].Mold, apostle.breedingUsed, Player.lifeGene));
        Do("click fleetFromationCtrl/recruitBack/unitRecruitButton(Clone)[1]");
        Assert.False(Enabled("fleetFromationCtrl/recruitButton"));   // 2 breeding left, a Brood Ship needs 8
        Do("click fleetFromationCtrl/backButton");
        Assert.IsType<StrategyMainState>(Now);
        NoErrors();
    }

    // T07 as the hive: Apostle 1 beats Wren Halloway's fleet and stays on her planet Morrowgate (71,14); two assaults in
    // the next months bring its defence to 0, and the hive wipes it to a wasteland for a fifth of its value and 300 genes
    // a planet type.
    [Fact]
    public void T07_TheHiveWipesAPlanetForGenes()
    {
        NewCampaign(11, "click campaignSetting/southButton");
        Fly(70, 70, 14, 71, 14);
        Fleet apostle1 = Player.fleets.First(f => f.commander == 70);
        // Planet 13 is Morrowgate, held by faction 6.
        Planet morrowgate = Informations.Instance.GetPlanet(13);
        Assert.Equal((71, 14, 6), (apostle1.point.x, apostle1.point.y, morrowgate.faction));
        string seen = "";
        int genes = 0, reward = 0;
        for (int month = 0; month < 2; month++)
        {
            EndMonth(false);
            (genes, reward) = (Player.lifeGene, (int)(morrowgate.Value * 0.2) + morrowgate.planetType * 300);
            PickFleet(Player.fleets.IndexOf(apostle1));
            // The index is looked up again because the fleet's place in the list may change
            // between months.
            Do($"click mainCtrl/fleetListBack/fleetHeadButton(Clone)[{Player.fleets.IndexOf(apostle1)}]", "click FleetMenuCtrl/alienCaptureButton", "wait 1");
            seen = Do("show") + Do("click captureCtrl/assaultButton", "wait 3");
            for (int i = 0; i < 8 && !(Now is StrategyMainState); i++) seen += Do("key MouseLeftButton", "wait 2");
            // 80 after the first assault of 120 means the defence started at 200.
            if (month == 0) Assert.Equal(80, morrowgate.defense);
        }
        // seen is reassigned each month, so it holds only the last month's screens.
        Assert.Contains("captureCtrl/assaultTipResult: Planet defence -120", seen);   // 140 less 20 against its defence post
        Assert.Contains("talkText: We took Morrowgate and gained 334 gene", seen);
        Assert.Equal((true, 0, genes + reward), (morrowgate.isWasteland, morrowgate.faction, Player.lifeGene));
        // The wiped planet also leaves its former owner's list.
        Assert.DoesNotContain(13, F(6).planets);
        NoErrors();
    }

    // The fleet's skill chip screen, all its lines.
    string OpenSkillChips()
    {
        CommandFirstFleet();
        Do("click FleetMenuCtrl/normalInfoButton", "wait 1");
        Assert.IsType<StrategyFleetInfoState>(Now);
        Do("click fleetInfoCtrl/skillchipButton", "wait 1");
        Assert.IsType<StrategyFleetSkillState>(Now);
        return Do("show");
    }

    // T12: the research centre built on Orison lets one chip be made in the month.
    [Fact]
    public void T12_ASkillChipIsMadeAndImplanted()
    {
        CustomCampaign(5);   // 300 learning points, no research centre on Orison
        Commander ada = Informations.Instance.GetCommander(Player.fleets[0].commander);
        Assert.Contains("CommanderSkillChipCtrl/researchCenterCount: 0", OpenSkillChips());
        Assert.False(Enabled("CommanderSkillChipCtrl/makeSkillChipButton"));
        Do("click CommanderSkillChipCtrl/backButton", "wait 1", "key MouseRightButton", "key MouseRightButton", "wait 1",
            "click mainCtrl/planetButton", "click mainCtrl/planetListBack/plaentListButton(Clone)[0]",
            "click planetCtrl/surfaceBack/surfaceBuildingIconBack(Clone)[2]", "click planetCtrl/buyListBack/buildingBuyButton(Clone)[4]");
        Assert.Contains("talkText: Speaker, Research Center is done on Orison.", Do("click planetCtrl/buildNewButton", "wait 3"));
        Do("key MouseLeftButton", "wait 1", "click planetCtrl/backButton", "wait 1");
        Assert.Contains("CommanderSkillChipCtrl/researchCenterCount: 1", OpenSkillChips());
        Do("click CommanderSkillChipCtrl/makeSkillChipButton", "wait 1");
        // Chip ids are array index + 1. If no entry equals 1, FindIndex gives -1 and chip becomes
        // 0, which the next assert rejects.
        int chip = Array.FindIndex(Player.chips, n => n == 1) + 1;
        Assert.True(chip > 0);
        // Making the chip used all 300 learning points.
        Assert.Equal((0, 1), (Player.learningPoint, Player.skillChipProduced));
        Assert.False(Enabled("CommanderSkillChipCtrl/makeSkillChipButton"));   // the one research centre made its chip

        Do("click CommanderSkillChipCtrl/factionChipPanel/chipButton(Clone)", "click CommanderSkillChipCtrl/chipSlots[0]",
            "click CommanderSkillChipCtrl/implantButton", "wait 1");
        Assert.Equal(chip, ada.skills[0]);
        // Implanting takes the chip out of the faction's stock.
        Assert.Equal(0, Player.chips[chip - 1]);
        Do("click CommanderSkillChipCtrl/chipSlots[0]");
        Assert.False(Enabled("CommanderSkillChipCtrl/removeButton"));   // removing costs 100 learning points
        Do("click CommanderSkillChipCtrl/backButton", "wait 1");
        Assert.IsNotType<StrategyFleetSkillState>(Now);
        NoErrors();
    }

    // T33: a side-6 custom faction (Ada, on Orison) builds a shipyard and an arms factory and fills her fleet in three
    // months (2300: a destroyer, then three frigates), rests at (68,42) in peace, then declares war on the Solar Concord,
    // flies to (65,40) beside Marcus Hale at (66,40) and attacks him on the battle map. Her ships fire at his rank-2 walker
    // (unit 4) and destroy it (the battle is lost): leaving it, 10% of the walker's blueprint is known.
    [Fact]
    public void T33_AWalkerShotDownIsDecodedIntoABuildableUnit()
    {
        CustomCampaign(6);
        Assert.Equal(6, Player.factionSide);
        BuildShipyardAndArmsFactory();
        // One recruit list per month, each followed by EndMonth: a destroyer, then two frigates,
        // then one frigate.
        foreach (int[] units in new[] { new[] { 1 }, new[] { 0, 0 }, new[] { 0 } })   // recruit buttons: [0] frigate, [1] destroyer
        {
            PickFleet(0);
            Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[0]", "click FleetMenuCtrl/normalRecruitButton");
            foreach (int unit in units) Do($"click fleetFromationCtrl/recruitBack/unitRecruitButton(Clone)[{unit}]", "click fleetFromationCtrl/recruitButton");
            Do("click fleetFromationCtrl/backButton", "wait 1");
            EndMonth(false);
        }
        Assert.Equal(2300, Player.fleets[0].TotalPower);
        Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[0]");
        ClickTile(68, 42);
        Do("wait 2", "click FleetMenuCtrl/normalRestButton", "wait 1");
        EndMonth(false);
        DeclareWar(1);
        PickFleet(0);
        ClickTile(65, 40);
        Do("wait 2", "click FleetMenuCtrl/normalAttackButton");
        ClickTile(66, 40);
        Do("wait 4", "click dialogueCtrl/okButton", "wait 2");
        ReadOnToTheBattle();
        // The walker is the enemy troop of mold 4, the same key used for decodingUnits below.
        Troop walker = Engine.Find("Board").GetComponent<BattleController>().enemyTroops.First(t => t.unit.Mold == 4);
        FightOn(walker);
        Assert.True(walker.isDestory);
        for (int i = 0; i < 10 && Shown("dialogueCtrl/talkUI"); i++) Do("key MouseLeftButton", "wait 1");
        Assert.Contains("battleEndCtrl/battleResult: Defeat", Do("wait 3", "show"));
        Do("click battleEndCtrl/retreatButton", "wait 4");
        // Clicks go on until the battle report is cleared, at most 10 times.
        for (int i = 0; i < 10 && Informations.Instance.battleReport != null; i++) Do("key MouseLeftButton", "wait 2");
        Assert.Equal(10, Player.decodingUnits[4]);

        // Both values are taken before the max button, so the cancel and the confirm can be
        // compared against them.
        int lp = Player.learningPoint, need = Player.GetLPneedForDecoding(4);
        Assert.Contains("decodingUnitButton(Clone)/percent: 10%", Do("click mainCtrl/decodingButton", "wait 1", "show"));
        Assert.IsType<StrategyDecodingState>(Now);
        Do("click decodingCtrl/unitPanel/decodingUnitButton(Clone)", "wait 1");
        Assert.False(Enabled("decodingCtrl/decodeButton"));   // not till the whole blueprint is known
        Do("click decodingCtrl/maxButton");
        Answer("cancelButton");
        // Cancelling leaves the blueprint at 10% and the learning points untouched.
        Assert.Equal((10, lp), (Player.decodingUnits[4], Player.learningPoint));
        Do("wait 1", "click decodingCtrl/maxButton");
        for (int i = 0; i < 10 && !Shown("dialogueCtrl/okButton"); i++) Do("wait 1");
        Assert.Contains($"talkText: Speaker, decode Assault Walker? It needs {need} learning points.", Do("show"));
        Answer("okButton");
        Do("wait 1");
        // Confirming completes the blueprint to 100% and takes the quoted cost.
        Assert.Equal((100, lp - need), (Player.decodingUnits[4], Player.learningPoint));
        Do("click decodingCtrl/unitPanel/decodingUnitButton(Clone)", "wait 1");
        Assert.True(Enabled("decodingCtrl/decodeButton"));
        Assert.Contains("we can now build Assault Walker", Do("click decodingCtrl/decodeButton", "wait 3", "show"));
        for (int i = 0; i < 10 && Shown("dialogueCtrl/talkUI"); i++) Do("key MouseLeftButton", "wait 1");
        Assert.Contains(4, Player.buildableUnits);
        // Once the unit is buildable, its decoding entry is removed.
        Assert.False(Player.decodingUnits.ContainsKey(4));
        Do("click decodingCtrl/backButton", "wait 1");
        Assert.IsType<StrategyMainState>(Now);
        NoErrors();
    }
}
