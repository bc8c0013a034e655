/*
 * Lets the player choose what the troop at the selected point does, as one state of the owner's
 * battle state machine. Enter starts ICheckTroop, which does one of three things: it returns to
 * BattlePlayerTurnState when no troop is found, it moves some own-side troops straight into
 * BattlePlayerTroopMoveState, or it shows the action menu and binds its buttons through
 * InitButtons. Each button handler runs the same opening steps: it checks and clears inState,
 * removes the button listeners, plays a sound and waits 0.2 s. It then switches state or opens a
 * two-button dialogue. Dialogue handlers poll the shared answer field, which the ok and cancel
 * listeners set, and then either run a troop coroutine ending in BattlePlayerTurnState or rebuild
 * the menu through IAbilityCancel. Update turns a right-click into cancelling the menu or the open
 * dialogue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class BattlePlayerTroopControlState : BattleState
{
    /// <summary>
    /// Input gate that is true only while the action menu is shown and bound. Every handler tests
    /// it and clears it first, so a second click or a right-click during the 0.2 s delays starts no
    /// second transition.
    /// </summary>
    private bool inState;

    public override void Enter()
    {
        base.Enter();
        // Run as a coroutine because two of its branches wait 0.1 s before changing state.
        StartCoroutine(ICheckTroop());
    }

    private IEnumerator ICheckTroop()
    {
        // Camera control is switched off, and ranges left over from the previous state are cleared
        // before anything new is drawn.
        owner.isCamControll = false;
        owner.ClearActionRange();
        owner.ClearMoveRange();
        // CheckPoint is tested first, so GetTile is only reached for points that pass it. An
        // invalid point or an empty tile falls through to the else branch and goes back to the
        // turn state.
        if (owner.CheckPoint(owner.selectPoint) && owner.GetTile(owner.selectPoint).troop != null)
        {
            owner.actTroop = owner.GetTile(owner.selectPoint).troop;
            owner.tileInfoCtrl.gameObject.SetActive(true);
            // The info panel is shown for the troop's tile, with its tileBackNext and
            // troopBackNext objects hidden.
            owner.tileInfoCtrl.tileBackNext.SetActive(false);
            owner.tileInfoCtrl.troopBackNext.SetActive(false);
            owner.tileInfoCtrl.Show(owner.actTroop.point);
            owner.SetCam(owner.actTroop.point);
            owner.ShowTile(owner.actTroop.point, true);
            // A troop that is not on the side whose turn it is only has its move range shown. It
            // always ends up in the menu branches below, because the side test on the next
            // condition fails for it.
            if (owner.actTroop.Side != owner.sideTurn[owner.currentSide])
            {
                owner.ShowOtherTroopMoveRange();
            }
            // True for a troop that has not finished its action, or for one with hitAndRun set
            // even after acting. Otherwise the last else branch shows the menu.
            if (!owner.actTroop.actionOver || owner.actTroop.hitAndRun)
            {
                // A null moveBackUp means no pre-move snapshot is held. Only in that case can an
                // own-side troop skip the menu and go straight to moving.
                if (owner.actTroop.moveBackUp == null && owner.actTroop.Side == owner.sideTurn[owner.currentSide])
                {
                    // Unit types 8 to 11, and troops carrying any of effects 3, 4, 5 or 12, get
                    // the menu instead of the move state. Example: a Type 7 troop with none of
                    // those effects goes to the move state, while a Type 9 troop gets the menu.
                    if ((owner.actTroop.unit.Type < 8 || owner.actTroop.unit.Type > 11) && !owner.actTroop.EffectListContain(3) && !owner.actTroop.EffectListContain(4) && !owner.actTroop.EffectListContain(5) && !owner.actTroop.EffectListContain(12))
                    {
                        // The menu is hidden before the short wait, so it does not flash while the
                        // move state takes over.
                        owner.troopActCtrl.gameObject.SetActive(false);
                        yield return new WaitForSeconds(0.1f);
                        owner.ChangeState<BattlePlayerTroopMoveState>();
                    }
                    else
                    {
                        // Shows the menu for this troop, binds its buttons and only then opens the
                        // gate, so clicks never reach unbound buttons.
                        owner.troopActCtrl.gameObject.SetActive(true);
                        owner.troopActCtrl.ShowActions(owner.actTroop);
                        InitButtons();
                        inState = true;
                    }
                }
                else
                {
                    owner.troopActCtrl.gameObject.SetActive(true);
                    owner.troopActCtrl.ShowActions(owner.actTroop);
                    InitButtons();
                    inState = true;
                }
            }
            else
            {
                owner.troopActCtrl.gameObject.SetActive(true);
                owner.troopActCtrl.ShowActions(owner.actTroop);
                InitButtons();
                inState = true;
            }
        }
        else
        {
            // No troop was found, so control goes back to the turn state after 0.1 s.
            yield return new WaitForSeconds(0.1f);
            owner.ChangeState<BattlePlayerTurnState>();
        }
    }

    private void Update()
    {
        // Right-clicks are read here only while the menu is live. During dialogues inState is
        // false, and the second block below handles them.
        if (inState)
        {
            if (owner.actTroop != null && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
            {
                if (owner.actTroop.Side == owner.sideTurn[owner.currentSide])
                {
                    if (!owner.actTroop.actionOver || owner.actTroop.hitAndRun)
                    {
                        // This is the same test as ICheckTroop's move branch, but with a saved
                        // moveBackUp. It matches a troop that was sent to move automatically and
                        // has moved, so right-click undoes the move. Every other case only closes
                        // the menu.
                        if (owner.actTroop.moveBackUp != null && owner.actTroop.Side == owner.sideTurn[owner.currentSide] && (owner.actTroop.unit.Type < 8 || owner.actTroop.unit.Type > 11) && !owner.actTroop.EffectListContain(3) && !owner.actTroop.EffectListContain(4) && !owner.actTroop.EffectListContain(5) && !owner.actTroop.EffectListContain(12))
                        {
                            StartCoroutine(IMoveCancel());
                        }
                        else
                        {
                            StartCoroutine(IControlCancel());
                        }
                    }
                    else
                    {
                        StartCoroutine(IControlCancel());
                    }
                }
                else
                {
                    StartCoroutine(IControlCancel());
                }
            }
        }
        // This runs whether or not inState is set. While a dialogue waits (answer == -1), a
        // right-click presses its cancel button. Because answer starts at 0, this stays idle until
        // the first dialogue opens.
        if (owner.actTroop != null && answer == -1 && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
            // Setting answer to 0 ends the handler's wait loop and keeps this block from firing
            // again on a later right-click.
            answer = 0;
        }
    }

    public override void Exit()
    {
        // Clearing the gate stops Update from reacting after the state is left. The menu, the info
        // panel, the tip and both ranges are all hidden on the way out.
        inState = false;
        owner.troopActCtrl.gameObject.SetActive(false);
        owner.tileInfoCtrl.gameObject.SetActive(false);
        owner.tipBack.SetActive(false);
        owner.ClearMoveRange();
        owner.ClearActionRange();
        base.Exit();
    }

    /// <summary>
    /// Dialogue result shared by Update and the handlers: -1 while waiting, 1 for ok, 0 for cancel.
    /// </summary>
    private int answer;

    /// <summary>
    /// Clears fixed counts: weaponButtons 0 to 1, abilityButtons 0 to 2, and the rest, data and
    /// reload buttons. The arrays must hold at least that many entries.
    /// </summary>
    private void RemoveButtonsListeners()
    {
        for (int i = 0; i < 2; i++)
        {
            owner.troopActCtrl.weaponButtons[i].onClick.RemoveAllListeners();
        }
        for (int i = 0; i < 3; i++)
        {
            owner.troopActCtrl.abilityButtons[i].onClick.RemoveAllListeners();
        }
        owner.troopActCtrl.restButton.onClick.RemoveAllListeners();
        owner.troopActCtrl.dataButton.onClick.RemoveAllListeners();
        owner.troopActCtrl.reloadButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Called after every dialogue wait. This keeps each dialogue's answer-setting listeners from
    /// stacking onto the next dialogue.
    /// </summary>
    private void RemoveTalkListener()
    {
        owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Binds each entry of actionList to the actButtons slot with the same index, so actButtons
    /// needs at least actionList.Count entries. Codes outside 3 to 22, and other codes not listed
    /// below, get no listener. Example: actionList [3, 7, 10] binds slot 0 to weapon 0, slot 1 to
    /// rest, and slot 2 to the ability for code 10.
    /// </summary>
    private void InitButtons()
    {
        int count = owner.troopActCtrl.actionList.Count;
        for (int i = 0; i < count; i++)
        {
            // A for-loop variable is shared by every iteration. Capturing i would leave it equal
            // to count once the loop ends, so actionList[i] would be read out of range. The
            // per-iteration copy keeps each slot's own index.
            int index = i;
            switch (owner.troopActCtrl.actionList[i])
            {
                case 3:
                    // Codes 3 and 4 pick weapon slots 0 and 1.
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IOnWeapon(0)); });
                    break;
                case 4:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IOnWeapon(1)); });
                    break;
                case 5:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IReloadButton()); });
                    break;
                case 6:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IDataButton()); });
                    break;
                case 7:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IRestButton()); });
                    break;
                case 8:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IStealthButton()); });
                    break;
                case 9:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IAppearButton()); });
                    break;
                case 10:
                    // Ability codes pass themselves on, and IAbilityButton maps them to ability
                    // ids.
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IAbilityButton(owner.troopActCtrl.actionList[index])); });
                    break;
                case 11:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IAbilityButton(owner.troopActCtrl.actionList[index])); });
                    break;
                case 12:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IRadarButton()); });
                    break;
                case 13:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IFocusButton()); });
                    break;
                case 14:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IAbilityButton(owner.troopActCtrl.actionList[index])); });
                    break;
                case 15:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IAbilityButton(owner.troopActCtrl.actionList[index])); });
                    break;
                case 16:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IAbilityButton(owner.troopActCtrl.actionList[index])); });
                    break;
                case 17:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IOverhaulButton()); });
                    break;
                case 18:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IAbilityButton(owner.troopActCtrl.actionList[index])); });
                    break;
                case 19:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IAbilityButton(owner.troopActCtrl.actionList[index])); });
                    break;
                case 20:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IReplenishButton()); });
                    break;
                case 21:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(ISearchButton()); });
                    break;
                case 22:
                    owner.troopActCtrl.actButtons[i].onClick.AddListener(delegate { StartCoroutine(IAbilityButton(owner.troopActCtrl.actionList[index])); });
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Closes the menu and returns to the turn state, without undoing anything.
    /// </summary>
    private IEnumerator IControlCancel()
    {
        if (inState)
        {
            inState = false;
            RemoveButtonsListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);
            owner.ChangeState<BattlePlayerTurnState>();
        }
    }

    private IEnumerator IMoveCancel()
    {
        if (inState)
        {
            inState = false;
            RemoveButtonsListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);
            // Restores the troop from moveBackUp. selectPoint is read from the troop only after
            // that call, so the move state reopens where the troop now stands.
            owner.actTroop.LoadBackUp();
            owner.selectPoint = owner.actTroop.point;
            owner.ChangeState<BattlePlayerTroopMoveState>();
        }
    }

    private IEnumerator IOnWeapon(int num)//武器
    {
        if (inState)
        {
            inState = false;
            RemoveButtonsListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            // actAbility is cleared so the action state only sees the chosen weapon. num (0 or 1)
            // must be a valid index into Weapons.
            owner.actAbility = null;
            owner.actWeapon = owner.actTroop.Weapons[num];
            owner.ChangeState<BattlePlayerTroopActionState>();
        }
    }

    private IEnumerator IAbilityButton(int order)
    {
        if (inState)
        {
            inState = false;
            RemoveButtonsListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            // Maps the menu code to an ability id. Codes not listed keep the default 2. Example:
            // code 15 gives aid 16.
            int aid = 2;
            switch (order)
            {
                case 10:
                    aid = 2;
                    break;
                case 11:
                    aid = 3;
                    break;
                case 14:
                    aid = 14;
                    break;
                case 15:
                    aid = 16;
                    break;
                case 16:
                    aid = 19;
                    break;
                case 18:
                    aid = 22;
                    break;
                case 19:
                    aid = 24;
                    break;
                case 22:
                    aid = 33;
                    break;
            }
            int result = -1;
            // Only the unit's first three ability ids are searched. Example: if AblityIds[1] ==
            // 16, result is 1 and Ablitys[1] becomes the active ability.
            for (int i = 0; i < 3; i++)
            {
                if (owner.actTroop.unit.AblityIds[i] == aid)
                {
                    result = i;
                    break;
                }
            }
            // If none of the three ids match, the coroutine ends here without changing state.
            if (result >= 0)
            {
                owner.actAbility = owner.actTroop.Ablitys[result];
                owner.actWeapon = null;
                owner.ChangeState<BattlePlayerTroopActionState>();
            }
        }
    }

    private IEnumerator IDataButton()//数据
    {
        if (inState)
        {
            inState = false;
            RemoveButtonsListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            owner.ChangeState<BattleTroopDataUIState>();
        }
    }

    private IEnumerator IRestButton()//待机
    {
        if (inState)
        {
            inState = false;
            RemoveButtonsListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            // Rest goes to BattlePlayerTroopDirectState rather than ending the troop's action
            // here.
            owner.ChangeState<BattlePlayerTroopDirectState>();
        }
    }

    private IEnumerator IStealthButton()//潜水
    {
        if (inState)
        {
            inState = false;
            RemoveButtonsListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            // The menu is hidden before Dive runs. The turn state is entered only after Dive's
            // coroutine finishes.
            owner.troopActCtrl.gameObject.SetActive(false);
            yield return StartCoroutine(owner.actTroop.Dive());
            owner.ChangeState<BattlePlayerTurnState>();
        }
    }

    private IEnumerator IAppearButton()
    {
        if (inState)
        {
            inState = false;
            RemoveButtonsListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            owner.troopActCtrl.gameObject.SetActive(false);
            // Picks the officer who speaks in the dialogue. It is the commander of the player or
            // player-aid fleet when that side is taking its turn and the fleet exists, and
            // otherwise the playing faction's officer. The same choice is repeated in every
            // dialogue handler below.
            int officer = 0;
            if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null)
            {
                officer = owner.playerFleet.commander;
            }
            else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null)
            {
                officer = owner.playerAidFleet.commander;
            }
            else
            {
                officer = Informations.Instance.GetFaction(Controller.playFaction).officer;
            }
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(officer, LanguageCollect.Instance.GetMenuName(658), 612, 12));
            // answer is set to -1 only after TalkTwoButton has finished, so Update cannot press
            // cancel before the listeners below are attached.
            answer = -1;
            owner.dialogueCtrl.okButton.onClick.AddListener(delegate { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate { answer = 0; });
            // Polls once per frame until a listener or Update's right-click sets answer.
            while (answer == -1)
            {
                yield return 0;
            }
            RemoveTalkListener();
            if (answer == 1)
            {
                // Started without a yield, so this coroutine ends at once while IAppear or
                // IAbilityCancel runs on by itself.
                StartCoroutine(IAppear());
            }
            else
            {
                StartCoroutine(IAbilityCancel());
            }
        }
    }

    private IEnumerator IAppear()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.2f);
        owner.dialogueCtrl.talkUI.SetActive(false);
        // The dive is removed before ActionOver(false) is called and the turn state resumes.
        yield return StartCoroutine(owner.actTroop.RemoveDive());
        owner.actTroop.ActionOver(false);
        owner.ChangeState<BattlePlayerTurnState>();
    }

    private IEnumerator IReloadButton()
    {
        if (inState)
        {
            inState = false;
            RemoveButtonsListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            owner.troopActCtrl.gameObject.SetActive(false);
            int officer = 0;
            if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null)
            {
                officer = owner.playerFleet.commander;
            }
            else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null)
            {
                officer = owner.playerAidFleet.commander;
            }
            else
            {
                officer = Informations.Instance.GetFaction(Controller.playFaction).officer;
            }
            string content = LanguageCollect.Instance.GetMenuName(659);
            // Troops whose Organism value is above 0 get the prompt text 660 instead of 659.
            if (owner.actTroop.unit.Organism > 0)
            {
                content = LanguageCollect.Instance.GetMenuName(660);
            }
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(officer, content, 612, 12));
            answer = -1;
            owner.dialogueCtrl.okButton.onClick.AddListener(delegate { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate { answer = 0; });
            while (answer == -1)
            {
                yield return 0;
            }
            RemoveTalkListener();
            if (answer == 1)
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonL");
                yield return new WaitForSeconds(0.2f);
                owner.dialogueCtrl.talkUI.SetActive(false);
                // The reload flag is cleared before SetSprite runs, so the sprite is refreshed
                // after the change.
                owner.actTroop.reload = false;
                yield return StartCoroutine(owner.actTroop.SetSprite());
                owner.actTroop.ActionOver(false);
                owner.ChangeState<BattlePlayerTurnState>();
            }
            else
            {
                yield return StartCoroutine(IAbilityCancel());
            }
        }
    }

    private IEnumerator ISearchButton()
    {
        if (inState)
        {
            inState = false;
            RemoveButtonsListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            owner.troopActCtrl.gameObject.SetActive(false);

            // The ability is taken straight from Informations with id 32, not from the troop's own
            // list as in the radar, focus and overhaul handlers.
            UnitAbility ablity = Informations.Instance.GetUnitAbility(32);
            int officer = 0;
            if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null)
            {
                officer = owner.playerFleet.commander;
            }
            else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null)
            {
                officer = owner.playerAidFleet.commander;
            }
            else
            {
                officer = Informations.Instance.GetFaction(Controller.playFaction).officer;
            }
            // The range is drawn before the dialogue, so it is visible while the player decides.
            // ISearch or IAbilityCancel clears it afterwards.
            owner.ShowAblityRange(owner.actTroop, ablity);
            string content = LanguageCollect.Instance.GetMenuName(ablity.info);
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(officer, content, 612, 12));
            answer = -1;
            owner.dialogueCtrl.okButton.onClick.AddListener(delegate { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate { answer = 0; });
            while (answer == -1)
            {
                yield return 0;
            }
            RemoveTalkListener();
            if (answer == 1)
            {
                yield return StartCoroutine(ISearch());
            }
            else
            {
                yield return StartCoroutine(IAbilityCancel());
            }
        }
    }

    private IEnumerator IRadarButton()
    {
        if (inState)
        {
            inState = false;
            RemoveButtonsListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            owner.troopActCtrl.gameObject.SetActive(false);

            // The Informations entry for id 7 is the fallback. The troop's own ability with that
            // id replaces it, searched from the end of its list, so the range and energy shown
            // come from the troop's copy when it has one.
            UnitAbility ablity = Informations.Instance.GetUnitAbility(7);
            for (int i = owner.actTroop.Ablitys.Count - 1; i >= 0; i--)
            {
                if (owner.actTroop.Ablitys[i].id == 7)
                {
                    ablity = owner.actTroop.Ablitys[i];
                    break;
                }
            }
            int officer = 0;
            if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null)
            {
                officer = owner.playerFleet.commander;
            }
            else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null)
            {
                officer = owner.playerAidFleet.commander;
            }
            else
            {
                officer = Informations.Instance.GetFaction(Controller.playFaction).officer;
            }
            owner.ShowAblityRange(owner.actTroop, ablity);
            // Shows the ability's info text, then a second line built from menu text 614 with the
            // ability's energy inserted.
            string content = LanguageCollect.Instance.GetMenuName(ablity.info) + "\r\n" + LanguageCollect.Instance.GetMenuName(614, ablity.energy.ToString());
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(officer, content, 612, 12));
            answer = -1;
            owner.dialogueCtrl.okButton.onClick.AddListener(delegate { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate { answer = 0; });
            while (answer == -1)
            {
                yield return 0;
            }
            RemoveTalkListener();
            if (answer == 1)
            {
                yield return StartCoroutine(IRadar());
            }
            else
            {
                yield return StartCoroutine(IAbilityCancel());
            }
        }
    }

    /// <summary>
    /// Shared by every dialogue handler's cancel path. Because the handler already removed the
    /// button listeners, the menu is rebuilt and rebound here before inState is set again, so
    /// clicks never reach unbound buttons.
    /// </summary>
    private IEnumerator IAbilityCancel()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return new WaitForSeconds(0.2f);
        owner.ClearActionRange();
        owner.dialogueCtrl.talkUI.SetActive(false);
        owner.troopActCtrl.gameObject.SetActive(true);
        owner.troopActCtrl.ShowActions(owner.actTroop);
        InitButtons();
        inState = true;
    }

    private IEnumerator IRadar()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        // The range is cleared right after confirming, before the wait and before Radar runs.
        owner.ClearActionRange();
        yield return new WaitForSeconds(0.2f);
        owner.dialogueCtrl.talkUI.SetActive(false);
        yield return StartCoroutine(owner.actTroop.Radar());
        owner.ChangeState<BattlePlayerTurnState>();
    }

    private IEnumerator ISearch()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        owner.ClearActionRange();
        yield return new WaitForSeconds(0.2f);
        owner.dialogueCtrl.talkUI.SetActive(false);
        yield return StartCoroutine(owner.actTroop.Search());
        owner.ChangeState<BattlePlayerTurnState>();
    }

    private IEnumerator IFocusButton()
    {
        if (inState)
        {
            inState = false;
            RemoveButtonsListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            owner.troopActCtrl.gameObject.SetActive(false);

            // Same lookup as the radar handler, with ability id 8: the troop's own copy is used
            // when present, and the Informations entry otherwise.
            UnitAbility ablity = Informations.Instance.GetUnitAbility(8);
            for (int i = owner.actTroop.Ablitys.Count - 1; i >= 0; i--)
            {
                if (owner.actTroop.Ablitys[i].id == 8)
                {
                    ablity = owner.actTroop.Ablitys[i];
                    break;
                }
            }
            int officer = 0;
            if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null)
            {
                officer = owner.playerFleet.commander;
            }
            else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null)
            {
                officer = owner.playerAidFleet.commander;
            }
            else
            {
                officer = Informations.Instance.GetFaction(Controller.playFaction).officer;
            }
            owner.ShowAblityRange(owner.actTroop, ablity);
            string content = LanguageCollect.Instance.GetMenuName(ablity.info) + "\r\n" + LanguageCollect.Instance.GetMenuName(614, ablity.energy.ToString());
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(officer, content, 612, 12));
            answer = -1;
            owner.dialogueCtrl.okButton.onClick.AddListener(delegate { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate { answer = 0; });
            while (answer == -1)
            {
                yield return 0;
            }
            RemoveTalkListener();
            if (answer == 1)
            {
                yield return StartCoroutine(IFocus());
            }
            else
            {
                yield return StartCoroutine(IAbilityCancel());
            }
        }
    }

    /// <summary>
    /// Same confirmation path as IRadar, but it runs the troop's Focus coroutine.
    /// </summary>
    private IEnumerator IFocus()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        owner.ClearActionRange();
        yield return new WaitForSeconds(0.2f);
        owner.dialogueCtrl.talkUI.SetActive(false);
        yield return StartCoroutine(owner.actTroop.Focus());
        owner.ChangeState<BattlePlayerTurnState>();
    }

    private IEnumerator IReplenishButton()
    {
        if (inState)
        {
            inState = false;
            RemoveButtonsListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            owner.troopActCtrl.gameObject.SetActive(false);

            // The ability is taken from Informations with id 30. Its effectRange gives the radius
            // of the scan below.
            UnitAbility ablity = Informations.Instance.GetUnitAbility(30);
            int officer = 0;
            if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null)
            {
                officer = owner.playerFleet.commander;
            }
            else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null)
            {
                officer = owner.playerAidFleet.commander;
            }
            else
            {
                officer = Informations.Instance.GetFaction(Controller.playFaction).officer;
            }
            owner.ShowAblityRange(owner.actTroop, ablity);
            string content = LanguageCollect.Instance.GetMenuName(3453);
            // Looks for a tile in the circle holding a Machine-organism troop that CheckEnemy does
            // not mark as an enemy of the acting troop. If none is found, prompt 3453 is shown
            // instead of the ability info, but confirming still runs Replenish.
            List<Point> checkPoints = owner.GetCircle(owner.actTroop.point, ablity.effectRange, false);
            bool check = false;
            foreach (Point item in checkPoints)
            {
                if (owner.CheckPoint(item))
                {
                    MapTile mapTile = owner.GetTile(item);
                    if (mapTile.troop != null && mapTile.troop.unit.Organism == Organism.Machine && !owner.actTroop.CheckEnemy(mapTile.troop))
                    {
                        check = true;
                        break;
                    }
                }
            }
            if (check)
            {
                content = LanguageCollect.Instance.GetMenuName(ablity.info);
            }
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(officer, content, 612, 12));
            answer = -1;
            owner.dialogueCtrl.okButton.onClick.AddListener(delegate { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate { answer = 0; });
            while (answer == -1)
            {
                yield return 0;
            }
            RemoveTalkListener();
            if (answer == 1)
            {
                yield return StartCoroutine(IReplenish());
            }
            else
            {
                yield return StartCoroutine(IAbilityCancel());
            }
        }
    }

    private IEnumerator IReplenish()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        owner.ClearActionRange();
        yield return new WaitForSeconds(0.2f);
        owner.dialogueCtrl.talkUI.SetActive(false);
        yield return StartCoroutine(owner.actTroop.Replenish());
        owner.ChangeState<BattlePlayerTurnState>();
    }

    private IEnumerator IOverhaulButton()
    {
        if (inState)
        {
            inState = false;
            RemoveButtonsListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            // Unlike the other dialogue handlers, this one also clears the move range before
            // showing the ability range.
            owner.ClearMoveRange();
            owner.troopActCtrl.gameObject.SetActive(false);

            // Same lookup as the radar handler, with ability id 21.
            UnitAbility ablity = Informations.Instance.GetUnitAbility(21);
            for (int i = owner.actTroop.Ablitys.Count - 1; i >= 0; i--)
            {
                if (owner.actTroop.Ablitys[i].id == 21)
                {
                    ablity = owner.actTroop.Ablitys[i];
                    break;
                }
            }
            int officer = 0;
            if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null)
            {
                officer = owner.playerFleet.commander;
            }
            else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null)
            {
                officer = owner.playerAidFleet.commander;
            }
            else
            {
                officer = Informations.Instance.GetFaction(Controller.playFaction).officer;
            }
            owner.ShowAblityRange(owner.actTroop, ablity);
            string content = LanguageCollect.Instance.GetMenuName(ablity.info) + "\r\n" + LanguageCollect.Instance.GetMenuName(614, ablity.energy.ToString());
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(officer, content, 612, 12));
            answer = -1;
            owner.dialogueCtrl.okButton.onClick.AddListener(delegate { answer = 1; });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate { answer = 0; });
            while (answer == -1)
            {
                yield return 0;
            }
            RemoveTalkListener();
            if (answer == 1)
            {
                yield return StartCoroutine(IOverhaul());
            }
            else
            {
                yield return StartCoroutine(IAbilityCancel());
            }
        }
    }

    /// <summary>
    /// Same confirmation path as IRadar, but it runs Overhaul before returning to the turn state.
    /// </summary>
    private IEnumerator IOverhaul()
    {
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        owner.ClearActionRange();
        yield return new WaitForSeconds(0.2f);
        owner.dialogueCtrl.talkUI.SetActive(false);
        yield return StartCoroutine(owner.actTroop.Overhaul());
        owner.ChangeState<BattlePlayerTurnState>();
    }
}
