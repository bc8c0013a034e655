/*
 * Handles the phase of a turn where the player gives orders. Enter runs CheckStart, which goes to
 * BattleEndingState when one side has no live units; otherwise it resets the selection UI and sets
 * inState. While inState is set, Update turns left clicks into tile selection and mouse movement
 * into tile info. Each menu button starts a coroutine that clears inState first, so only one
 * action runs at a time. End turn and retreat pause on a two-button dialogue whose result arrives
 * through the shared answer field, which a right click can also cancel.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BattlePlayerTurnState : BattleState
{
    /// <summary>
    /// inState gates mouse input and every button coroutine; each coroutine clears it on entry, so
    /// a second click does nothing until inState is set again.
    /// </summary>
    private bool inState = false;
    /// <summary>
    /// answer is -1 while a confirm dialogue waits, 1 after OK and 0 after cancel. Its default of 0
    /// keeps the right-click cancel in Update idle outside dialogues.
    /// </summary>
    private int answer;
    
    public override void Enter()
    {
        base.Enter();
        StartCoroutine(CheckStart());
    }

    private IEnumerator CheckStart()
    {
        if (CheckBattleEnd())
        {
            // One frame is yielded before the state change, so the switch happens after Enter has
            // returned.
            yield return 0;
            owner.ChangeState<BattleEndingState>();
            yield break;
        }
        owner.ClearMoveRange();
        owner.ClearActionRange();
        owner.indicator.gameObject.SetActive(false);
        owner.selectGrid.gameObject.SetActive(false);
        owner.enemySelect.gameObject.SetActive(false);
        owner.tileInfoCtrl.gameObject.SetActive(false);
        owner.isCamControll = true;
        owner.actTroop = null;
        owner.selectPoint = new Point(-1, -1);
        owner.mainUICtrl.endTurnButton.gameObject.SetActive(true);
        // The end-turn button flashes only when no live unit of this side has anything left to do.
        CheckTurnEndAnim();
        inState = true;
    }

    private void Update()
    {
        if (inState)
        {
            // Clicks and moves over UI elements are ignored, so pressing a button does not also
            // select the map tile under it.
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
                {
                    // The stored mouse position is converted to world space and then to a grid
                    // point.
                    var point =
                        BattleController.PostionToPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
                    SelectPoint(point);
                } //鼠标左键
                else if (ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseX") != 0 ||
                         ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseY") != 0 ||
                         Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
                {
                    var point =
                        BattleController.PostionToPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
                    ShowPoint(point);
                } //鼠标移动
            }
        }

        // This check sits outside the inState block because dialogues clear inState. A right click
        // presses the dialogue's cancel button and sets answer to 0, which ends the wait loop.
        if (answer == -1 && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
            answer = 0;
        }
    }

    public override void Exit()
    {
        inState = false;
        owner.dialogueCtrl.talkUI.SetActive(false);
        owner.mainUICtrl.endTurnButton.gameObject.SetActive(false);
        owner.tileInfoCtrl.gameObject.SetActive(false);
        owner.indicator.gameObject.SetActive(false);
        owner.selectGrid.gameObject.SetActive(false);
        base.Exit();
    }

    /// <summary>
    /// Each button only starts its coroutine; the coroutines check inState themselves, so clicks
    /// that arrive while another action runs are dropped.
    /// </summary>
    protected override void AddListeners()
    {
        owner.mainUICtrl.endTurnButton.onClick.AddListener(() =>
        {
            StartCoroutine(INextTurn());
        });
        owner.mainUICtrl.commandButton.onClick.AddListener(() =>
        {
            StartCoroutine(ICommand());
        });
        owner.mainUICtrl.skillButton.onClick.AddListener(() =>
        {
            StartCoroutine(ITactics());
        });
        owner.mainUICtrl.missionButton.onClick.AddListener(() =>
        {
            StartCoroutine(IMission());
        });
        owner.mainUICtrl.inforButton.onClick.AddListener(() =>
        {
            StartCoroutine(ICommander());
        });
        owner.mainUICtrl.retreatButton.onClick.AddListener(() =>
        {
            StartCoroutine(IRetreat());
        });
    }

    protected override void RemoveListeners()
    {
        // RemoveAllListeners clears every runtime listener on each button, not only the ones
        // AddListeners attached.
        owner.mainUICtrl.endTurnButton.onClick.RemoveAllListeners();
        owner.mainUICtrl.commandButton.onClick.RemoveAllListeners();
        owner.mainUICtrl.skillButton.onClick.RemoveAllListeners();
        owner.mainUICtrl.missionButton.onClick.RemoveAllListeners();
        owner.mainUICtrl.inforButton.onClick.RemoveAllListeners();
        owner.mainUICtrl.retreatButton.onClick.RemoveAllListeners();
    }

    private void CheckTurnEndAnim()
    {
        // flag stays true only if every live unit has actionOver set and no hitAndRun. A list that
        // is empty or holds only lost units also makes the button flash.
        var flag = true;
        var list = owner.GetOurSide(owner.sideTurn[owner.currentSide]);
        for (var i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].isDestory || list[i].isRetreat) continue;
            if (!list[i].actionOver || list[i].hitAndRun)
            {
                flag = false;
                break;
            }
        }

        owner.mainUICtrl.endTurnButton.GetComponent<EndTurnButton>().SetFlash(flag);
    }

    private IEnumerator INextTurn()
    {
        if (!inState)
        {
            yield break;
        }
        // The listeners stay removed while the action runs and come back only if the player
        // cancels.
        inState = false;
        RemoveListeners();
        bool flag = false;
        // flag becomes true when any live unit of the active side can still act or has hitAndRun
        // set; that case brings up the confirm dialogue.
        var list = owner.GetOurSide(owner.sideTurn[owner.currentSide]);
        for (var i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].isDestory || list[i].isRetreat) continue;
            if (!list[i].actionOver)
            {
                flag = true;
                break;
            }

            if (list[i].hitAndRun)
            {
                flag = true;
                break;
            }
        }

        if (flag)
        {
            var faction = Informations.Instance.GetFaction(Controller.playFaction);
            var str = LanguageCollect.Instance.GetMenuName(607);
            // The speaker is the player fleet's commander on the Player side, the aid fleet's
            // commander on the PlayerAid side, and the playing faction's officer otherwise.
            var commanderId = 0;
            if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null)
            {
                commanderId = owner.playerFleet.commander;
            }
            else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null)
            {
                commanderId = owner.playerAidFleet.commander;
            }
            else
            {
                commanderId = faction.officer;
            }
            yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(commanderId, str, 10, 12));
            // The OK and cancel listeners only write answer. The loop below checks it once per
            // frame, and both listeners are removed afterwards so they cannot fire in later
            // dialogues.
            owner.dialogueCtrl.okButton.onClick.AddListener(() =>
            {
                answer = 1;
            });
            owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
            {
                answer = 0;
            });
            answer = -1;
            while (answer == -1)
            {
                yield return 0;
            }
            owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
            owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
            if (answer == 1)
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
                yield return new WaitForSeconds(0.2f);
                owner.dialogueCtrl.talkUI.SetActive(false);
                // On confirm, units with moves or hitAndRun left have currentMove set to 0 and
                // rest. Then BuffPass(false) runs for every entry in the list before
                // owner.CheckSide.
                for (var i = list.Count - 1; i >= 0; i--)
                {
                    if (!list[i].actionOver || list[i].hitAndRun)
                    {
                        list[i].currentMove = 0;
                        list[i].Rest();
                    }
                    yield return StartCoroutine(list[i].BuffPass(false));
                }
                yield return StartCoroutine(owner.CheckSide());
            }
            else
            {
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
                yield return new WaitForSeconds(0.2f);
                owner.dialogueCtrl.talkUI.SetActive(false);
                // On cancel, input and the button listeners are restored and the turn goes on.
                inState = true;
                AddListeners();
            }
        }
        else
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            owner.dialogueCtrl.talkUI.SetActive(false);
            // When nothing is left to do, no dialogue appears and the end-of-turn steps run at
            // once; unlike the confirm branch, this one does not zero currentMove.
            for (var i = list.Count - 1; i >= 0; i--)
            {
                if (!list[i].actionOver || list[i].hitAndRun)
                {
                    list[i].Rest();
                }
                yield return StartCoroutine(list[i].BuffPass(false));
            }
            yield return StartCoroutine(owner.CheckSide());
        }
    }

    private IEnumerator ICommand()
    {
        if (!inState)
        {
            yield break;
        }
        inState = false;
                // The command menu opens without leaving this state, so the listeners stay
                // attached and inState is set straight back.
                SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.2f);
        owner.mainUICtrl.SelectCommand();
        inState = true;
    }

    private IEnumerator ITactics()
    {
        if (!inState)
        {
            yield break;
        }
        inState = false;
        // The listeners are removed before the state change, so the next state starts without
        // these button handlers.
        RemoveListeners();
                SoundController.Instance.PlaySound("Effect/UI/buttonH");
        yield return new WaitForSeconds(0.2f);
        owner.ChangeState<BattlePlayerSkillState>();
    }

    private IEnumerator IMission()
    {
        if (!inState)
        {
            yield break;
        }
        inState = false;
        RemoveListeners();
                SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.2f);
        owner.ChangeState<BattleMissionUIState>();
    }

    private IEnumerator ICommander()
    {
        if(!inState)
        {
            yield break;
        }
        inState = false;
        RemoveListeners();
                SoundController.Instance.PlaySound("Effect/UI/buttonL");
        yield return new WaitForSeconds(0.2f);
        owner.ChangeState<BattleCommanderInfoState>();
    }

    private IEnumerator IRetreat()
    {
        if (!inState)
        {
            yield break;
        }
        inState = false;
        SoundController.Instance.PlaySound("Effect/UI/buttonL");
        RemoveListeners();
        yield return new WaitForSeconds(0.2f);
        var faction = Informations.Instance.GetFaction(Controller.playFaction);
        var str = LanguageCollect.Instance.GetMenuName(609);
        var commanderId = 0;
        if (owner.sideTurn[owner.currentSide] == Sides.Player && owner.playerFleet != null)
        {
            commanderId = owner.playerFleet.commander;
        }
        else if (owner.sideTurn[owner.currentSide] == Sides.PlayerAid && owner.playerAidFleet != null)
        {
            commanderId = owner.playerAidFleet.commander;
        }
        else
        {
            commanderId = faction.officer;
        }

        // The retreat question waits on answer the same way as the end-turn dialogue, but here
        // answer is reset before the listeners are added.
        yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(commanderId, str, 610, 12));
        answer = -1;
        owner.dialogueCtrl.okButton.onClick.AddListener(() =>
        {
            answer = 1;
        });
        owner.dialogueCtrl.cancelButton.onClick.AddListener(() =>
        {
            answer = 0;
        });
        while (answer == -1)
        {
            yield return 0;
        }
        owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
        if (answer == 1)
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonH");
            yield return new WaitForSeconds(0.2f);
            owner.dialogueCtrl.talkUI.SetActive(false);
            // A confirmed retreat files the same report code as the loss branch of CheckBattleEnd:
            // 2 when the player is attacking, otherwise 0.
            if (owner.playerAttack)
            {
                owner.DoBattleReport(2);
            }
            else
            {
                owner.DoBattleReport(0);
            }
            owner.ChangeState<BattleEndingState>();
        }
        else
        {
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);
            owner.dialogueCtrl.talkUI.SetActive(false);
            inState = true;
            AddListeners();
        }
    }

    private void ShowPoint(Point point)
    {
        // On a valid point the tile is highlighted and its info is shown with both back/next
        // controls hidden. Off the map, the indicator, grid and info panel are hidden.
        if (owner.CheckPoint(point))
        {
            owner.ShowTile(point, true);
            owner.tileInfoCtrl.gameObject.SetActive(true);
            owner.tileInfoCtrl.tileBackNext.SetActive(false);
            owner.tileInfoCtrl.troopBackNext.SetActive(false);
            owner.tileInfoCtrl.Show(point);
        }
        else
        {
            owner.indicator.gameObject.SetActive(false);
            owner.selectGrid.gameObject.SetActive(false);
            owner.tileInfoCtrl.gameObject.SetActive(false);
        }
    }

    private void SelectPoint(Point point)
    {
        if (owner.CheckPoint(point))
        {
            var tile = owner.GetTile(point);
            // Only a discovered tile with a troop on it opens troop control; the chosen point
            // reaches that state through owner.selectPoint.
            if (tile.discover)
            {
                if (tile.troop != null)
                {
                    // && binds tighter than ||, so a troop can be selected when it is on neither
                    // enemy side, or when it lacks effect 15 whatever its side.
                    if (tile.troop.Side != Sides.Enemy && tile.troop.Side != Sides.EnemyAid || !tile.troop.EffectListContain(15))
                    {
                        owner.selectPoint = point;
                        owner.ChangeState<BattlePlayerTroopControlState>();
                    }     
                }
            }
        }
    }

    private bool CheckBattleEnd()
    {
        // There is no end check on turn 1.
        if (owner.turnCount == 1)
        {
            return false;
        }
        var result = false;
        // flag2 stays true only if no unit of the friend side is alive and present, so an empty
        // friend list also counts as a loss.
        var flag2 = true;
        var list = owner.GetFriendSide(owner.sideTurn[owner.currentSide]);
        foreach (var troop in list)
        {
            if (!troop.isDestory && !troop.isRetreat)
            {
                flag2 = false;
                break;
            }
        }

        // Loss is checked before victory, so if both sides are empty the loss report is filed.
        if (flag2)
        {
            //失败
            if (owner.playerAttack)
            {
                owner.DoBattleReport(2);
            }
            else
            {
                owner.DoBattleReport(0);
            }
            result = true;
        }
        else
        {
            var flag3 = true;
            foreach (var troop in owner.GetEnemySide(owner.sideTurn[owner.currentSide]))
            {
                if (!troop.isDestory && !troop.isRetreat)
                {
                    flag3 = false;
                    break;
                }
            }

            // The victory codes mirror the loss codes: 0 when the player is attacking, 2 when
            // defending.
            if (flag3)
            {
                //胜利
                if (owner.playerAttack)
                {
                    owner.DoBattleReport(0);
                }
                else
                {
                    owner.DoBattleReport(2);
                }
                result = true;
            }
        }
        return result;
    }
}
