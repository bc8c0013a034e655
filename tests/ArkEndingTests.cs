using UnityEngine;
using Xunit;

// T31 the Ark, T42 the end of a campaign.
public class ArkEndingTests : Play
{
    static Faction F(int id) => Informations.Instance.GetFaction(id);

    // A new campaign, the player's economy abundant, played month by month (22 months): the Ark comes only after month 36,
    // on a 50% roll a month; on this route it anchors at Castra (planet 2), the player's, in month 47.
    string WaitForTheArk()
    {
        NewCampaign(0, "click campaignSetting/playerEBButtons[2]");
        string seen = "";
        // Stops as soon as the Ark's planet is one of ours; the 60-month cap ends the loop if it
        // never comes.
        for (int i = 0; i < 60 && !F(1).planets.Contains(Controller.arkPlanet); i++) seen = EndMonth();
        // The leaving month is the arrival plus the three months the Ark announces: 47 + 3 = 50.
        Assert.Equal((47, 2, 50), (Controller.month, Controller.arkPlanet, Controller.arkLeavingMonth));
        return seen;
    }

    [Fact]
    public void T31_TheArkAnchorsAtOurPlanetAndSellsKnowledgeABlueprintAndAChip()
    {
        string seen = WaitForTheArk();
        Assert.Contains("talkText: First Consul, a vast ship has come out of warp beside Castra.", seen);
        Assert.Contains("talkText: We shall anchor at Castra for three months.", seen);
        Assert.True(Controller.historyEvents[42]);
        Assert.Equal(55, F(15).fleets[0].commander);
        Faction player = F(1);
        (int gold, int supply, int lp) = (player.gold, player.supply, player.learningPoint);

        string screen = Do("click mainCtrl/arkButton", "wait 1", "show");
        Assert.IsType<StrategyArkState>(CurrentState("StrategyController"));
        Assert.Contains("arkCtrl/knowledgeCost: 2000", screen);   // 200 points for 10 supply each
        Assert.Contains("arkCtrl/blueprintCost: 5000", screen);  // a rank-2 unit, the only one the Ark has that we lack
        Assert.Contains("arkCtrl/chipCost: 3000", screen);

        Do("click arkCtrl/knowledgeBuyButton", "wait 1");
        // Knowledge is paid in supply, not gold: 2000 supply for 200 learning points.
        Assert.Equal((supply - 2000, lp + 200), (player.supply, player.learningPoint));
        Assert.False(Shown("arkCtrl/knowledgeBuyButton"));   // sold out
        Assert.Contains("talkText: We can build the Rebel Flagship now.", Do("click arkCtrl/blueprintBuyButton", "wait 3"));
        // Clicks past the talk that the blueprint purchase shows.
        Do("key MouseLeftButton", "wait 1");
        Assert.Contains(14, player.buildableUnits);
        Do("click arkCtrl/skillchipBuyButton", "wait 1");
        // Chips are counted from zero, the Ark's chip number from one.
        Assert.Equal(1, player.chips[Controller.arkSkillchip - 1]);
        // Gold pays only the blueprint and the chip: 5000 + 3000 = 8000.
        Assert.Equal(gold - 8000, player.gold);
        Assert.True(Controller.isArkKnowledgeSellOut && Controller.isArkBlueprintSellOut && Controller.isArkSkillchipSellOut);
        Assert.Equal(2 + 5 + 3, player.arkRelationship);   // a point for each 1000 spent: far from the 100 that offers the keeper's hire
        Assert.False(Shown("dialogueCtrl/okButton"));

        Do("click arkCtrl/backButton", "wait 1");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
        NoErrors();
    }

    // The scenario editor offers Ashfall (planet 9), a wasteland, as a custom faction's home: the month's clean-up takes
    // it back, the faction without planets dies at the next month's start, and the AI month that follows ends the campaign.
    [Fact]
    public void T42_AFactionWithoutPlanetsLosesTheCampaign()
    {
        CustomCampaignOn(2, 1);
        Faction player = F(Controller.playFaction);
        Planet ashfall = Informations.Instance.GetPlanet(9);
        Assert.Equal((38, 9), (player.id, player.planets[0]));
        Assert.True(ashfall.isWasteland);

        EndMonth();
        Assert.Empty(player.planets);
        // Losing the last planet does not kill the faction at once; the next month's start sets
        // the status to -1.
        Assert.Equal((0, 1), (ashfall.faction, player.factionStatus));   // still alive this month
        EndMonth();
        Assert.Equal(-1, player.factionStatus);
        Assert.Empty(player.fleets);
        Assert.False(Get<StrategyController>("StrategyController").gameOver);

        string seen = Do("click mainCtrl/endMonthButton");
        // Up to 20 rounds, each answering the open dialogue or clicking through talk, until the
        // scene leaves Strategy.
        for (int i = 0; i < 20 && Engine.CurrentScene == "Strategy"; i++)
            seen += Do(Shown("dialogueCtrl/okButton") ? "click dialogueCtrl/okButton" : "key MouseLeftButton") + Do("wait 2");
        Assert.Contains("talkText: The campaign is over.", seen);
        Assert.Equal("StartGame", Engine.CurrentScene);
        Assert.Equal(27, Controller.month);
        NoErrors();
    }
}
