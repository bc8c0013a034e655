/*
 * Shows the detail panel for the troop at owner.selectPoint. It returns to
 * BattlePlayerTroopControlState on the back button or a right click, and instate keeps that return
 * from running twice.
 */
using System.Collections;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class BattleTroopDataUIState : BattleState
{
    private bool instate = false;
    
    public override void Enter()
    {
        base.Enter();
        owner.isCamControll = false;
        owner.troopDataCtrl.gameObject.SetActive(true);
        owner.troopDataCtrl.ShowUnitDetail(owner.GetTile(owner.selectPoint).troop);
        owner.ShowTip(4051);
        instate = true;
    }

    protected override void AddListeners()
    {
        owner.troopDataCtrl.backButton.onClick.AddListener(() =>
        {
            StartCoroutine(IBackButton());
        });
    }

    protected override void RemoveListeners()
    {
        // Unity's object check skips the cleanup when the panel has already been destroyed.
        if (owner.troopDataCtrl)
        {
            owner.troopDataCtrl.backButton.onClick.RemoveAllListeners();
        }
    }

    private IEnumerator IBackButton()
    {
        if (!instate)
        {
            yield break;
        }
        instate = false;
        RemoveListeners();
                SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return new WaitForSeconds(0.2f);
        owner.troopDataCtrl.gameObject.SetActive(false);
        owner.tipBack.SetActive(false);
        owner.ChangeState<BattlePlayerTroopControlState>();
    }

    public override void Exit()
    {
        base.Exit();
    }

    private void Update()
    {
        // A right click presses the back button visually and also starts the return itself.
        // IBackButton clears instate first, so any repeated start exits at once.
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate)
        {
            owner.troopDataCtrl.backButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IBackButton());
        }
    }
}
