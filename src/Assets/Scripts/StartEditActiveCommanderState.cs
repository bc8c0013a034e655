/*
 * Lets the player choose which commanders take part in the scenario being edited. Enter shows the
 * panel through editSnrCtrl.ActiveShow and wires each commander entry to call its Select. Apply
 * copies each entry's isSelect into owner.activeCommanders, while Back leaves without copying.
 * Every handler uses instate as a lock around a 0.2 second delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class StartEditActiveCommanderState : StartState
{
	private bool instate;

	public override void Enter()
	{
		base.Enter();
		owner.editSnrCtrl.ActiveShow();
		CommanderAddListeners();
		instate = true;
	}

	protected override void AddListeners()
	{
		owner.editSnrCtrl.activeApplyButton.onClick.AddListener(() => StartCoroutine(IApplyButton()));
		owner.editSnrCtrl.activeBackButton.onClick.AddListener(() => StartCoroutine(IBackButton()));
		owner.editSnrCtrl.selectAllButton.onClick.AddListener(() => StartCoroutine(ISelectAllButton()));
		owner.editSnrCtrl.cancelAllButton.onClick.AddListener(() => StartCoroutine(ICancelAllButton()));
	}

	protected override void RemoveListeners()
	{
		owner.editSnrCtrl.activeApplyButton.onClick.RemoveAllListeners();
		owner.editSnrCtrl.activeBackButton.onClick.RemoveAllListeners();
		owner.editSnrCtrl.selectAllButton.onClick.RemoveAllListeners();
		owner.editSnrCtrl.cancelAllButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		instate = false;
		base.Exit();
	}

	void Update()
	{
		if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton")&&instate)
		{
			owner.editSnrCtrl.activeBackButton.GetComponent<CommonButton>().Click();
			StartCoroutine(IBackButton());
		}
	}

	/// <summary>
	/// These entry listeners are added here rather than in AddListeners, and RemoveListeners does
	/// not clear them. order copies i so each closure keeps its own index instead of the loop
	/// variable's final value.
	/// </summary>
	void CommanderAddListeners()
	{
		var n = owner.editSnrCtrl.commanders.Count;
		for (int i = 0; i < n; i++)
		{
			int order = i;
			owner.editSnrCtrl.commanders[i].GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(ISelectActiveCommander(order)); });
		}
	}

	IEnumerator ISelectActiveCommander(int order)
	{
		if (instate)
		{
			instate = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.editSnrCtrl.commanders[order].Select();
			instate = true;
		}
	}

	IEnumerator ISelectAllButton()
	{
		if (instate)
		{
			instate = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.editSnrCtrl.SelectAll();
			instate = true;
		}
	}

	IEnumerator ICancelAllButton()
	{
		if (instate)
		{
			instate = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
			owner.editSnrCtrl.CancelAll();
			instate = true;
		}
	}

	/// <summary>
	/// Matches activeCommanders and editSnrCtrl.commanders by index, so the two lists must share an
	/// order, and commanders must be at least as long. A commander left unselected also has its
	/// status reset to 0.
	/// </summary>
	IEnumerator IApplyButton()
	{
		if (instate)
		{
			instate = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			var n = owner.activeCommanders.Count;
			for (int i = 0; i < n; i++)
				{
					owner.activeCommanders[i].isActived = owner.editSnrCtrl.commanders[i].isSelect;
					if (!owner.activeCommanders[i].isActived)owner.activeCommanders[i].status = 0;
				}
			owner.ChangeState<StartEditSnrMainState>();
		}
	}

	IEnumerator IBackButton()
	{
		if (instate)
		{
			instate = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StartEditSnrMainState>();
		}
	}
}
