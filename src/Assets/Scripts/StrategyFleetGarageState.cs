/*
 * Runs the fleet garage screen for owner.selectFleet. Enter starts InitShow, which waits for the
 * garage controller to build its kept-unit and fleet-unit lists, wires their buttons, and only
 * then sets inState. Disband and move-all hand the work to the controller, rewire the buttons and
 * set isDone. Back then either ends the fleet's turn and returns to StrategyMainState, or returns
 * to StrategyFleetMainState when nothing was changed. Every coroutine clears inState while it
 * runs, so clicks during its 0.2 s delay are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Rewired;

public class StrategyFleetGarageState : StrategyState {

	private bool inState;	// InState可执行状态
	/// <summary>
	/// Set by disband or move-all. IBackButton then ends the fleet's action instead of going back
	/// to the fleet menu.
	/// </summary>
	private bool isDone;
	
	public override void Enter () {
		base.Enter();
		owner.isCamControll = false;
		isDone = false;
		owner.ShowTip (5538);
		StartCoroutine (InitShow ());
    }

	/// <summary>
	/// inState stays false until the controller's InitShow finishes, so buttons and right-click do
	/// nothing while the lists load.
	/// </summary>
	IEnumerator InitShow () {
		owner.fleetGarageCtrl.gameObject.SetActive (true);
		yield return StartCoroutine (owner.fleetGarageCtrl.InitShow (owner.selectFleet));
		InitUnitButtons ();
		inState = true;
	}
		
	/// <summary>
	/// Called again after disband and move-all so the listeners match the lists those controller
	/// calls leave behind. Each button gets its own captured index.
	/// </summary>
	private void InitUnitButtons () {
		int count = 0;
		// 保留舰队队列
		count = owner.fleetGarageCtrl.keepingUnitButtons.Count;
		for (int i = 0; i < count; i++) {
			int order = i;
			owner.fleetGarageCtrl.keepingUnitButtons [i].onClick.AddListener (()=> {
				StartCoroutine (ISelectKeepingUnit (order));	
			});
		}
		// 选择舰队队列
		count = owner.fleetGarageCtrl.fleetUnitButtons.Count;
		for (int i = 0; i < count; i++) {
			int order = i;
			owner.fleetGarageCtrl.fleetUnitButtons [i].onClick.AddListener (()=> {
				StartCoroutine (ISelectFleetUnit (order));	
			});
		}
	}

	protected override void AddListeners () {
		owner.fleetGarageCtrl.backButton.onClick.AddListener (() => {
			StartCoroutine (IBackButton ());	
		});
		owner.fleetGarageCtrl.disbandButton.onClick.AddListener (() => {
			StartCoroutine (IDisband ());	
		});
		owner.fleetGarageCtrl.moveButton.onClick.AddListener (() => {
			StartCoroutine (IMoveRight ());	
		});
	}
		
	protected override void RemoveListeners () {
		owner.fleetGarageCtrl.backButton.onClick.RemoveAllListeners ();
		owner.fleetGarageCtrl.disbandButton.onClick.RemoveAllListeners ();
		owner.fleetGarageCtrl.moveButton.onClick.RemoveAllListeners ();
	}

	public override void Exit() {
		inState = false;
		owner.tipBack.SetActive (false);
		base.Exit ();
    }

    private void Update()
    {
        if (inState && !owner.dialogueCtrl.talkUI.activeSelf && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            owner.fleetGarageCtrl.backButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IBackButton());
        }
    }

	// 选择保留舰队队列
	IEnumerator ISelectKeepingUnit (int order) {
		if (inState) {
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds (.2f);
			owner.fleetGarageCtrl.SelectKeepingUnit (order);	
			inState = true;
		}
	}

	// 选择选择舰队队列
	IEnumerator ISelectFleetUnit (int order) {
		if (inState) {
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds (.2f);
			owner.fleetGarageCtrl.SelectFleetUnit (order);	
			inState = true;
		}
	}

	// 返回编组战力主界面
	IEnumerator IBackButton () {
		if (inState) {
			inState = false;
			RemoveListeners ();
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds (.2f);
			owner.fleetGarageCtrl.gameObject.SetActive (false);
			if (isDone == true) {
				// When something changed, the fleet is marked as having acted and its move-back
				// point is cleared before the selection is dropped.
				owner.selectFleet.actOver = true;
				owner.selectFleet.controller.Show ();
				owner.selectFleet.moveBackPoint = new BiasPoint (-1, -1);
				owner.SelectFleetShow (false);
				owner.selectPoint = new BiasPoint (-1, -1);
				owner.FleetMenuCtrl.gameObject.SetActive (false);
				owner.ChangeState<StrategyMainState> ();
			} else {
				owner.ChangeState<StrategyFleetMainState> ();
			}
		}
	}

	// 取消编组
	IEnumerator IDisband () {
		if (inState) {
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds (.2f);
			// The controller's disband runs to the end before the listeners are rebuilt and the
			// resource display is refreshed.
			yield return StartCoroutine (owner.fleetGarageCtrl.IDisband ());
			InitUnitButtons ();
			owner.mainCtrl.ShowResource ();
			isDone = true;
			inState = true;
		}
	}

	// 全部移入
	IEnumerator IMoveRight () {
		if (inState) {
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds (.2f);
			yield return StartCoroutine (owner.fleetGarageCtrl.ToRight ());
			InitUnitButtons ();
			isDone = true;
			inState = true;
		}
	}

}
