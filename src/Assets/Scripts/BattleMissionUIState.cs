/*
 * Shows the mission panel with camera control off and returns to the player turn state when the
 * panel's back button is clicked or the right mouse button is pressed. The instate flag gates the
 * mouse shortcut. The back coroutine clears that flag and removes the button listener before it
 * hides the panel.
 */
using System.Collections;
using UnityEngine;
using Rewired;

public class BattleMissionUIState : BattleState {
    bool instate = false;
    public override void Enter() {
        base.Enter();
        owner.isCamControll = false;
        owner.missionCtrl.gameObject.SetActive(true);
        owner.missionCtrl.Show();
        owner.tipBack.SetActive(false);
        instate = true;
    }

    protected override void AddListeners() {
        owner.missionCtrl.backButton.onClick.AddListener(() => { StartCoroutine(IBackButton()); });
    }

    protected override void RemoveListeners() {
        // The Unity null check keeps removal from failing once missionCtrl has been destroyed.
        if (owner.missionCtrl) {
            owner.missionCtrl.backButton.onClick.RemoveAllListeners();
        }
    }

    IEnumerator IBackButton() {
        // Cleared first so the right-click check in Update cannot start a second return during the
        // 0.2 s wait.
        instate = false;
        RemoveListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
        yield return new WaitForSeconds(0.2f);
        owner.missionCtrl.gameObject.SetActive(false);
        owner.ChangeState<BattlePlayerTurnState>();
    }

    public override void Exit() {
        base.Exit();
    }

    void Update() {
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate) {
            owner.missionCtrl.backButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IBackButton());
        }
    }
}
