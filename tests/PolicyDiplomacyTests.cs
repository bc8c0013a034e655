/*
 * Drives the strategy screens through scripted clicks and keys, then checks the faction data
 * behind them. The tests cover policy and alien study, diplomacy with gold, war, submission,
 * alliance, planets, alienation and mercenaries, officer posts and banishment, imperial ranks,
 * supply trading and investments. Each test starts from a fresh campaign or a scenario-editor
 * faction and ends with NoErrors. Shared helpers open diplomacy on a faction's flag, claim a rank,
 * bring a fleet to the aliens, or build the trading faction.
 */
using UnityEngine;
using Xunit;

// T18 policy, T19 alien technology, T20-T23 diplomacy, T24/T25 trading, T26 personnel, T27 imperial rank.
public class PolicyDiplomacyTests : Play
{
    static Faction F(int id) => Informations.Instance.GetFaction(id);

    // Opens diplomacy and selects that faction's flag.
    void Diplomacy(int faction)
    {
        Do("click mainCtrl/diplomacyButton");
        SelectFlag(faction);
    }

    void SelectFlag(int faction)
    {
        // IndexOf gives -1 for a faction missing from the list, and the click would then name a
        // button that does not exist.
        int order = Get<DiplomacyUIController>("diplomacyCtrl").GetDiplomacyFactionList().IndexOf(faction);
        Do($"click diplomacyCtrl/flagBack/diplomacyFlagButton(Clone)[{order}]");
    }

    /// <summary>
    /// An index in brackets is appended. As the comment in the second test shows, button i is
    /// policy order i + 1.
    /// </summary>
    const string Policy = "click policyCtrl/policyBack/policyButton(Clone)";

    [Fact]
    public void T18_PolicyResearchStartsAndCostsLearningPoints()
    {
        NewCampaign(0);
        // Button [1] is order 2, which is why the expected cost below is GetPolicyCost(2).
        Do("click mainCtrl/policyButton", "click mainCtrl/policy2Button", Policy + "[1]");
        string screen = Do("click policyCtrl/applyButton");
        Assert.Contains("policyCtrl/statusText: Learning, months left: 1", screen);
        Faction player = F(1);
        Assert.Equal(1, player.policyStatus[1].learned);
        Assert.Equal(1, player.policyStatus[1].learningTime);
        // The player starts this campaign with 200 learning points, and starting the study takes
        // the cost at once.
        Assert.Equal(200 - player.GetPolicyCost(2), player.learningPoint);
        Do("key MouseRightButton");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        NoErrors();
    }

    [Fact]
    public void T18_ClosedPoliciesAndASecondStudyAreNotApplied()
    {
        NewCampaign(0);
        Do("click mainCtrl/policyButton", "click mainCtrl/policy2Button", Policy + "[3]", "click policyCtrl/applyButton");
        Assert.Equal(0, F(1).policyStatus[3].learned);   // order 4 opens only after its root
        Do(Policy + "[0]", "click policyCtrl/applyButton", Policy + "[2]", "click policyCtrl/applyButton");
        // Order 1 is applied. Order 3 is refused because a study is already running, not because
        // it is closed.
        Assert.Equal((1, 0), (F(1).policyStatus[0].learned, F(1).policyStatus[2].learned));
        NoErrors();
    }

    // The Frontier League with the aliens landing in the west: its second fleet flies three months west to (38,36),
    // beside a Typhoeus fleet, and attacks it with the auto battle; the wreckage opens alien technology.
    void MeetTheAliens()
    {
        // Three rounds move fleet [1] to x = 46, 42 and 38 on row 36, resting and ending the month
        // each time. The attack is then made from (38,36) on the tile to its west.
        NewCampaign(3, "click campaignSetting/westButton");
        Do("click mainCtrl/fleetButton");
        foreach (int x in new[] { 46, 42, 38 })
        {
            Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
            ClickTile(x, 36);
            Do("click FleetMenuCtrl/normalRestButton", "wait 1");
            EndMonth();
        }
        Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        ClickTile(38, 36);
        Do("click FleetMenuCtrl/normalAttackButton");
        ClickTile(37, 36);
        Answer("checkButton");
        Answer("okButton");
        // Left clicks read through the battle and its dialogues, at most 60 rounds, until the main
        // state is back with its end-month button. A run that stops early is caught by the
        // assertions that follow.
        for (int i = 0; i < 60 && !(CurrentState("StrategyController") is StrategyMainState && Shown("mainCtrl/endMonthButton")); i++)
            Do("key MouseLeftButton", "wait 1");
    }

