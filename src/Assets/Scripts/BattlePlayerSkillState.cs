/*
 * Runs the commander tactic for the side whose turn it is. The player is first asked to confirm
 * the commander's one tactic. The tactic is then either applied at once to the acting side's own,
 * friendly or enemy troops, or the state enters a tile-targeting mode and applies it around a
 * chosen tile. Enter starts TacticShow, whose dialog answer leads to IPlayerTactics or IGiveUp.
 * Targeted tactics hand control to Update, which previews with ShowPoint and commits through
 * SelectPoint, a second dialog and Next. The fields answer, isSelecting, tacticId, tactic,
 * commander and the three troop lists carry state between these coroutines, and applying or giving
 * up a tactic ends in owner.ChangeState<BattlePlayerTurnState>().
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using UnityEngine.EventSystems;

/// <summary>
/// Battle state that works through the inherited owner for the map tiles, camera, dialogs and UI
/// panels. Its coroutines are started on this component with StartCoroutine, so they only run while
/// the state's object is active. Update reacts to the mouse only while a dialog is waiting or
/// isSelecting is on.
/// </summary>
public class BattlePlayerSkillState : BattleState
{
    /// <summary>
    /// Id of the tactic being run, used by the switches in IPlayerTactics, ShowPoint, SelectPoint
    /// and Next. TacticShow overwrites the starting value of 1 from the commander's record before
    /// any of those switches can run.
    /// </summary>
    private int tacticId = 1;
    
    /// <summary>
    /// True only while the player may pick a target tile. The targeted cases of IPlayerTactics and
    /// ICancel turn it on. Enter and ISelectCancel clear it, and SelectPoint clears it before its
    /// confirmation dialog. Update and ShowPoint both test it.
    /// </summary>
    private bool isSelecting = false;
    /// <summary>
    /// Result of the two-button dialogs: -1 while a dialog waits, 1 after OK and 0 after Cancel.
    /// The button listeners and Update's right-click write it, and the polling loops in TacticShow
    /// and SelectPoint read it. It starts at 0, so no dialog counts as open before TacticShow arms
    /// it.
    /// </summary>
    private int answer;
    /// <summary>
    /// Troops on the acting side, taken once in IPlayerTactics. SelectPoint and Next use Contains
    /// on this list and on enemys and friends to decide whose troop sits on a tile, so all three
    /// must be filled before selection mode starts.
    /// </summary>
    private List<Troop> players;
    /// <summary>
    /// Troops hostile to the acting side, taken from owner.GetEnemySide in IPlayerTactics and
    /// reused by the validity checks and effects of targeted tactics.
    /// </summary>
    private List<Troop> enemys;
    /// <summary>
    /// Troops returned by owner.GetFriendSide for the acting side. Cases 10, 39 and 65 and the
    /// targeted tactics 21, 31, 33 and 61 apply their effects to this list rather than to players.
    /// </summary>
    private List<Troop> friends;
    /// <summary>
    /// Tactic record loaded in TacticShow. Betray, Next and SelectPoint read its name field for
    /// floating text and for the confirmation text. IPlayerTactics loads its own local copy from
    /// the same id.
    /// </summary>
    private CommanderTactics tactic;
    /// <summary>
    /// Officer id resolved in TacticShow. ITacticNameShow and case 92 pass it as the speaker to the
    /// dialog calls, so it must be set before either runs.
    /// </summary>
    private int commander;
    
    /// <summary>
    /// Entering the state resets the selection flags and UI, then starts the confirmation flow as a
    /// coroutine on this component.
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        // Clearing the flag here means Update ignores left clicks and cursor movement until a
        // targeted tactic switches selection back on.
        isSelecting = false;
        owner.tipBack.SetActive(false);
        // Camera control stays off during the dialog and the automatic tactics. Only the targeted
        // cases in IPlayerTactics turn it on again, and Next turns it off after the camera reaches
        // the chosen tile.
        owner.isCamControll = false;
        StartCoroutine(TacticShow());
    }

    public override void Exit()
    {
        // Hides tipBack on leaving, the same panel Enter and Next hide, so a tip panel left up
        // during target selection does not carry into the next state.
        owner.tipBack.SetActive(false);
        base.Exit();
    }

    private void Update() {
        // Tile picking runs only while isSelecting is on and the pointer is not over a UI element.
        // Clicks on dialog buttons or panels therefore never also count as a map click.
        if (isSelecting && !EventSystem.current.IsPointerOverGameObject()) {
            if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton")) {
                // The mouse position goes from screen to world space, and
                // BattleController.PostionToPoint turns that into a board Point. Each left click
                // starts its own SelectPoint coroutine.
                Point p = BattleController.PostionToPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
                StartCoroutine(SelectPoint(p));
            }
            else {
                // Movement is detected through the Rewired mouse deltas and the legacy Input axes.
                // The preview is rebuilt only when the cursor moves, because ShowPoint clears and
                // re-instantiates all the area markers each time it runs.
                if (ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseX") != 0 || ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseY") != 0 || Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0) {
                    Point p = BattleController.PostionToPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
                    ShowPoint(p);
                }
            }
        }
        // The right-click check sits outside the pointer-over-UI test, so it works even while the
        // cursor rests on the dialog.
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton")) {
            // answer == -1 means a two-button dialog is waiting. The code triggers the cancel
            // button's own Click and then sets answer to 0 directly, so the polling loop leaves on
            // its next frame. The return keeps this click from also reaching the selection cancel
            // below.
            if (answer == -1) {
                owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
                answer = 0;
                return;
            }
            // With no dialog waiting, a right-click during tile selection abandons the target and
            // goes back to the tactic prompt through ISelectCancel.
            if (isSelecting) {
                StartCoroutine(ISelectCancel());
            }
        }
    }
    
    /// <summary>
    /// Clears every listener on the OK and Cancel buttons. TacticShow and SelectPoint each add new
    /// lambdas every time a dialog opens, and UnityEvent listeners accumulate. Without this
    /// removal, earlier lambdas would still fire and write answer on later dialogs.
    /// </summary>
    private void RemoveTalkListener() {
        owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Resolves the speaking commander and its tactic, shows a two-button confirmation and waits
    /// for the answer. It then branches to IPlayerTactics on OK or IGiveUp on Cancel. ISelectCancel
    /// also reruns it, so it has to rebuild everything from scratch each time.
    /// </summary>
    private IEnumerator TacticShow() {
        // The field is reset on every run so a commander found in an earlier pass, before a
        // selection cancel, cannot leak into this one.
        commander = 0;
        // On the Player side the commander comes from playerFleet, and on the PlayerAid side from
        // playerAidFleet. Any other side, or a missing fleet, leaves the value at 0.
        if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null) {
            commander = owner.playerFleet.commander;
        }
        else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null) {
            commander = owner.playerAidFleet.commander;
        }
        // A result of 0 falls back to the officer of the faction named by Controller.playFaction.
        // This keeps character below from being looked up with id 0 in the usual cases.
        if (commander == 0) {
            commander = Informations.Instance.GetFaction(Controller.playFaction).officer;
        }
        Commander character = Informations.Instance.GetCommander(commander);
        // tacticId and the field tactic both come from character.tactics, so the later switches
        // and the displayed name describe the same tactic.
        tacticId = character.tactics;
        tactic = Informations.Instance.GetCommanderTactics(character.tactics);
        // Builds a two-line message. Menu text 611 is formatted with the tactic's localized name,
        // then menu text 3431 with its localized info, and the two are joined by a carriage return
        // and line feed.
        string str = LanguageCollect.Instance.GetMenuName(611, LanguageCollect.Instance.GetMenuName(tactic.name)) + "\r\n" + LanguageCollect.Instance.GetMenuName(3431, LanguageCollect.Instance.GetMenuName(tactic.info));
        // The dialog coroutine finishes before answer is armed. A right-click while TalkTwoButton
        // is still running finds answer at 0 or 1 and does not take the cancel branch in Update.
        yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(commander, str, 612, 12));
        // answer is armed before the listeners are attached. OK writes 1 and Cancel writes 0, and
        // Update's right-click writes 0 as well.
        answer = -1;
        owner.dialogueCtrl.okButton.onClick.AddListener(() =>
        {
            answer = 1;
        });
        owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
        {
            answer = 0;
        });
        // `yield return 0` waits one frame per check. There is no timeout, so the coroutine stays
        // here until a button or a right-click changes answer.
        while (answer == -1) {
            yield return 0;
        }
        // Listeners are dropped as soon as the answer is known, so the next dialog starts with
        // only its own lambdas attached.
        RemoveTalkListener();
        // 1 applies the tactic, and 0 from either the Cancel button or a right-click gives it up.
        if (answer == 1) {
            yield return StartCoroutine(IPlayerTactics());
        }
        else {
            yield return StartCoroutine(IGiveUp());
        }
    }

    /// <summary>
    /// Plays the tactic banner and the commander's spoken line. Every tactic that is actually
    /// applied plays this once before its effects, from IPlayerTactics or Next, so a tactic the
    /// player gives up never reaches the TPClear call below.
    /// </summary>
    private IEnumerator ITacticNameShow() {
        owner.TPClear(owner.sideTurn[owner.currentSide]);
        // The banner is collapsed to zero height before activation, so it does not flash at full
        // size on its first frame. It then grows from that flat state.
        owner.tacticsShow.GetComponent<RectTransform>().localScale = new Vector3(1, 0, 1);;
        owner.tacticsShow.gameObject.SetActive(true);
        owner.tacticsShow.Show(commander);
        // Timeline: the banner waits 0.1 s collapsed and grows over 0.1 s. It then holds until 2.1
        // s after the first wait ends, shrinks over 0.1 s and is hidden at 2.2 s. That leaves it
        // fully open for about 1.9 s.
        yield return new WaitForSeconds(0.1f);
        owner.tacticsShow.GetComponent<RectTransform>().ScaleTo(new Vector3(1, 1, 1), 0.1f);;
        yield return new WaitForSeconds(2f);
        owner.tacticsShow.GetComponent<RectTransform>().ScaleTo(new Vector3(1, 0, 1), 0.1f);;
        yield return new WaitForSeconds(0.1f);
        // Deactivation waits for the 0.1 s shrink, so the collapse is visible before the object
        // turns off.
        owner.tacticsShow.gameObject.SetActive(false);
        // The commander's tacticsSpeaking line is looked up fresh through GetCommander. Waiting
        // for TalkShort means the caller applies the effects only after the speech ends.
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(commander, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(commander).tacticsSpeaking), true));
    }

    /// <summary>
    /// Path taken when the confirmation is declined. No troop is changed, and the turn returns to
    /// BattlePlayerTurnState after a short speech.
    /// </summary>
    private IEnumerator IGiveUp() {
        // TacticShow already removed these listeners before calling here. Calling
        // RemoveAllListeners on an event with none attached changes nothing.
        RemoveTalkListener();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        // The 0.2 s pause lets the cancel sound start before the dialog closes.
        yield return new WaitForSeconds(0.2f);
        owner.dialogueCtrl.talkUI.SetActive(false);
        // This local shadows the commander field and has no faction-officer fallback. It stays 0
        // whenever neither fleet rule applies, which differs from the speaker TacticShow chose.
        int commander = 0;
        if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null) {
            commander = owner.playerFleet.commander;
        }
        else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null) {
            commander = owner.playerAidFleet.commander;
        }
        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(commander, LanguageCollect.Instance.GetMenuName(613), true));
        owner.ChangeState<BattlePlayerTurnState>();
    }

    /// <summary>
    /// Backs out of target selection to the original confirmation prompt. Update starts it on a
    /// right-click while isSelecting is on.
    /// </summary>
    private IEnumerator ISelectCancel() {
        // Selection is switched off first, so during the 0.2 s wait Update neither rebuilds the
        // preview nor accepts another click.
        isSelecting = false;
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return new WaitForSeconds(0.2f);
        // Removes the area markers and hides enemySelect, indicator, selectGrid and the tile info
        // panel that ShowPoint and SelectPoint turn on.
        owner.ClearActionRange();
        owner.enemySelect.gameObject.SetActive(false);
        owner.indicator.gameObject.SetActive(false);
        owner.selectGrid.gameObject.SetActive(false);
        owner.tileInfoCtrl.gameObject.SetActive(false);
        // Reruns TacticShow from the start, recomputing the commander and tactic and asking again.
        // Declining that prompt then leads to IGiveUp.
        yield return StartCoroutine(TacticShow());
    }

    /// <summary>
    /// Applies the confirmed tactic. An automatic case plays the banner and walks a troop list,
    /// moving the camera to each target and playing floating text before the effect or stat change.
    /// It then pauses 0.1 s and hands back to BattlePlayerTurnState. A targeted case only turns on
    /// camera control and selection and shows a tip, leaving the rest to Update, SelectPoint and
    /// Next.
    /// </summary>
    private IEnumerator IPlayerTactics() {
        RemoveTalkListener();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return new WaitForSeconds(0.2f);
        owner.dialogueCtrl.talkUI.SetActive(false);
        // This local copy loads from tacticId, the same id TacticShow loaded the field from. The
        // cases below read only its name for the floating text.
        CommanderTactics tactic = Informations.Instance.GetCommanderTactics(tacticId);
        // The three lists are captured here, once per confirmation. SelectPoint and Next reuse
        // exactly these lists, and a rerun through ISelectCancel and TacticShow refreshes them.
        players = owner.GetOurSide(owner.sideTurn[owner.currentSide]);
        enemys = owner.GetEnemySide(owner.sideTurn[owner.currentSide]);
        friends = owner.GetFriendSide(owner.sideTurn[owner.currentSide]);
        // An id matching no case does nothing here. isSelecting stays false and no state change is
        // made.
        switch (tacticId) {
            // Every troop on the acting side gains 0.3 power. The floating text is started without
            // waiting, so it plays alongside ChangePow, and only the power change is awaited
            // before the camera moves on.
            case 1:
                yield return StartCoroutine(ITacticNameShow());
                // The list is walked from its end. If the troop at index i drops out of the list
                // during its yields, the indices still to visit, those below i, are unaffected.
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    SoundController.Instance.PlaySound("Effect/Map/supply");
                    StartCoroutine(players[i].TextAnim(tactic.name, 2));
                    yield return StartCoroutine(players[i].ChangePow(0.3));
                }
                // A 0.1 s pause after the last target gives the final animation a moment before
                // the state changes. Every automatic case ends this way.
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Converts enemy machines through Betray for a time of 1. Only machines on discovered
            // tiles that do not carry effect 15 qualify, so hidden or effect-15 machines are left
            // alone.
            case 2:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = enemys.Count - 1; i >= 0; i --) {
                    // All three conditions must hold. This is stricter than cases such as 15,
                    // where enemies on hidden tiles still receive the effect and only the
                    // animation is skipped.
                    if (enemys[i].unit.Organism == Organism.Machine && owner.GetTile(enemys[i].point).discover && !enemys[i].EffectListContain(15)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                        yield return StartCoroutine(Betray(enemys[i], 1));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Energy restore. Only troops with MaxEnergy above 0 are visited, so units without an
            // energy pool get no camera stop, sound or text.
            case 3:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].MaxEnergy > 0) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        SoundController.Instance.PlaySound("Effect/Map/supply");
                        StartCoroutine(players[i].TextAnim(tactic.name, 2));
                        // ChangeEn(1d) is awaited, so each troop finishes its energy animation
                        // before the camera moves to the next one.
                        yield return StartCoroutine(players[i].ChangeEn(1d));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 23. Unlike the supply-style cases, the floating text
            // is awaited here, so text and then effect play one after the other.
            case 4:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    // The second TroopEffect argument is the value Betray receives as time. Most
                    // cases pass 1, and the exceptions (2, 3 or 100) are noted where they appear.
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(23, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Reactivates every own troop that is not retreating, at a cost of 0.1 power each.
            case 5:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (!players[i].isRetreat) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        // The power loss is applied and awaited before the reactivation.
                        yield return StartCoroutine(players[i].ChangePow(-0.1));
                        // The isDestory check after the loss keeps a troop that this cost
                        // destroyed from being reactivated. IReactShow is started without waiting
                        // and runs alongside ReActive.
                        if (!players[i].isDestory) {
                            StartCoroutine(players[i].IReactShow());
                            players[i].ReActive();
                        }
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops whose unit.Type is 7 receive effect 24. Others are skipped without a
            // camera stop.
            case 6:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 7) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(24, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with unit.Type below 8 receive effect 25 and get their movement refilled.
            case 7:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type < 8) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(25, 1)));
                        // currentMove is set straight to MaxMove after the effect is applied. For
                        // example, a troop that spent 3 of 5 moves can move all 5 again.
                        players[i].currentMove = players[i].MaxMove;
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 26 with the plain text, effect, next pattern.
            case 8:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(26, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 6 receive effect 27. Cases 19, 29, 58, 86 and 93 use the
            // same type filter with other effects.
            case 9:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 6) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(27, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Works on friends instead of players. Every troop GetFriendSide returned for this
            // side receives effect 28.
            case 10:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = friends.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(friends[i].point)));
                    yield return StartCoroutine(friends[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(friends[i].AddEffect(new TroopEffect(28, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Same filter and movement refill as case 7, but the effect is 29.
            case 11:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type < 8) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(29, 1)));
                        players[i].currentMove = players[i].MaxMove;
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Targeted tactic. Camera control and selection are turned on and tip 4046 is shown,
            // then the coroutine ends without changing state. Update takes over, and the effect
            // itself runs in Next.
            case 12:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
            // Every own troop receives effect 30.
            case 13:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(30, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Reactivates own troops of unit.Type 1 without any cost. IReactShow runs alongside
            // the awaited text.
            case 14:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 1) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        StartCoroutine(players[i].IReactShow());
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        players[i].ReActive();
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Drains 0.15 power from every enemy that is not retreating.
            case 15:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = enemys.Count - 1; i >= 0; i --) {
                    if (!enemys[i].isRetreat) {
                        if (owner.GetTile(enemys[i].point).discover) {
                            // The camera moves and text shows only for enemies on discovered
                            // tiles. Among those, a troop on the Enemy or EnemyAid side is skipped
                            // when it carries effect 15, while other sides in the enemy list show
                            // the text regardless.
                            if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid) || !enemys[i].EffectListContain(15)) {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                                StartCoroutine(enemys[i].TextAnim(tactic.name, 1));
                            }
                        }
                        // The power loss sits outside the visibility tests, so unseen enemies and
                        // effect-15 enemies still lose power, just without an animation.
                        yield return StartCoroutine(enemys[i].ChangePow(-0.15));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with at least one weapon whose ability.rangeType is not 2 receive effect
            // 31.
            case 16:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    // Slots 0 and 1 are both read, each behind its own null check. A troop passes
                    // if either slot qualifies, so an empty first slot does not exclude it.
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.rangeType != 2) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.rangeType != 2)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(31, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 6 receive effect 32 and a full movement refill.
            case 17:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 6) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(32, 1)));
                        players[i].currentMove = players[i].MaxMove;
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 4 receive effect 33. Cases 36 and 90 also select type 4.
            case 18:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 4) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(33, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 6 receive effect 34. The type filter is the same as in case
            // 9, with a different effect.
            case 19:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 6) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(34, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with a weapon whose ability.id is 1 receive effect 35. This tests the
            // ability's id, not its damageType or rangeType.
            case 20:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.id == 1) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.id == 1)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(35, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Targeted tactic. Like case 12 it shows tip 4046, but ShowPoint draws supply markers
            // for it and Next applies it to friends.
            case 21:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
            // Full service for own machines. Each gains 0.2 power, loses every effect flagged
            // badEffect and has its shield durability restored to the shield's maximum. Next
            // repeats the same sequence for tactic 81 on a single tile.
            case 22:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Organism == Organism.Machine) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        SoundController.Instance.PlaySound("Effect/Map/supply");
                        StartCoroutine(players[i].TextAnim(tactic.name, 2));
                        yield return StartCoroutine(players[i].ChangePow(0.2));
                        bool check = false;
                        // effectList is walked backwards so each Remove only shifts entries
                        // already visited. For [good, bad, bad], indices 2, 1 and 0 are checked,
                        // and both bad entries go.
                        for (int b = players[i].effectList.Count - 1; b >= 0; b --) {
                            TroopEffect effect = players[i].effectList[b];
                            if (effect.effect.badEffect) {
                                players[i].effectList.Remove(effect);
                                check = true;
                            }
                        }
                        // CheckBadBuff runs only when at least one bad effect was removed, so
                        // troops with nothing to cleanse skip the refresh.
                        if (check) {
                            players[i].CheckBadBuff();
                        }
                        // When the troop has a Shield, durability is reset to
                        // Shield.shieldDurability and the bar animates from the old value. For
                        // example, 40 of 100 animates from 40 to 100.
                        if (players[i].Shield != null) {
                            int lastPoint = players[i].currentShieldDurability;
                            players[i].currentShieldDurability = players[i].Shield.shieldDurability;
                            StartCoroutine(players[i].ShowStatusText(LanguageCollect.Instance.GetMenuName(3443), 2));
                            yield return StartCoroutine(players[i].ShieldPointAnim(lastPoint, players[i].currentShieldDurability));
                        }
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 36 with a second argument of 2. Next applies the
            // same effect with 3 for tactic 77.
            case 23:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(36, 2)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 1 receive effect 37.
            case 24:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 1) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(37, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Reactivates every own troop at a cost of 0.2 energy. Unlike case 5 there is no
            // retreat or destruction check before ReActive.
            case 25:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    StartCoroutine(players[i].IReactShow());
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].ChangeEn(-0.2));
                    players[i].ReActive();
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 2 receive effect 38.
            case 26:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 2) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(38, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 39.
            case 27:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(39, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with a weapon of ability.damageType 4 receive effect 40. Cases 43 and 111
            // use the same test.
            case 28:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.damageType == 4) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.damageType == 4)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(40, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Two filters apply together. A troop needs a weapon of damageType 1 and unit.Type 6
            // to receive effect 41.
            case 29:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.damageType == 1) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.damageType == 1)) {
                        if (players[i].unit.Type == 6) {
                            yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                            yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                            yield return StartCoroutine(players[i].AddEffect(new TroopEffect(41, 1)));
                        }
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops whose unit.AblityIds list contains 12 receive effect 42.
            case 30:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.AblityIds.Contains(12)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(42, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Targeted tactic with tip 4049. Its preview and effect cover only the chosen tile,
            // not a radius.
            case 31:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4049);
                break;
            // Own troops whose AblityIds list contains 14 receive effect 43. Cases 88 and 95 use
            // the same test.
            case 32:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.AblityIds.Contains(14)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(43, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Targeted tactic. Next applies effect 44 to friends in a radius-1 area.
            case 33:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
            // Targeted tactic. Next applies effect 5 to enemy troops of Organism 1 whose unit.Type
            // is not 13.
            case 34:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
            // Every enemy receives effect 45 with 3. There is no retreat check, and the effect is
            // applied even where the text is hidden.
            case 35:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = enemys.Count - 1; i >= 0; i --) {
                    if (owner.GetTile(enemys[i].point).discover) {
                        if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid) || !enemys[i].EffectListContain(15)) {
                            yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                            yield return StartCoroutine(enemys[i].TextAnim(tactic.name, 1));
                        }
                    }
                    yield return StartCoroutine(enemys[i].AddEffect(new TroopEffect(45, 3)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 4 that have an energy pool get their energy restored,
            // combining the filters of cases 18 and 3.
            case 36:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 4 && players[i].MaxEnergy > 0) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        SoundController.Instance.PlaySound("Effect/Map/supply");
                        StartCoroutine(players[i].TextAnim(tactic.name, 2));
                        yield return StartCoroutine(players[i].ChangeEn(1d));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 7 receive effect 47.
            case 37:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 7) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(47, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 48.
            case 38:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(48, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every friend gains 50 morale. The text runs alongside the awaited ChangeMo.
            case 39:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = friends.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(friends[i].point)));
                    SoundController.Instance.PlaySound("Effect/Map/supply");
                    StartCoroutine(friends[i].TextAnim(tactic.name, 2));
                    yield return StartCoroutine(friends[i].ChangeMo(50));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Reactivates own troops of unit.Type 2 without any cost, in the same form as cases
            // 14, 57, 64 and 68 with other types.
            case 40:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 2) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        StartCoroutine(players[i].IReactShow());
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        players[i].ReActive();
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with a weapon of damageType 1 receive effect 49.
            case 41:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.damageType == 1) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.damageType == 1)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(49, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Same damageType 1 filter as case 41, but the effect is 50.
            case 42:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.damageType == 1) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.damageType == 1)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(50, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with a weapon of damageType 4 receive effect 51.
            case 43:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.damageType == 4) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.damageType == 4)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(51, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every enemy machine receives effect 13. The text is hidden by the usual visibility
            // rules, but the effect is applied regardless.
            case 44:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = enemys.Count - 1; i >= 0; i --) {
                    if (enemys[i].unit.Organism == Organism.Machine) {
                        if (owner.GetTile(enemys[i].point).discover) {
                            if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid) || !enemys[i].EffectListContain(15)) {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                                yield return StartCoroutine(enemys[i].TextAnim(tactic.name, 1));
                            }
                        }
                        yield return StartCoroutine(enemys[i].AddEffect(new TroopEffect(13, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops that are not retreating receive effect 52 and then lose 0.1 power. The
            // effect is applied before the loss, so it is in place whatever the loss does.
            case 45:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (!players[i].isRetreat) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(52, 1)));
                        yield return StartCoroutine(players[i].ChangePow(-0.1));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Converts enemy machines standing next to any own troop. The outer loop runs over
            // players, and each one's surrounding tiles are searched.
            case 46:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    // Calls owner.GetCircle directly with false as its third argument, not the
                    // private wrapper, which passes true and filters out undiscovered tiles.
                    // Adjacent machines on hidden tiles are therefore also candidates.
                    List<Point> connectList = owner.GetCircle(players[i].point, 1, false);
                    if (connectList.Count > 0) {
                        foreach (Point p in connectList) {
                            MapTile tile = owner.GetTile(p);
                            // A tile qualifies when it holds a machine troop that this player's
                            // CheckEnemy reports as hostile. The tile's own Point p is used for
                            // the camera move.
                            if (tile.troop != null && tile.troop.unit.Organism == Organism.Machine && players[i].CheckEnemy(tile.troop)) {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(p)));
                                yield return StartCoroutine(Betray(tile.troop, 1));
                            }
                        }
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Calls owner.ClearFog once for the whole map. It then removes effect 15 through
            // RemoveDive from every enemy that carries it, with a camera stop at each.
            case 47:
                yield return StartCoroutine(ITacticNameShow());
                owner.ClearFog();
                for (int i = enemys.Count - 1; i >= 0; i --) {
                    if (enemys[i].EffectListContain(15)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                        yield return StartCoroutine(enemys[i].RemoveDive());
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 53.
            case 48:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(53, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 2 receive effect 54.
            case 49:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 2) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(54, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 7 receive effect 55 and a full movement refill.
            case 50:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 7) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(55, 1)));
                        players[i].currentMove = players[i].MaxMove;
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 7 receive effect 56, without the movement refill of case 50.
            case 51:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 7) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(56, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with a weapon of damageType 7 receive effect 57. Case 54 uses the same
            // test.
            case 52:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.damageType == 7) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.damageType == 7)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(57, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // The weapon test of case 16, applied to enemies. Matching enemies receive effect 58
            // with 2, and the text is gated by the usual visibility rules.
            case 53:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = enemys.Count - 1; i >= 0; i --) {
                    if ((enemys[i].Weapons[0] != null && enemys[i].Weapons[0].ability.rangeType != 2) || (enemys[i].Weapons[1] != null && enemys[i].Weapons[1].ability.rangeType != 2)) {
                        if (owner.GetTile(enemys[i].point).discover) {
                            if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid) || !enemys[i].EffectListContain(15)) {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                                yield return StartCoroutine(enemys[i].TextAnim(tactic.name, 1));
                            }
                        }
                        yield return StartCoroutine(enemys[i].AddEffect(new TroopEffect(58, 2)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with a weapon of damageType 7 receive effect 59.
            case 54:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.damageType == 7) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.damageType == 7)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(59, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Targeted tactic. Next applies effect 3 to every machine in the area, whatever its
            // side.
            case 55:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
            // Own troops whose unit.flagShip is set receive effect 60 with 3.
            case 56:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.flagShip) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(60, 3)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Reactivates own troops of unit.Type 7 without any cost.
            case 57:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 7) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        StartCoroutine(players[i].IReactShow());
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        players[i].ReActive();
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 6 receive effect 61 and a full movement refill.
            case 58:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 6) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(61, 1)));
                        players[i].currentMove = players[i].MaxMove;
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with a weapon of damageType 2 receive effect 62.
            case 59:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.damageType == 2) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.damageType == 2)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(62, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Targeted tactic. Next moves every troop in the area to random empty tiles, as case
            // 70 does for all enemies.
            case 60:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
            // Targeted tactic. Next applies effect 63 to friends in the area.
            case 61:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
            // Every own troop receives effect 64.
            case 62:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(64, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 65 and a full movement refill, with no type filter.
            case 63:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(65, 1)));
                    players[i].currentMove = players[i].MaxMove;
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Reactivates own troops of unit.Type 3.
            case 64:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 3) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        StartCoroutine(players[i].IReactShow());
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        players[i].ReActive();
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Friends, not players, of unit.Type 3 receive effect 66.
            case 65:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = friends.Count - 1; i >= 0; i --) {
                    if (friends[i].unit.Type == 3) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(friends[i].point)));
                        yield return StartCoroutine(friends[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(friends[i].AddEffect(new TroopEffect(66, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 67.
            case 66:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(67, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // The text is awaited first. ChangeEn(0.1) then starts without waiting, so the energy
            // and the awaited 50-point morale gain animate together.
            case 67:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    SoundController.Instance.PlaySound("Effect/Map/supply");
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 2));
                    StartCoroutine(players[i].ChangeEn(0.1));
                    yield return StartCoroutine(players[i].ChangeMo(50));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Reactivates own troops of unit.Type 5.
            case 68:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 5) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        StartCoroutine(players[i].IReactShow());
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        players[i].ReActive();
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Enemies that are not retreating lose 50 morale. The loss is applied even where the
            // text is hidden.
            case 69:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = enemys.Count - 1; i >= 0; i --) {
                    if (!enemys[i].isRetreat) {
                        if (owner.GetTile(enemys[i].point).discover) {
                            if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid) || !enemys[i].EffectListContain(15)) {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                                yield return StartCoroutine(enemys[i].TextAnim(tactic.name, 1));
                            }
                        }
                        yield return StartCoroutine(enemys[i].ChangeMo(-50));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Moves every enemy to a random empty tile, except unit types 8 to 11, which lose
            // power instead.
            case 70:
                yield return StartCoroutine(ITacticNameShow());
                // Both pools are built once from owner.tiles. Pool A holds every tile without a
                // troop, and pool B holds tiles that have no troop and are not reef. For example,
                // 5 empty tiles of which 2 are reef give 5 in A and 3 in B.
                List<Point> randomPointA = new List<Point>();
                List<Point> randomPointB = new List<Point>();
                foreach (KeyValuePair<Point, MapTile> pair in owner.tiles) {
                    if (pair.Value.troop == null) {
                        randomPointA.Add(pair.Key);
                    }
                    if (pair.Value.troop == null && !pair.Value.isReef) {
                        randomPointB.Add(pair.Key);
                    }
                }
                for (int i = enemys.Count - 1; i >= 0; i --) {
                    Troop target = enemys[i];
                    // An enemy carrying effect 15 has it removed through RemoveDive before it is
                    // moved or loses power.
                    if (target.EffectListContain(15)) {
                        yield return StartCoroutine(target.RemoveDive());
                    }
                    // Unit types 8 to 11 inclusive stay where they are and take ChangePow(-2f)
                    // instead of moving.
                    if (target.unit.Type >= 8 && target.unit.Type <= 11) {
                        yield return StartCoroutine(target.ChangePow(-2f));
                    }
                    else {
                        Point newPoint = new Point(-1, -1);
                        // Units whose AblityIds contain UnitAbility.Sail may land on any empty
                        // tile, reef included, and all other units only on non-reef tiles.
                        if (target.unit.AblityIds.Contains(UnitAbility.Sail)) {
                            newPoint = randomPointA[Random.Range(0, randomPointA.Count)];
                            // The chosen tile is removed from both pools, so no two troops in this
                            // pass can be sent to the same tile. With the pools above, a Sail
                            // troop drawing a reef tile leaves A with 4 and B still with 3.
                            randomPointA.Remove(newPoint);
                            if (randomPointB.Contains(newPoint)) {
                                randomPointB.Remove(newPoint);
                            }
                        }
                        else {
                            newPoint = randomPointB[Random.Range(0, randomPointB.Count)];
                            randomPointB.Remove(newPoint);
                            if (randomPointA.Contains(newPoint)) {
                                randomPointA.Remove(newPoint);
                            }
                        }
                        // TroopTransfer is awaited for each troop, so moves play one at a time.
                        // The next draw only sees tiles still in the pools.
                        yield return StartCoroutine(target.TroopTransfer(newPoint));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with Organism above 0 and a weapon of damageType 1 receive effect 68.
            case 71:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Organism > 0) {
                        if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.damageType == 1) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.damageType == 1)) {
                            yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                            yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                            yield return StartCoroutine(players[i].AddEffect(new TroopEffect(68, 1)));
                        }
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops whose unit.Shield exists and has id 46 receive effect 69. This reads the
            // unit's Shield, while cases 22 and 81 read the troop's.
            case 72:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Shield != null && players[i].unit.Shield.id == 46) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(69, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every enemy receives effect 2 with 3. Only the text depends on visibility.
            case 73:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = enemys.Count - 1; i >= 0; i --) {
                    if (owner.GetTile(enemys[i].point).discover) {
                        if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid) || !enemys[i].EffectListContain(15)) {
                            yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                            yield return StartCoroutine(enemys[i].TextAnim(tactic.name, 1));
                        }
                    }
                    yield return StartCoroutine(enemys[i].AddEffect(new TroopEffect(2, 3)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 70.
            case 74:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(70, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 71.
            case 75:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(71, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Targeted tactic. Next converts every enemy in the area through Betray for a time of
            // 1.
            case 76:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
            // Targeted tactic. Next applies effect 36 with 3 to own troops in the area.
            case 77:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
            // Targeted tactic with tip 4047. Next applies effect 72 to an enemy on the chosen tile
            // only.
            case 78:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4047);
                break;
            // Targeted tactic. Next applies effect 13 with 3 to enemies in the area.
            case 79:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
            // Every own troop receives effect 73 and a full movement refill.
            case 80:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(73, 1)));
                    players[i].currentMove = players[i].MaxMove;
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Targeted tactic with tip 4048. Next gives a single own troop on the chosen tile the
            // full service of case 22, with 1 power instead of 0.2.
            case 81:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4048);
                break;
            // Every enemy receives effect 1 with 3. Only the text depends on visibility.
            case 82:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = enemys.Count - 1; i >= 0; i --) {
                    if (owner.GetTile(enemys[i].point).discover) {
                        if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid) || !enemys[i].EffectListContain(15)) {
                            yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                            yield return StartCoroutine(enemys[i].TextAnim(tactic.name, 1));
                        }
                    }
                    yield return StartCoroutine(enemys[i].AddEffect(new TroopEffect(1, 3)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 74.
            case 83:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(74, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Targeted tactic. Next converts enemies in the area with Organism above 0 and
            // unit.Type not 13 through Betray for a time of 3.
            case 84:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
            // Has no troop loop. After the banner it sets owner.enemyTP and owner.enemyAidTP to 0.
            case 85:
                yield return StartCoroutine(ITacticNameShow());
                owner.enemyTP = 0;
                owner.enemyAidTP = 0;
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 6 receive effect 75.
            case 86:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 6) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(75, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 76.
            case 87:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(76, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops whose AblityIds contain 14 receive effect 77.
            case 88:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.AblityIds.Contains(14)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(77, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops whose AblityIds contain 12 receive effect 79.
            case 89:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.AblityIds.Contains(12)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(79, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 4 receive effect 80.
            case 90:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 4) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(80, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 81.
            case 91:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(81, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            case 92:
                yield return StartCoroutine(ITacticNameShow());
                // The whole decision rests on owner.forts[0]. If the first fort belongs to the
                // Enemy or EnemyAid side, every fort in the list is processed. An empty list, or a
                // first fort on any other side, leads to the spoken line instead.
                if (owner.forts.Count > 0 && (owner.forts[0].side == Sides.Enemy || owner.forts[0].side == Sides.EnemyAid)) {
                    for (int i = owner.forts.Count - 1; i >= 0; i --) {
                        // Camera and text appear only for forts on discovered tiles. Effect 3 with
                        // 3 goes to every fort in the list regardless.
                        if (owner.GetTile(owner.forts[i].point).discover) {
                            yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(owner.forts[i].point)));
                            yield return StartCoroutine(owner.forts[i].TextAnim(tactic.name, 1));
                        }
                        yield return StartCoroutine(owner.forts[i].AddEffect(new TroopEffect(3, 3)));

                    }
                }
                else {
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(commander, LanguageCollect.Instance.GetMenuName(3466), true));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 6 receive effect 82 and a full movement refill.
            case 93:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 6) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(82, 1)));
                        players[i].currentMove = players[i].MaxMove;
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 7 receive effect 83.
            case 94:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 7) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(83, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops whose AblityIds contain 14 receive effect 84.
            case 95:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.AblityIds.Contains(14)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(84, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Targeted tactic. Next applies effect 5 and a 0.3 power loss to every troop in the
            // area, whatever its side.
            case 96:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
            // Own troops of unit.Type 7 receive effect 85.
            case 97:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 7) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(85, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Targeted tactic. Next gives own troops in the area 200 morale.
            case 98:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
            // Every enemy receives effect 5 with 1. Only the text depends on visibility.
            case 99:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = enemys.Count - 1; i >= 0; i --) {
                    if (owner.GetTile(enemys[i].point).discover) {
                        if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid) || !enemys[i].EffectListContain(15)) {
                            yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                            yield return StartCoroutine(enemys[i].TextAnim(tactic.name, 1));
                        }
                    }
                    yield return StartCoroutine(enemys[i].AddEffect(new TroopEffect(5, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 86 with 2.
            case 100:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(86, 2)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Targeted tactic with tip 4047. Next converts an enemy machine on the chosen tile
            // only, through Betray for a time of 3.
            case 101:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4047);
                break;
            // Every own troop gains 0.2 power and 30 morale. The text and the power change run
            // alongside the awaited morale change.
            case 102:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    SoundController.Instance.PlaySound("Effect/Map/supply");
                    StartCoroutine(players[i].TextAnim(tactic.name, 2));
                    StartCoroutine(players[i].ChangePow(0.2));
                    yield return StartCoroutine(players[i].ChangeMo(30));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops of unit.Type 2 that do not yet carry effect 15 receive it with a second
            // argument of 100. Every type-2 troop then shows the text and gains 1 power.
            case 103:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Type == 2) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        // Troops already carrying effect 15 skip the add, the diveShow and
                        // diveTime reset and the stealth sound, but still gain the power.
                        if (!players[i].EffectListContain(15)) {
                            yield return StartCoroutine(players[i].AddEffect(new TroopEffect(15, 100)));
                            // diveShow is set and diveTime reset to 0 right after the effect is
                            // added. The camera is then moved again before the stealth sound
                            // plays.
                            players[i].diveShow = true;
                            players[i].diveTime = 0f;
                            yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                            SoundController.Instance.PlaySound("Effect/Map/stealth");
                        }
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].ChangePow(1));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Enemies that are not retreating lose 30 morale. The loss is applied even where the
            // text is hidden.
            case 104:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = enemys.Count - 1; i >= 0; i --) {
                    if (!enemys[i].isRetreat) {
                        if (owner.GetTile(enemys[i].point).discover) {
                            if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid) || !enemys[i].EffectListContain(15)) {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                                yield return StartCoroutine(enemys[i].TextAnim(tactic.name, 1));
                            }
                        }
                        yield return StartCoroutine(enemys[i].ChangeMo(-30));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with a weapon whose ability.id is 4 receive effect 87.
            case 105:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.id == 4) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.id == 4)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(87, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every enemy loses 0.3 energy, with no retreat or MaxEnergy check. Only the text
            // depends on visibility.
            case 106:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = enemys.Count - 1; i >= 0; i --) {
                    if (owner.GetTile(enemys[i].point).discover) {
                        if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid) || !enemys[i].EffectListContain(15)) {
                            yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                            yield return StartCoroutine(enemys[i].TextAnim(tactic.name, 1));
                        }
                    }
                    yield return StartCoroutine(enemys[i].ChangeEn(-0.3));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with a weapon whose ability.id is 12 receive effect 88.
            case 107:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.id == 12) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.id == 12)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(88, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops whose unit.Kind is 1 receive effect 89.
            case 108:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if (players[i].unit.Kind == 1) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(89, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with a weapon of damageType 1 receive effect 91.
            case 109:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.damageType == 1) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.damageType == 1)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(91, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with a weapon of damageType 3 receive effect 92.
            case 110:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.damageType == 3) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.damageType == 3)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(92, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Own troops with a weapon of damageType 4 receive effect 93.
            case 111:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    if ((players[i].Weapons[0] != null && players[i].Weapons[0].ability.damageType == 4) || (players[i].Weapons[1] != null && players[i].Weapons[1].ability.damageType == 4)) {
                        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                        yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                        yield return StartCoroutine(players[i].AddEffect(new TroopEffect(93, 1)));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 94 and a full movement refill.
            case 112:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(94, 1)));
                    players[i].currentMove = players[i].MaxMove;
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop receives effect 95.
            case 113:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    yield return StartCoroutine(players[i].TextAnim(tactic.name, 0));
                    yield return StartCoroutine(players[i].AddEffect(new TroopEffect(95, 1)));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop gains 0.2 power, with a supply sound and text alongside.
            case 114:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    SoundController.Instance.PlaySound("Effect/Map/supply");
                    StartCoroutine(players[i].TextAnim(tactic.name, 2));
                    yield return StartCoroutine(players[i].ChangePow(0.2));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Every own troop gains 0.3 energy, with no MaxEnergy filter unlike case 3.
            case 115:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = players.Count - 1; i >= 0; i --) {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(players[i].point)));
                    SoundController.Instance.PlaySound("Effect/Map/supply");
                    StartCoroutine(players[i].TextAnim(tactic.name, 2));
                    yield return StartCoroutine(players[i].ChangeEn(0.3));
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Enemies that are not retreating lose 0.1 power. The text is started without waiting,
            // so it overlaps the awaited power change.
            case 116:
                yield return StartCoroutine(ITacticNameShow());
                for (int i = enemys.Count - 1; i >= 0; i --) {
                    if (!enemys[i].isRetreat) {
                        if (owner.GetTile(enemys[i].point).discover) {
                            if ((enemys[i].Side != Sides.Enemy && enemys[i].Side != Sides.EnemyAid) || !enemys[i].EffectListContain(15)) {
                                yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(enemys[i].point)));
                                StartCoroutine(enemys[i].TextAnim(tactic.name, 1));
                            }
                        }
                        yield return StartCoroutine(enemys[i].ChangePow(-0.1));
                    }
                }
                yield return new WaitForSeconds(0.1f);
                owner.ChangeState<BattlePlayerTurnState>();
                break;
            // Targeted tactic. Next takes 30 morale from enemy machines in the area.
            case 117:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
            // Targeted tactic. Next takes 0.2 energy from enemy machines in the area.
            case 118:
                owner.isCamControll = true;
                isSelecting = true;
                owner.ShowTip(4046);
                break;
        }
    }

    /// <summary>
    /// Returns the tiles owner.GetCircle gives for radius 1 with true as the third argument,
    /// keeping only discovered tiles. GetArea uses this for every radius-based preview, check and
    /// effect.
    /// </summary>
    private List<Point> GetCircle(Point point) {
        List<Point> list = owner.GetCircle(point, 1, true);
        // The list is walked backwards so removing an entry never skips the next one. Undiscovered
        // tiles are dropped, so a tile near fog yields fewer points.
        for (int i = list.Count - 1; i >= 0; i --) {
            if (!owner.GetTile(list[i]).discover) {
                list.Remove(list[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Draws one marker prefab per tile of the area around point. attack picks the attackRegion
    /// prefab, and otherwise supplyRegion is used.
    /// </summary>
    private void ShowArea(Point point, bool cross, bool attack) {
        // Old markers are cleared first, so markers from earlier cursor positions or clicks do not
        // pile up.
        owner.ClearActionRange();
        string path = "Prefabs/Battle/MapEffect/";
        if (attack) {
            path += "attackRegion";
        }
        else {
            path += "supplyRegion";
        }
        // Each marker is loaded from Resources and parented to owner.actionRegion with
        // worldPositionStays false. Its localPosition is then the tile position relative to that
        // region.
        foreach (Point p in GetArea(point, cross)) {
            GameObject s = (GameObject)Instantiate(Resources.Load(path));
            s.transform.SetParent(owner.actionRegion, false);
            s.transform.localPosition = BattleController.PointToPostion(p);
        }
    }

    /// <summary>
    /// Turns a centre tile into the tile list a targeted tactic works on. With cross false it is
    /// just the centre tile, with no discovered check. With cross true it is whatever GetCircle
    /// returns, so the discovered filter applies.
    /// </summary>
    private List<Point> GetArea(Point point, bool cross) {
        List<Point> list = new List<Point>(){point};
        if (cross) {
            // The single-point list is discarded here rather than extended, so the result depends
            // entirely on GetCircle's output.
            list = GetCircle(point);
        }
        return list;
    }

    /// <summary>
    /// Live preview for cursor movement. It highlights the tile under the cursor, shows its info
    /// and draws the tactic's area with the right marker type.
    /// </summary>
    private void ShowPoint(Point point) {
        owner.ClearActionRange();
        // owner.CheckPoint decides whether the cursor is on a usable tile. Anything else falls to
        // the else branch, which hides the selection panels.
        if (isSelecting && owner.CheckPoint(point)) {
            owner.ShowTile(point, false);
            owner.tileInfoCtrl.gameObject.SetActive(true);
            // The tileBackNext and troopBackNext sub-panels are hidden before Show fills the info
            // panel for the hovered tile.
            owner.tileInfoCtrl.tileBackNext.SetActive(false);
            owner.tileInfoCtrl.troopBackNext.SetActive(false);
            owner.tileInfoCtrl.Show(point);
            // The area shape and marker type for each targeted id. cross true gives the radius-1
            // area and false only the hovered tile, while attack true gives attackRegion markers
            // and false supplyRegion. Ids without an entry draw no area.
            switch (tacticId) {
                case 12:
                    ShowArea(point, true, true);
                    break;
                case 21:
                    ShowArea(point, true, false);
                    break;
                case 31:
                    ShowArea(point, false, false);
                    break;
                case 33:
                    ShowArea(point, true, false);
                    break;
                case 34:
                    ShowArea(point, true, true);
                    break;
                case 55:
                    ShowArea(point, true, true);
                    break;
                case 60:
                    ShowArea(point, true, true);
                    break;
                case 61:
                    ShowArea(point, true, false);
                    break;
                case 76:
                    ShowArea(point, true, true);
                    break;
                case 77:
                    ShowArea(point, true, false);
                    break;
                case 78:
                    ShowArea(point, false, true);
                    break;
                case 79:
                    ShowArea(point, true, true);
                    break;
                case 81:
                    ShowArea(point, false, false);
                    break;
                case 82:
                    break;
                case 83:
                    break;
                case 84:
                    ShowArea(point, true, true);
                    break;
                case 96:
                    ShowArea(point, true, true);
                    break;
                case 98:
                    ShowArea(point, true, false);
                    break;
                case 101:
                    ShowArea(point, false, true);
                    break;
                case 117:
                    ShowArea(point, true, true);
                    break;
                case 118:
                    ShowArea(point, true, true);
                    break;
            }
        }
        else {
            owner.enemySelect.gameObject.SetActive(false);
            owner.indicator.gameObject.SetActive(false);
            owner.selectGrid.gameObject.SetActive(false);
            owner.tileInfoCtrl.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handles a left click during selection. It validates the tile, previews the area and checks
    /// that at least one troop there suits the tactic. It then asks for confirmation and continues
    /// to Next or ICancel.
    /// </summary>
    private IEnumerator SelectPoint(Point point) {
        if (owner.CheckPoint(point)) {
            // The chosen tile is stored on owner.selectPoint, because Next works around that
            // stored point and not the click argument.
            owner.selectPoint = point;
            owner.tileInfoCtrl.gameObject.SetActive(true);
            owner.tileInfoCtrl.Show(point);
            owner.ShowTile(point, false);
            // Only discovered tiles can be targeted. A click on a hidden tile shows its info but
            // starts no check.
            if (owner.GetTile(point).discover) {
                // can becomes true at the first troop in the area that suits the tactic, and each
                // search stops there. Only one of the id blocks below can match.
                bool can = false;
                // Tactics 12, 101, 117 and 118 need an enemy machine that does not carry effect
                // 15. For example, an area holding only an effect-15 enemy machine leaves can
                // false.
                if (tacticId == 12) {
                    ShowArea(owner.selectPoint, true, true);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && (!owner.GetTile(p).troop.EffectListContain(15) && owner.GetTile(p).troop.unit.Organism == Organism.Machine)) {
                            can = true;
                            break;
                        }
                    }
                }
                // Tactic 21 needs any troop from friends in the radius-1 area.
                if (tacticId == 21) {
                    ShowArea(owner.selectPoint, true, false);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null && friends.Contains(owner.GetTile(p).troop)) {
                            can = true;
                            break;
                        }
                    }
                }
                // Tactic 31 checks only the clicked tile and needs a troop from friends on it.
                if (tacticId == 31) {
                    ShowArea(owner.selectPoint, false, false);
                    foreach (Point p in GetArea(point, false)) {
                        if (owner.GetTile(p).troop != null && friends.Contains(owner.GetTile(p).troop)) {
                            can = true;
                            break;
                        }
                    }
                }
                // Tactic 33 needs a troop from players in the area. Next applies its effect to
                // friends.
                if (tacticId == 33) {
                    ShowArea(owner.selectPoint, true, false);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null && players.Contains(owner.GetTile(p).troop)) {
                            can = true;
                            break;
                        }
                    }
                }
                // Tactic 34 needs an enemy without effect 15, of Organism 1 and with unit.Type
                // other than 13.
                if (tacticId == 34) {
                    ShowArea(owner.selectPoint, true, true);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && (!owner.GetTile(p).troop.EffectListContain(15) && owner.GetTile(p).troop.unit.Organism == 1 && owner.GetTile(p).troop.unit.Type != 13)) {
                            can = true;
                            break;
                        }
                    }
                }
                // Tactic 55 accepts any machine. The side matters only in that an enemy machine
                // carrying effect 15 does not count.
                if (tacticId == 55) {
                    ShowArea(owner.selectPoint, true, true);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null && owner.GetTile(p).troop.unit.Organism == Organism.Machine) {
                            if ((!enemys.Contains(owner.GetTile(p).troop) || !owner.GetTile(p).troop.EffectListContain(15))) {
                                can = true;
                                break;
                            }
                        }
                    }
                }
                // Tactics 60, 76 and 79 need any enemy without effect 15, with no organism or type
                // filter.
                if (tacticId == 60) {
                    ShowArea(owner.selectPoint, true, true);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && !owner.GetTile(p).troop.EffectListContain(15)) {
                            can = true;
                            break;
                        }
                    }
                }
                if (tacticId == 61) {
                    ShowArea(owner.selectPoint, true, false);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null && friends.Contains(owner.GetTile(p).troop)) {
                            can = true;
                            break;
                        }
                    }
                }
                if (tacticId == 76) {
                    ShowArea(owner.selectPoint, true, true);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && !owner.GetTile(p).troop.EffectListContain(15)) {
                            can = true;
                            break;
                        }
                    }
                }
                if (tacticId == 77) {
                    ShowArea(owner.selectPoint, true, false);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null && players.Contains(owner.GetTile(p).troop)) {
                            can = true;
                            break;
                        }
                    }
                }
                // Tactic 78 checks the clicked tile only and accepts any enemy there, with no
                // effect-15 test.
                if (tacticId == 78) {
                    ShowArea(owner.selectPoint, false, true);
                    foreach (Point p in GetArea(point, false)) {
                        if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop)) {
                            can = true;
                            break;
                        }
                    }
                }
                if (tacticId == 79) {
                    ShowArea(owner.selectPoint, true, true);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && !owner.GetTile(p).troop.EffectListContain(15)) {
                            can = true;
                            break;
                        }
                    }
                }
                // Tactic 81 checks the clicked tile only and needs a troop from players.
                if (tacticId == 81) {
                    ShowArea(owner.selectPoint, false, false);
                    foreach (Point p in GetArea(point, false)) {
                        if (owner.GetTile(p).troop != null && players.Contains(owner.GetTile(p).troop)) {
                            can = true;
                            break;
                        }
                    }
                }
                // Tactic 84 needs an enemy without effect 15, with Organism above 0 and unit.Type
                // other than 13.
                if (tacticId == 84) {
                    ShowArea(owner.selectPoint, true, true);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && (!owner.GetTile(p).troop.EffectListContain(15) && owner.GetTile(p).troop.unit.Organism > 0 && owner.GetTile(p).troop.unit.Type != 13)) {
                            can = true;
                            break;
                        }
                    }
                }
                // Tactic 96 accepts any troop in the area except an enemy carrying effect 15.
                if (tacticId == 96) {
                    ShowArea(owner.selectPoint, true, true);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null) {
                            if ((!enemys.Contains(owner.GetTile(p).troop) || !owner.GetTile(p).troop.EffectListContain(15))) {
                                can = true;
                                break;
                            }
                        }
                    }
                }
                // Tactic 98 needs a troop from players in the area.
                if (tacticId == 98) {
                    ShowArea(owner.selectPoint, true, false);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null && players.Contains(owner.GetTile(p).troop)) {
                            can = true;
                            break;
                        }
                    }
                }
                // Tactic 101 applies the test of 12 to the clicked tile alone.
                if (tacticId == 101) {
                    ShowArea(owner.selectPoint, false, true);
                    foreach (Point p in GetArea(point, false)) {
                        if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && (!owner.GetTile(p).troop.EffectListContain(15) && owner.GetTile(p).troop.unit.Organism == Organism.Machine)) {
                            can = true;
                            break;
                        }
                    }
                }
                if (tacticId == 117) {
                    ShowArea(owner.selectPoint, true, true);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && (!owner.GetTile(p).troop.EffectListContain(15) && owner.GetTile(p).troop.unit.Organism == Organism.Machine)) {
                            can = true;
                            break;
                        }
                    }
                }
                if (tacticId == 118) {
                    ShowArea(owner.selectPoint, true, true);
                    foreach (Point p in GetArea(point, true)) {
                        if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && (!owner.GetTile(p).troop.EffectListContain(15) && owner.GetTile(p).troop.unit.Organism == Organism.Machine)) {
                            can = true;
                            break;
                        }
                    }
                }
                // When nothing qualified, the coroutine just ends. isSelecting stays on and the
                // area markers stay drawn, so the player can click another tile.
                if (can) {
                    // A local commander without the faction-officer fallback, as in IGiveUp. It
                    // stays 0 when neither fleet rule applies.
                    int commander = 0;
                    if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null) {
                        commander = owner.playerFleet.commander;
                    }
                    else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null) {
                        commander = owner.playerAidFleet.commander;
                    }
                    // Selection is switched off before the dialog opens, so cursor movement and
                    // further clicks do not redraw or reselect while the player decides.
                    isSelecting = false;
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(commander, LanguageCollect.Instance.GetMenuName(624, LanguageCollect.Instance.GetMenuName(tactic.name)), 612, 12));
                    
                    answer = -1;
                    owner.dialogueCtrl.okButton.onClick.AddListener(() =>
                    {
                        answer = 1;
                    });
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
                    {
                        answer = 0;
                    });
                    // Polls once a frame with no timeout. A right-click in Update also ends the
                    // wait by writing 0.
                    while (answer == -1) {
                        yield return 0;
                    }
                    RemoveTalkListener();
                    // OK commits the tactic through Next. Cancel or a right-click goes through
                    // ICancel back to tile selection, not to the first prompt.
                    if (answer == 1) {
                        yield return StartCoroutine(Next());
                    }
                    else {
                        yield return StartCoroutine(ICancel());
                    }
                }
            }
            else {
                // On an undiscovered tile only the indicator and selectGrid are hidden, and the
                // info panel opened above stays visible.
                owner.indicator.gameObject.SetActive(false);
                owner.selectGrid.gameObject.SetActive(false);
            }
        }
        else {
            // On an invalid point all three selection panels are hidden, matching ShowPoint's else
            // branch.
            owner.indicator.gameObject.SetActive(false);
            owner.selectGrid.gameObject.SetActive(false);
            owner.tileInfoCtrl.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Applies a confirmed targeted tactic around owner.selectPoint, then hands the turn back. The
    /// area is rebuilt with the same GetArea call the check used, so it covers the same tiles
    /// unless discovery changed in between.
    /// </summary>
    private IEnumerator Next() {
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return new WaitForSeconds(0.2f);
        owner.dialogueCtrl.talkUI.SetActive(false);
        // Hides the tip panel that ShowTip brought up when selection began.
        owner.tipBack.gameObject.SetActive(false);
        yield return StartCoroutine(ITacticNameShow());
        // Markers are cleared only after the banner, so the chosen area stays visible while the
        // name plays.
        owner.ClearActionRange();
        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(owner.selectPoint)));
        // Camera control is switched off once the camera reaches the chosen tile, so the player
        // cannot pan during the effect animations.
        owner.isCamControll = false;
        // Converts enemy machines in the area through Betray for a time of 1. There is no
        // effect-15 test here, because Betray removes that effect itself first.
        if (tacticId == 12) {
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && owner.GetTile(p).troop.unit.Organism == Organism.Machine) {
                    yield return StartCoroutine(Betray(owner.GetTile(p).troop, 1));
                }
            }
        }
        else if (tacticId == 21) {
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && friends.Contains(owner.GetTile(p).troop)) {
                    yield return StartCoroutine(owner.GetTile(p).troop.TextAnim(tactic.name, 2));
                    StartCoroutine(owner.GetTile(p).troop.ChangeEn(0.5f));
                    yield return StartCoroutine(owner.GetTile(p).troop.ChangePow(0.5f));
                }
            }
        }
        else if (tacticId == 31) {
            List<Point> list = GetArea(owner.selectPoint, false);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && friends.Contains(owner.GetTile(p).troop)) {
                    yield return StartCoroutine(owner.GetTile(p).troop.TextAnim(tactic.name, 2));
                    yield return StartCoroutine(owner.GetTile(p).troop.ChangePow(1f));
                }
            }
        }
        else if (tacticId == 33) {
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && friends.Contains(owner.GetTile(p).troop)) {
                    yield return StartCoroutine(owner.GetTile(p).troop.TextAnim(tactic.name, 2));
                    yield return StartCoroutine(owner.GetTile(p).troop.AddEffect(new TroopEffect(44, 1)));
                }
            }
        }
        else if (tacticId == 34) {
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && owner.GetTile(p).troop.unit.Organism == 1 && owner.GetTile(p).troop.unit.Type != 13) {
                    yield return StartCoroutine(owner.GetTile(p).troop.TextAnim(tactic.name, 1));
                    yield return StartCoroutine(owner.GetTile(p).troop.AddEffect(new TroopEffect(5, 3)));
                }
            }
        }
        else if (tacticId == 55) {
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && owner.GetTile(p).troop.unit.Organism == Organism.Machine) {
                    yield return StartCoroutine(owner.GetTile(p).troop.TextAnim(tactic.name, 1));
                    yield return StartCoroutine(owner.GetTile(p).troop.AddEffect(new TroopEffect(3, 3)));
                }
            }
        }
        else if (tacticId == 60) {
            List<Point> randomPointA = new List<Point>();
            List<Point> randomPointB = new List<Point>();
            foreach (KeyValuePair<Point, MapTile> pair in owner.tiles) {
                if (pair.Value.troop == null) {
                    randomPointA.Add(pair.Key);
                }
                if (pair.Value.troop == null && !pair.Value.isReef) {
                    randomPointB.Add(pair.Key);
                }
            }
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null) {
                    Troop target = owner.GetTile(p).troop;
                    // Effect 15 is removed first, so a troop that carried it is moved or weakened
                    // without it.
                    if (target.EffectListContain(15)) {
                        yield return StartCoroutine(target.RemoveDive());
                    }
                    // Unit types 8 to 11 take ChangePow(-2f) and stay put. All other units are
                    // moved.
                    if (target.unit.Type >= 8 && target.unit.Type <= 11) {
                        yield return StartCoroutine(target.ChangePow(-2f));
                    }
                    else {
                        Point newPoint = new Point(-1, -1);
                        // Sail units draw from the pool that includes reef tiles, and other units
                        // only from the non-reef pool.
                        if (target.unit.AblityIds.Contains(UnitAbility.Sail)) {
                            newPoint = randomPointA[Random.Range(0, randomPointA.Count)];
                            // Removing the chosen tile from both pools keeps two relocated troops
                            // from sharing a destination.
                            randomPointA.Remove(newPoint);
                            if (randomPointB.Contains(newPoint)) {
                                randomPointB.Remove(newPoint);
                            }
                        }
                        else {
                            newPoint = randomPointB[Random.Range(0, randomPointB.Count)];
                            randomPointB.Remove(newPoint);
                            if (randomPointA.Contains(newPoint)) {
                                randomPointA.Remove(newPoint);
                            }
                        }
                        yield return StartCoroutine(target.TroopTransfer(newPoint));
                    }
                }
            }
        }
        else if (tacticId == 61) {
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && friends.Contains(owner.GetTile(p).troop)) {
                    yield return StartCoroutine(owner.GetTile(p).troop.TextAnim(tactic.name, 2));
                    yield return StartCoroutine(owner.GetTile(p).troop.AddEffect(new TroopEffect(63, 1)));
                }
            }
        }
        else if (tacticId == 76) {
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop)) {
                    yield return StartCoroutine(Betray(owner.GetTile(p).troop, 1));
                }
            }
        }
        else if (tacticId == 77) {
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && players.Contains(owner.GetTile(p).troop)) {
                    yield return StartCoroutine(owner.GetTile(p).troop.TextAnim(tactic.name, 2));
                    yield return StartCoroutine(owner.GetTile(p).troop.AddEffect(new TroopEffect(36, 3)));
                }
            }
        }
        else if (tacticId == 78) {
            List<Point> list = GetArea(owner.selectPoint, false);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop)) {
                    yield return StartCoroutine(owner.GetTile(p).troop.TextAnim(tactic.name, 2));
                    yield return StartCoroutine(owner.GetTile(p).troop.AddEffect(new TroopEffect(72, 1)));
                }
            }
        }
        else if (tacticId == 79) {
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop)) {
                    yield return StartCoroutine(owner.GetTile(p).troop.TextAnim(tactic.name, 2));
                    yield return StartCoroutine(owner.GetTile(p).troop.AddEffect(new TroopEffect(13, 3)));
                }
            }
        }
        else if (tacticId == 81) {
            List<Point> list = GetArea(owner.selectPoint, false);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && players.Contains(owner.GetTile(p).troop)) {
                    StartCoroutine(owner.GetTile(p).troop.TextAnim(tactic.name, 2));
                    yield return StartCoroutine(owner.GetTile(p).troop.ChangePow(1f));
                    bool check = false;
                    // Backward removal over effectList, as in case 22, so Remove never shifts an
                    // entry that is still to be checked.
                    for (int b = owner.GetTile(p).troop.effectList.Count - 1; b >= 0; b --) {
                        TroopEffect effect = owner.GetTile(p).troop.effectList[b];
                        if (effect.effect.badEffect) {
                            owner.GetTile(p).troop.effectList.Remove(effect);
                            check = true;
                        }
                    }
                    if (check) {
                        owner.GetTile(p).troop.CheckBadBuff();
                    }
                    // The shield is refilled to Shield.shieldDurability, and the animation runs
                    // from the value saved just before.
                    if (owner.GetTile(p).troop.Shield != null) {
                        int lastPoint = owner.GetTile(p).troop.currentShieldDurability;
                        owner.GetTile(p).troop.currentShieldDurability = owner.GetTile(p).troop.Shield.shieldDurability;
                        StartCoroutine(owner.GetTile(p).troop.ShowStatusText(LanguageCollect.Instance.GetMenuName(3443), 2));
                        yield return StartCoroutine(owner.GetTile(p).troop.ShieldPointAnim(lastPoint, owner.GetTile(p).troop.currentShieldDurability));
                    }
                }
            }
        }
        else if (tacticId == 84) {
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && owner.GetTile(p).troop.unit.Organism > 0 && owner.GetTile(p).troop.unit.Type != 13) {
                    yield return StartCoroutine(Betray(owner.GetTile(p).troop, 3));
                }
            }
        }
        else if (tacticId == 96) {
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null) {
                    yield return StartCoroutine(owner.GetTile(p).troop.TextAnim(tactic.name, 1));
                    yield return StartCoroutine(owner.GetTile(p).troop.AddEffect(new TroopEffect(5, 1)));
                    yield return StartCoroutine(owner.GetTile(p).troop.ChangePow(-0.3));
                }
            }
        }
        else if (tacticId == 98) {
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && players.Contains(owner.GetTile(p).troop)) {
                    yield return StartCoroutine(owner.GetTile(p).troop.TextAnim(tactic.name, 2));
                    yield return StartCoroutine(owner.GetTile(p).troop.ChangeMo(200));
                }
            }
        }
        else if (tacticId == 101) {
            List<Point> list = GetArea(owner.selectPoint, false);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && owner.GetTile(p).troop.unit.Organism == Organism.Machine) {
                    yield return StartCoroutine(Betray(owner.GetTile(p).troop, 3));
                }
            }
        }
        else if (tacticId == 117) {
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && owner.GetTile(p).troop.unit.Organism == Organism.Machine) {
                    yield return StartCoroutine(owner.GetTile(p).troop.TextAnim(tactic.name, 1));
                    yield return StartCoroutine(owner.GetTile(p).troop.ChangeMo(-30));
                }
            }
        }
        else if (tacticId == 118) {
            List<Point> list = GetArea(owner.selectPoint, true);
            foreach (Point p in list) {
                if (owner.GetTile(p).troop != null && enemys.Contains(owner.GetTile(p).troop) && owner.GetTile(p).troop.unit.Organism == Organism.Machine) {
                    yield return StartCoroutine(owner.GetTile(p).troop.TextAnim(tactic.name, 1));
                    yield return StartCoroutine(owner.GetTile(p).troop.ChangeEn(-0.2));
                }
            }
        }
        // The same short pause and return to BattlePlayerTurnState that every automatic case uses.
        yield return new WaitForSeconds(0.1f);
        owner.ChangeState<BattlePlayerTurnState>();
    }

    /// <summary>
    /// Handles a declined confirmation. The markers are cleared and the dialog closes, then tile
    /// selection resumes.
    /// </summary>
    private IEnumerator ICancel() {
        owner.ClearActionRange();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return new WaitForSeconds(0.2f);
        owner.dialogueCtrl.talkUI.SetActive(false);
        // Selection is re-enabled only after the 0.2 s wait and the dialog closing. The area
        // markers return on the next cursor movement through ShowPoint.
        isSelecting = true;
    }

    /// <summary>
    /// Turns an enemy troop temporarily to the acting side. time is passed as the second argument
    /// of effect 16, and callers use 1 or 3.
    /// </summary>
    private IEnumerator Betray(Troop target, int time) {
        // Effect 15 is removed first through RemoveDive, so the converted troop no longer carries
        // it.
        if (target.EffectListContain(15)) {
            yield return StartCoroutine(target.RemoveDive());
        }
        yield return StartCoroutine(target.TextAnim(tactic.name, 0));
        SoundController.Instance.PlaySound("Effect/UI/join");
        // Effect 16 is applied and awaited before the side fields change. The join sound plays
        // just before it.
        yield return StartCoroutine(target.AddEffect(new TroopEffect(16, time)));
        // tempSide becomes the side whose turn it is, and tempFaction becomes
        // Controller.playFaction.
        target.tempSide = owner.sideTurn[owner.currentSide];
        target.tempFaction = Controller.playFaction;
        // ReActive is called right after the side change, before ShowDirect plays.
        target.ReActive();
        yield return StartCoroutine(target.ShowDirect());
        // owner.CheckFog runs last, after tempSide has changed, so the fog update sees the
        // converted troop on its new side.
        owner.CheckFog();
    }
}
