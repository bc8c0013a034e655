/*
 * Checks the guild, revolution, mission and collection screens through the UI, and each test
 * starts its own campaign or first run. Read lets a spoken line type out, keeps the text shown and
 * clicks the line away. DemoTask takes the tutorial's decline path until the mission screen is up.
 * Checks pair screen text or button flags with the faction's fields, such as bonuses, gold and
 * per-planet action flags, and every test ends with NoErrors.
 */
using UnityEngine;
using Xunit;

// T28 strategic mission, T29 mercenary guild, T30 assassin guild, T34 revolution, C01/C02 collection.
public class GuildCollectionTests : Play
{
    // Lets a spoken line type out and closes it.
    string Read()
    {
        // The text is taken after the eight-second wait and before the closing click.
        string screen = Do("wait 8");
        Do("key MouseLeftButton", "wait 1");
        return screen;
    }

    Faction Player => Informations.Instance.GetFaction(Controller.playFaction);

    [Fact]
    public void T29_MercenariesOpenTheGuildAndHearWhenNoContractIsOffered()
    {
        NewCampaign(1);
        Assert.Contains("mercenaryCtrl/reputationCount: 0", Do("click mainCtrl/mercenaryButton"));
        Do("click mercenaryCtrl/checkButton");
        Assert.Contains("no one has offered us a contract.", Read());
        // Without a contract, the current mercenary mission's planetId stays 0.
        Assert.Equal(0, Player.currentMercenaryMission.planetId);
        Do("click mercenaryCtrl/backButton");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        NoErrors();
    }

    [Fact]
    public void T29_T30_UpgradesAreIgnoredWithoutReputation()
    {
        NewCampaign(1);
        Do("click mainCtrl/mercenaryButton", "click mercenaryCtrl/powerUpButton", "click mercenaryCtrl/energyUpButton", "click mercenaryCtrl/aglityUpButton");
        // With reputation at 0, each of the three bonuses stays 0.
        Assert.Equal(new[] { 0, 0, 0 }, Player.mercenaryBonus);
        Do("key MouseRightButton");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        NoErrors();
    }

    [Fact]
    public void T30_AssassinsOpenTheGuildAndHearWhenNoContractIsOffered()
    {
        NewCampaign(2);
        Do("click mainCtrl/assassinButton", "click assassinCtrl/stragetyUpButton", "click assassinCtrl/instakillUpButton",
            "click assassinCtrl/temptUpButton");   // no reputation yet: every raise is short
        Assert.Equal(new[] { 0, 0, 0 }, Player.assassinBonus);

        Do("click assassinCtrl/checkButton");
        Assert.Contains("Guildmaster, no one has offered us a contract.", Read());
        // Without a contract, the assassin mission's targetFa stays 0.
        Assert.Equal(0, Player.currentAssassinMission.targetFa);
        Do("click assassinCtrl/backButton");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        NoErrors();
    }

    [Fact]
    public void T34_AgentsArePlacedOnANeighbourPlanetOnceAMonth()
    {
        NewCampaign(3);
        Do("click mainCtrl/revolutionButton", "click revolutionCtrl/actionBack/planetActionButton(Clone)[0]");
        // The planet id is read from the button, because the per-planet action flags are indexed
        // by it.
        int planet = Get<SelecPlanetActionButton>("revolutionCtrl/actionBack/planetActionButton(Clone)[0]").planetId;
        Do("click revolutionCtrl/agentButton", "wait 8", "click dialogueCtrl/cancelButton");
        // Cancelling the agent question spends nothing, and gold stays at 3000.
        Assert.Equal(3000, Player.gold);

        Do("click revolutionCtrl/agentButton", "wait 8", "click dialogueCtrl/okButton");
        Read();
        // Placing agents costs 80 gold: 3000 - 80 = 2920.
        Assert.Equal(2920, Player.gold);
        // The flags are indexed from zero, so planet id p uses index p - 1.
        Assert.True(Player.revolutionActionsOver[planet - 1]);
        Assert.Contains("revolutionCtrl/totalGoldCount: 2920", Do("show"));
        Assert.False(Get<UnityEngine.UI.Button>("revolutionCtrl/agentButton").enabled);   // acted on this month
        Do("click revolutionCtrl/agentButton", "wait 8");
        // A second try in the same month leaves the gold unchanged.
        Assert.Equal(2920, Player.gold);
        NoErrors();
    }

    // The tutorial's "No": the demo task starts and its mission is shown.
    void DemoTask()
    {
        FirstRun();
        Do("click tutorialButton", "click startCheckCtrl/OKButton", "wait 5");
        ReadOn();
        Answer("cancelButton");
        // Up to ten rounds of waiting and clicking through the tutorial lines, until the mission
        // screen state is reached.
        for (int i = 0; i < 10 && !(CurrentState("StrategyController") is StrategyMissionUIState); i++) Do("wait 3", "key MouseLeftButton");
    }

    [Fact]
    public void T28_TheDemoMissionIsShownAndReopenedFromTheMap()
    {
        DemoTask();
        // The demo mission carries id -1.
        Assert.Equal(-1, Informations.Instance.strategyMission.id);
        Assert.Contains("missionCtrl/missionName: Stand against the Typhoeus", Do("show"));
        Do("click missionCtrl/backButton");
        // The same bounded loop clicks through any remaining lines until the main map state
        // returns.
        for (int i = 0; i < 10 && !(CurrentState("StrategyController") is StrategyMainState); i++) Do("wait 3", "key MouseLeftButton");
        Do("wait 3", "click mainCtrl/missionButton");
        Assert.IsType<StrategyMissionUIState>(CurrentState("StrategyController"));
        Assert.Contains("missionCtrl/missionDetail: Defeat the Typhoeus fleet before the time runs out.", Do("show"));
        // A right click closes the mission screen, as the back button did before.
        Do("key MouseRightButton", "wait 1");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        NoErrors();
    }

    [Fact]
    public void C01_C02_UnitsMetInACampaignAreUnlockedInTheCollection()
    {
        NewCampaign();
        // Units 0 and 1 are marked collected as soon as the campaign starts, before any battle.
        Assert.True(Controller.unitCollections[0] && Controller.unitCollections[1]);
        // Exiting asks for confirmation, and the OK click returns to the StartGame scene.
        Do("click mainCtrl/exitButton", "wait 8", "click dialogueCtrl/okButton", "wait 3");
        Assert.Equal("StartGame", Engine.CurrentScene);

        Restart();   // the collection is read back from config.cg2
        Do("click collectionButton", "wait 3");
        Assert.Equal("Collection", Engine.CurrentScene);
        // The count shows 2, matching the two units marked in the campaign.
        Assert.Contains("collectCtrl/collectPercent: 2 / ", Do("click collectCtrl/unitButton"));
        Do("click collectCtrl/unitButtonBack/collectUnitButton(Clone)[0]");
        Do("click collectCtrl/heroButton", "click collectCtrl/heroButtonBack/collectHeroButton(Clone)[0]");
        Do("click collectCtrl/exitButton", "wait 3");
        Assert.Equal("StartGame", Engine.CurrentScene);
        NoErrors();
    }
}