    [Fact]
    public void T19_AlienTechnologyIsStudiedAfterFightingTheAliens()
    {
        MeetTheAliens();
        // In this campaign the player is faction 4, so its data is read through F(4).
        Faction player = F(4);
        Assert.True(player.alienUnlocked);
        int knowledge = player.alienKnowledge;
        Assert.Contains("policyCtrl/titleText: Alien Technology", Do("click mainCtrl/policyButton", "click mainCtrl/AlienButton"));
        Assert.IsType<StrategyBioPolicyState>(CurrentState("StrategyController"));
        Do(Policy + "[1]");
        Assert.Contains("policyCtrl/statusText: Learning", Do("click policyCtrl/applyButton"));
        Assert.Equal(1, player.alienStudyStatus[1].learned);
        // As with policies, button [1] is study order 2, and its cost is taken from alien
        // knowledge.
        Assert.Equal(knowledge - player.GetBioTechCost(2), player.alienKnowledge);
        Do("click policyCtrl/backButton");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        NoErrors();
    }

    [Fact]
    public void T19_AlienTechnologyIsClosedBeforeTheAliensAreMet()
    {
        NewCampaign(0);
        Assert.False(F(1).alienUnlocked);
        // While the technology is locked, the button leaves the strategy controller in its main
        // state.
        Do("click mainCtrl/policyButton", "click mainCtrl/AlienButton");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        NoErrors();
    }

    [Fact]
    public void T20_GoldOfferedRaisesTheRelationOnceAMonth()
    {
        NewCampaign(0);
        // The relation is read from the player's own table, before and after the gift.
        int relation = F(1).relationTable[2];
        Diplomacy(2);
        Do("click diplomacyCtrl/offerGoldButton");
        Answer("okButton");
        ReadOn();
        // Both balances are checked against fixed figures, so a change to the starting gold or the
        // gift size breaks this test.
        Assert.Equal(2500, F(1).gold);
        Assert.Equal(3500, F(2).gold);
        Assert.True(F(1).relationTable[2] > relation);
        // A finished action sets diplomacyOver for that faction. Selecting the flag again then
        // hides the gold request and shows a tip built from language entry 4305.
        Assert.True(F(1).diplomacyOver[2]);

        SelectFlag(2);
        Assert.False(Shown("diplomacyCtrl/askGoldButton"));
        Assert.Contains("tipText: " + LanguageCollect.Instance.GetMenuName(4305, "Vex Directorate"), Do("show"));
        NoErrors();
    }

    [Fact]
    public void T21_DeclaringWarAndSubmittingChangeTheRelations()
    {
        NewCampaign(0);
        Diplomacy(3);
        int prestige = F(1).prestige;
        Do("click diplomacyCtrl/declareWarButton");
        Answer("okButton");
        ReadOn();
        Assert.Contains(3, F(1).enemies);
        Assert.Contains(1, F(3).enemies);
        // The 50 prestige penalty applies only when the peace with faction 3 had lasted more than
        // 6 months. The assertion follows the same rule.
        Assert.Equal(F(1).peaceTime[3] > 6 ? prestige - 50 : prestige, F(1).prestige);

        SelectFlag(4);
        Do("click diplomacyCtrl/bowDownButton");
        Answer("okButton");
        ReadOn();
        // Submitting to faction 4 records it both ways: the player's suzerain and faction 4's
        // vassal list.
        Assert.Equal(4, F(1).suzerain);
        Assert.Contains(1, F(4).vassals);
        SelectFlag(2);
        Assert.False(Shown("diplomacyCtrl/declareWarButton"));   // a vassal deals with its overlord only
        Assert.IsType<StrategyDiplomacyState>(CurrentState("StrategyController"));
        NoErrors();
    }

