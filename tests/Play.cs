using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the game the way host/ does, in a fresh data folder, with the game's statics as at a new start.
public abstract class Play
{
    protected readonly string dataPath;

    protected Play()
    {
        // Each test gets its own data folder under the system temp path, so saves and settings
        // from one test are never seen by another; the "N" format gives 32 hex digits with no
        // dashes.
        dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        // This variable is process-wide, which is one reason the assembly turns off parallel
        // tests: two tests at once would boot on each other's folder.
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
        // Statics must be reset before Boot, so that Boot sees the initializer values and not what
        // a previous test left behind.
        FreshStatics();
        Host.Boot();
    }

    // Quits and starts the program again on the same data folder, as a new process would.
    protected void Restart()
    {
        // The data folder and the environment variable stay as they are, so the rebooted game
        // reads whatever the previous run saved there.
        FreshStatics();
        Host.Boot();
    }

    // Plays typed host commands, one a line; returns the last command's screen.
    protected string Do(params string[] commands)
    {
        // With no commands this returns an empty string and runs nothing, so NewCampaign with no
        // settings is a no-op at that step.
        string screen = "";
        foreach (string command in commands)
        {
            screen = Host.Run(command);
            // Every step is checked, so a command aimed at a missing object fails right there and
            // not at some later assertion.
            Assert.DoesNotContain("no active object", screen);
        }
        return screen;
    }

    protected T Get<T>(string path) where T : Component => Engine.Find(path).GetComponent<T>();

    protected State CurrentState(string root) => Engine.Find(root).GetComponent<StateMachine>().CurrentState;

    protected void NoErrors() => Assert.Empty(Engine.Errors);

    protected bool Shown(string path) => Engine.Find(path) != null;

    protected void FirstRun() => Do("click languageSetting/languageButton[0]", "click languageSetting/backButton");

    // A new campaign with the faction of that head on the selection screen (settings: clicks in the campaign settings), on
    // the map after the campaign goals.
    protected void NewCampaign(int head = 0, params string[] settings)
    {
        FirstRun();
        Do("click startButton", $"click selectCtrl/factionHeads[{head}]", "click selectCtrl/startButton");
        Do(settings);
        Do("click campaignSetting/okButton");
        CloseTheGoals();
        Do("wait 1");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
    }

    // After the campaign settings: the opening is read on until the campaign goals show, then they are closed. Returns the
    // screen that closing them shows.
    protected string CloseTheGoals()
    {
        Do("wait 10");
        // At most 8 rounds of click and wait 2; after that the OK button is clicked anyway, and
        // Do's own check fails if it is absent.
        for (int i = 0; i < 8 && !Do("show").Contains("gameGoalCtrl/okText"); i++) Do("key MouseLeftButton", "wait 2");
        return Do("click gameGoalCtrl/okButton");
    }

    // Ends the month as a player would, then FinishMonth. Returns every screen seen on the way.
    protected string EndMonth(bool hire = true)
    {
        // The month is read before the click, because FinishMonth stops only once Controller.month
        // has moved past this value.
        int month = Controller.month;
        return Do("click mainCtrl/endMonthButton") + FinishMonth(month, hire);
    }

    // Reads on through the rest of the month that began after that month: answers the counsellor, reads every line, hires
    // whoever offers to join (or refuses, when hire is false), closes the monthly report and the level-ups, until the map is
    // the player's again. Returns every screen seen on the way.
    protected string FinishMonth(int month, bool hire = true)
    {
        string seen = "";
        // At most 100 steps, and there is no assertion afterwards: a month that never ends just
        // returns what was seen.
        for (int i = 0; i < 100 && !(Controller.month > month && CurrentState("StrategyController") is StrategyMainState && Shown("mainCtrl/endMonthButton")); i++)
        {
            string screen = Do("show");
            seen += "\n" + screen;
            // The checks run in this order, so a hire offer or a report is answered by its own
            // button before the generic dialogue OK or a plain read-on click.
            if (screen.Contains("hireCtrl/candidateHirText")) Do(hire ? "click hireCtrl/candidateHireButton" : "click hireCtrl/refuseButton");
            else if (screen.Contains("reportCtrl/OKText")) Do("click reportCtrl/OKButton");
            else if (screen.Contains("commanderLevelUpCtrl/commanderName")) Do("click commanderLevelUpCtrl/okButton");
            else if (Shown("dialogueCtrl/okButton")) Do("click dialogueCtrl/okButton");
            else Do("key MouseLeftButton", "wait 2");
        }
        // One more wait, so the returned text ends with the map as it settles.
        return seen + "\n" + Do("wait 2");
    }

