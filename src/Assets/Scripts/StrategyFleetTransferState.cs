/*
 * Runs the strategy-map screen where the player moves units between two fleets, identified on the
 * owner by leftFleetId and rightFleetId. Enter shows the transfer panel and loads its fleets, then
 * binds one handler per unit button, while AddListeners binds the panel's back, transfer and apply
 * buttons. Each button starts a coroutine that plays a sound, calls the panel controller and waits
 * 0.2 seconds. Back returns to the fleet-pick state with the right fleet selected. Apply commits
 * the transfer, ends the right fleet's action and returns to the main state.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class StrategyFleetTransferState : StrategyState
{
	/// <summary>
	/// True while a right-click may trigger Back. Each button coroutine clears it, and so does
	/// Exit, so a right-click during the 0.2 s pause or after leaving does nothing.
	/// </summary>
	private bool inState;

	private bool moved;

	public override void Enter()
	{
		base.Enter();
		inState = true;
		owner.fleetTransferCtrl.gameObject.SetActive(true);
		owner.fleetTransferCtrl.InitFleet();
		owner.isCamControll = false;
		owner.ShowTip(288);
		InitButtons();
	}

	protected override void AddListeners()
	{
		owner.fleetTransferCtrl.backButton.onClick.AddListener(delegate
		{
			StartCoroutine(IBackButton());
		});
		owner.fleetTransferCtrl.transferButtonToLeft.onClick.AddListener(delegate
		{
			StartCoroutine(ITransferToLeft());
		});
		owner.fleetTransferCtrl.transferButtonToRight.onClick.AddListener(delegate
		{
			StartCoroutine(ITransferToRight());
		});
		owner.fleetTransferCtrl.transferButtonLeftRight.onClick.AddListener(delegate
		{
			StartCoroutine(ITransferLeftRight());
		});
		owner.fleetTransferCtrl.actButton.onClick.AddListener(delegate
		{
			StartCoroutine(IApply());
		});
	}

	protected override void RemoveListeners()
	{
		owner.fleetTransferCtrl.backButton.onClick.RemoveAllListeners();
		owner.fleetTransferCtrl.transferButtonToLeft.onClick.RemoveAllListeners();
		owner.fleetTransferCtrl.transferButtonToRight.onClick.RemoveAllListeners();
		owner.fleetTransferCtrl.transferButtonLeftRight.onClick.RemoveAllListeners();
		owner.fleetTransferCtrl.actButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		inState = false;
		owner.tipBack.SetActive(false);
		base.Exit();
	}

	private void Update()
	{
		// Right-click mirrors the Back button: it plays the button's click feedback and runs the
		// same coroutine.
		if (inState && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
		{
			owner.fleetTransferCtrl.backButton.GetComponent<CommonButton>().Click();
			StartCoroutine(IBackButton());
		}
	}

	private IEnumerator IBackButton()
	{
		inState = false;
		// Listeners are removed before the wait, so a second click on any panel button cannot
		// start another coroutine during the 0.2 s pause.
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds(0.2f);
		Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
		// Finds the player fleet whose commander is rightFleetId and moves the map selection to
		// its point. Hiding the selection first and showing it afterwards moves the highlight from
		// the old point to the new one. If no fleet matches, the selection stays as it was.
		for (int i = 0; i < faction.fleets.Count; i++)
		{
			if (faction.fleets[i].commander == owner.rightFleetId)
			{
				owner.SelectFleetShow(false);
				owner.selectPoint = faction.fleets[i].point;
				owner.SelectFleetShow(true);
				break;
			}
		}
		owner.fleetTransferCtrl.gameObject.SetActive(false);
		owner.ChangeState<StrategyFleetTransferSelectState>();
	}

	private void InitButtons()
	{
		for (int i = 0; i < owner.fleetTransferCtrl.leftUnitButtons.Count; i++)
		{
			// Copies the loop index so each closure keeps its own value; capturing i directly
			// would give every button the final loop count.
			int num = i;
			owner.fleetTransferCtrl.leftUnitButtons[i].onClick.AddListener(delegate
			{
				StartCoroutine(ISelectLeft(num));
			});
		}
		for (int j = 0; j < owner.fleetTransferCtrl.rightUnitButtons.Count; j++)
		{
			int num = j;
			owner.fleetTransferCtrl.rightUnitButtons[j].onClick.AddListener(delegate
			{
				StartCoroutine(ISelectRight(num));
			});
		}
		owner.fleetTransferCtrl.CheckArrow();
	}

	private IEnumerator ISelectLeft(int order)
	{
		inState = false;
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		owner.fleetTransferCtrl.SelectLeft(order);
		yield return new WaitForSeconds(0.2f);
		inState = true;
	}

	private IEnumerator ISelectRight(int order)
	{
		inState = false;
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		owner.fleetTransferCtrl.SelectRight(order);
		yield return new WaitForSeconds(0.2f);
		inState = true;
	}

	private IEnumerator ITransferToLeft()
	{
		inState = false;
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		owner.fleetTransferCtrl.ToLeft();
		// Buttons are bound again after a move because the units on both sides have changed, and
		// this also reruns the arrow check.
		InitButtons();
		yield return new WaitForSeconds(0.2f);
		inState = true;
	}

	private IEnumerator ITransferToRight()
	{
		inState = false;
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		owner.fleetTransferCtrl.ToRight();
		InitButtons();
		yield return new WaitForSeconds(0.2f);
		inState = true;
	}

	private IEnumerator ITransferLeftRight()
	{
		inState = false;
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		owner.fleetTransferCtrl.LeftRight();
		InitButtons();
		yield return new WaitForSeconds(0.2f);
		inState = true;
	}

	private IEnumerator IApply()
	{
		inState = false;
		// As with Back, listeners are removed first so Apply cannot run twice.
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds(0.2f);
		owner.fleetTransferCtrl.DoTransfer();
		owner.fleetTransferCtrl.gameObject.SetActive(false);
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		// The left fleet is only redrawn. The right fleet is marked as having acted and redrawn,
		// and its commander speaks a short line built from menu text 289 with the left commander's
		// menu name inserted. The loop waits for that talk to end before checking the next fleet.
		for (int i = 0; i < player.fleets.Count; i++)
		{
			if (player.fleets[i].commander == owner.leftFleetId)
			{
				player.fleets[i].controller.Show();
			}
			else if (player.fleets[i].commander == owner.rightFleetId)
			{
				player.fleets[i].actOver = true;
				player.fleets[i].controller.Show();
				string fleetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(owner.leftFleetId).name);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.fleets[i].commander, LanguageCollect.Instance.GetMenuName(289, fleetName), true));
			}
		}
		owner.SelectFleetShow(false);
		// (-1, -1) clears the map selection before returning to the main state.
		owner.selectPoint = new BiasPoint(-1, -1);
		owner.ChangeState<StrategyMainState>();
	}
}