    [Fact]
    public void T21_CancelledWarAndARefusedAllianceLeaveTheRelationsAsTheyWere()
    {
        NewCampaign(0);
        Diplomacy(2);
        Do("click diplomacyCtrl/declareWarButton");
        Answer("cancelButton");
        // Cancelling the confirmation neither starts the war nor uses up the month's action with
        // faction 2.
        Assert.DoesNotContain(2, F(1).enemies);
        Assert.False(F(1).diplomacyOver[2]);

        Do("click diplomacyCtrl/allianceButton");   // prestige / 10 + relation 51 is below 130
        Answer("okButton");
        ReadOn();
        Assert.DoesNotContain(2, F(1).allies);
        // A refused alliance still uses up the month's action.
        Assert.True(F(1).diplomacyOver[2]);
        NoErrors();
    }

    const string Officer = "click personnelCtrl/commanderBack/personnelButton(Clone)";

    /// <summary>
    /// Reads the commander id stored on the personnel button at that position in the list.
    /// </summary>
    int OfficerId(int order) => Get<PersonnelController>("personnelCtrl").pensonnelButtons[order].GetComponent<PersonnelButton>().id;

    [Fact]
    public void T26_OfficersAreAppointedAndACommanderBanished()
    {
        NewCampaign(0);
        Do("click mainCtrl/personnelButton", Officer + "[0]");
        int officer = OfficerId(0);
        // GetCounsellor returns the first listed officer while the counsellor field reads 0. The
        // two are not the same source.
        Assert.Equal(officer, F(1).GetCounsellor());
        Do("click personnelCtrl/counselorButton");   // already the counsellor: the button is off
        Assert.Equal(0, F(1).counsellor);
        Do("click personnelCtrl/marshalButton");
        Assert.Contains("personnelButton(Clone)/titleText: Marshal", ReadOn());
        Assert.Equal(officer, F(1).marshal);
        Do("click personnelCtrl/treasurerButton");   // the post changes hands: the marshal's seat is left empty
        ReadOn();
        // Moving the officer to treasurer clears the marshal post, so one officer holds one post.
        Assert.Equal((officer, 0), (F(1).treasurer, F(1).marshal));

        int prestige = F(1).prestige;
        Do("click personnelCtrl/banishButton");
        Answer("cancelButton");
        // Cancelling the banish prompt changes nothing.
        Assert.Equal(officer, F(1).treasurer);
        Do("click personnelCtrl/banishButton");
        Answer("okButton");
        ReadOn();
        // Banishing costs 20 prestige. It also frees the post, removes the officer from every
        // fleet command and adds them to the rogue list.
        Assert.Equal(prestige - 20, F(1).prestige);
        Assert.Equal(0, F(1).treasurer);
        Assert.DoesNotContain(F(1).fleets, f => f.commander == officer);
        Assert.Contains(Informations.Instance.rogueList, r => r.id == officer);
        Do("key MouseRightButton");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        NoErrors();
    }

    const string Rank = "click imperialRankCtrl/rankButtons";

    /// <summary>
    /// Selects the rank button, claims it, then reads on through the dialogue that follows.
    /// </summary>
    void Claim(int rank)
    {
        Do($"{Rank}[{rank}]", "click imperialRankCtrl/claimButton");
        ReadOn();
    }

    [Fact]
    public void T27_TheLeaderClimbsTheRanksAndAppointsACommander()
    {
        NewCampaign(0);
        Do("click mainCtrl/rankButton");
        Assert.False(Shown("imperialRankCtrl/claimButton"));   // the throne is not open to a leader without rank
        Claim(7);
        // After the first claim, rank 7's entry reads 1, and influence and title take fixed
        // values.
        Assert.Equal((1, 650, 744), (Informations.Instance.imperialRanks[7], F(1).influence, F(1).leaderTitle));
        Claim(5);
        Claim(4);
        // Claiming ranks 5 and 4 frees rank 7 (back to 0) and takes influence from 650 to 100, so
        // the two claims cost 550 together.
        Assert.Equal((0, 1, 100, 739), (Informations.Instance.imperialRanks[7], Informations.Instance.imperialRanks[4], F(1).influence, F(1).leaderTitle));

        Do(Rank + "[6]", "click imperialRankCtrl/appointButton");   // 120 influence needed: nothing happens
        Assert.False(Shown("imperialRankCtrl/commanderBack/commanderLineButton(Clone)"));
        Do(Rank + "[7]", "click imperialRankCtrl/appointButton", "click imperialRankCtrl/commanderBack/commanderLineButton(Clone)[0]",
            "click imperialRankCtrl/appointNextButton");
        ReadOn();
        int appointed = Informations.Instance.imperialRanks[7];
        Assert.Contains(F(1).fleets, f => f.commander == appointed && appointed != F(1).leader);
        // Appointing to rank 7 takes influence from 100 to 10, a cost of 90. The appointee is a
        // fleet commander other than the leader.
        Assert.Equal(10, F(1).influence);
        Assert.Contains("rankButtons[7]/", Do("show"));
        Do("key MouseRightButton");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        NoErrors();
    }

