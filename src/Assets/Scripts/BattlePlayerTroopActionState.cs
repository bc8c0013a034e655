/*
 * Runs the player's targeting and execution step for one troop's chosen weapon or ability, as a
 * state of the battle state machine held in owner. Enter starts Begin, which shows the range and
 * then waits for one of three things: a map click, a facing choice or a yes/no dialogue. Update
 * turns Rewired mouse input into SelectPoint, ShowPoint, the back routines or the direction shot.
 * Confirmed choices go through INext or the fight panel into Action or IWeaponAttack, which run
 * the weapon or ability coroutines and then return to BattlePlayerTurnState or, via CheckBattleEnd
 * and GoEnd, enter BattleEndingState. The flags inState, inDirection and inWeapon plus answer
 * decide which input counts at each moment, while owner.actTroop, actWeapon, actAbility and
 * selectPoint carry the selection between routines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;

/// <summary>
/// The shown code raises at most one of inState, inDirection and inWeapon at a time. Begin sets
/// inState, the direction path clears it before raising inDirection, and SelectPoint clears it
/// before opening the fight panel and raising inWeapon. IBack, IDirectShoot, IWeaponAttack and
/// IWeaponBack each test and clear their flag before their first wait, so a second click during
/// that wait is ignored instead of running the step twice.
/// </summary>
public class BattlePlayerTroopActionState : BattleState
{
    /// <summary>
    /// Cells the current weapon or ability may target, rebuilt on each Begin; SelectPoint only
    /// reacts to clicks on cells in this list. It stays empty for direction-aimed weapons and for
    /// weapon ability 6, because those paths never refill it after the Clear in Begin.
    /// </summary>
    private List<Point> actionPoints = new List<Point>();
    /// <summary>
    /// True while map clicks are accepted for target selection. Update only forwards left clicks,
    /// hover and the right-click back while it is set.
    /// </summary>
    private bool inState;
    /// <summary>
    /// True while a direction-aimed weapon (ability target 3) waits for the player to pick a
    /// facing. Begin spins on this flag, and IDirectShoot or IBack clears it to release that loop.
    /// </summary>
    private bool inDirection;
    /// <summary>
    /// True while the attack preview panel is open. It lets a right click or the panel's cancel
    /// button run IWeaponBack, and it stops IWeaponAttack and IWeaponBack from running twice.
    /// </summary>
    private bool inWeapon;
    /// <summary>
    /// Result of the current two-button dialogue: -1 while waiting, 1 after OK, 0 after cancel. It
    /// starts at the int default of 0, so the right-click cancel branch in Update only fires once a
    /// dialogue has set it to -1.
    /// </summary>
    private int answer;
    /// <summary>
    /// Facing the troop had when the direction prompt opened. A right click restores it, so backing
    /// out leaves the troop turned as it was.
    /// </summary>
    private Directions beginDir;

    /// <summary>
    /// Runs the base entry, then hands control to the Begin coroutine; all targeting setup happens
    /// there so it can wait on dialogues across frames.
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        StartCoroutine(Begin());
    }

    /// <summary>
    /// Sets up one targeting round; ICancel and IWeaponBack call it again to restart. With no
    /// acting troop it waits 0.1 s and returns to BattlePlayerTurnState. Otherwise it resets the
    /// flags, shows the troop's tile, picks the officer who speaks the prompts, and branches. A
    /// direction-aimed weapon (target 3) waits for a facing, and weapon ability 6 asks for
    /// confirmation. Any other weapon or an ability fills actionPoints and shows a tip, leaving
    /// inState true so Update handles the next click.
    /// </summary>
    private IEnumerator Begin()
    {
        if (owner.actTroop != null)
        {
            inState = true;
            inWeapon = false;
            inDirection = false;
            // Sets owner.isCamControll to true. Action and IWeaponAttack set it back to true as
            // well once their close-up camera moves have finished.
            owner.isCamControll = true;
            // Ranges left from an earlier round are cleared before a new one is shown, so a
            // restart through ICancel or IWeaponBack begins from a cleared map.
            owner.ClearActionRange();
            owner.ClearMoveRange();
            actionPoints.Clear();
            owner.tipBack.SetActive(false);
            owner.tileInfoCtrl.gameObject.SetActive(true);
            // The "next" halves of the tile info panel are hidden, so only the acting troop's own
            // tile shows until the cursor moves onto another cell.
            owner.tileInfoCtrl.tileBackNext.SetActive(false);
            owner.tileInfoCtrl.troopBackNext.SetActive(false);
            owner.tileInfoCtrl.Show(owner.actTroop.point);

            // Chooses whose portrait speaks the prompts. It is the commander of the player or
            // player-aid fleet whose side has this turn. In every other case, including when that
            // fleet is null, it falls back to the officer of the faction in
            // Controller.playFaction. SelectPoint repeats the same choice.
            int playerCo = 0;
            if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null)
            {
                playerCo = owner.playerFleet.commander;
            }
            else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null)
            {
                playerCo = owner.playerAidFleet.commander;
            }
            else
            {
                playerCo = Informations.Instance.GetFaction(Controller.playFaction).officer;
            }
            // A weapon takes priority over an ability: owner.actAbility is only read when
            // owner.actWeapon is null.
            if (owner.actWeapon != null)
            {
                owner.ShowWeaponRange(owner.actTroop, owner.actWeapon.ability);

                // Direction-aimed weapons skip cell selection. inState is cleared before the short
                // talk so clicks during the dialogue are not taken as map targets. After the tip,
                // inDirection is raised and this coroutine idles one frame at a time until
                // Update's left click (IDirectShoot) or right click (IBack) clears it.
                if (owner.actWeapon.ability.target == 3)
                {
                    inState = false;

                    string content = LanguageCollect.Instance.GetMenuName(618, LanguageCollect.Instance.GetMenuName(owner.actWeapon.ability.name));
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerCo, content, true));

                    owner.ShowTip(LanguageCollect.Instance.GetMenuName(620, owner.actWeapon.Name));

                    owner.SetFaceSelectColor(owner.actTroop);
                    // beginDir is saved here, before any mouse movement rotates the troop, so a
                    // right click can put the facing back.
                    beginDir = owner.actTroop.dir;
                    inDirection = true;

                    while (inDirection)
                    {
                        yield return 0;
                    }
                }
                else if(owner.actWeapon.ability.id == 6)
                {
                    inState = false;

                    string content = LanguageCollect.Instance.GetMenuName(626);
                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerCo, content, 612, 12));

                    // This is the dialogue pattern used throughout the file. answer becomes -1
                    // only after TalkTwoButton returns, the OK and cancel buttons then write 1 or
                    // 0, and the loop polls once per frame. A right click in Update also ends the
                    // wait by clicking the cancel button. RemoveTalkListener runs after the wait
                    // so these lambdas do not fire for a later dialogue that reuses the same
                    // buttons.
                    answer = -1;
                    owner.dialogueCtrl.okButton.onClick.AddListener(() => {
                        answer = 1;
                    });
                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
                        answer = 0;
                    });

                    owner.ShowTip(4041);
                    while (answer == -1)
                    {
                        yield return 0;
                    }
                    RemoveTalkListener();
                    // On OK, INext runs as its own coroutine and this one ends. On cancel the step
                    // is abandoned: the selection returns to the troop's cell, and after a 0.1 s
                    // pause the talk UI closes and the state goes back to
                    // BattlePlayerTroopControlState.
                    if (answer > 0)
                    {
                        StartCoroutine(INext());
                    }
                    else
                    {
                        RemoveListeners();
                        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");

                        owner.selectPoint = owner.actTroop.point;
                        yield return new WaitForSeconds(0.1f);
                        owner.dialogueCtrl.talkUI.SetActive(false);
                        owner.ChangeState<BattlePlayerTroopControlState>();
                    }
                }
                else
                {
                    // Other weapons compute their target cells here. Target 1 and target 2 get
                    // different tips. Other target values get no tip, but their clicks are still
                    // handled by SelectPoint's enemy-troop branch.
                    actionPoints = owner.GetWeaponRange(owner.actTroop, owner.actWeapon.ability, true);
                    if (owner.actWeapon.ability.target == 1)
                    {
                        owner.ShowTip(LanguageCollect.Instance.GetMenuName(4042, owner.actWeapon.Name));
                    }
                    else if (owner.actWeapon.ability.target == 2)
                    {
                        owner.ShowTip(LanguageCollect.Instance.GetMenuName(4043, owner.actWeapon.Name));
                    }
                }
            }
            else
            {
                // Abilities take their cells from GetAblityRange. Only target 1 (troops CheckEnemy
                // flags) and target 4 (troops it does not flag) have handling in SelectPoint, and
                // only those two get a tip.
                actionPoints = owner.GetAblityRange(owner.actTroop, owner.actAbility, true);

                owner.ShowAblityRange(owner.actTroop, owner.actAbility);

                if (owner.actAbility.target == 1)
                {
                    owner.ShowTip(LanguageCollect.Instance.GetMenuName(4044, LanguageCollect.Instance.GetMenuName(owner.actAbility.name)));
                }
                else if (owner.actAbility.target == 4)
                {
                    owner.ShowTip(LanguageCollect.Instance.GetMenuName(4045, LanguageCollect.Instance.GetMenuName(owner.actAbility.name)));
                }
            }
        }
        else
        {
            // Without an acting troop there is nothing to target, so the state falls back to the
            // player turn after a 0.1 s delay.
            yield return new WaitForSeconds(0.1f);

            owner.ChangeState<BattlePlayerTurnState>();
        }

    }

    /// <summary>
    /// Strips every listener from the shared dialogue buttons, including any added elsewhere. It
    /// runs after each dialogue wait so the next dialogue starts with no leftover handlers.
    /// </summary>
    void RemoveTalkListener()
    {
        owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Polls player 0's Rewired buttons every frame and dispatches by flag. While inState is set,
    /// clicks and hover over UI elements are ignored so panels can be used without picking map
    /// cells, but the right-click back works even over UI. While inDirection is set, mouse motion
    /// re-aims the troop and redraws the range. Otherwise a right click either cancels an open
    /// dialogue (answer -1) or closes the fight panel (inWeapon). Each action starts as a coroutine
    /// and relies on that coroutine's own flag check against repeats.
    /// </summary>
    void Update()
    {
        if (inState)
        {
            if (!EventSystem.current.IsPointerOverGameObject())
            {

                // The left click is tested first, so hover handling is skipped on the frame a
                // click lands.
                if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
                {
                    // The mouse's screen position is turned into a world position by the main
                    // camera and then into a grid cell. SelectPoint checks the cell itself, so
                    // off-map clicks are passed on unfiltered.
                    Point point = BattleController.PostionToPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
                    StartCoroutine(SelectPoint(point));
                }
                else if (ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseX") != 0 ||
                    ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseY") != 0 ||
                    Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
                {
                    Point point = BattleController.PostionToPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
                    ShowPoint(point);
                }
            }
            if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
            {
                StartCoroutine(IBack());
            }
        }
        if (inDirection)
        {
            if (ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseX") != 0 ||
                    ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseY") != 0 ||
                    Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
            {
                Point point = BattleController.PostionToPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
                // GetDirection from the troop's cell to the hovered cell becomes the new facing.
                // The face selector, sprite direction and weapon range are redrawn for it on every
                // mouse move.
                owner.actTroop.dir = DirectionsExtensions.GetDirection(owner.actTroop.point, point);
                owner.SetFaceSelectColor(owner.actTroop);
                StartCoroutine(owner.actTroop.ShowDirect());
                owner.ShowWeaponRange(owner.actTroop, owner.actWeapon.ability);
            }
            if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
            {
                // Restoring beginDir before IBack means backing out does not leave the troop
                // turned toward the last hovered cell.
                owner.actTroop.dir = beginDir;
                StartCoroutine(owner.actTroop.ShowDirect());
                StartCoroutine(IBack());
            }
            else if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
            {
                StartCoroutine(IDirectShoot());
            }
        }
        else
        {
            // answer is -1 only while a two-button dialogue waits, so here a right click stands in
            // for the cancel button. It triggers the button's Click and also sets answer to 0
            // directly, which ends the waiting loop in Begin or SelectPoint.
            if (answer == -1 && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
            {
                owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
                answer = 0;
            }else if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && inWeapon)
            {
                StartCoroutine(IWeaponBack());
            }
        }
    }

    /// <summary>
    /// Clears the flags and the owner's troop, ability and weapon selection, so the next state or a
    /// later entry starts without a stale action. ClearActionRange and hiding tipBack undo what
    /// Begin displayed.
    /// </summary>
    public override void Exit()
    {
        inState = false;
        inWeapon = false;
        inDirection = false;
        owner.actTroop = null;
        owner.actAbility = null;
        owner.actWeapon = null;
        owner.ClearActionRange();
        owner.tipBack.SetActive(false);
        base.Exit();
    }

    /// <summary>
    /// Leaves target or direction selection without acting. Both flags are cleared before the 0.1 s
    /// wait, so a second right click in that window fails the guard and does nothing. The troop's
    /// facing is redrawn, its face selector hidden, selectPoint returned to the troop's cell, and
    /// control passes back to BattlePlayerTroopControlState.
    /// </summary>
    IEnumerator IBack()
    {
        if (inState || inDirection)
        {
            inState = false;
            inDirection = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            StartCoroutine(owner.actTroop.ShowDirect());
            owner.actTroop.faceSelect.gameObject.SetActive(false);

            owner.selectPoint = owner.actTroop.point;
            yield return new WaitForSeconds(0.1f);
            owner.dialogueCtrl.talkUI.SetActive(false);
            owner.ChangeState<BattlePlayerTroopControlState>();
        }
    }

    /// <summary>
    /// Updates the hover preview. A valid cell other than the current selectPoint is shown with
    /// ShowTile. Hovering the troop's own cell hides the comparison panels, and any other cell
    /// fills them through ShowNext. Every other case hides the indicator, selection grid and
    /// comparison panels. That covers off-map cells, the already-selected cell, and hover while
    /// inState is false.
    /// </summary>
    void ShowPoint(Point point)
    {
        if (inState && owner.CheckPoint(point) && owner.selectPoint != point)
        {
            if (owner.actTroop.point == point)
            {
                owner.tileInfoCtrl.tileBackNext.SetActive(false);
                owner.tileInfoCtrl.troopBackNext.SetActive(false);
                owner.ShowTile(point, false);
            }
            else
            {
                owner.tileInfoCtrl.ShowNext(point);
                owner.ShowTile(point, false);
            }
        }
        else
        {
            owner.indicator.gameObject.SetActive(false);
            owner.selectGrid.gameObject.SetActive(false);
            owner.tileInfoCtrl.tileBackNext.SetActive(false);
            owner.tileInfoCtrl.troopBackNext.SetActive(false);
        }
    }

    /// <summary>
    /// Handles a left click on a cell. Off-map clicks do nothing, and the preview refreshes for any
    /// valid cell. Only discovered tiles become owner.selectPoint and go further. Abilities need
    /// the cell in actionPoints and a troop on the right side. Weapons need the cell in
    /// actionPoints; target 2 then confirms a cell, damage type 2 confirms an enemy, and anything
    /// else opens the fight preview. A click that meets none of these leaves inState true, so the
    /// player can click again.
    /// </summary>
    IEnumerator SelectPoint(Point point)
    {
        if (owner.CheckPoint(point))
        {
            int playerCo = 0;
            if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null)
            {
                playerCo = owner.playerFleet.commander;
            }
            else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null)
            {
                playerCo = owner.playerAidFleet.commander;
            }
            else
            {
                playerCo = Informations.Instance.GetFaction(Controller.playFaction).officer;
            }
            owner.tileInfoCtrl.ShowNext(point);
            owner.ShowTile(point, false);
            // owner.GetTile is only reached after CheckPoint has accepted the cell.
            MapTile tile = owner.GetTile(point);

            // Undiscovered tiles are ignored for targeting, although the preview above was still
            // shown for them.
            if (tile.discover)
            {
                // selectPoint is set before the checks below, so even a rejected click moves it.
                // Action and IWeaponAttack later find the target through this value, not through
                // the point argument.
                owner.selectPoint = point;
                if (owner.actAbility != null)
                {
                    if(owner.actAbility.target == 1)
                    {
                        if (actionPoints.Contains(point))
                        {
                            // Target-1 abilities cannot choose an enemy that carries effect 15;
                            // the weapon attack branch below applies the same exclusion.
                            if (tile.troop != null && owner.actTroop.CheckEnemy(tile.troop) && !tile.troop.EffectListContain(15))
                            {
                                // Ability 14 puts the success rate from GetTemptRate into its
                                // confirmation text. On OK, Action calls Tempt; on cancel, ICancel
                                // restarts Begin. The branches for 16, 19, 24 and 33 use the same
                                // dialogue shape with different texts.
                                if (owner.actAbility.id == 14)
                                {
                                    inState = false;

                                    int rate = owner.actTroop.GetTemptRate(tile.troop);
                                    string content = LanguageCollect.Instance.GetMenuName(648, rate.ToString());
                                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerCo, content, 612, 12));

                                    answer = -1;
                                    owner.dialogueCtrl.okButton.onClick.AddListener(() => {
                                        answer = 1;
                                    });
                                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
                                        answer = 0;
                                    });
                                    while (answer == -1)
                                    {
                                        yield return 0;
                                    }
                                    RemoveTalkListener();
                                    if (answer > 0)
                                    {
                                        StartCoroutine(INext());
                                    }
                                    else
                                    {
                                        StartCoroutine(ICancel());
                                    }
                                }
                                else if (owner.actAbility.id == 16)
                                {
                                    inState = false;

                                    // Ability 16 names both the actor and the target in its text;
                                    // Action sends it to Devour.
                                    string content = LanguageCollect.Instance.GetMenuName(649, owner.actTroop.Name, tile.troop.Name);
                                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerCo, content, 612, 12));

                                    answer = -1;
                                    owner.dialogueCtrl.okButton.onClick.AddListener(() => {
                                        answer = 1;
                                    });
                                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
                                        answer = 0;
                                    });
                                    while (answer == -1)
                                    {
                                        yield return 0;
                                    }
                                    RemoveTalkListener();
                                    if (answer > 0)
                                    {
                                        StartCoroutine(INext());
                                    }
                                    else
                                    {
                                        StartCoroutine(ICancel());
                                    }
                                }
                                else if (owner.actAbility.id == 19)
                                {
                                    // Ability 19 only reacts to targets whose unit is a Machine;
                                    // for any other target the click does nothing and inState
                                    // stays true. Text 652 is appended when the target already has
                                    // effect 3.
                                    if (tile.troop.unit.Organism == Organism.Machine)
                                    {
                                        inState = false;

                                        string content = LanguageCollect.Instance.GetMenuName(650);
                                        if (tile.troop.EffectListContain(3))
                                        {
                                            content += "\r\n" + LanguageCollect.Instance.GetMenuName(652);
                                        }
                                        yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerCo, content, 612, 12));

                                        answer = -1;
                                        owner.dialogueCtrl.okButton.onClick.AddListener(() => {
                                            answer = 1;
                                        });
                                        owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
                                            answer = 0;
                                        });
                                        while (answer == -1)
                                        {
                                            yield return 0;
                                        }
                                        RemoveTalkListener();
                                        if (answer > 0)
                                        {
                                            StartCoroutine(INext());
                                        }
                                        else
                                        {
                                            StartCoroutine(ICancel());
                                        }
                                    }
                                } else if (owner.actAbility.id == 24)
                                {
                                    inState = false;

                                    // Ability 24 names the target, and text 653 is appended when
                                    // the target already carries effect 14; Action sends it to
                                    // Lock.
                                    string content = LanguageCollect.Instance.GetMenuName(651, tile.troop.Name);
                                    if (tile.troop.EffectListContain(14))
                                    {
                                        content += "\r\n" + LanguageCollect.Instance.GetMenuName(653);
                                    }
                                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerCo, content, 612, 12));

                                    answer = -1;
                                    owner.dialogueCtrl.okButton.onClick.AddListener(() => {
                                        answer = 1;
                                    });
                                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
                                        answer = 0;
                                    });
                                    while (answer == -1)
                                    {
                                        yield return 0;
                                    }
                                    RemoveTalkListener();
                                    if (answer > 0)
                                    {
                                        StartCoroutine(INext());
                                    }
                                    else
                                    {
                                        StartCoroutine(ICancel());
                                    }
                                }
                                // Ability 33 uses the same GetTemptRate figure as ability 14, with
                                // text 3455; Action sends it to Hypnotize.
                                if(owner.actAbility.id == 33)
                                {
                                    inState = false;

                                    int rate = owner.actTroop.GetTemptRate(tile.troop);
                                    string content = LanguageCollect.Instance.GetMenuName(3455, rate.ToString());
                                    yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerCo, content, 612, 12));

                                    answer = -1;
                                    owner.dialogueCtrl.okButton.onClick.AddListener(() => {
                                        answer = 1;
                                    });
                                    owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
                                        answer = 0;
                                    });
                                    while (answer == -1)
                                    {
                                        yield return 0;
                                    }
                                    RemoveTalkListener();
                                    if (answer > 0)
                                    {
                                        StartCoroutine(INext());
                                    }
                                    else
                                    {
                                        StartCoroutine(ICancel());
                                    }
                                }
                            }
                        }
                    }else if(owner.actAbility.target == 4)
                    {
                        // Target-4 abilities act on troops that CheckEnemy does not flag. For
                        // abilities 2, 3 and 22 the dialogue adds a note when the target is
                        // already at its limit, yet OK still goes ahead.
                        if (actionPoints.Contains(point))
                        {
                            if(tile.troop != null && !owner.actTroop.CheckEnemy(tile.troop))
                            {
                                if(owner.actAbility.id == 2)
                                {
                                    // Ability 2 (Supply in Action) only accepts Machine targets.
                                    // Text 621 is appended when currentEnergy is already at or
                                    // above MaxEnergy, for example 80 of 80.
                                    if(tile.troop.unit.Organism == Organism.Machine)
                                    {
                                        inState = false;

                                        string content = LanguageCollect.Instance.GetMenuName(617, LanguageCollect.Instance.GetMenuName(owner.actAbility.name));
                                        if (tile.troop.currentEnergy >= tile.troop.MaxEnergy)
                                        {
                                            content += "\r\n" + LanguageCollect.Instance.GetMenuName(621);
                                        }
                                        yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerCo, content, 612, 12));

                                        answer = -1;
                                        owner.dialogueCtrl.okButton.onClick.AddListener(() => {
                                            answer = 1;
                                        });
                                        owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
                                            answer = 0;
                                        });
                                        while (answer == -1)
                                        {
                                            yield return 0;
                                        }
                                        RemoveTalkListener();
                                        if (answer > 0)
                                        {
                                            StartCoroutine(INext());
                                        }
                                        else
                                        {
                                            StartCoroutine(ICancel());
                                        }
                                    }
                                    
                                }
                                else if (owner.actAbility.id == 3)
                                {
                                    // Ability 3 (Repair in Action) also only accepts Machine
                                    // targets.
                                    if (tile.troop.unit.Organism == Organism.Machine)
                                    {
                                        inState = false;

                                        // badCheck becomes true on the first effect flagged
                                        // badEffect, or when an equipped shield's durability is
                                        // below its maximum. Text 622 is appended only if neither
                                        // holds. A shield at 30 of 50 durability sets badCheck
                                        // even with no bad effects.
                                        bool badCheck = false;
                                        string content = LanguageCollect.Instance.GetMenuName(617, LanguageCollect.Instance.GetMenuName(owner.actAbility.name));
                                        foreach(TroopEffect effect in tile.troop.effectList)
                                        {
                                            if (effect.effect.badEffect)
                                            {
                                                badCheck = true;
                                                break;
                                            }
                                        }
                                        if(tile.troop.Shield != null && tile.troop.currentShieldDurability < tile.troop.Shield.shieldDurability)
                                        {
                                            badCheck = true;
                                        }
                                        if (!badCheck)
                                        {
                                            content += "\r\n" + LanguageCollect.Instance.GetMenuName(622);
                                        }
                                        yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerCo, content, 612, 12));

                                        answer = -1;
                                        owner.dialogueCtrl.okButton.onClick.AddListener(() => {
                                            answer = 1;
                                        });
                                        owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
                                            answer = 0;
                                        });
                                        while (answer == -1)
                                        {
                                            yield return 0;
                                        }
                                        RemoveTalkListener();
                                        if (answer > 0)
                                        {
                                            StartCoroutine(INext());
                                        }
                                        else
                                        {
                                            StartCoroutine(ICancel());
                                        }
                                    }
                                }
                                else if (owner.actAbility.id == 22)
                                {
                                    // Ability 22 (Heal in Action) needs an Organism value above 0.
                                    // Text 623 is appended when currentPower has already reached
                                    // MaxPower.
                                    if (tile.troop.unit.Organism > 0)
                                    {
                                        inState = false;

                                        string content = LanguageCollect.Instance.GetMenuName(617, LanguageCollect.Instance.GetMenuName(owner.actAbility.name));
                                        if (tile.troop.currentPower >= tile.troop.MaxPower)
                                        {
                                            content += "\r\n" + LanguageCollect.Instance.GetMenuName(623);
                                        }
                                        yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerCo, content, 612, 12));

                                        answer = -1;
                                        owner.dialogueCtrl.okButton.onClick.AddListener(() => {
                                            answer = 1;
                                        });
                                        owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
                                            answer = 0;
                                        });
                                        while (answer == -1)
                                        {
                                            yield return 0;
                                        }
                                        RemoveTalkListener();
                                        if (answer > 0)
                                        {
                                            StartCoroutine(INext());
                                        }
                                        else
                                        {
                                            StartCoroutine(ICancel());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }else if(owner.actWeapon != null && actionPoints.Contains(point)) 
                {
                    // Target-2 weapons aim at a cell whether or not a troop stands there. They go
                    // to a confirmation dialogue (text 616) and then to Action, which dispatches
                    // by weapon id.
                    if (owner.actWeapon.ability.target == 2) {
                        owner.ShowWeaponRange(owner.actTroop, owner.actWeapon.ability);

                        if (actionPoints.Contains(point))
                        {
                            inState = false;

                            string content = LanguageCollect.Instance.GetMenuName(616, LanguageCollect.Instance.GetMenuName(owner.actWeapon.ability.name));
                            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerCo, content, 612, 12));

                            answer = -1;
                            owner.dialogueCtrl.okButton.onClick.AddListener(() => {
                                answer = 1;
                            });
                            owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
                                answer = 0;
                            });
                            while (answer == -1)
                            {
                                yield return 0;
                            }
                            RemoveTalkListener();
                            if (answer > 0)
                            {
                                StartCoroutine(INext());
                            }
                            else
                            {
                                StartCoroutine(ICancel());
                            }
                        }
                        
                    }
                    else if (tile.troop != null&& owner.actTroop.CheckEnemy(tile.troop) && !tile.troop.EffectListContain(15))
                    {
                        inState = false;

                        // Damage-type-2 weapons skip the preview panel. After confirmation (text
                        // 3690), Action handles them; it maps weapon ids 28 and 29 to AttackRam.
                        if (owner.actWeapon.ability.damageType == 2)
                        {
                            string content = LanguageCollect.Instance.GetMenuName(3690, LanguageCollect.Instance.GetMenuName(owner.actWeapon.ability.name));
                            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(playerCo, content, 612, 12));

                            answer = -1;
                            owner.dialogueCtrl.okButton.onClick.AddListener(() => {
                                answer = 1;
                            });
                            owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {
                                answer = 0;
                            });
                            while (answer == -1)
                            {
                                yield return 0;
                            }
                            RemoveTalkListener();
                            if (answer > 0)
                            {
                                StartCoroutine(INext());
                            }
                            else
                            {
                                StartCoroutine(ICancel());
                            }
                        }
                        else
                        {
                            // For every other damage type the preview panel opens. The ambush flag
                            // mirrors the test in IWeaponAttack: the attacker carries effect 15,
                            // or carries effect 31 while using a target-1 weapon whose rangeMax
                            // exceeds 1. Old panel listeners are removed before new ones are
                            // added, so each button fires one handler. inWeapon enables the
                            // right-click and cancel path.
                            owner.fightCheckCtrl.gameObject.SetActive(true);
                            bool ambush = false;
                            if (owner.actTroop.EffectListContain(15) || (owner.actTroop.EffectListContain(31) && owner.actWeapon.ability.target == 1 && owner.actWeapon.ability.rangeMax > 1)) {
                                ambush = true;
                            }
                            owner.tileInfoCtrl.gameObject.SetActive(false);
                            owner.tipBack.SetActive(false);
                            owner.fightCheckCtrl.AttackShow(owner.actTroop, tile.troop, owner.actWeapon,ambush);
                            owner.fightCheckCtrl.fightButton.onClick.RemoveAllListeners();
                            owner.fightCheckCtrl.cancelButton.onClick.RemoveAllListeners();
                            owner.fightCheckCtrl.fightButton.onClick.AddListener(() => {
                                StartCoroutine(IWeaponAttack());
                            });
                            owner.fightCheckCtrl.cancelButton.onClick.AddListener(() => {
                                StartCoroutine(IWeaponBack());
                            });
                            inWeapon = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the troop's facing straight to dir, but only for a direction-aimed weapon while the
    /// facing prompt is open. It then refreshes the face selector, the sprite direction and the
    /// range preview.
    /// </summary>
    void ChooseDir(Directions dir)
    {
        if (owner.actWeapon != null&& owner.actWeapon.ability.target == 3)
        {
            if (inDirection)
            {
                owner.actTroop.dir = dir;
                owner.SetFaceSelectColor(owner.actTroop);
                StartCoroutine(owner.actTroop.ShowDirect());

                if (owner.actWeapon != null && owner.actWeapon.ability.target == 3)
                {
                    owner.ShowWeaponRange(owner.actTroop, owner.actWeapon.ability);
                }
            }
        }
    }

    /// <summary>
    /// Fires the direction-aimed weapon. inDirection is cleared first, which blocks repeat clicks
    /// and also ends Begin's waiting loop. The range is cleared and Action runs with the chosen
    /// facing, because Action does not re-aim target-3 weapons.
    /// </summary>
    IEnumerator IDirectShoot()
    {
        if (owner.actWeapon != null && owner.actWeapon.ability.target == 3)
        {
            if (inDirection)
            {
                inDirection = false;
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                yield return new WaitForSeconds(0.1f);
                owner.actTroop.faceSelect.gameObject.SetActive(false);

                owner.ClearActionRange();
                yield return StartCoroutine(Action());
            }
        }
    }

    /// <summary>
    /// Shared continuation after an OK: plays the confirm sound, waits 0.1 s, closes the dialogue,
    /// clears the range and waits for Action, which ends by changing state.
    /// </summary>
    IEnumerator INext()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return new WaitForSeconds(0.1f);
        owner.dialogueCtrl.talkUI.SetActive(false);
        owner.ClearActionRange();
        yield return StartCoroutine(Action());
    }

    /// <summary>
    /// Shared continuation after a cancel inside a targeting round. The selection and tile info
    /// return to the acting troop and Begin runs again, restoring inState and rebuilding
    /// actionPoints. The player stays in this state, unlike with IBack.
    /// </summary>
    IEnumerator ICancel()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return new WaitForSeconds(0.1f);
        owner.dialogueCtrl.talkUI.SetActive(false);

        owner.selectPoint = owner.actTroop.point;
        owner.tileInfoCtrl.Show(owner.actTroop.point);
        owner.tileInfoCtrl.tileBackNext.SetActive(false);
        owner.tileInfoCtrl.troopBackNext.SetActive(false);
        owner.ShowTile(owner.actTroop.point, true);
        StartCoroutine(Begin());
    }

    /// <summary>
    /// Carries out the confirmed action against owner.selectPoint. Except for direction-aimed
    /// weapons, the troop first turns toward the target cell. Abilities dispatch on actAbility.id
    /// to the troop's own coroutine. Weapons with rangeType 5 go to Torpedo; the rest dispatch on
    /// ability id, and ids 5, 16 and 17 do nothing here. Afterwards the camera size resets to 2,
    /// camera control is restored, and the battle either goes on with BattlePlayerTurnState or ends
    /// through GoEnd.
    /// </summary>
    IEnumerator Action()
    {
        owner.tipBack.SetActive(false);
        owner.tileInfoCtrl.gameObject.SetActive(false);
        // tile is read before anything moves, so ability and ram targets are whatever troop stood
        // on selectPoint at confirmation. For cell-aimed weapons the tile may be empty; those
        // routines do not use tile.troop.
        MapTile tile = owner.GetTile(owner.selectPoint);

        if (owner.actWeapon == null || owner.actWeapon.ability.target != 3)
        {
            owner.actTroop.dir = DirectionsExtensions.GetDirection(owner.actTroop.point, owner.selectPoint);
            yield return StartCoroutine(owner.actTroop.ShowDirect());

            owner.actTroop.floatShow.enabled = false;
        }

        if(owner.actAbility != null)
        {
            // The camera closes in on the actor before the effect plays. Yielding the enumerator
            // makes Unity finish that move before this coroutine goes on.
            yield return owner.MoveCloseCam(owner.actTroop.point);
            switch (owner.actAbility.id)
            {
                case 2:
                    yield return StartCoroutine(owner.actTroop.Supply(tile.troop));
                    break;
                case 3:
                    yield return StartCoroutine(owner.actTroop.Repair(tile.troop));
                    break;
                case 14:
                    yield return StartCoroutine(owner.actTroop.Tempt(tile.troop));
                    break;
                case 16:
                    yield return StartCoroutine(owner.actTroop.Devour(tile.troop));
                    break;
                case 19:
                    yield return StartCoroutine(owner.actTroop.Virus(tile.troop));
                    break;
                case 22:
                    yield return StartCoroutine(owner.actTroop.Heal(tile.troop));
                    break;
                case 24:
                    yield return StartCoroutine(owner.actTroop.Lock(tile.troop));
                    break;
                case 33:
                    yield return StartCoroutine(owner.actTroop.Hypnotize(tile.troop));
                    break;
            }
            Camera.main.orthographicSize = 2f;
            owner.isCamControll = true;
        }
        else
        {
            yield return owner.MoveCloseCam(owner.actTroop.point);
            // rangeType 5 is checked before the id switch, so any weapon with that range type goes
            // to Torpedo whatever its id.
            if (owner.actWeapon.ability.rangeType == 5) {
                yield return StartCoroutine(Torpedo());
            }
            else
            {
                switch (owner.actWeapon.ability.id)
                {
                    case 2:
                        yield return StartCoroutine(StarKiller());
                        break;
                    case 3:
                        yield return StartCoroutine(NuclearBomb(owner.selectPoint));
                        break;
                    case 4:
                        yield return StartCoroutine(BlackHole(owner.selectPoint));
                        break;
                    case 5:
                    case 16:
                    case 17:
                        break;
                    case 6:
                        yield return StartCoroutine(SelfDestruct());
                        break;
                    case 13:
                    case 14:
                        yield return StartCoroutine(Bombard(owner.selectPoint));
                        break;
                    case 15:
                        yield return StartCoroutine(HammerFall(owner.selectPoint));
                        break;
                    case 18:
                        yield return StartCoroutine(DragonFire());
                        break;
                    case 28:
                    case 29:
                        yield return StartCoroutine(AttackRam(owner.actTroop, tile.troop));
                        break;
                }
            }
            // Weapon coroutines such as NuclearBomb set owner.actTroop to null when the actor is
            // gone, so only camera settings are touched after the switch.
            Camera.main.orthographicSize = 2f;
            owner.isCamControll = true;
        }

        // The battle-end check runs after every action, so a kill that empties a side ends the
        // battle at once instead of returning to the turn.
        if (!CheckBattleEnd())
        {
            owner.ChangeState<BattlePlayerTurnState>();
        }
        else
        {
            GoEnd();
        }
    }

    /// <summary>
    /// Runs the attack confirmed on the preview panel. The inWeapon guard and the removal of both
    /// panel listeners stop a second press from starting another attack during the waits. After
    /// facing the target and a marker flight from attacker to target, one exchange is chosen in
    /// this order: ambush, shield interception, counter with the target's first or second weapon,
    /// or a plain dodge-checked attack. A follow-up strike may then run, and the battle-end check
    /// decides the next state.
    /// </summary>
    IEnumerator IWeaponAttack()
    {
        if (inWeapon)
        {
            inWeapon = false;
            owner.fightCheckCtrl.fightButton.onClick.RemoveAllListeners();
            owner.fightCheckCtrl.cancelButton.onClick.RemoveAllListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.1f);
            owner.fightCheckCtrl.gameObject.SetActive(false);
            owner.indicator.gameObject.SetActive(false);
            owner.selectGrid.gameObject.SetActive(false);
            owner.ClearActionRange();
            Troop targetTroop = owner.GetTile(owner.selectPoint).troop;

            // num is the attacker's weapon slot: 1 when actWeapon's ability id matches the second
            // weapon's, otherwise 0. If both slots share an ability id, slot 1 is chosen.
            int num = 0;
            if (owner.actTroop.Weapons[1] != null)
            {
                if (owner.actWeapon.ability.id == owner.actTroop.Weapons[1].ability.id)
                {
                    num = 1;
                }
            }

            owner.actTroop.dir = DirectionsExtensions.GetDirection(owner.actTroop.point, owner.selectPoint);
            yield return StartCoroutine(owner.actTroop.ShowDirect());
            yield return StartCoroutine(owner.MoveCloseCam(owner.actTroop.point));

            // enemySelect is placed on the attacker and moved to the target over 0.2 s. The 0.3 s
            // wait outlasts that move before the marker is hidden.
            owner.enemySelect.localPosition = BattleController.PointToPostion(owner.actTroop.point);
            owner.enemySelect.gameObject.SetActive(true);
            owner.enemySelect.MoveToLocal(BattleController.PointToPostion(owner.selectPoint), 0.2f);
            yield return new WaitForSeconds(0.3f);
            owner.enemySelect.gameObject.SetActive(false);

            // Facing is computed once, before any hits. It is only used by the rule that blocks
            // counters from behind.
            Facings facing = FacingsExtensions.GetFacing(owner.actTroop, targetTroop);

            // Each of the weapon's count shots is rolled. Random.Range(0, 100) gives 0 to 99, so a
            // CheckHit of 70 hits on 70 of the 100 values; rolls of 12, 85 and 40 give [1, 0, 1].
            // Ambush receives that list and never runs into shields or counters.
            if (owner.actTroop.EffectListContain(15) || (owner.actTroop.EffectListContain(31) && owner.actWeapon.ability.target == 1 && owner.actWeapon.ability.rangeMax > 1))
            {
                List<int> hitCounts = new List<int>();
                for (int i = 0; i < owner.actWeapon.count; i++)
                {
                    if (Random.Range(0, 100) < owner.actTroop.CheckHit(targetTroop, owner.actWeapon, false, false))
                    {
                        hitCounts.Add(1);
                    }
                    else
                    {
                        hitCounts.Add(0);
                    }
                }
                yield return StartCoroutine(owner.actTroop.Ambush(targetTroop, num, hitCounts));
            }
            else if (owner.actWeapon.ability.damageType == 3 && targetTroop.Shield != null && targetTroop.Shield.id == 47 && !targetTroop.EffectListContain(5) && 
                !targetTroop.EffectListContain(10) && !targetTroop.EffectListContain(3) && !targetTroop.EffectListContain(12) && targetTroop.currentEnergy >= targetTroop.Shield.energy)
            {
                yield return StartCoroutine(AttackEnemyShield());
            }
            else if (owner.actWeapon.ability.damageType == 4 && targetTroop.Shield != null && targetTroop.Shield.id == 48 && !targetTroop.EffectListContain(5) && 
                !targetTroop.EffectListContain(11) && !targetTroop.EffectListContain(3) && !targetTroop.EffectListContain(12) && targetTroop.currentEnergy >= targetTroop.Shield.energy)
            {
                yield return StartCoroutine(AttackEnemyShield());
            }
            else if (owner.actWeapon.ability.damageType != 2 && owner.actWeapon.ability.damageType != 7 && targetTroop.Shield != null && targetTroop.Shield.id == 45 && !targetTroop.EffectListContain(5) &&
                !targetTroop.EffectListContain(8) && !targetTroop.EffectListContain(3) && !targetTroop.EffectListContain(12) && targetTroop.currentEnergy >= targetTroop.Shield.energy)
            {
                yield return StartCoroutine(AttackEnemyShield());
            }
            else
            {
                // The target counters with its first weapon only if all of these hold. The weapon
                // exists with target 1 and the target can pay its energy. The target lacks effects
                // 3, 5, 6 and 12. A damage-type-7 weapon needs an attacker whose unit has nonzero
                // EnergyMax. The attack is not from behind unless the target's unit has ability
                // 18. The attacker is not a type-7 unit with effect 47, and stands inside that
                // weapon's range. The second weapon is then tried with effect 7 in place of 6.
                if (targetTroop.Weapons[0] != null && targetTroop.Weapons[0].ability.target == 1 && targetTroop.currentEnergy >= targetTroop.Weapons[0].Energy
                    && !targetTroop.EffectListContain(3) && !targetTroop.EffectListContain(5) && !targetTroop.EffectListContain(6) && !targetTroop.EffectListContain(12) &&
                    (targetTroop.Weapons[0].ability.damageType != 7 || owner.actTroop.unit.EnergyMax != 0) && (facing != Facings.Back || targetTroop.unit.AblityIds.Contains(18))
                    && !(owner.actTroop.EffectListContain(47) && owner.actTroop.unit.Type == 7)
                    && owner.GetWeaponRange(targetTroop, targetTroop.Weapons[0].ability, true).Contains(owner.actTroop.point))
                {
                    yield return StartCoroutine(AttackEnemyCounter(0));
                }
                else if (targetTroop.Weapons[1] != null && targetTroop.Weapons[1].ability.target == 1 && targetTroop.currentEnergy >= targetTroop.Weapons[1].Energy
                    && !targetTroop.EffectListContain(3) && !targetTroop.EffectListContain(5) && !targetTroop.EffectListContain(7) && !targetTroop.EffectListContain(12) &&
                    (targetTroop.Weapons[1].ability.damageType != 7 || owner.actTroop.unit.EnergyMax != 0) && (facing != Facings.Back || targetTroop.unit.AblityIds.Contains(18))
                    && !(owner.actTroop.EffectListContain(47) && owner.actTroop.unit.Type == 7)
                    && owner.GetWeaponRange(targetTroop, targetTroop.Weapons[1].ability, true).Contains(owner.actTroop.point))
                {
                    yield return StartCoroutine(AttackEnemyCounter(1));
                }
                else
                {
                    // With neither a shield nor a counter available, the attack resolves as a
                    // dodge-checked strike.
                    yield return StartCoroutine(AttackEnemyDodge());
                }
            }


            // A follow-up strike needs these conditions. Both troops are still present, and the
            // attacker has energy for the same slot. That slot is not blocked (effect 6 for slot
            // 0, effect 7 for slot 1), there is no effect 12, and the target is still in range.
            // One of the listed effect-and-unit combinations must also hold. The follow-up is
            // always an ambush or a dodge-checked strike; shields and counters are not checked
            // again.
            if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat)
            {
                if(!targetTroop.isDestory && !targetTroop.isRetreat)
                {
                    if(owner.actTroop.currentEnergy >= owner.actWeapon.Energy)
                    {
                        if((num == 0 && !owner.actTroop.EffectListContain(6)) || (num == 1 && !owner.actTroop.EffectListContain(7))) {
                            if (!owner.actTroop.EffectListContain(12))
                            {
                                if (owner.GetWeaponRange(owner.actTroop, owner.actTroop.Weapons[num].ability, true).Contains(targetTroop.point))
                                {
                                    // actWeapon is reassigned from the slot, so the conditions
                                    // below and AttackEnemyDodge read that slot's weapon.
                                    owner.actWeapon = owner.actTroop.Weapons[num];
                                    if ((owner.actTroop.EffectListContain(40) && owner.actWeapon.ability.damageType == 4) 
                                        || (owner.actTroop.EffectListContain(41) && owner.actWeapon.ability.damageType == 1 && owner.actTroop.unit.Type == 6)
                                        || (owner.actTroop.EffectListContain(56) && owner.actTroop.unit.Type == 7) 
                                        || (owner.actTroop.EffectListContain(59) && owner.actWeapon.ability.id == 5)
                                        || (owner.actTroop.EffectListContain(68) && owner.actWeapon.ability.damageType == 1 && owner.actTroop.unit.Organism > 0)
                                        || (owner.actTroop.EffectListContain(70) || owner.actTroop.EffectListContain(76)))
                                    {
                                        owner.enemySelect.localPosition = BattleController.PointToPostion(owner.actTroop.point);
                                        owner.enemySelect.gameObject.SetActive(true);
                                        owner.enemySelect.MoveToLocal(BattleController.PointToPostion(owner.selectPoint), 0.2f);
                                        yield return new WaitForSeconds(0.3f);
                                        owner.enemySelect.gameObject.SetActive(false);
                                        if (owner.actTroop.EffectListContain(15) || (owner.actTroop.EffectListContain(31) && owner.actWeapon.ability.target == 1 && owner.actWeapon.ability.rangeMax > 1))
                                        {
                                            List< int> hitCounts = new List<int>();
                                            for (int i = 0; i < owner.actWeapon.count; i++)
                                            {
                                                if (Random.Range(0, 100) < owner.actTroop.CheckHit(targetTroop, owner.actWeapon, false, false))
                                                {
                                                    hitCounts.Add(1);
                                                }
                                                else
                                                {
                                                    hitCounts.Add(0);
                                                }
                                            }
                                            yield return StartCoroutine(owner.actTroop.Ambush(targetTroop, num, hitCounts));
                                        }
                                        else
                                        {
                                            yield return StartCoroutine(AttackEnemyDodge());
                                        }

                                        // After the follow-up, effect 70 calls ChangePow(-0.2) on
                                        // the attacker. Otherwise effect 76 shows the name of unit
                                        // effect 1 and adds TroopEffect(1, 3). When both effects
                                        // are present only effect 70 applies.
                                        if (owner.actTroop.EffectListContain(70)) {
                                            yield return StartCoroutine(owner.actTroop.ChangePow(-0.2));
                                        }else if (owner.actTroop.EffectListContain(76))
                                        {
                                            yield return StartCoroutine(owner.actTroop.TextAnim(Informations.Instance.GetUnitEffect(1).name,1));
                                            yield return StartCoroutine(owner.actTroop.AddEffect(new TroopEffect(1,3)));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }




            }
            // Camera size and control are restored whether or not a follow-up happened. This also
            // runs when the attacker was destroyed, since owner.actTroop is not read here.
            Camera.main.orthographicSize = 2f;
            owner.isCamControll = true;
            if (!CheckBattleEnd())
            {
                owner.ChangeState<BattlePlayerTurnState>();
            }
            else
            {
                GoEnd();
            }
        }
    }

    /// <summary>
    /// Closes the attack preview without attacking, from the cancel button or a right click.
    /// Listeners are removed at once so the panel's buttons cannot fire during the 0.1 s wait. The
    /// selection then returns to the actor and Begin restarts targeting with inState true.
    /// </summary>
    IEnumerator IWeaponBack()
    {
        if (inWeapon)
        {
            inWeapon = false;
            owner.fightCheckCtrl.fightButton.onClick.RemoveAllListeners();
            owner.fightCheckCtrl.cancelButton.onClick.RemoveAllListeners();

            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.1f);
            owner.fightCheckCtrl.gameObject.SetActive(false);

            owner.selectPoint = owner.actTroop.point;
            owner.tileInfoCtrl.Show(owner.actTroop.point);
            owner.tileInfoCtrl.tileBackNext.SetActive(false);
            owner.tileInfoCtrl.troopBackNext.SetActive(false);
            owner.ShowTile(owner.actTroop.point, true);
            StartCoroutine(Begin());
        }
    }

    /// <summary>
    /// Resolves an attack into a shield. num is the attacker's slot, found as in IWeaponAttack.
    /// Hits are rolled per shot with CheckHit(..., false, false). The routine depends on the
    /// defender's shield id: 47, 48, or the general AttackShield, which IWeaponAttack only reaches
    /// for shield 45.
    /// </summary>
    IEnumerator AttackEnemyShield()
    {
        Troop attack = owner.actTroop;
        Troop defence = owner.GetTile(owner.selectPoint).troop;

        int num = 0;
        if (owner.actTroop.Weapons[1] != null)
        {
            if (owner.actWeapon.ability.id == attack.Weapons[1].ability.id)
            {
                num = 1;
            }
        }

        List<int> hitCounts = new List<int>();
        for (int i = 0; i < owner.actWeapon.count; i++)
        {
            if (Random.Range(0, 100) < attack.CheckHit(defence, owner.actWeapon, false, false))
            {
                hitCounts.Add(1);
            }
            else
            {
                hitCounts.Add(0);
            }
        }

        if (defence.Shield.id == 47)
        {
            yield return StartCoroutine(attack.AttackBeemField(defence, num, hitCounts));
        }
        else if (defence.Shield.id == 48)
        {
            yield return StartCoroutine(attack.AttackMagneticField(defence, num, hitCounts));
        }
        else
        {
            yield return StartCoroutine(attack.AttackShield(defence, num, hitCounts));
        }
    }

    /// <summary>
    /// Plain attack used when neither a shield nor a counter applies. It differs from the counter
    /// path by passing true as the third argument to CheckHit and to AttackNormal; the per-shot
    /// roll that builds the hit list is the same.
    /// </summary>
    IEnumerator AttackEnemyDodge()
    {
        Troop attack = owner.actTroop;
        Troop defence = owner.GetTile(owner.selectPoint).troop;

        int num = 0;
        if (owner.actTroop.Weapons[1] != null)
        {
            if (owner.actWeapon.ability.id == attack.Weapons[1].ability.id)
            {
                num = 1;
            }
        }

        List<int> hitCounts = new List<int>();
        for (int i = 0; i < owner.actWeapon.count; i++)
        {
            if (Random.Range(0, 100) < attack.CheckHit(defence, owner.actWeapon, true, false))
            {
                hitCounts.Add(1);
            }
            else
            {
                hitCounts.Add(0);
            }
        }
        yield return StartCoroutine(owner.actTroop.AttackNormal(defence, num, true, false, hitCounts));
    }

    /// <summary>
    /// num is the defender's weapon slot chosen by IWeaponAttack; secondNum is the attacker's slot,
    /// found as elsewhere. The attacker strikes first. The defender replies only if it is still
    /// present, lacks effect 12 and can still pay that weapon's energy. Before replying it turns to
    /// face the attacker and the marker moves back to the attacker over 0.2 s.
    /// </summary>
    IEnumerator AttackEnemyCounter(int num)
    {
        Troop attack = owner.actTroop;
        Troop defence = owner.GetTile(owner.selectPoint).troop;

        int secondNum = 0;
        if (owner.actTroop.Weapons[1] != null)
        {
            if (owner.actWeapon.ability.id == attack.Weapons[1].ability.id)
            {
                secondNum = 1;
            }
        }

        List<int> hitCounts = new List<int>();
        for (int i = 0; i < owner.actWeapon.count; i++)
        {
            if (Random.Range(0, 100) < attack.CheckHit(defence, owner.actWeapon, false, false))
            {
                hitCounts.Add(1);
            }
            else
            {
                hitCounts.Add(0);
            }
        }

        yield return StartCoroutine(attack.AttackNormal(defence, secondNum, false, false,hitCounts));

        if (!defence.isDestory && !defence.isRetreat && !defence.EffectListContain(12) && defence.currentEnergy >= defence.Weapons[num].Energy ) {
            defence.dir = DirectionsExtensions.GetDirection(defence.point, attack.point);
            yield return StartCoroutine(defence.SetSprite());
            owner.enemySelect.MoveToLocal(BattleController.PointToPostion(attack.point), 0.2f);
            yield return new WaitForSeconds(0.3f);

            // The hit list is reused for the reply: it is cleared and refilled with one roll per
            // shot of the defender's weapon, using the defender's CheckHit against the attacker.
            hitCounts.Clear();
            for (int i = 0; i < defence.Weapons[num].count; i++)
            {
                if (Random.Range(0, 100) < defence.CheckHit(attack, defence.Weapons[num], false, false))
                {
                    hitCounts.Add(1);
                }
                else
                {
                    hitCounts.Add(0);
                }
            }

            // A damage-type-2 reply rams through AttackRam with true instead of the normal attack,
            // and the hit list is not used on that path.
            if (defence.Weapons[num].ability.damageType == 2)
            {
                yield return StartCoroutine(defence.AttackRam(attack, true));
            }
            else
            {
                yield return StartCoroutine(defence.AttackNormal(attack, num, false, true, hitCounts));
            }
        }
    }

    /// <summary>
    /// Launches a torpedo from the cell in front of the actor. The actor spends the weapon's
    /// energy, plays the launch, is marked reload, and fog is checked again. If the front cell
    /// holds a troop, a torpedo unit is spawned, placed over that troop and detonated there. If the
    /// cell is empty, the torpedo is spawned on it and advances up to two more cells, detonating on
    /// the first troop it meets or vanishing at the map edge. The actor's action then ends, or
    /// owner.actTroop is cleared if it is gone.
    /// </summary>
    public IEnumerator Torpedo()
    {
        // A new Point is built from the actor's coordinates and then shifted. South lowers y,
        // North raises it, East raises x and West lowers it. An actor at (4, 7) facing East aims
        // at (5, 7).
        Point point = new Point(owner.actTroop.point.x, owner.actTroop.point.y);
        switch (owner.actTroop.dir)
        {
            case Directions.South:
                point.y -= 1;
                break;
            case Directions.East:
                point.x += 1;
                break;
            case Directions.North:
                point.y += 1;
                break;
            case Directions.West:
                point.x -= 1;
                break;
        }

        // Weapon ids 33 to 38 select which unit to spawn as the torpedo, and 37 and 38 also pass
        // activeReload as false to the launch show. Any other id keeps unit 129 with activeReload
        // true.
        int weaponId = owner.actWeapon.ability.id;
        int UnitId = 129;
        bool activeReload = true;
        switch (weaponId)
        {
            case 33:
                UnitId = 129;
                break;
            case 34:
                UnitId = 130;
                break;
            case 35:
                UnitId = 131;
                break;
            case 36:
                UnitId= 132;
                break;
            case 37:
                UnitId = 148;
                activeReload = false;
                break;
            case 38:
                UnitId = 149;
                activeReload = false;
                break;
        }

        // The spawned unit belongs to the fleet of the side whose turn it is. If that side is none
        // of the four cases, playerFleet is kept.
        Fleet unitFleet = owner.playerFleet;
        switch (owner.sideTurn[owner.currentSide])
        {
            case Sides.Player:
                unitFleet = owner.playerFleet;
                break;
            case Sides.PlayerAid:
                unitFleet = owner.playerAidFleet;
                break;
            case Sides.Enemy:
                unitFleet = owner.enemyFleet;
                break;
            case Sides.EnemyAid:
                unitFleet = owner.enemyAidFleet;
                break;
        }

        // Energy is deducted before the animation. EnergyAnim is started without waiting, so it
        // plays alongside ITorpedoShow.
        int beginEn = owner.actTroop.currentEnergy;
        owner.actTroop.currentEnergy -= owner.actWeapon.Energy;
        StartCoroutine(owner.actTroop.EnergyAnim(beginEn,owner.actTroop.currentEnergy));
        yield return StartCoroutine(owner.actTroop.ITorpedoShow(activeReload));
        owner.actTroop.reload = true;
        yield return StartCoroutine(owner.actTroop.SetSprite());
        owner.CheckFog();

        if (owner.CheckPoint(point))
        {
            if (owner.GetTile(point).troop != null)
            {
                // The torpedo is settled at (-10, -10), then only its transform is moved onto the
                // target troop. Its sprite sorting order is 4 × (x − y) of the target cell, so (5,
                // 7) gives -8. launchTroop holds the actor so BeTorpedo receives the launcher.
                Unit unit = new Unit(UnitId, 0, unitFleet,false);

                Troop torpedo = owner.SettleUnit(unit, new Point(-10, -10), owner.actTroop.dir, owner.sideTurn[owner.currentSide],false);
                torpedo.launchTroop = owner.actTroop;

                Troop targetTroop = owner.GetTile(point).troop;
                torpedo.transform.localPosition = targetTroop.transform.localPosition;
                torpedo.unitSprites[0].GetComponent<SpriteRenderer>().sortingOrder = 4 * (point.x - point.y);
                int ourWeaponId = torpedo.Weapons[0].ability.id;
                yield return StartCoroutine(torpedo.TorpedoBlust());
                // A torpedo whose first weapon is 42 hits every troop in the radius-1 circle
                // around the impact cell (GetCircle with true); any other weapon hits only the
                // target.
                if (ourWeaponId == 42)
                {
                    List<Point> bombs = owner.GetCircle(point, 1, true);
                    foreach (Point bomb in bombs)
                    {
                        if (owner.GetTile(bomb).troop != null)
                        {
                            yield return StartCoroutine(owner.GetTile(bomb).troop.BeTorpedo(ourWeaponId, torpedo.launchTroop));
                        }
                    }
                }
                else
                {
                    yield return StartCoroutine(targetTroop.BeTorpedo(ourWeaponId, torpedo.launchTroop));
                }
                // A surviving target of unit type 9, 10 or 11 then detonates too through its own
                // TorpedoBlust. If its first weapon is 42, it hits the same circle, still passing
                // the original launcher to BeTorpedo.
                if (!targetTroop.isDestory && !targetTroop.isRetreat && (targetTroop.unit.Type == 9 || targetTroop.unit.Type == 10 || targetTroop.unit.Type == 11))
                {
                    int targetWeaponId = targetTroop.Weapons[0].ability.id;
                    yield return StartCoroutine(targetTroop.TorpedoBlust());
                    if (targetWeaponId == 42)
                    {
                        List<Point> bombs = owner.GetCircle(point, 1, true);
                        foreach (Point bomb in bombs)
                        {
                            if (owner.GetTile(bomb).troop != null)
                            {
                                yield return StartCoroutine(owner.GetTile(bomb).troop.BeTorpedo(targetWeaponId, torpedo.launchTroop));
                            }
                        }
                    }
                }
            }
            else
            {
                // On an empty front cell the torpedo is settled on the map at that cell. The loop
                // runs at most twice, so the torpedo can reach three cells from the actor. From
                // (4, 7) facing East it spawns on (5, 7), checks (6, 7), and then checks (7, 7) if
                // it moved.
                Unit unit = new Unit(UnitId, 0, unitFleet, false);
                Troop torpedo = owner.SettleUnit(unit, point, owner.actTroop.dir, owner.sideTurn[owner.currentSide],false);
                torpedo.launchTroop = owner.actTroop;
                int ourWeaponId = torpedo.Weapons[0].ability.id;
                for (int i = 1; i <= 2; i++)
                {
                    point = new Point(torpedo.point.x, torpedo.point.y);
                    switch (torpedo.dir)
                    {
                        case Directions.South:
                            point.y -= 1;
                            break;
                        case Directions.East:
                            point.x += 1;
                            break;
                        case Directions.North:
                            point.y += 1;
                            break;
                        case Directions.West:
                            point.x -= 1;
                            break;
                    }

                    if (owner.CheckPoint(point))
                    {
                        // On meeting a troop, the torpedo slides five steps of 20 % of the gap,
                        // which ends on the troop's position, and then detonates. Both outcomes of
                        // the test below break the loop, so the torpedo stops at the first troop
                        // whether or not that troop chains its own detonation.
                        if (owner.GetTile(point).troop != null)
                        {
                            Troop temp = owner.GetTile(point).troop;
                            float distance = Vector3.Distance(torpedo.transform.localPosition, temp.transform.localPosition);
                            for (int j = 0; j < 5; j++)
                            {
                                torpedo.transform.localPosition = Vector3.MoveTowards(torpedo.transform.localPosition, temp.transform.localPosition, distance * 0.2f);
                                yield return new WaitForSeconds(0.01f);
                            }

                            yield return StartCoroutine(torpedo.TorpedoBlust());
                            if (ourWeaponId == 42) {

                                List<Point> bombs = owner.GetCircle(point, 1, true);
                                foreach (Point bomb in bombs)
                                {
                                    if (owner.GetTile(bomb).troop != null)
                                    {
                                        yield return StartCoroutine(owner.GetTile(bomb).troop.BeTorpedo(ourWeaponId, torpedo.launchTroop));
                                    }
                                }
                            }
                            else
                            {
                                yield return StartCoroutine(temp.BeTorpedo(ourWeaponId, torpedo.launchTroop));

                            }
                            if( !(!temp.isDestory && !temp.isRetreat && (temp.unit.Type == 9 || temp.unit.Type == 10 || temp.unit.Type == 11)))
                            {
                                break;
                            }
                            else
                            {
                                int targetWeaponId = temp.Weapons[0].ability.id;
                                yield return StartCoroutine(temp.TorpedoBlust());
                                if (targetWeaponId == 42)
                                {
                                    List<Point> bombs = owner.GetCircle(point, 1, true);
                                    foreach (Point bomb in bombs)
                                    {
                                        if (owner.GetTile(bomb).troop != null)
                                        {
                                            yield return StartCoroutine(owner.GetTile(bomb).troop.BeTorpedo(targetWeaponId, torpedo.launchTroop));
                                        }
                                    }
                                }
                                break;
                            }
                        }
                        else
                        {
                            // An empty cell is entered through AIMoveTo, which also updates tile
                            // occupancy and torpedo.point, so the next step is computed from the
                            // new cell.
                            yield return StartCoroutine(AIMoveTo(torpedo, point));
                        }
                    }
                    else
                    {
                        // Leaving the map makes the torpedo vanish and ends its run.
                        yield return StartCoroutine(torpedo.DisapearShow());
                        break;
                    }
                }

                // A torpedo still present after its run, such as one that moved its full distance
                // without meeting anything, ends its own action.
                if (!torpedo.isDestory && !torpedo.isRetreat)
                {
                    torpedo.ActionOver(false);
                }
            }
        }

        // The actor ends its action with ActionOver(false); if it was destroyed or retreated,
        // owner.actTroop is set to null instead.
        if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat)
        {
            owner.actTroop.ActionOver(false);
        }
        else
        {
            owner.actTroop = null;
        }
    }

    /// <summary>
    /// Moves a troop one cell to point. It turns the troop and calls GetAIMoveArea. If either the
    /// start or end tile is discovered it animates five steps of 20 % of the distance at 0.01 s
    /// each; if both are hidden it jumps straight there. Moving to the troop's own cell does
    /// nothing.
    /// </summary>
    private IEnumerator AIMoveTo(Troop troop, Point point)
    {
        if (point != troop.point)
        {
            troop.dir = DirectionsExtensions.GetDirection(troop.point, point);
            yield return StartCoroutine(troop.ShowDirect());

            owner.GetAIMoveArea(troop);
            MapTile newTile = owner.GetTile(point);

            Vector3 startPos = BattleController.PointToPostion(troop.point);
            Vector3 targetPos = BattleController.PointToPostion(point);

            if (owner.GetTile(troop.point).discover || owner.GetTile(point).discover)
            {
                float distance = Vector3.Distance(startPos, targetPos);
                for (int i = 0; i < 5; i++)
                {
                    troop.transform.localPosition = Vector3.MoveTowards(troop.transform.localPosition, targetPos, distance * 0.2f);
                    yield return new WaitForSeconds(0.01f);
                }
            }
            else
            {
                troop.transform.localPosition = targetPos;
            }
            // The old tile is cleared while troop.point still names it, and only then are the new
            // point and tile assigned; doing it the other way round would clear the new tile
            // instead.
            owner.GetTile(troop.point).troop = null;

            troop.point = point;
            newTile.troop = troop;

            yield return StartCoroutine(troop.ShowDirect());
        }
    }

    /// <summary>
    /// Plays the marker flight from troop to target (0.2 s move, 0.3 s wait) and then the troop's
    /// AttackRam with false, where AttackEnemyCounter passes true for a ram reply.
    /// </summary>
    private IEnumerator AttackRam(Troop troop, Troop target)
    {
        owner.enemySelect.localPosition = BattleController.PointToPostion(troop.point);
        owner.enemySelect.gameObject.SetActive(true);
        owner.enemySelect.MoveToLocal(BattleController.PointToPostion(target.point), 0.2f);
        yield return new WaitForSeconds(0.3f);
        owner.enemySelect.gameObject.SetActive(false);

        yield return StartCoroutine(troop.AttackRam(target, false));
    }

    /// <summary>
    /// Map weapon with no target cell. Every troop standing in the actor's weapon range, from
    /// GetWeaponRange with false, is collected before firing. num is 1 when the second weapon is
    /// ability 18. After the energy cost and animations, each collected troop that is still present
    /// takes BeMapWeaponed, working from the end of the list backwards.
    /// </summary>
    private IEnumerator DragonFire()
    {
        int beginEn = owner.actTroop.currentEnergy;

        List<Point> attackArea = owner.GetWeaponRange(owner.actTroop, owner.actWeapon.ability, false);
        List<Troop> targetTroops = new List<Troop>();
        foreach (Point point in attackArea)
        {
            MapTile tile = owner.GetTile(point);
            if (tile.troop != null)
            {
                targetTroops.Add(tile.troop);
            }
        }

        int num = 0;
        if (owner.actTroop.Weapons[1] != null)
        {
            if (owner.actTroop.Weapons[1].ability.id == 18)
            {
                num = 1;
            }
        }

        owner.actTroop.currentEnergy -= owner.actWeapon.Energy;
        StartCoroutine(owner.actTroop.ShowWeaponName(owner.actWeapon));
        yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));
        yield return StartCoroutine(owner.actTroop.IDragonFireShow());

        // fault becomes true when any collected troop is destroyed or retreats, or was already
        // gone when its turn came. deadEnergy sums the energy of troops removed by this blast, and
        // their energy is set to 0 so it is counted only once.
        bool fault = false;
        int deadEnergy = 0;

        if (targetTroops.Count > 0)
        {
            for (int i = targetTroops.Count - 1; i >= 0; i--)
            {
                Troop troop = targetTroops[i];
                if (!troop.isDestory && !troop.isRetreat)
                {
                    yield return StartCoroutine(troop.BeMapWeaponed(owner.actTroop, num));



                    if ( troop.isDestory || troop.isRetreat)
                    {
                        fault = true;
                        deadEnergy += troop.currentEnergy;
                        troop.currentEnergy = 0;
                    }
                }
                else
                {
                    fault = true;
                }
            }
        }

        // With ability 10 the actor gains deadEnergy, clamped to MaxEnergy: an actor at 40 of 100
        // that removes troops holding 30 and 50 ends at 100, not 120. Ability 11 with fault set
        // ends the action with ActionOver(false) and then ReActive, letting the actor act again;
        // otherwise ActionOver(true).
        if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat)
        {
            if(owner.actTroop.unit.AblityIds.Contains(10) && deadEnergy > 0)
            {
                beginEn = owner.actTroop.currentEnergy;
                owner.actTroop.currentEnergy = Mathf.Clamp(owner.actTroop.currentEnergy + deadEnergy, 0, owner.actTroop.MaxEnergy);
                StartCoroutine(owner.actTroop.TextAnim(Informations.Instance.GetUnitAbility(10).name, 0));
                yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));
            }
            if (owner.actTroop.unit.AblityIds.Contains(11) && fault)
            {
                owner.actTroop.ActionOver(false);
                StartCoroutine(owner.actTroop.IReactShow());
                yield return StartCoroutine(owner.actTroop.TextAnim(Informations.Instance.GetUnitAbility(11).name, 0));
                owner.actTroop.ReActive();
            }
            else
            {
                owner.actTroop.ActionOver(true);
            }
        }
    }

    /// <summary>
    /// Same shape as DragonFire, for weapon ability 2, with two additions. Effect 15 on the actor
    /// is removed through RemoveDive before firing. The weapon-fault check runs on whichever slot
    /// holds ability 2, slot 0 first, before the energy gain and reactivation.
    /// </summary>
    private IEnumerator StarKiller()
    {
        int beginEn = owner.actTroop.currentEnergy;

        List<Point> attackArea = owner.GetWeaponRange(owner.actTroop, owner.actWeapon.ability, false);
        List<Troop> targetTroops = new List<Troop>();
        foreach (Point point in attackArea)
        {
            MapTile tile = owner.GetTile(point);
            if (tile.troop != null)
            {
                targetTroops.Add(tile.troop);
            }
        }

        int num = 0;
        if (owner.actTroop.Weapons[1] != null)
        {
            if (owner.actTroop.Weapons[1].ability.id == 2)
            {
                num = 1;
            }
        }

        owner.actTroop.currentEnergy -= owner.actWeapon.Energy;
        // RemoveDive runs before the weapon name and energy animations, so effect 15 is already
        // gone when the blast resolves.
        if (owner.actTroop.EffectListContain(15))
        {
            yield return StartCoroutine(owner.actTroop.RemoveDive());
        }
        StartCoroutine(owner.actTroop.ShowWeaponName(owner.actWeapon));
        yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));
        yield return StartCoroutine(owner.actTroop.IStarkillerShow());

        bool fault = false;
        int deadEnergy = 0;

        if (targetTroops.Count > 0)
        {
            for (int i = targetTroops.Count - 1; i >= 0; i--)
            {
                Troop troop = targetTroops[i];
                if (!troop.isDestory && !troop.isRetreat)
                {
                    yield return StartCoroutine(troop.BeMapWeaponed(owner.actTroop, num));

                    if (troop.isDestory || troop.isRetreat)
                    {
                        fault = true;
                        deadEnergy += troop.currentEnergy;
                        troop.currentEnergy = 0;
                    }
                }
                else
                {
                    fault = true;
                }
            }
        }

        if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat)
        {
            if (owner.actTroop.Weapons[0].ability.id == 2)
            {
                yield return StartCoroutine(owner.actTroop.CheckWeaponFault(0));
            }else if(owner.actTroop.Weapons[1].ability.id == 2)
            {
                yield return StartCoroutine(owner.actTroop.CheckWeaponFault(1));
            }

            if (owner.actTroop.unit.AblityIds.Contains(10) && deadEnergy > 0)
            {
                beginEn = owner.actTroop.currentEnergy;
                owner.actTroop.currentEnergy = Mathf.Clamp(owner.actTroop.currentEnergy + deadEnergy, 0, owner.actTroop.MaxEnergy);
                StartCoroutine(owner.actTroop.TextAnim(Informations.Instance.GetUnitAbility(10).name, 0));
                yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));
            }
            if (owner.actTroop.unit.AblityIds.Contains(11) && fault)
            {
                owner.actTroop.ActionOver(false);
                StartCoroutine(owner.actTroop.IReactShow());
                yield return StartCoroutine(owner.actTroop.TextAnim(Informations.Instance.GetUnitAbility(11).name, 0));
                owner.actTroop.ReActive();
            }
            else
            {
                owner.actTroop.ActionOver(true);
            }
        }
    }

    /// <summary>
    /// Area weapon ability 3, centred on the chosen cell: troops are collected from the circle of
    /// radius effectRange around target before firing. The camera move toward the target starts
    /// without waiting, so it runs during INuclearAnim. Damage, the fault check, energy gain and
    /// reactivation follow StarKiller. If the actor is gone afterwards, owner.actTroop is set to
    /// null.
    /// </summary>
    private IEnumerator NuclearBomb(Point target)
    {
        int beginEn = owner.actTroop.currentEnergy;

        List<Point> bomb = owner.GetCircle(target, owner.actWeapon.ability.effectRange, true);
        List<Troop> targetTroops = new List<Troop>();
        foreach (Point point in bomb)
        {
            MapTile tile = owner.GetTile(point);
            if (tile.troop != null)
            {
                targetTroops.Add(tile.troop);
            }
        }

        int num = 0;
        if (owner.actTroop.Weapons[1] != null)
        {
            if (owner.actTroop.Weapons[1].ability.id == 3)
            {
                num = 1;
            }
        }

        owner.actTroop.currentEnergy -= owner.actWeapon.Energy;
        if (owner.actTroop.EffectListContain(15))
        {
            yield return StartCoroutine(owner.actTroop.RemoveDive());
        }
        StartCoroutine(owner.actTroop.ShowWeaponName(owner.actWeapon));
        yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));
        StartCoroutine(owner.MoveCloseCam(target));
        yield return StartCoroutine(owner.actTroop.INuclearAnim( target));


        bool fault = false;
        int deadEnergy = 0;

        int targetNum = targetTroops.Count;
        if (targetNum > 0)
        {
            for (int i = targetTroops.Count - 1; i >= 0; i--)
            {
                Troop troop = targetTroops[i];
                if (!troop.isDestory && !troop.isRetreat)
                {
                    yield return StartCoroutine(troop.BeMapWeaponed(owner.actTroop, num));

                    if (troop.isDestory || troop.isRetreat)
                    {
                        fault = true;
                        deadEnergy += troop.currentEnergy;
                        troop.currentEnergy = 0;
                    }
                }
                else
                {
                    fault = true;
                }
            }
        }

        if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat)
        {
            if (owner.actTroop.Weapons[0].ability.id == 3)
            {
                yield return StartCoroutine(owner.actTroop.CheckWeaponFault(0));
            }
            else if (owner.actTroop.Weapons[1].ability.id == 3)
            {
                yield return StartCoroutine(owner.actTroop.CheckWeaponFault(1));
            }

            if (owner.actTroop.unit.AblityIds.Contains(10) && deadEnergy > 0)
            {
                beginEn = owner.actTroop.currentEnergy;
                owner.actTroop.currentEnergy = Mathf.Clamp(owner.actTroop.currentEnergy + deadEnergy, 0, owner.actTroop.MaxEnergy);
                StartCoroutine(owner.actTroop.TextAnim(Informations.Instance.GetUnitAbility(10).name, 0));
                yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));
            }
            if (owner.actTroop.unit.AblityIds.Contains(11) && fault)
            {
                owner.actTroop.ActionOver(false);
                StartCoroutine(owner.actTroop.IReactShow());
                yield return StartCoroutine(owner.actTroop.TextAnim(Informations.Instance.GetUnitAbility(11).name, 0));
                owner.actTroop.ReActive();
            }
            else
            {
                owner.actTroop.ActionOver(true);
            }
        }
        else
        {
            owner.actTroop = null;
        }
    }

    /// <summary>
    /// Area weapon ability 4 around the chosen cell, following NuclearBomb. The difference is a
    /// marker flight from actor to target, played after the camera move starts and before
    /// IBlackHoleAnim.
    /// </summary>
    private IEnumerator BlackHole(Point target)
    {
        int beginEn = owner.actTroop.currentEnergy;

        List<Point> attackArea = owner.GetCircle(target, owner.actWeapon.ability.effectRange, true);
        List<Troop> targetTroops = new List<Troop>();
        foreach (Point point in attackArea)
        {
            MapTile tile = owner.GetTile(point);
            if (tile.troop != null)
            {
                targetTroops.Add(tile.troop);
            }
        }

        int num = 0;
        if (owner.actTroop.Weapons[1] != null)
        {
            if (owner.actTroop.Weapons[1].ability.id == 4)
            {
                num = 1;
            }
        }

        owner.actTroop.currentEnergy -= owner.actWeapon.Energy;
        if (owner.actTroop.EffectListContain(15))
        {
            yield return StartCoroutine(owner.actTroop.RemoveDive());
        }
        StartCoroutine(owner.actTroop.ShowWeaponName(owner.actWeapon));
        yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));
        StartCoroutine(owner.MoveCloseCam( target));
        owner.enemySelect.localPosition = BattleController.PointToPostion(owner.actTroop.point);
        owner.enemySelect.gameObject.SetActive(true);
        owner.enemySelect.MoveToLocal(BattleController.PointToPostion(target), 0.2f);
        yield return new WaitForSeconds(0.3f);
        owner.enemySelect.gameObject.SetActive(false);
        yield return StartCoroutine(owner.actTroop.IBlackHoleAnim(target));

        bool fault = false;
        int deadEnergy = 0;

        if (targetTroops.Count > 0)
        {
            for (int i = targetTroops.Count - 1; i >= 0; i--)
            {
                Troop troop = targetTroops[i];
                if (!troop.isDestory && !troop.isRetreat)
                {
                    yield return StartCoroutine(troop.BeMapWeaponed(owner.actTroop, num));

                    if (troop.isDestory || troop.isRetreat)
                    {
                        fault = true;
                        deadEnergy += troop.currentEnergy;
                        troop.currentEnergy = 0;
                    }
                }
                else
                {
                    fault = true;
                }
            }
        }

        if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat)
        {
            if (owner.actTroop.Weapons[0].ability.id == 4)
            {
                yield return StartCoroutine(owner.actTroop.CheckWeaponFault(0));
            }
            else if (owner.actTroop.Weapons[1].ability.id == 4)
            {
                yield return StartCoroutine(owner.actTroop.CheckWeaponFault(1));
            }

            if (owner.actTroop.unit.AblityIds.Contains(10) && deadEnergy > 0)
            {
                beginEn = owner.actTroop.currentEnergy;
                owner.actTroop.currentEnergy = Mathf.Clamp(owner.actTroop.currentEnergy + deadEnergy, 0, owner.actTroop.MaxEnergy);
                StartCoroutine(owner.actTroop.TextAnim(Informations.Instance.GetUnitAbility(10).name, 0));
                yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));
            }
            if (owner.actTroop.unit.AblityIds.Contains(11) && fault)
            {
                owner.actTroop.ActionOver(false);
                StartCoroutine(owner.actTroop.IReactShow());
                yield return StartCoroutine(owner.actTroop.TextAnim(Informations.Instance.GetUnitAbility(11).name, 0));
                owner.actTroop.ReActive();
            }
            else
            {
                owner.actTroop.ActionOver(true);
            }
        }
        else
        {
            owner.actTroop = null;
        }
    }

    /// <summary>
    /// Area weapon ability 6, centred on the actor itself. Every other troop in the circle takes
    /// BeMapWeaponed; the actor is skipped by reference. Afterwards the actor's GameObject is
    /// destroyed and owner.actTroop is cleared. There is no energy gain, fault check or ActionOver.
    /// </summary>
    private IEnumerator SelfDestruct()
    {
        int beginEn = owner.actTroop.currentEnergy;

        List<Point> attackArea = owner.GetCircle(owner.actTroop.point, owner.actWeapon.ability.effectRange, true);
        List<Troop> targetTroops = new List<Troop>();
        foreach (Point point in attackArea)
        {
            MapTile tile = owner.GetTile(point);
            if (tile.troop != null)
            {
                targetTroops.Add(tile.troop);
            }
        }

        int num = 0;
        if (owner.actTroop.Weapons[1] != null)
        {
            if (owner.actTroop.Weapons[1].ability.id == 6)
            {
                num = 1;
            }
        }

        owner.actTroop.currentEnergy -= owner.actWeapon.Energy;
        if (owner.actTroop.EffectListContain(15))
        {
            yield return StartCoroutine(owner.actTroop.RemoveDive());
        }
        StartCoroutine(owner.actTroop.ShowWeaponName(owner.actWeapon));
        yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));
        yield return StartCoroutine(owner.actTroop.ISelfNuclearAnim());

        if (targetTroops.Count > 0)
        {
            for (int i = targetTroops.Count - 1; i >= 0; i--)
            {
                Troop troop = targetTroops[i];
                if (troop != owner.actTroop && !troop.isDestory && !troop.isRetreat)
                {
                    yield return StartCoroutine(troop.BeMapWeaponed(owner.actTroop, num));
                }
            }
        }

        // Unity destroys the object at the end of the frame. owner.actTroop is set to null so
        // Action does not touch the destroyed troop afterwards.
        Destroy(owner.actTroop.gameObject);
        owner.actTroop = null;
    }

    /// <summary>
    /// Area weapon ability 15 around the chosen cell. It works like NuclearBomb, but the fault
    /// check uses slot num and there is an optional second strike. The target list is gathered
    /// once, before the first strike, and reused. Troops removed by the first strike are skipped in
    /// the second and set fault again.
    /// </summary>
    private IEnumerator HammerFall(Point target)
    {
        int beginEn = owner.actTroop.currentEnergy;

        List<Point> attackArea = owner.GetCircle(target, owner.actWeapon.ability.effectRange, true);
        List<Troop> targetTroops = new List<Troop>();

        int num = 0;
        if (owner.actTroop.Weapons[1] != null)
        {
            if (owner.actTroop.Weapons[1].ability.id == 15)
            {
                num = 1;
            }
        }

        foreach (Point point in attackArea)
        {
            MapTile tile = owner.GetTile(point);
            if (tile.troop != null)
            {
                targetTroops.Add(tile.troop);
            }
        }

        owner.actTroop.currentEnergy -= owner.actWeapon.Energy;
        if (owner.actTroop.EffectListContain(15))
        {
            yield return StartCoroutine(owner.actTroop.RemoveDive());
        }
        StartCoroutine(owner.actTroop.ShowWeaponName(owner.actWeapon));
        yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));
        StartCoroutine(owner.MoveCloseCam( target));
        owner.enemySelect.localPosition = BattleController.PointToPostion(owner.actTroop.point);
        owner.enemySelect.gameObject.SetActive(true);
        owner.enemySelect.MoveToLocal(BattleController.PointToPostion(target), 0.2f);
        yield return new WaitForSeconds(0.3f);
        owner.enemySelect.gameObject.SetActive(false);
        yield return StartCoroutine(owner.actTroop.IHammerAnim(target));

        bool fault = false;
        int deadEnergy = 0;

        if (targetTroops.Count > 0)
        {
            for(int i = targetTroops.Count - 1; i >= 0; i--)
            {
                Troop troop = targetTroops[i];
                if (!troop.isDestory && !troop.isRetreat)
                {
                    yield return StartCoroutine(troop.BeMapWeaponed(owner.actTroop, num));

                    if (troop.isDestory || troop.isRetreat)
                    {
                        fault = true;
                        deadEnergy += troop.currentEnergy;
                        troop.currentEnergy = 0;
                    }
                }
                else
                {
                    fault = true;
                }
            }
        }

        if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat)
        {
            yield return StartCoroutine(owner.actTroop.CheckWeaponFault( num));
        }

        // The second strike has these conditions. The actor is present with energy for slot num,
        // and that slot is not blocked by effect 6 or 7. The target cell must still be in range,
        // with effect 40 on the actor. It spends actWeapon's energy again and repeats the
        // animation, damage and fault check.
        if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat && owner.actTroop.currentEnergy >= owner.actTroop.Weapons[num].Energy)
        {
            if ((num == 0 && !owner.actTroop.EffectListContain(6)) || (num == 1 && !owner.actTroop.EffectListContain(7)))
            {
                if (owner.GetWeaponRange( owner.actTroop, owner.actTroop.Weapons[num].ability, true).Contains(target) && owner.actTroop.EffectListContain(40))
                {
                    owner.actTroop.currentEnergy -= owner.actWeapon.Energy;
                    StartCoroutine(owner.actTroop.ShowWeaponName(owner.actWeapon));
                    yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));
                    yield return StartCoroutine(owner.actTroop.IHammerAnim( target));

                    if (targetTroops.Count > 0)
                    {
                        for(int i = targetTroops.Count - 1; i >= 0; i--)
                        {
                            Troop troop = targetTroops[i];
                            if (!troop.isDestory && !troop.isRetreat)
                            {
                                yield return StartCoroutine(troop.BeMapWeaponed(owner.actTroop, num));

                                if (troop.isDestory || troop.isRetreat)
                                {
                                    fault = true;
                                    deadEnergy += troop.currentEnergy;
                                    troop.currentEnergy = 0;
                                }
                            }
                            else
                            {
                                fault = true;
                            }
                        }
                    }

                    if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat)
                    {
                        yield return StartCoroutine(owner.actTroop.CheckWeaponFault(num));
                    }
                }
            }
        }

        // Energy gain and reactivation use fault and deadEnergy added up over both strikes.
        if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat)
        {
            if (owner.actTroop.unit.AblityIds.Contains(10) && deadEnergy > 0)
            {
                beginEn = owner.actTroop.currentEnergy;
                owner.actTroop.currentEnergy = Mathf.Clamp(owner.actTroop.currentEnergy + deadEnergy, 0, owner.actTroop.MaxEnergy);
                StartCoroutine(owner.actTroop.TextAnim(Informations.Instance.GetUnitAbility(10).name, 0));
                yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));
            }
            if (owner.actTroop.unit.AblityIds.Contains(11) && fault)
            {
                owner.actTroop.ActionOver(false);
                StartCoroutine(owner.actTroop.IReactShow());
                yield return StartCoroutine(owner.actTroop.TextAnim(Informations.Instance.GetUnitAbility(11).name, 0));
                owner.actTroop.ReActive();
            }
            else
            {
                owner.actTroop.ActionOver(true);
            }
        }
        else
        {
            owner.actTroop = null;
        }

    }

    /// <summary>
    /// Single-cell bombardment for weapon ids 13 and 14; the damage is computed here rather than in
    /// a troop attack routine. The actor spends energy, and the marker flies to the cell. Hits are
    /// rolled only if a troop stands there; an empty cell gives IBombardAnim an empty list. Any
    /// troop then takes damage, morale loss and death handling. Under effect 40 a second
    /// bombardment repeats this. Experience, level-up and the chase reactivation are settled once
    /// at the end.
    /// </summary>
    private IEnumerator Bombard(Point target)
    {
        // num picks the slot whose ability id matches actWeapon. weapon is read from that slot and
        // used for energy, damage and hit effects.
        int num = 0;
        if (owner.actTroop.Weapons[1] != null)
        {
            if (owner.actTroop.Weapons[1].ability.id == owner.actWeapon.ability.id)
            {
                num = 1;
            }
        }

        int newExp = 0;
        Weapon weapon = owner.actTroop.Weapons[num];
        int beginEn = owner.actTroop.currentEnergy;
        owner.actTroop.currentEnergy -= weapon.Energy;
        if (owner.actTroop.EffectListContain(15))
        {
            yield return StartCoroutine(owner.actTroop.RemoveDive());
        }
        StartCoroutine(owner.actTroop.ShowWeaponName(weapon));
        yield return StartCoroutine (owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));


        bool chase = false;
        int damage = 0;

        // The camera move starts without waiting, so the marker flight runs alongside it.
        StartCoroutine(owner.MoveCloseCam( target));
        owner.enemySelect.localPosition = BattleController.PointToPostion(owner.actTroop.point);
        owner.enemySelect.gameObject.SetActive(true);
        owner.enemySelect.MoveToLocal(BattleController.PointToPostion(target), 0.2f);
        yield return new WaitForSeconds(0.3f);
        owner.enemySelect.gameObject.SetActive(false);

        // hitCounts and hitCount are built together. The list goes to IBombardAnim, and the count
        // feeds ShowHitCount, the carapace check and the damage multiplier.
        List<int> hitCounts = new List<int>();
        int hitCount = 0;
        if (owner.GetTile(target).troop != null)
        {
            for (int i = 0; i < owner.actTroop.Weapons[num].count; i++)
            {
                if (Random.Range(0, 100) < owner.actTroop.CheckHit(owner.GetTile(target).troop, owner.actTroop.Weapons[num], false, false))
                {
                    hitCounts.Add(1);
                    hitCount++;
                }
                else
                {
                    hitCounts.Add(0);
                }
            }
        }
        yield return StartCoroutine(owner.actTroop.IBombardAnim(target, num, hitCounts));

        // The tile is read again after the animation; if no troop is there now, no damage is
        // applied.
        if (owner.GetTile(target).troop != null)
        {
            Troop targetTroop = owner.GetTile(target).troop;

            yield return StartCoroutine(targetTroop.ShowHitCount(hitCount));

            if (hitCount > 0)
            {
                // A shield 46 that effect 9 does not suppress gets its carapace check with the hit
                // count before damage is computed.
                if (targetTroop.Shield != null && targetTroop.Shield.id == 46 && !targetTroop.EffectListContain(9))
                {
                    StartCoroutine(targetTroop.ShowShieldName(targetTroop.Shield));
                    yield return StartCoroutine(targetTroop.CheckCarapaceBroken(hitCount));
                }

                int beginTargetPower = targetTroop.currentPower;
                int beginTargetMorale = targetTroop.currentMorale;

                // Damage is one hit's GetDamage times the hit count: 120 per hit with 2 of 3 shots
                // landing gives 240. It is taken from currentPower, floored at 0.
                // RecordSideDamage, BloodSuck and the experience total all receive the full 240
                // even if the target had only 100 power left.
                damage = owner.actTroop.GetDamage(targetTroop, weapon, null , false, false, -1) * hitCount;

                // Unless the target's faction has an available policy with effectType 10, morale
                // drops by Informations.mapWeaponMorale, floored at 0. With such a policy the
                // morale loss is skipped and text 2587 is shown instead.
                bool moraleDamage = true;
                List<Policy> policys = Informations.Instance.GetFaction(targetTroop.unit.Faction).GetAvailablePolicys();
                if (policys.Count > 0)
                {
                    for (int i = policys.Count - 1; i >= 0; i--)
                    {
                        if (policys[i].effectType == 10)
                        {
                            moraleDamage = false;
                            break;
                        }
                    }
                }
                if (moraleDamage)
                {
                    targetTroop.currentMorale -= Informations.mapWeaponMorale;
                    if (targetTroop.currentMorale < 0)
                    {
                        targetTroop.currentMorale = 0;
                    }
                }
                else
                {
                    yield return StartCoroutine(targetTroop.TextAnim(2587, 0));
                }

                targetTroop.currentPower -= damage;
                if (targetTroop.currentPower < 0)
                {
                    targetTroop.currentPower = 0;
                }
                owner.actTroop.RecordSideDamage(damage);

                if (damage > 0)
                {
                    yield return StartCoroutine(owner.actTroop.BloodSuck(damage));
                    yield return StartCoroutine(owner.actTroop.Assassinate(targetTroop));
                }
                // The morale animation starts without waiting and plays alongside the power
                // animation. TeamCheckShow then gets the power the target had before the hit.
                StartCoroutine(targetTroop.MoraleAnim(beginTargetMorale, targetTroop.currentMorale));
                yield return StartCoroutine(targetTroop.PowerAnim(beginTargetPower, targetTroop.currentPower));

                yield return StartCoroutine(targetTroop.TeamCheckShow(beginTargetPower));

                // CheckDead's result decides the outcome. A result of 1 means a kill, unless the
                // target has effect 36, which resets power to 1 and checks again. A result of 2
                // leads to DisapearShow, unless the target's unit has ability 20, in which case
                // only the hit effects apply. Any other result just applies CheckHitEffect. A kill
                // or disappearance caused by an actor with ability 11 that has not retreated sets
                // chase.
                int checkDead = targetTroop.CheckDead();
                if (checkDead == 1)
                {
                    if (targetTroop.EffectListContain(36))
                    {
                        targetTroop.currentPower = 1;
                        yield return StartCoroutine(targetTroop.TextAnim(Informations.Instance.GetUnitEffect(36).name, 0));
                        checkDead = targetTroop.CheckDead();
                        if (checkDead == 2)
                        {
                            if (targetTroop.unit.AblityIds.Contains(20))
                            {
                                yield return StartCoroutine(targetTroop.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
                                yield return StartCoroutine(owner.actTroop.CheckHitEffect(weapon, targetTroop));
                            }
                            else
                            {
                                yield return StartCoroutine(targetTroop.DisapearShow());

                                if (!owner.actTroop.isRetreat && owner.actTroop.unit.AblityIds.Contains(11))
                                {
                                    chase = true;
                                }
                            }
                        }
                        else if (hitCount > 0)
                        {
                            yield return StartCoroutine(owner.actTroop.CheckHitEffect(weapon, targetTroop));
                        }
                    }

                    else
                    {
                        // A kill is added to killTroops and adds GetKillExp to newExp. With
                        // ability 10 the actor takes the dead troop's energy, clamped to
                        // MaxEnergy, and the troop's energy is set to 0.
                        owner.actTroop.killTroops.Add(targetTroop);
                        newExp += owner.actTroop.unit.GetKillExp(targetTroop);
                        yield return StartCoroutine(targetTroop.DeadShow());
                        if(!owner.actTroop.isRetreat && owner.actTroop.unit.AblityIds.Contains(10))
                        {
                            beginEn = owner.actTroop.currentEnergy;
                            owner.actTroop.currentEnergy = Mathf.Clamp(owner.actTroop.currentEnergy + targetTroop.currentEnergy,0, owner.actTroop.MaxEnergy);
                            targetTroop.currentEnergy = 0;
                            StartCoroutine(targetTroop.TextAnim(Informations.Instance.GetUnitAbility(10).name, 0));
                            yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));
                        }
                        if (!owner.actTroop.isRetreat && owner.actTroop.unit.AblityIds.Contains(11))
                        {
                            chase = true;
                        }
                    }
                }
                else if (checkDead == 2)
                {
                    if (targetTroop.unit.AblityIds.Contains(20))
                    {
                        yield return StartCoroutine(targetTroop.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
                        yield return StartCoroutine(owner.actTroop.CheckHitEffect(weapon, targetTroop));
                    }
                    else
                    {
                        yield return StartCoroutine(targetTroop.DisapearShow());

                        if (!owner.actTroop.isRetreat && owner.actTroop.unit.AblityIds.Contains(11))
                        {
                            chase = true;
                        }
                    }
                }
                else if (hitCount > 0)
                {
                    yield return StartCoroutine(owner.actTroop.CheckHitEffect(weapon, targetTroop));
                }
            }
        }

        // The fault check runs on the first bombardment's slot before the effect-40 second
        // bombardment is considered.
        if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat)
        {
            yield return StartCoroutine(owner.actTroop.CheckWeaponFault( num));
        }

        // The second bombardment has the same entry conditions as HammerFall's second strike and
        // rolls its hits from scratch. Its damage is held in damage2 for this target and added to
        // damage for experience.
        if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat && owner.actTroop.currentEnergy >= owner.actTroop.Weapons[num].Energy)
        {
            if ((num == 0 && !owner.actTroop.EffectListContain(6)) || (num == 1 && !owner.actTroop.EffectListContain(7)))
            {
                if (owner.GetWeaponRange( owner.actTroop, owner.actTroop.Weapons[num].ability, true).Contains(target) && owner.actTroop.EffectListContain(40))
                {
                    beginEn = owner.actTroop.currentEnergy;
                    owner.actTroop.currentEnergy -= weapon.Energy;
                    StartCoroutine(owner.actTroop.ShowWeaponName(weapon));
                    yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));

                    hitCounts.Clear();
                    hitCount = 0;
                    if (owner.GetTile(target).troop != null)
                    {
                        for (int i = 0; i < owner.actTroop.Weapons[num].count; i++)
                        {
                            if (Random.Range(0, 100) < owner.actTroop.CheckHit(owner.GetTile(target).troop, owner.actTroop.Weapons[num], false, false))
                            {
                                hitCounts.Add(1);
                                hitCount++;
                            }
                            else
                            {
                                hitCounts.Add(0);
                            }
                        }
                    }
                    yield return StartCoroutine(owner.actTroop.IBombardAnim(target, num, hitCounts));

                    if (owner.GetTile(target).troop != null)
                    {
                        Troop targetTroop = owner.GetTile(target).troop;

                        yield return StartCoroutine(targetTroop.ShowHitCount(hitCount));

                        if (hitCount > 0)
                        {
                            if (targetTroop.Shield != null && targetTroop.Shield.id == 46 && !targetTroop.EffectListContain(9))
                            {
                                StartCoroutine(targetTroop.ShowShieldName(targetTroop.Shield));
                                yield return StartCoroutine(targetTroop.CheckCarapaceBroken(hitCount));
                            }

                            int beginTargetMorale = targetTroop.currentPower;
                            int beginTargetPower = targetTroop.currentMorale;

                            int damage2 = owner.actTroop.GetDamage(targetTroop, weapon, null, false, false, -1) * hitCount;
                            damage += damage2;

                            bool moraleDamage = true;
                            List<Policy> policys = Informations.Instance.GetFaction(targetTroop.unit.Faction).GetAvailablePolicys();
                            if (policys.Count > 0)
                            {
                                for (int i = policys.Count - 1; i >= 0; i--)
                                {
                                    if (policys[i].effectType == 10)
                                    {
                                        moraleDamage = false;
                                        break;
                                    }
                                }
                            }
                            if (moraleDamage)
                            {
                                targetTroop.currentMorale -= Informations.mapWeaponMorale;
                                if (targetTroop.currentMorale < 0)
                                {
                                    targetTroop.currentMorale = 0;
                                }
                            }
                            else
                            {
                                yield return StartCoroutine(targetTroop.TextAnim(2587, 0));
                            }

                            targetTroop.currentPower -= damage2;
                            if (targetTroop.currentPower < 0)
                            {
                                targetTroop.currentPower = 0;
                            }
                            owner.actTroop.RecordSideDamage(damage2);

                            if (damage2 > 0)
                            {
                                yield return StartCoroutine(owner.actTroop.BloodSuck(damage2));
                                yield return StartCoroutine(owner.actTroop.Assassinate(targetTroop));
                            }
                            StartCoroutine(targetTroop.MoraleAnim(beginTargetPower, targetTroop.currentMorale));
                            yield return StartCoroutine(targetTroop.PowerAnim(beginTargetMorale, targetTroop.currentPower));

                            yield return StartCoroutine(targetTroop.TeamCheckShow(beginTargetMorale));

                            int checkDead = targetTroop.CheckDead();
                            if (checkDead == 1)
                            {
                                if (targetTroop.EffectListContain(36))
                                {
                                    targetTroop.currentPower = 1;
                                    yield return StartCoroutine(targetTroop.TextAnim(Informations.Instance.GetUnitEffect(36).name, 0));
                                    checkDead = targetTroop.CheckDead();
                                    if (checkDead == 2)
                                    {
                                        if (targetTroop.unit.AblityIds.Contains(20))
                                        {
                                            yield return StartCoroutine(targetTroop.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
                                            yield return StartCoroutine(owner.actTroop.CheckHitEffect(weapon, targetTroop));
                                        }
                                        else
                                        {
                                            yield return StartCoroutine(targetTroop.DisapearShow());

                                            if (!owner.actTroop.isRetreat && owner.actTroop.unit.AblityIds.Contains(11))
                                            {
                                                chase = true;
                                            }
                                        }
                                    }
                                    else if (hitCount > 0)
                                    {
                                        yield return StartCoroutine(owner.actTroop.CheckHitEffect(weapon, targetTroop));
                                    }
                                }
                                else
                                {
                                    owner.actTroop.killTroops.Add(targetTroop);
                                    newExp += owner.actTroop.unit.GetKillExp(targetTroop);
                                    yield return StartCoroutine(targetTroop.DeadShow());
                                    if (!owner.actTroop.isRetreat && owner.actTroop.unit.AblityIds.Contains(10))
                                    {
                                        beginEn = owner.actTroop.currentEnergy;
                                        owner.actTroop.currentEnergy = Mathf.Clamp(owner.actTroop.currentEnergy + targetTroop.currentEnergy, 0, owner.actTroop.MaxEnergy);
                                        targetTroop.currentEnergy = 0;
                                        StartCoroutine(targetTroop.TextAnim(Informations.Instance.GetUnitAbility(10).name, 0));
                                        yield return StartCoroutine(owner.actTroop.EnergyAnim(beginEn, owner.actTroop.currentEnergy));
                                    }
                                    if (!owner.actTroop.isRetreat && owner.actTroop.unit.AblityIds.Contains(11))
                                    {
                                        chase = true;
                                    }
                                }
                            }
                            else if (checkDead == 2)
                            {
                                if (targetTroop.unit.AblityIds.Contains(20))
                                {
                                    yield return StartCoroutine(targetTroop.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
                                    yield return StartCoroutine(owner.actTroop.CheckHitEffect(weapon, targetTroop));
                                }
                                else
                                {
                                    yield return StartCoroutine(targetTroop.DisapearShow());
                                    if (!owner.actTroop.isRetreat && owner.actTroop.unit.AblityIds.Contains(11))
                                    {
                                        chase = true;
                                    }
                                }
                            }
                            else if (hitCount > 0)
                            {
                                yield return StartCoroutine(owner.actTroop.CheckHitEffect(weapon, targetTroop));
                            }
                        }
                    }
                    if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat)
                    {
                        yield return StartCoroutine(owner.actTroop.CheckWeaponFault(num));
                    }
                }
            }
        }

        // Experience combines kills from both bombardments with GetDamageExp of the total damage
        // before CheckLevelUp. chase reactivates the actor; otherwise ActionOver(true) is called
        // only if the actor's action is not already over.
        if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat)
        {
            newExp += owner.actTroop.unit.GetDamageExp(damage);
            yield return StartCoroutine(owner.actTroop.CheckLevelUp(newExp));

            if (chase)
            {
                owner.actTroop.ActionOver(false);
                StartCoroutine(owner.actTroop.IReactShow());
                yield return StartCoroutine(owner.actTroop.TextAnim(Informations.Instance.GetUnitAbility(11).name, 0));
                owner.actTroop.ReActive();
            }
            else
            {
                if (!owner.actTroop.actionOver)
                {
                    owner.actTroop.ActionOver(true);
                }
            }
        }
        else
        {
            owner.actTroop = null;
        }
    }

    /// <summary>
    /// Reports and returns true when one side has no troop left that is neither destroyed nor
    /// retreated; an empty troop list counts as emptied. The side whose turn it is gets checked
    /// first, so if both sides are emptied at once, the friendly-side report is the one sent.
    /// DoBattleReport receives 2 or 0 depending on owner.playerAttack. An emptied friendly side
    /// gives 2 when the player attacks and 0 otherwise; an emptied enemy side gives the reverse.
    /// </summary>
    private bool CheckBattleEnd()
    {
        bool end = false;
        bool friendCheck = true;
        foreach (Troop troop in owner.GetFriendSide(owner.sideTurn[owner.currentSide]))
        {
            if (!troop.isDestory && !troop.isRetreat)
            {
                friendCheck = false;
                break;
            }
        }
        if (friendCheck)
        {
            if (owner.playerAttack)
            {
                owner.DoBattleReport(2);
            }
            else
            {
                owner.DoBattleReport(0);
            }
            end = true;
        }
        else
        {
            bool enemyCheck = true;
            foreach (Troop troop in owner.GetEnemySide(owner.sideTurn[owner.currentSide]))
            {
                if (!troop.isDestory && !troop.isRetreat)
                {
                    enemyCheck = false;
                    break;
                }
            }
            if (enemyCheck)
            {
                if (owner.playerAttack)
                {
                    owner.DoBattleReport(0);
                }
                else
                {
                    owner.DoBattleReport(2);
                }
                end = true;
            }
        }

        return end;
    }

    /// <summary>
    /// Hides the marker, indicator, selection grid and tile panel before switching to
    /// BattleEndingState, so none of this state's overlays stay visible into the ending.
    /// </summary>
    private void GoEnd()
    {
        owner.enemySelect.gameObject.SetActive(false);
        owner.indicator.gameObject.SetActive(false);
        owner.selectGrid.gameObject.SetActive(false);
        owner.tileInfoCtrl.gameObject.SetActive(false);
        owner.ChangeState<BattleEndingState>();
    }
}
