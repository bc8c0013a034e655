/*
 * Shows the policy panel, wires its select, apply and back buttons, and returns to the main
 * strategy state on back or right mouse button. The inState flag gates input: it is false while
 * the tutorial dialogue for teaching step 2 runs, where only policy 2 may be chosen and applied,
 * and during the short delay in the back and apply coroutines. Applying starts the chosen policy,
 * refreshes the resources and the panel, then reopens input.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.Events;

public class StrategyPolicyState : StrategyState
{
	private bool inState;

	public override void Enter()
	{
		base.Enter();
		owner.policyCtrl.gameObject.SetActive(true);
		owner.policyCtrl.ShowPolicy(false);
		owner.isCamControll = false;
		InitButtons();
		// While teaching step 2 is unfinished, input stays closed except for policy 2, which
		// ISelectButton and IPolicyAct still let through.
		if (Controller.teachStep == 2 && !Controller.teachStepSuccess)
		{
			inState = false;
			owner.ShowTip(3172);
			StartCoroutine(owner.dialogueCtrl.Dialogue(15));
		}
		else
		{
			inState = true;
		}
	}

	protected override void AddListeners()
	{
	}

	protected override void RemoveListeners()
	{
		owner.policyCtrl.backButton.onClick.RemoveAllListeners();
		owner.policyCtrl.applyButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		inState = false;
		owner.tipBack.SetActive(false);
		owner.policyCtrl.gameObject.SetActive(false);
		base.Exit();
	}

	private void Update()
	{
		if (inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
		{
			// If Click also fires the back listener, the inState check in IBackButton stops the
			// second coroutine from doing anything.
			owner.policyCtrl.backButton.GetComponent<CommonButton>().Click();
			StartCoroutine(IBackButton());
		}
	}

	private void InitButtons()
	{
		for (int i = 0; i < Informations.policyNum; i++)
		{
			int o = i;
			owner.policyCtrl.policyButtons[i].onClick.AddListener(delegate
			{
				StartCoroutine(ISelectButton(o));
			});
		}
		owner.policyCtrl.backButton.onClick.AddListener(delegate
		{
			StartCoroutine(IBackButton());
		});
		// The default selection is the first of 24 slots with learned == 1, or 0 if none is
		// learned. During teaching step 2 it is forced to 2.
		int num = 0;
		Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
		if (Controller.teachStep == 2 && !Controller.teachStepSuccess)
		{
			num = 2;
		}
		else
		{
			for (int j = 0; j < 24; j++)
			{
				if (faction.policyStatus[j].learned == 1)
				{
					num = j;
					break;
				}
			}
		}
		owner.policyCtrl.Select(num);
		// Apply is bound to the current selection, and ISelectButton rebinds it on each pick.
		owner.policyCtrl.applyButton.onClick.RemoveAllListeners();
		int o2 = num;
		owner.policyCtrl.applyButton.onClick.AddListener(delegate
		{
			StartCoroutine(IPolicyAct(o2));
		});
	}

	private IEnumerator IBackButton()
	{
		if (inState)
		{
			// This is cleared before the 0.2 second wait, so clicks during the delay do nothing.
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyMainState>();
		}
	}

	private IEnumerator ISelectButton(int order)
	{
		if (inState || (order == 2 && Controller.teachStep == 2 && !Controller.teachStepSuccess))
		{
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			owner.policyCtrl.Select(order);
			owner.policyCtrl.applyButton.onClick.RemoveAllListeners();
			owner.policyCtrl.applyButton.onClick.AddListener(delegate
			{
				StartCoroutine(IPolicyAct(order));
			});
			yield return new WaitForSeconds(0.2f);
		}
	}

	private IEnumerator IPolicyAct(int order)
	{
		if (inState || (order == 2 && Controller.teachStep == 2 && !Controller.teachStepSuccess))
		{
			inState = false;
			if (order == 2 && Controller.teachStep == 2 && !Controller.teachStepSuccess)
			{
				Controller.teachStepSuccess = true;
			}
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			yield return new WaitForSeconds(0.2f);
			// StartPolicy numbers policies from 1, so slot 2 starts policy 3.
			player.StartPolicy(false, order + 1);
			owner.mainCtrl.ShowResource();
			owner.policyCtrl.ShowPolicy(false);
			for (int i = 0; i < Informations.policyNum; i++)
			{
				int o = i;
				owner.policyCtrl.policyButtons[i].onClick.AddListener(delegate
				{
					StartCoroutine(ISelectButton(o));
				});
			}
			owner.policyCtrl.Select(order);
			inState = true;
		}
	}
}