    const string Target = "click diplomacyCtrl/targetButtonBack/targetPlanetButton(Clone)";

    [Fact]
    public void T22_AVassalGivesAPlanetToItsOverlord()
    {
        NewCampaign(0);
        Diplomacy(4);
        Do("click diplomacyCtrl/bowDownButton");
        Answer("okButton");
        ReadOn();
        Do("click diplomacyCtrl/backButton");
        // The month is ended after submitting, before the second action toward faction 4.
        EndMonth();
        Assert.Equal(4, F(1).suzerain);

        Diplomacy(4);
        Do("click diplomacyCtrl/offerPlanetButton");
        ReadOn();
        Do("click diplomacyCtrl/offerButton", Target + "[0]", Target + "[1]", "click diplomacyCtrl/offerButton");   // none, then both planets: not offered
        Assert.False(Shown("dialogueCtrl/okButton"));
        // Button [1] was left selected by the last step, so clicking it again leaves only [0]
        // chosen. That is why the first planet is the one expected to change hands.
        int planet = F(1).planets[0];
        Do(Target + "[1]", "click diplomacyCtrl/offerButton");
        Answer("okButton");
        ReadOn();
        Assert.Equal(4, Informations.Instance.GetPlanet(planet).faction);
        Assert.Contains(planet, F(4).planets);
        // The player began with two planets and keeps one.
        Assert.Single(F(1).planets);
        Assert.True(F(1).diplomacyOver[4]);
        NoErrors();
    }

    [Fact]
    public void T23_AFactionIsTurnedAgainstAnotherAndMercenariesHired()
    {
        NewCampaign(0);
        int relation = F(4).relationTable[2];
        Diplomacy(4);
        Do("click diplomacyCtrl/alienateButton");
        ReadOn();
        // The target buttons are searched by faction id because their order is not fixed. Faction
        // 2 is the one whose relation with faction 4 should fall.
        int order = Get<DiplomacyUIController>("diplomacyCtrl").targetButtons.FindIndex(b => b.GetComponent<TargetFlactionButton>().faId == 2);
        Do($"click diplomacyCtrl/targetButtonBack/targetFactionButton(Clone)[{order}]");
        Answer("okButton");
        ReadOn();
        Assert.True(F(4).relationTable[2] < relation);
        Assert.True(F(1).diplomacyOver[4]);

        SelectFlag(2);
        Do("click diplomacyCtrl/mercenaryTaskButton");
        ReadOn();
        int planet = Get<DiplomacyUIController>("diplomacyCtrl").targetButtons[0].GetComponent<TargetPlanetButton>().pId;
        // The price depends on the target planet, so it is computed for the first planet button
        // before that button is clicked.
        int cost = F(1).GetMercenaryTaskCost(planet);
        Do("click diplomacyCtrl/targetButtonBack/targetPlanetButton(Clone)[0]");
        Answer("okButton");
        Answer("okButton");   // the mercenaries' price, paid in supplies
        ReadOn();
        Assert.Equal(planet, F(2).currentMercenaryMission.planetId);
        // The player starts with 3000 supply, as the next test checks, and the mercenaries are
        // paid from it.
        Assert.Equal(3000 - cost, F(1).supply);
        Assert.True(F(1).diplomacyOver[2]);
        NoErrors();
    }

