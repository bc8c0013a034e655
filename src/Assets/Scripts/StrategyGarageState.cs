/*
 * Runs the garage screen, where the player's captured units are kept, can be disbanded for supply,
 * and the garage level can be raised. Enter shows the garage panel, waits for its InitShow
 * coroutine, then binds one handler per unit button, while AddListeners binds the back, disband
 * and upgrade buttons. The inState flag guards each coroutine, so a click is ignored while another
 * action is running. The answer field carries the result of the upgrade confirmation dialogue from
 * its button listeners back to the waiting coroutine and to Update.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class StrategyGarageState : StrategyState
{
	private bool inState;

	/// <summary>
	/// Upgrade dialogue result: -1 while waiting, 1 for OK, 0 for cancel. It starts at 0, so
	/// right-click closes the dialogue only while an upgrade question is pending.
	/// </summary>
	private int answer;

	public override void Enter()
	{
		base.Enter();
		owner.isCamControll = false;
		owner.ShowTip(5529);
		inState = true;
		StartCoroutine(InitShow());
	}

	private IEnumerator InitShow()
	{
		owner.garageCtrl.gameObject.SetActive(true);
		yield return StartCoroutine(owner.garageCtrl.InitShow());
		// Unit buttons are bound only after the panel's InitShow coroutine has finished.
		InitUnitButtons();
	}

	private void InitUnitButtons()
	{
		int num = owner.garageCtrl.unitButtons.Count;
		for (int i = 0; i < num; i++)
		{
			// Copy of the index so each closure keeps its own unit order.
			int order = i;
			owner.garageCtrl.unitButtons[i].onClick.AddListener(delegate
			{
				StartCoroutine(ISelectKeepingUnit(order));
			});
		}
	}

	protected override void AddListeners()
	{
		owner.garageCtrl.backButton.onClick.AddListener(delegate
		{
			StartCoroutine(IBackButton());
		});
		owner.garageCtrl.disbandButton.onClick.AddListener(delegate
		{
			StartCoroutine(IDisband());
		});
		owner.garageCtrl.upgradeButton.onClick.AddListener(delegate
		{
			StartCoroutine(IUpgrade());
		});
	}

	protected override void RemoveListeners()
	{
		owner.garageCtrl.backButton.onClick.RemoveAllListeners();
		owner.garageCtrl.disbandButton.onClick.RemoveAllListeners();
		owner.garageCtrl.upgradeButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		inState = false;
		owner.tipBack.SetActive(false);
		base.Exit();
	}

	private void Update()
	{
		// With no talk window open, right-click acts as Back. Otherwise, if the upgrade question
		// is pending, right-click clicks the dialogue's cancel button and sets answer to 0, which
		// ends the wait loop in IUpgrade.
		if (inState && !owner.dialogueCtrl.talkUI.activeSelf)
		{
			if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
			{
				owner.garageCtrl.backButton.GetComponent<CommonButton>().Click();
				StartCoroutine(IBackButton());
			}
		}
		else if (answer == -1 && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
		{
			owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
			answer = 0;
		}
	}

	private IEnumerator ISelectKeepingUnit(int order)
	{
		if (inState)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.garageCtrl.SelectKeepingUnit(order);
			inState = true;
		}
	}

	private IEnumerator IBackButton()
	{
		if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
			owner.garageCtrl.gameObject.SetActive(false);
			owner.ChangeState<StrategyMainState>();
		}
	}

	private IEnumerator IDisband()
	{
		if (inState)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			// Uses the unit at the panel's current selectUnitOrder. Its GetSupply value is
			// refunded to the player and also added to the disbandSupply total.
			int supply = player.capturedUnits[owner.garageCtrl.selectUnitOrder].GetSupply();
			player.supply += supply;
			Informations.Instance.disbandSupply += supply;
			player.capturedUnits.RemoveAt(owner.garageCtrl.selectUnitOrder);
			// The removed unit's slot no longer exists, so the selection is reset to -1 before the
			// panel is redrawn and the unit buttons are bound again.
			owner.garageCtrl.selectUnitOrder = -1;
			yield return StartCoroutine(owner.garageCtrl.Show());
			InitUnitButtons();
			owner.mainCtrl.ShowResource();
			inState = true;
		}
	}

	private void RemoveTalkListener()
	{
		owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
		owner.dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.None);
		owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
	}

	private IEnumerator IUpgrade()
	{
		if (inState)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			int garageLevel = player.garageLevel;
			// Upgrades stop at level 8; at or above it the button only re-arms inState. Example:
			// at garageLevel 0 the message shows level 2 and reads the cost and unit count from
			// index 1 of both tables; at level 7 it reads index 8.
			if (garageLevel < 8)
			{
				string level = (garageLevel + 2).ToString();
				int upgradeSupply = Informations.garageLevelUpTable[garageLevel + 1];
				int unitCount = Informations.garageUnitCountTable[garageLevel + 1];
				string msg = LanguageCollect.Instance.GetMenuName(5534, level, upgradeSupply.ToString(), unitCount.ToString());
				yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetTreasurer(), msg, 10, 12));
				// Listeners are attached after TalkTwoButton returns, and RemoveTalkListener
				// clears them once an answer arrives, so they do not stay on the shared dialogue
				// buttons.
				owner.dialogueCtrl.okButton.onClick.AddListener(delegate
				{
					answer = 1;
				});
				owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
				{
					answer = 0;
				});
				// OK is disabled when supply is short and gets a help tip from menu text 5513;
				// otherwise any earlier tip is cleared.
				owner.dialogueCtrl.okButton.GetComponent<CommonButton>().Enable(player.supply >= upgradeSupply);
				if (player.supply < upgradeSupply)
				{
					owner.dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5513));
				}
				else
				{
					owner.dialogueCtrl.okButton.GetComponent<HoverTipController>().SetData(TipType.None);
				}
				answer = -1;
				// Polls once per frame until a dialogue button, or a right-click handled in
				// Update, changes answer.
				while (answer == -1)
				{
					yield return 0;
				}
				RemoveTalkListener();
				if (answer == 1)
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds(0.2f);
					owner.dialogueCtrl.talkUI.SetActive(false);
					// Supply is charged and the level raised only after OK. The same cost is also
					// taken from the eventSupply total before the panel is redrawn.
					player.supply -= upgradeSupply;
					player.garageLevel++;
					Informations.Instance.eventSupply -= upgradeSupply;
					yield return StartCoroutine(owner.garageCtrl.Show());
					InitUnitButtons();
					inState = true;
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
					yield return new WaitForSeconds(0.2f);
					owner.dialogueCtrl.talkUI.SetActive(false);
					inState = true;
				}
			}
			else
			{
				inState = true;
			}
		}
	}
}
