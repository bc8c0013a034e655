/*
 * Picks a faction for the commander placed at editSnrCtrl.selectplacerOrder. Enter shows the flags
 * and wires one listener per flag button, and a flag click records the choice through
 * SelectFaction. Join writes editSnrCtrl.selectFactionId into the status of the matching commander
 * in owner.activeCommanders. Both Join and Back destroy the flag buttons and return to
 * StartEditPlaceCommanderState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class StartEditChooseFactionState : StartState
{
	private bool instate;

	public override void Enter()
	{
		base.Enter();
		owner.editSnrCtrl.FactionShow();
		FlagAddListeners();
		instate = true;
	}

	protected override void AddListeners()
	{
		owner.editSnrCtrl.joinButton.onClick.AddListener(() => StartCoroutine(IJoinButton()));
		owner.editSnrCtrl.factionBackButton.onClick.AddListener(() => StartCoroutine(IBackButton()));
	}

	protected override void RemoveListeners()
	{
		owner.editSnrCtrl.joinButton.onClick.RemoveAllListeners();
		owner.editSnrCtrl.factionBackButton.onClick.RemoveAllListeners();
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
			owner.editSnrCtrl.factionBackButton.GetComponent<CommonButton>().Click();
			StartCoroutine(IBackButton());
		}
	}

	void FlagAddListeners()
	{
		var n = owner.editSnrCtrl.flagButtons.Count;
		for (int i = 0; i < n; i++)
		{
			// order copies i so each flag's closure passes its own index to ISelectFlag.
			int order = i;
			owner.editSnrCtrl.flagButtons[i].GetComponent<Button>().onClick.AddListener(delegate { StartCoroutine(ISelectFlag(order)); });
		}
	}

	IEnumerator ISelectFlag(int order)
	{
		if (instate)
		{
			instate = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.editSnrCtrl.SelectFaction(order);
			instate = true;
		}
	}

	IEnumerator IJoinButton()
	{
		if (instate)
		{
			instate = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			var n = owner.activeCommanders.Count;
			for (int i = 0; i < n; i++)
			{
				// Only the first commander whose ccId equals the selected placer's ccId is
				// updated. If none matches, no status changes.
				if (owner.activeCommanders[i].ccId == owner.editSnrCtrl.placers[owner.editSnrCtrl.selectplacerOrder].ccId)
				{
					owner.activeCommanders[i].status = owner.editSnrCtrl.selectFactionId;
					break;
				}
			}
			yield return new WaitForSeconds(0.2f);
			// Destroys every child of flagButtonBack, last index first, which also drops the flag
			// listeners added in FlagAddListeners.
			for (int j = owner.editSnrCtrl.flagButtonBack.childCount - 1; j >= 0; j--) Destroy(owner.editSnrCtrl.flagButtonBack.GetChild(j).gameObject);
			owner.ChangeState<StartEditPlaceCommanderState>();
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
			// Same clean-up as Join, done before returning without writing any faction.
			for (int i = owner.editSnrCtrl.flagButtonBack.childCount - 1; i >= 0; i--) Destroy(owner.editSnrCtrl.flagButtonBack.GetChild(i).gameObject);
			owner.ChangeState<StartEditPlaceCommanderState>();
		}
	}
}