    [Fact]
    public void T23_BackingOutOfTheTargetListOrThePriceHiresNoOne()
    {
        NewCampaign(0);
        Diplomacy(2);
        Do("click diplomacyCtrl/mercenaryTaskButton");
        ReadOn();
        // A right click on the target list returns to the faction's actions, and the button can be
        // pressed again.
        Do("key MouseRightButton");   // no target: back to the faction's actions
        Do("click diplomacyCtrl/mercenaryTaskButton");
        ReadOn();
        Do("click diplomacyCtrl/targetButtonBack/targetPlanetButton(Clone)[0]");
        Answer("okButton");
        Answer("cancelButton");
        ReadOn();
        // After the price is cancelled, faction 2 has no mission (planet id 0), no supply is spent
        // and the month's action is still free.
        Assert.Equal(0, F(2).currentMercenaryMission.planetId);
        Assert.Equal(3000, F(1).supply);
        Assert.False(F(1).diplomacyOver[2]);
        Assert.True(Shown("diplomacyCtrl/mercenaryTaskButton"));
        NoErrors();
    }

    // A custom faction of the trading side (side button 5), made in the scenario editor and played up to the map;
    // with an officer, Bo Lind joins it too.
    void TradingCampaign(bool officer = false)
    {
        // A custom faction is made and saved in the scenario editor, then chosen from the custom
        // faction heads and started.
        FirstRun();
        OpenScenarioEditor();
        MakeFaction(4);
        Do("click editSnrCtrl/saveButton");
        // With an officer, a commander line is placed, given custom flag 12 and joined to the
        // faction before the editor is closed.
        if (officer)
            Do("click editSnrCtrl/placeButton", "click editSnrCtrl/placerBack/placeCommanderLine(Clone)[1]", "click editSnrCtrl/factionButton",
                "click editSnrCtrl/flagButtonBack/customFlagButton(Clone)[12]", "click editSnrCtrl/joinButton", "click editSnrCtrl/endButton");
        Do("click editSnrCtrl/nextButton", "click selectCtrl/customFactionHeads[0]",
            "click selectCtrl/startButton", "click campaignSetting/okButton");
        CloseTheGoals();
        ReadOn();
        // The new faction has id 38 and trading side 2, and the two tests below rely on both.
        Assert.Equal(2, F(38).factionSide);
    }

    [Fact]
    public void T24_SuppliesAreBoughtOnceAMonth()
    {
        TradingCampaign();
        Faction player = F(38);
        // The expected price and yield are read before trading, so the check does not depend on
        // the formulas behind them.
        int gold = player.gold, supply = player.supply, amount = player.GetTradingAmount(), result = player.GetBuyResult();
        Do("click mainCtrl/tradingButton", "click tradingCtrl/sellButton");
        Answer("cancelButton");
        // Cancelling the sale leaves gold and supply unchanged.
        Assert.Equal((gold, supply), (player.gold, player.supply));

        Do("click tradingCtrl/buyButton");
        Answer("okButton");
        Assert.Contains("tradingCtrl/supplyCount: " + (supply + result), ReadOn());
        Assert.Equal((gold - amount, supply + result), (player.gold, player.supply));
        Do("click tradingCtrl/sellButton");   // the exchange's one trade this month is used
        Assert.Equal(supply + result, player.supply);
        Do("click tradingCtrl/proposalButton");   // no officer to propose an investment
        // Without an officer, the proposal button brings up a reply naming the Speaker instead of
        // a list.
        Assert.Contains(LanguageCollect.Instance.GetMenuName(5509, "Speaker"), ReadOn());
        Do("key MouseRightButton");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        NoErrors();
    }

    [Fact]
    public void T25_AnInvestmentIsAcceptedAndWithdrawn()
    {
        TradingCampaign(true);
        Faction player = F(38);
        // The officer joined in the editor is what gives the faction its investment proposals.
        Assert.NotEmpty(player.proposals);
        Proposal offer = player.proposals[0];
        int gold = player.gold;
        Do("click mainCtrl/tradingButton", "click tradingCtrl/proposalButton");
        ReadOn();
        Do("click tradingCtrl/proposalBack/proposalPanel(Clone)[0]/acceptButton");
        ReadOn();
        // The accepted proposal is the same object as the first offer, and its amount is taken
        // from gold.
        Assert.Same(offer, player.currentProposal);
        Assert.Equal(gold - offer.amount, player.gold);

        Do("click tradingCtrl/withdrawButton");
        Answer("okButton");
        ReadOn();
        // Withdrawing keeps a current proposal object but sets its amount to 0.
        Assert.Equal(0, player.currentProposal.amount);
        NoErrors();
    }
}
