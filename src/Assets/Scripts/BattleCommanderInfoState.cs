/*
 * Runs the battle screen where the commander info panel is open: entering hands control from the
 * camera to the panel, and each button for a side that has a fleet selects that side's fleet on
 * the panel. The inState flag is shared by the button coroutines, the right-click handler and
 * Exit, so input is ignored during a click's short delay or after leaving. Going back, by the back
 * button or a right click, unhooks the listeners, waits briefly, hides the panel and switches to
 * BattlePlayerTurnState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;

public class BattleCommanderInfoState : BattleState
{
    /// <summary>
    /// True only while the panel accepts input; cleared during each 0.2 s click delay and on exit.
    /// </summary>
    bool inState = false;

    public override void Enter()
    {
        base.Enter();
        owner.isCamControll = false;
        owner.commanderInfoCtrl.gameObject.SetActive(true);
        owner.commanderInfoCtrl.Show();
        owner.ShowTip(4050);
        inState = true;
    }

    protected override void AddListeners()
    {
        // A side's button is wired only when that side has a fleet, so a side without one gets no
        // listener.
        if (owner.playerFleet != null)
            owner.commanderInfoCtrl.playerButton.onClick.AddListener(() =>
            {
                StartCoroutine(ISelectSide(Sides.Player));
            });
        if (owner.playerAidFleet != null)
            owner.commanderInfoCtrl.playerAidButton.onClick.AddListener(() =>
            {
                StartCoroutine(ISelectSide(Sides.PlayerAid));
            });
        if (owner.enemyFleet != null)
            owner.commanderInfoCtrl.enemyButton.onClick.AddListener(() =>
            {
                StartCoroutine(ISelectSide(Sides.Enemy));
            });
        if (owner.enemyAidFleet != null)
            owner.commanderInfoCtrl.enemyAidButton.onClick.AddListener(() =>
            {
                StartCoroutine(ISelectSide(Sides.EnemyAid));
            });

        owner.commanderInfoCtrl.backButton.onClick.AddListener(() =>
        {
            StartCoroutine(IBackButton());
        });
    }

    protected override void RemoveListeners()
    {
        // Uses the same fleet checks as AddListeners, so only the buttons that were wired get
        // cleared.
        if (owner.playerFleet != null)
            owner.commanderInfoCtrl.playerButton.onClick.RemoveAllListeners();
        if (owner.playerAidFleet != null)
            owner.commanderInfoCtrl.playerAidButton.onClick.RemoveAllListeners();
        if (owner.enemyFleet != null)
            owner.commanderInfoCtrl.enemyButton.onClick.RemoveAllListeners();
        if (owner.enemyAidFleet != null)
            owner.commanderInfoCtrl.enemyAidButton.onClick.RemoveAllListeners();
        owner.commanderInfoCtrl.backButton.onClick.RemoveAllListeners();
    }

    private IEnumerator ISelectSide(Sides side)
    {
        if (inState)
        {
            // Clearing the flag before the delay drops clicks that arrive in the next 0.2 s, so
            // one selection plays one sound.
            inState = false;
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            owner.commanderInfoCtrl.SelectFleet(side);
            yield return new WaitForSeconds(0.2f);
            inState = true;
        }
    }

    private IEnumerator IBackButton()
    {
        if (inState)
        {
            inState = false;
            // Listeners are removed before the wait so no button can start another coroutine while
            // the state is changing.
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(0.2f);
            owner.commanderInfoCtrl.gameObject.SetActive(false);
            owner.ChangeState<BattlePlayerTurnState>();
        }
    }

    public override void Exit()
    {
        inState = false;
        owner.commanderInfoCtrl.gameObject.SetActive(false);
        owner.tipBack.SetActive(false);
        base.Exit();
    }

    private void Update()
    {
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && inState)
        {
            owner.commanderInfoCtrl.backButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IBackButton());
        }
    }
}
