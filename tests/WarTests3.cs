using Xunit;

// T13 a commander strategy. T08 (prisoners) and T40 (an AI attack) are not reached yet: see the report. Found so far:
// a custom faction made in the scenario editor (MakeFaction) sits on Orison (planet 7, faction 38, Ada's fleet 950 power);
// war declared in diplomacy, Marcus Hale (3400) beats Ada alone by auto battle, and 8 monthly bombings (defence 363) take
// Orison: the faction falls, but a leader is never a prisoner, so the deal needs a second commander (Bo joined to faction
// 38 with placeButton/joinButton) — then Marcus's auto battle against Ada with Bo beside her is lost. The AI attacks an
// adjacent fleet only when its power >= 0.7 x (target + the strongest player fleet within 4), so Ada (950) never attacks
// Marcus (even disbanded down to his 900 flagship).
public class WarTests3 : Play
{
    string Wait(string button)
    {
        string screen = "";
        for (int i = 0; i < 10 && !Shown("dialogueCtrl/" + button); i++) screen += Do("wait 1");
        return screen;
    }

    State Map => CurrentState("StrategyController");

    // Waits for the question to be written out, then answers it with that dialogue button.
    // Ada Stern, given the strategy "raise a planet's defence" (17) in the commander editor, leads the player's custom
    // faction from Orison; her fleet waits there until her strategy points are full.
    Fleet AdaReady()
    {
        CustomCampaign(1, "click customCoCtrl/replaceStrategyButton", "click customCoCtrl/chooseSkillBack/skillLineButton(Clone)[16]",
            "click customCoCtrl/chooseSkillOKButton");
        Fleet ada = Informations.Instance.GetFaction(Controller.playFaction).fleets[0];
        Assert.Equal(17, Informations.Instance.GetCommander(ada.commander).strategy);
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
        Assert.Contains("strategyButton/nameText: Strategy 17", Do("show"));
        Do("click FleetMenuCtrl/strategyButton", "wait 1");
        Assert.IsType<StrategyFleetStrategyState>(Map);
        ClickTile(73, 44);   // empty space: not a planet of ours
        Assert.False(Shown("dialogueCtrl/talkUI"));
        ClickTile(72, 44);   // Orison
        Answer("cancelButton");
        Assert.IsType<StrategyFleetStrategyState>(Map);   // the question again asks for a target
        Assert.Equal(100, ada.strategyPoint);

        ClickTile(72, 44);
        for (int i = 0; i < 10 && !Shown("dialogueCtrl/okButton"); i++) Do("wait 1");
        Assert.Contains("talkText: Use Strategy 17 on Orison? Chance of success: 100%.", Do("show"));
        Do("click dialogueCtrl/okButton", "wait 3");
        string screen = "";
        for (int i = 0; i < 10 && !(Map is StrategyMainState); i++) screen += Do("key MouseLeftButton", "wait 2");
        Assert.Contains("talkText: Orison: defence +180", screen);   // 2.5 x (20 + Intellect 52), the planet already at its most
        Assert.IsType<StrategyMainState>(Map);
        Assert.Equal(0, ada.strategyPoint);
        Assert.True(ada.actOver);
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
}
