/*
 * Shows the info panel for the fleet on the selected point, with two ways out: Back to
 * StrategyFleetMainState and the skill-chip button to StrategyFleetSkillState. Both exits clear
 * inState and remove the listeners before the 0.2 s sound delay, so right-click is ignored once a
 * change of state has started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Rewired;

public class StrategyFleetInfoState : StrategyState {

	private bool inState;
	
	public override void Enter () {
		base.Enter();
		inState = true;
		// The fleet is read from the selected point without a check, so a fleet must be there on
		// entry.
		Fleet fleet = owner.GetStrategyPoint(owner.selectPoint).fleet;
		owner.fleetInfoCtrl.gameObject.SetActive (true);
		owner.fleetInfoCtrl.Show (fleet);
		owner.isCamControll = false;
    }

	protected override void AddListeners () {
		owner.fleetInfoCtrl.backButton.onClick.AddListener (() => {
			StartCoroutine(IBackButton ());	
		});
		owner.fleetInfoCtrl.skillchipButton.onClick.AddListener (() => {
			StartCoroutine(ISkillChip ());	
		});
	}
		
	protected override void RemoveListeners () {
		owner.fleetInfoCtrl.backButton.onClick.RemoveAllListeners ();
		owner.fleetInfoCtrl.skillchipButton.onClick.RemoveAllListeners ();
	}

	public override void Exit() {
		inState = false;
		owner.tipBack.SetActive (false);
		base.Exit ();
    }

    private void Update()
    {
        // Unlike the formation and garage states, an open dialogue does not block right-click
        // here.
        if (inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            owner.fleetInfoCtrl.backButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IBackButton());
        }
    }

	// 返回
	IEnumerator IBackButton () {
		inState = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds (.2f);
		owner.fleetInfoCtrl.gameObject.SetActive (false);
		owner.ChangeState<StrategyFleetMainState> ();
	}

	// 转到技能选择
	IEnumerator ISkillChip () {
		inState = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (.2f);
		owner.fleetInfoCtrl.gameObject.SetActive (false);
		owner.ChangeState<StrategyFleetSkillState> ();
	}
}
