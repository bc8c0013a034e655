/*
 * Drives the commander strategy command through the game's UI and checks the resulting game
 * objects. AdaReady builds a custom campaign in which the first fleet's commander holds a chosen
 * strategy. It then ends months until that fleet has 100 strategy points and opens the fleet's
 * command menu. Each test starts from that menu and checks the controller state, the fleet's
 * points, its actOver flag and the commander's experience after the strategy is cancelled, aborted
 * or used.
 */
using Xunit;

// T13 a commander strategy.
public class CommanderStrategyTests : Play
{
    /// <summary>
    /// Evaluated on every access, so each assertion sees the controller's state at that moment
    /// rather than one captured earlier.
    /// </summary>
    State Map => CurrentState("StrategyController");

    // Ada Stern, given that strategy (17: raise a planet's defence) in the commander editor, leads the player's custom
    // faction from Orison; her fleet waits there until her strategy points are full.
    Fleet AdaReady(int strategy = 17)
    {
        // The skill list is indexed from zero, so strategy 17 clicks skillLineButton(Clone)[16]
        // and strategy 1 clicks [0].
        CustomCampaign(1, "click customCoCtrl/replaceStrategyButton", $"click customCoCtrl/chooseSkillBack/skillLineButton(Clone)[{strategy - 1}]",
            "click customCoCtrl/chooseSkillOKButton");
        Fleet ada = Informations.Instance.GetFaction(Controller.playFaction).fleets[0];
        Assert.Equal(strategy, Informations.Instance.GetCommander(ada.commander).strategy);
        // Capped at six months, so a fleet whose points never fill fails the next assertion
        // instead of looping without end.
        for (int month = 0; month < 6 && ada.strategyPoint < 100; month++) EndMonth();
        Assert.Equal(100, ada.strategyPoint);
        Do("click mainCtrl/fleetButton", "click mainCtrl/fleetListBack/fleetHeadButton(Clone)[0]", "click mainCtrl/fleetListBack/fleetHeadButton(Clone)[0]");
        Assert.IsType<StrategyFleetMainState>(Map);
        return ada;
    }

    [Fact]
    public void T13_AStrategyOnTheOwnPlanetSpendsThePointsAndEndsTheFleetsMonth()
    {
        Fleet ada = AdaReady();
        Commander co = Informations.Instance.GetCommander(ada.commander);
        int exp = co.exp;
        Assert.Contains("strategyButton/nameText: Fortify", Do("show"));
        Do("click FleetMenuCtrl/strategyButton", "wait 1");
        Assert.IsType<StrategyFleetStrategyState>(Map);
        ClickTile(73, 44);   // empty space: not a planet of ours
        Assert.False(Shown("dialogueCtrl/talkUI"));
        ClickTile(72, 44);   // Orison
        Answer("cancelButton");
        Assert.IsType<StrategyFleetStrategyState>(Map);   // the question again asks for a target
        Assert.Equal(100, ada.strategyPoint);

        ClickTile(72, 44);
        // Polls up to ten one-second waits for the confirmation's OK button, so a slowly opening
        // dialogue does not fail the text check.
        for (int i = 0; i < 10 && !Shown("dialogueCtrl/okButton"); i++) Do("wait 1");
        Assert.Contains("talkText: Use Fortify on Orison? Chance of success: 100%.", Do("show"));
        Do("click dialogueCtrl/okButton", "wait 3");
        string screen = "";
        // Gathers the text of every page clicked through, so the result line is found even if a
        // later click replaced it. The loop stops on the main map state or after ten rounds.
        for (int i = 0; i < 10 && !(Map is StrategyMainState); i++) screen += Do("key MouseLeftButton", "wait 2");
        // Worked: 20 + 52 = 72, and 72 x 2.5 = 180.
        Assert.Contains("talkText: Orison: defence +180", screen);   // 2.5 x (20 + Intellect 52), the planet already at its most
        Assert.IsType<StrategyMainState>(Map);
        Assert.Equal(0, ada.strategyPoint);
        Assert.True(ada.actOver);
        // The experience read before the strategy was used, plus Informations.strategySkillExp.
        Assert.Equal(exp + Informations.strategySkillExp, co.exp);
        NoErrors();
    }

    [Fact]
    public void T13_RightMouseLeavesTheStrategyUnused()
    {
        Fleet ada = AdaReady();
        Do("click FleetMenuCtrl/strategyButton", "wait 1");
        Do("key MouseRightButton", "wait 1");
        Assert.IsType<StrategyFleetMainState>(Map);
        Assert.Equal(100, ada.strategyPoint);
        Assert.False(ada.actOver);
        NoErrors();
    }

    [Fact]
    public void T13_AStrategyOnAnEnemyFleetOutOfRangeIsIgnoredInRangeAsked()
    {
        Fleet ada = AdaReady(1);   // throws an enemy fleet into disorder
        // Two right clicks leave the fleet menu that AdaReady opened, so war can be declared from
        // the main map.
        Do("key MouseRightButton", "key MouseRightButton", "wait 1");
        DeclareWar(1);
        Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[0]");
        ClickTile(70, 42);   // four cells from Marcus Hale, who waits on Farreach
        Assert.Contains("tipText: An enemy fleet (not monsters) within 4 cells", Do("click FleetMenuCtrl/strategyButton"));
        ClickTile(60, 35);   // Aurelia Voss, an enemy too, but out of range
        Assert.False(Shown("dialogueCtrl/talkUI"));
        Assert.IsType<StrategyFleetStrategyState>(Map);

        ClickTile(66, 40);
        for (int i = 0; i < 10 && !Shown("dialogueCtrl/okButton"); i++) Do("wait 1");
        // Integer arithmetic: 50 / 2 is 25, and 15 + 52 - 25 = 42.
        Assert.Contains("talkText: Use Assassination on Marcus Hale? Chance of success: 42%.", Do("show"));   // 15 + 52 - 50 / 2
        Do("click dialogueCtrl/okButton", "wait 3");
        string screen = "";
        for (int i = 0; i < 10 && !(Map is StrategyMainState); i++)
        {
            string line = Do("wait 2") + Do("key MouseLeftButton");
            // A level-up panel can come up between the result lines. It is confirmed so that the
            // loop keeps advancing.
            if (line.Contains("commanderLevelUpCtrl/commanderName")) Do("click commanderLevelUpCtrl/okButton", "wait 1");
            screen += line;
        }
        // The target is looked up among faction 1's fleets by commander id 3.
        Fleet marcus = Informations.Instance.GetFaction(1).fleets.Find(f => f.commander == 3);
        // Success is rolled at 42%, so the expected line is chosen by whether the disorder status
        // ended up on the target fleet.
        Assert.Contains(marcus.status.Contains((int)FleetStatusKind.disorder) ? "talkText: The enemy fleet falls into disorder." : "talkText: The plan failed.", screen);
        Assert.IsType<StrategyMainState>(Map);
        Assert.Equal(0, ada.strategyPoint);
        Assert.True(ada.actOver);
        NoErrors();
    }
}