    // Picks the player's i-th fleet from the fleet list; a fleet that may still move waits for its move.
    protected void PickFleet(int i)
    {
        // The list is opened only when its buttons are not already shown.
        if (!Shown("mainCtrl/fleetListBack/fleetHeadButton(Clone)")) Do("click mainCtrl/fleetButton");
        Do($"click mainCtrl/fleetListBack/fleetHeadButton(Clone)[{i}]");
    }

    // Clicks the strategy map's tile (x, y) where the camera shows it on the screen, a pixel above its centre (the
    // map reads the exact centre of a cell as its neighbour's); a tile off the screen is first brought in by holding
    // the mouse at the screen's edge.
    protected string ClickTile(int x, int y)
    {
        Vector3 world = Engine.Find("StrategyController").GetComponent<StrategyController>().PointtoPos(new BiasPoint(x, y));
        // This loop has no exit condition of its own; it always returns by the 51st pass, when i
        // reaches 50.
        for (int i = 0; ; i++)
        {
            Camera cam = Camera.main;
            // An orthographic camera shows 2 × orthographicSize world units over the screen
            // height; with size 5 on a 1000-pixel screen, one pixel is 0.01 units.
            float perPixel = 2f * cam.orthographicSize / Screen.height;
            // With a 1920-pixel width and the tile 3 units right of the camera, px = 960 + 3 /
            // 0.01 = 1260.
            float px = Screen.width / 2f + (world.x - cam.transform.position.x) / perPixel;
            float py = Screen.height / 2f + (world.y - cam.transform.position.y) / perPixel + 1;
            // && binds tighter than ||, so the tile must sit at least 100 pixels inside every
            // edge, or the 50th try clicks wherever it is.
            if (px > 100 && px < Screen.width - 100 && py > 100 && py < Screen.height - 100 || i == 50)
                return Do(FormattableString.Invariant($"mouse {px} {py}"), "key MouseLeftButton");
            // The mouse is clamped to the screen's edge nearest the tile; the next pass recomputes
            // from the camera's new position.
            Do(FormattableString.Invariant($"mouse {Mathf.Clamp(px, 0, Screen.width)} {Mathf.Clamp(py, 0, Screen.height)}"));
        }
    }

    // Clicks the battle map's cell (x, y) where the camera shows it on the screen.
    protected string ClickCell(int x, int y)
    {
        // Unlike ClickTile, there is no scrolling and no one-pixel offset, so the cell must
        // already be on the screen.
        Vector3 world = BattleController.PointToPostion(new Point(x, y));
        Camera cam = Camera.main;
        float perPixel = 2f * cam.orthographicSize / Screen.height;
        float px = Screen.width / 2f + (world.x - cam.transform.position.x) / perPixel;
        float py = Screen.height / 2f + (world.y - cam.transform.position.y) / perPixel;
        return Do(FormattableString.Invariant($"mouse {px} {py}"), "key MouseLeftButton");
    }

