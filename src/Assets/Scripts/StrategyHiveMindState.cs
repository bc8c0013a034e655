/*
 * Runs the hive mind screen, where the player spends essence to summon a dragon, reshape one of
 * thirteen apostles or revive the dragon through an apostle. Enter picks a tip based on the
 * dragon's progress and draws the panel. Each action coroutine checks instate, charges essence,
 * waits on an owner coroutine or dialogue, then redraws the panel and resources. Back and
 * right-click share IBackButton, which unbinds the buttons and returns to the main state, and Exit
 * hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class StrategyHiveMindState : StrategyState
{
	/// <summary>
	/// Guard flag: cleared while any action runs, so other clicks and right-click are ignored until
	/// that action finishes.
	/// </summary>
	private bool instate;

	public override void Enter()
	{
		base.Enter();
		owner.isCamControll = false;
		CheckTip();
		owner.hiveMindCtrl.gameObject.SetActive(true);
		owner.hiveMindCtrl.ShowAll();
		instate = true;
	}

	protected override void AddListeners()
	{
		owner.hiveMindCtrl.callDragonButton.onClick.AddListener(delegate
		{
			StartCoroutine(ICallDragon());
		});
		owner.hiveMindCtrl.backButton.onClick.AddListener(delegate
		{
			StartCoroutine(IBackButton());
		});
		for (int i = 0; i < 13; i++)
		{
			// Apostle slots map to commander ids by adding 70, so slot 0 is id 70 and slot 12 is
			// id 82. The local copy gives each pair of closures its own id.
			int apostleId = i + 70;
			owner.hiveMindCtrl.apostles[i].reshapeButton.onClick.AddListener(delegate
			{
				StartCoroutine(IReshape(apostleId));
			});
			owner.hiveMindCtrl.apostles[i].reviveDragonButton.onClick.AddListener(delegate
			{
				StartCoroutine(IReviveDragon(apostleId));
			});
		}
	}

	protected override void RemoveListeners()
	{
		owner.hiveMindCtrl.callDragonButton.onClick.RemoveAllListeners();
		owner.hiveMindCtrl.backButton.onClick.RemoveAllListeners();
		for (int i = 0; i < 13; i++)
		{
			owner.hiveMindCtrl.apostles[i].reshapeButton.onClick.RemoveAllListeners();
			owner.hiveMindCtrl.apostles[i].reviveDragonButton.onClick.RemoveAllListeners();
		}
	}

	public override void Exit()
	{
		owner.tipBack.SetActive(false);
		owner.hiveMindCtrl.gameObject.SetActive(false);
		base.Exit();
	}

	private void Update()
	{
		if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate)
		{
			owner.hiveMindCtrl.backButton.GetComponent<CommonButton>().Click();
			StartCoroutine(IBackButton());
		}
	}

	private void CheckTip()
	{
		// Three cases: dragon not yet summoned, dragon summoned and dead, or summoned and alive;
		// each shows its own tip.
		if (!Controller.historyEvents[HistoryEvents.StartBlackDragon])
		{
			owner.ShowTip(5924);
		}
		else if (Controller.blackDragonDead)
		{
			owner.ShowTip(5925);
		}
		else
		{
			owner.ShowTip(5926);
		}
	}

	private IEnumerator ICallDragon()
	{
		// Summoning is allowed only before the StartBlackDragon event is set. The flag is set
		// after the dialogue and placement, which blocks any later call.
		if (instate && !Controller.historyEvents[HistoryEvents.StartBlackDragon])
		{
			instate = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			player.essence -= 10;
			Informations.Instance.essenceSpent -= 10;
			SoundController.Instance.PlayBackgroundMusic("Music/Event");
			yield return StartCoroutine(owner.dialogueCtrl.Dialogue(256));
			owner.PlaceDragon();
			Controller.historyEvents[HistoryEvents.StartBlackDragon] = true;
			RecordController.GainEventCollection(16);
			owner.hiveMindCtrl.ShowAll();
			owner.mainCtrl.ShowResource();
			// Restores the strategy music for the player's side; for example, side 1 gives
			// "Music/FactionSide1Strategy".
			SoundController.Instance.PlayBackgroundMusic("Music/FactionSide" + player.factionSide + "Strategy");
			instate = true;
		}
	}

	private IEnumerator IReshape(int apostleId)
	{
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		if (instate && player.essence >= 5)
		{
			instate = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			player.essence -= 5;
			Informations.Instance.essenceSpent -= 5;
			yield return StartCoroutine(owner.IApostleReborn(apostleId));
			owner.hiveMindCtrl.ShowAll();
			owner.mainCtrl.ShowResource();
			// After the rebirth, grants the first unclaimed commander collection entry whose
			// commander is this apostle and whose need is 2. At most one entry is granted per
			// reshape.
			for (int i = 0; i < Informations.commanderCollectionCount; i++)
			{
				CollectionCommander collectionCommander = Informations.Instance.GetCollectionCommander(i);
				if (!Controller.commanderCollections[i] && apostleId == collectionCommander.commander && collectionCommander.need == 2)
				{
					RecordController.GainCommanderCollection(i);
					break;
				}
			}
			instate = true;
		}
	}

	private IEnumerator IReviveDragon(int apostleId)
	{
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		// Revival needs the dragon to be dead and at least 10 essence. The chosen apostle id is
		// passed to the owner's rebirth coroutine.
		if (instate && Controller.blackDragonDead && player.essence >= 10)
		{
			instate = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			player.essence -= 10;
			Informations.Instance.essenceSpent -= 10;
			yield return StartCoroutine(owner.IBlackReborn(apostleId));
			owner.hiveMindCtrl.ShowAll();
			owner.mainCtrl.ShowResource();
			instate = true;
		}
	}

	private IEnumerator IBackButton()
	{
		if (instate)
		{
			instate = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyMainState>();
		}
	}
}