    // New campaign; the second fleet (Marcus Hale) flies in two months next to Orison, the unclaimed fortified planet
    // at (72,44), and chooses it as the target: ends at the counsellor's question (okButton = battle, checkButton = auto).
    protected void AttackOrison()
    {
        NewCampaign();
        Do("click mainCtrl/fleetButton", "click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        ClickTile(70, 42);
        Do("click FleetMenuCtrl/normalRestButton", "wait 1");
        EndMonth();
        Do("click mainCtrl/fleetListBack/fleetHeadButton(Clone)[1]");
        ClickTile(71, 43);
        Do("click FleetMenuCtrl/normalAttackButton");
        ClickTile(72, 44);
        Do("wait 4");
    }

    // AttackOrison won by the auto battle (Orison's fort is gone), read on until the map is the player's again.
    protected void WinAtOrison()
    {
        AttackOrison();
        Do("click dialogueCtrl/checkButton", "wait 4", "click dialogueCtrl/okButton", "wait 2");
        ReadUntilTheMap();
    }

    // Reads on (left clicks) until the map is the player's again, with no battle report left. Returns what was shown.
    protected string ReadUntilTheMap()
    {
        string seen = "";
        // At most 10 clicks; the map is the player's again only with no battle report pending and
        // the end-month button shown.
        for (int i = 0; i < 10 && !(CurrentState("StrategyController") is StrategyMainState && Informations.Instance.battleReport == null && Shown("mainCtrl/endMonthButton")); i++)
            seen += Do("key MouseLeftButton", "wait 2");
        return seen;
    }

    // AttackOrison, then the battle: the scene "Battle" at the player's first turn.
    protected void ReachBattle()
    {
        AttackOrison();
        Do("click dialogueCtrl/okButton", "wait 2");
        ReadOnToTheBattle();
    }

    // Reads on until the scene "Battle" is at the player's first turn.
    protected void ReadOnToTheBattle()
    {
        // At most 20 clicks, and there is no assertion; callers find out from the state they check
        // next.
        for (int i = 0; i < 20 && !(Engine.CurrentScene == "Battle" && CurrentState("Board") is BattlePlayerTurnState); i++)
            Do("key MouseLeftButton", "wait 1");
    }

    // Waits for the question to be written out, then answers it with that dialogue button.
    protected void Answer(string button)
    {
        for (int i = 0; i < 10 && !Shown("dialogueCtrl/" + button); i++) Do("wait 1");
        // The current screen is the failure message, so a missing button shows what was on the
        // screen instead.
        Assert.True(Shown("dialogueCtrl/" + button), Do("show"));
        Do("click dialogueCtrl/" + button);
    }

    // Reads the lines that follow until the dialogue closes; returns what was shown.
    protected string ReadOn()
    {
        string screen = "";
        // At most 20 rounds; each one waits before clicking, so the line is fully written before
        // it is skipped.
        for (int i = 0; i < 20 && Shown("dialogueCtrl/talkUI"); i++) screen += Do("wait 1", "key MouseLeftButton");
        return screen + Do("wait 1");
    }

    protected void SaveTo(int slot) =>
        Do("click mainCtrl/saveButton", $"click saveLoadCtrl/slots[{slot}]", "click saveLoadCtrl/saveLoadButton", "wait 1", "click saveLoadCtrl/backButton");

    BattleController BattleBoard => Engine.Find("Board").GetComponent<BattleController>();

    State BattleNow => CurrentState("Board");

    // Ends the turn (answering the question about troops that have not acted) and plays the other side's turn: each attack
    // on our troops is answered with the response button given and fought, until the player's next turn or the end of the
    // battle. Returns what the screen showed.
    protected string EndTurn(string response = "dodgeButton")
    {
        string seen = Do("click mainUICtrl/endTurnButton", "wait 3");
        // The question about idle troops appears only when some troop has not acted.
        if (Shown("dialogueCtrl/okButton")) seen += Do("click dialogueCtrl/okButton");
        // At most 100 steps; it stops on the player's turn or when the battle ends.
        for (int i = 0; i < 100 && !(BattleNow is BattlePlayerTurnState || BattleNow is BattleEndingState); i++)
        {
            string screen = Do("show");
            // The response and fight buttons are used only on the other side's turn, when the
            // fight check names a troop.
            if (BattleNow is BattleOtherTurnState && screen.Contains("fightCheckCtrl/leftTroopName"))
                seen += screen + Do("click fightCheckCtrl/" + response, "click fightCheckCtrl/fightButton");
            else if (Shown("dialogueCtrl/talkUI")) seen += Do("key MouseLeftButton", "wait 1");
            else seen += Do("wait 1");
        }
        return seen;
    }

    /// <summary>
    /// Returns -1 when the target's tile is still in the fog; otherwise it returns the index of the
    /// first weapon that has enough energy, is not target type 3, and has the target's cell in
    /// range, or -1 if there is none.
    /// </summary>
    int Reaching(Troop troop, Troop target) => !BattleBoard.GetTile(target.point).discover ? -1 : Array.FindIndex(troop.Weapons.ToArray(),
        x => x != null && x.ability.target != 3 && troop.currentEnergy >= x.Energy && BattleBoard.GetWeaponRange(troop, x.ability, true).Contains(target.point));

    // Each of our troops fires its first weapon aimed at a troop or a cell that reaches the target out of the fog, after
    // flying as close to it as it can (a troop of type 4 fires only where it stands, else it flies and rests).
    void Close(Troop target)
    {
        // The loop runs over a copy, so troops destroyed or retreating during a fight cannot
        // change the list while it is being walked.
        foreach (Troop troop in BattleBoard.playerTroops.ToList())
        {
            // A troop is skipped once the target is gone or the turn is no longer the player's,
            // for example after the battle has ended mid-loop.
            if (troop.isDestory || troop.isRetreat || target.isDestory || target.isRetreat || !(BattleNow is BattlePlayerTurnState)) continue;
            Point to = troop.point;
            // A General that can already reach the target stays where it is; any other troop moves
            // to the free cell nearest the target.
            if (troop.unit.Type != (int)UnitTypeId.General || Reaching(troop, target) < 0)
                to = BattleBoard.GetMoveArea(troop).Keys.Where(p => BattleBoard.GetTile(p).troop == null).Append(troop.point)
                    .OrderBy(p => p.Distance(target.point)).First();
            // The troop is selected first, then its destination; clicking its own cell keeps it in
            // place.
            ClickCell(troop.point.x, troop.point.y);
            ClickCell(to.x, to.y);
            Do("wait 2");
            if (BattleNow is BattlePlayerTroopMoveState) { Do("key MouseRightButton", "wait 1"); continue; }   // a mine on the way stopped it
            // Weapons are looked up only when the action menu is open.
            int w = Shown("troopActCtrl/weaponButtons[0]") ? Reaching(troop, target) : -1;
            if (w >= 0 && !Get<UnityEngine.UI.Button>($"troopActCtrl/weaponButtons[{w}]").enabled) w = -1;   // an effect holds it
            if (w >= 0)
            {
                Do($"click troopActCtrl/weaponButtons[{w}]");
                ClickCell(target.point.x, target.point.y);
                if (Shown("fightCheckCtrl/fightButton")) Do("click fightCheckCtrl/fightButton");
                else   // a shot at a cell, or a ram, is asked first: answered once the question is written
                {
                    Do("wait 4");
                    Answer("okButton");
                }
                // Up to 20 clicks to read out the fight before the next troop acts.
                for (int i = 0; i < 20 && !(BattleNow is BattlePlayerTurnState || BattleNow is BattleEndingState); i++) Do("key MouseLeftButton", "wait 1");
            }
            else Do("click troopActCtrl/restButton", "key MouseLeftButton");
        }
    }

    // Ends the turn and fights on, closing in on the target (once it is gone, on the first enemy left), until the battle
    // is over.
    protected void FightOn(Troop target)
    {
        // At most 9 turns, after which the battle must have ended.
        for (int turn = 0; turn < 9 && !(BattleNow is BattleEndingState); turn++)
        {
            // Once the first target is gone, the first enemy still standing becomes the target.
            Close(target.isDestory || target.isRetreat ? BattleBoard.enemyTroops.First(t => !t.isDestory && !t.isRetreat) : target);
            if (BattleNow is BattlePlayerTurnState) EndTurn();
        }
        Assert.IsType<BattleEndingState>(BattleNow);
    }

    // Declares war on that faction in diplomacy and goes back to the map.
    protected void DeclareWar(int faction)
    {
        Do("click mainCtrl/diplomacyButton");
        // The flag buttons follow the controller's faction list, not the faction ids.
        int order = Get<DiplomacyUIController>("diplomacyCtrl").GetDiplomacyFactionList().IndexOf(faction);
        Do($"click diplomacyCtrl/flagBack/diplomacyFlagButton(Clone)[{order}]", "click diplomacyCtrl/declareWarButton");
        Answer("okButton");
        ReadOn();
        Do("click diplomacyCtrl/backButton", "wait 1");
    }

    // Two custom commanders made in the custom commander editor (S06), then the scenario editor opened.
    protected void OpenScenarioEditor(params string[] adaMore)
    {
        Do("click customButton");
        MakeCommander(0, "Ada Stern", adaMore);
        MakeCommander(1, "Bo Lind");
        Do("click customCoCtrl/mainBackButton", "click startButton");
        Assert.IsType<StartEditSnrMainState>(CurrentState("StartGame"));
    }

    // more: further clicks in the editor before OK (e.g. a strategy chosen).
    protected void MakeCommander(int slot, string name, params string[] more)
    {
        // Portraits and flags use index slot + 1, so the two commanders get different ones.
        Do($"click customCoCtrl/customCommanderButtons[{slot}]", "click customCoCtrl/newButton", "click customCoCtrl/replacePortraitButton",
            $"click customCoCtrl/portraitsBack/customPortraitButton(Clone)[{slot + 1}]", "click customCoCtrl/choosePortraitOKButton",
            "click customCoCtrl/replaceFlagunitButton", $"click customCoCtrl/chooseUnitBack/customFlagunitButton(Clone)[{slot + 1}]",
            "click customCoCtrl/chooseUnitOKButton", "type customCoCtrl/nameInputFiled " + name);
        Do(more);
        Do("click customCoCtrl/editOKButton");
    }

    // Ada leads a new custom faction of that side button (the second: side 4) on that free planet (the first: Orison).
    protected void MakeFaction(int side = 1, int planet = 0)
    {
        Do("click editSnrCtrl/activeButton", "click editSnrCtrl/selectAllButton", "click editSnrCtrl/activeApplyButton",
            "click editSnrCtrl/newFactionButton", "type editSnrCtrl/nameInputField Free Worlds", "type editSnrCtrl/leaderTitleInputField Speaker",
            $"click editSnrCtrl/sideButtons[{side}]", "click editSnrCtrl/editFlagButtons[5]", "click editSnrCtrl/goldButtons[2]",
            "click editSnrCtrl/changeLeaderButton", "click editSnrCtrl/leaderBack/selectLeaderLine(Clone)[0]", "click editSnrCtrl/leaderOKButton",
            "click editSnrCtrl/changePlanetButton", $"click editSnrCtrl/planetButtonBack/customPlanetButton(Clone)[{planet}]", "click editSnrCtrl/planetOKButton");
    }

    // A custom faction of that side button, led by Ada (adaMore: further clicks in her editor), made in the scenario
    // editor and played up to the map.
    protected void CustomCampaign(int side, params string[] adaMore) => CustomCampaignOn(0, side, adaMore);

    // CustomCampaign on that free planet button (0 Orison, 1 planet 8, 2 planet 9).
    protected void CustomCampaignOn(int planet, int side, params string[] adaMore)
    {
        FirstRun();
        OpenScenarioEditor(adaMore);
        MakeFaction(side, planet);
        Do("click editSnrCtrl/learningPointButtons[2]", "click editSnrCtrl/saveButton", "click editSnrCtrl/nextButton", "click selectCtrl/customFactionHeads[0]",
            "click selectCtrl/startButton", "click campaignSetting/okButton");
        CloseTheGoals();
        for (int i = 0; i < 20 && Shown("dialogueCtrl/talkUI"); i++) Do("wait 1", "key MouseLeftButton");
        Do("wait 1");
        Assert.IsType<StrategyMainState>(CurrentState("StrategyController"));
    }

    // A shipyard and an arms factory built in the orbit of the player's first planet.
    protected void BuildShipyardAndArmsFactory() =>
        Do("click mainCtrl/planetButton", "click mainCtrl/planetListBack/plaentListButton(Clone)[0]",
            "click planetCtrl/orbitBack/surfaceBuildingIconBack(Clone)[0]", "click planetCtrl/buildNewButton", "wait 3", "key MouseLeftButton", "wait 1",
            "click planetCtrl/orbitBack/surfaceBuildingIconBack(Clone)[1]", "click planetCtrl/buyListBack/buildingBuyButton(Clone)[0]",
            "click planetCtrl/buildNewButton", "wait 3", "key MouseLeftButton", "wait 1", "click planetCtrl/backButton");

    // A new process starts with the game's static fields as their initializers set them: the first
    // test takes them as they are, before any game code ran, and every test starts from a copy.
    static List<(FieldInfo field, object value)> initial;

    static void FreshStatics()
    {
        // The snapshot is taken only once per test run; GetValue also runs each type's static
        // initializer, before the first Boot.
        if (initial == null)
        {
            initial = new List<(FieldInfo, object)>();
            // Open generic type definitions are skipped, because their static fields cannot be
            // read through reflection.
            foreach (Type type in typeof(Controller).Assembly.GetTypes())
                if (!type.IsGenericTypeDefinition)
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) initial.Add((f, Copy(f.GetValue(null))));
        }
        // Each restore hands out a fresh copy, so a test that fills an array or list never changes
        // the snapshot.
        foreach ((FieldInfo field, object value) in initial) field.SetValue(null, Copy(value));
    }

    static object Copy(object value)
    {
        // Array.Clone is shallow: the elements themselves are shared.
        if (value is Array array) return array.Clone();
        // A generic collection is rebuilt through a constructor that takes the collection, which
        // is also shallow; the type must have such a constructor.
        if (value is ICollection && value.GetType().IsGenericType) return Activator.CreateInstance(value.GetType(), value);
        // Every other value is restored as the same reference.
        return value;
    }
}
