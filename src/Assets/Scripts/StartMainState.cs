/*
 * Runs the start menu's main button group. Each button removes all listeners, plays a sound and
 * waits 0.2 seconds, then changes state or hands a scene name to owner.fadeOut. IStartButton
 * prepares an empty three-slot custom faction array and the list of active custom commanders
 * before choosing the next state. ITutorialButton asks for confirmation, then fills a fixed set of
 * Controller and Informations values and loads the Strategy scene. answer follows the same dialog
 * pattern as the scenario editor: -1 means waiting, and a right click counts as cancel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StartMainState : StartState
{
	int answer;

	public override void Enter()
	{
		base.Enter();
		owner.mainButtons.SetActive(true);
	}

	protected override void AddListeners()
	{
		owner.tutorialButton.onClick.AddListener(delegate { StartCoroutine(ITutorialButton()); });
		owner.startButton.onClick.AddListener(delegate { StartCoroutine(IStartButton()); });
		owner.continueButton.onClick.AddListener(delegate { StartCoroutine(IContinueButton()); });
		owner.configButton.onClick.AddListener(delegate { StartCoroutine(IOptionButton()); });
		owner.customButton.onClick.AddListener(delegate { StartCoroutine(ICustomButton()); });
		owner.collectionButton.onClick.AddListener(delegate { StartCoroutine(ICollectionutton()); });
		owner.exitButton.onClick.AddListener(delegate { StartCoroutine(IExitButton()); });
	}

	protected override void RemoveListeners()
	{
		owner.tutorialButton.onClick.RemoveAllListeners();
		owner.startButton.onClick.RemoveAllListeners();
		owner.continueButton.onClick.RemoveAllListeners();
		owner.configButton.onClick.RemoveAllListeners();
		owner.customButton.onClick.RemoveAllListeners();
		owner.collectionButton.onClick.RemoveAllListeners();
		owner.exitButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		base.Exit();
		owner.mainButtons.SetActive(false);
	}

	void Update()
	{
		// There is no right-click back action on this screen. The right mouse button only matters
		// while the tutorial dialog is waiting.
		if(answer == -1 && Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
		{
			owner.startCheckCtrl.cancelButton.GetComponent<CommonButton>().Click();
			answer = 0;
		}
	}

	IEnumerator IQuickLoadButton()
	{
		if(RecordController.CheckQuickSave())
		{
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			owner.fadeOut.FakeLoad();
			yield return new WaitForSeconds(0.5f);
			RecordController.QuickLoad();
			owner.fadeOut.SetLevelName("Strategy");
		}
	}

	IEnumerator IStartButton()
	{
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		// Clears commanders left from an earlier visit, so none are added twice.
		owner.activeCommanders.Clear();
		Informations.Instance.customFactions = new CustomFaction[3];
		for(int i = 0; i < 3; i++)
		{
			Informations.Instance.customFactions[i] = new CustomFaction();
		}
		// Scans the 20 entries of customCommanderTable, and each entry with figure above 0 becomes
		// an ActiveCommander built from its index. For example, figures 0, 3, 0, 5 in the first
		// four entries yield commanders for indexes 1 and 3.
		for(int i = 0; i < 20; i++)
		{
			if(Informations.Instance.customCommanderTable[i].figure > 0)
			{
				ActiveCommander com = new ActiveCommander(i);
				owner.activeCommanders.Add(com);
			}
		}
		yield return new WaitForSeconds(0.2f);
		// With no custom commanders, the scenario editor is skipped. Otherwise editing starts on
		// slot 0.
		if(owner.activeCommanders.Count > 0)
		{
			owner.editFactionOrder = 0;
			owner.ChangeState<StartEditSnrMainState>();
		}
		else
		{
			owner.ChangeState<SelectFactionState>();
		}
	}

	IEnumerator IOptionButton()
	{
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StartOptionMainState>();
	}

	IEnumerator IExitButton()
	{
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StartExitCheckState>();
	}

	IEnumerator IContinueButton()
	{
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StartContinueState>();
	}

	IEnumerator ICustomButton()
	{
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StartCustomCoMainState>();
	}

	IEnumerator ICollectionutton()
	{
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds(0.2f);
		// No state change follows; the Collection scene name is handed to fadeOut instead.
		owner.fadeOut.SetLevelName("Collection");
	}

	IEnumerator ITutorialButton()
	{
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds(0.2f);
		owner.startCheckCtrl.gameObject.SetActive(true);
		// Listeners were removed on entry, so the main buttons ignore clicks while the dialog is
		// open.
		owner.startCheckCtrl.Ask(DataLoader.Instance.lsMain.messages[5], DataLoader.Instance.lsMain.messages[0], 12f);
		owner.startCheckCtrl.OKButton.onClick.AddListener(delegate { answer = 1; });
		owner.startCheckCtrl.cancelButton.onClick.AddListener(delegate { answer = 0; });
		answer = -1;
		while(answer == -1)
		{
			yield return null;
		}
		owner.startCheckCtrl.OKButton.onClick.RemoveAllListeners();
		owner.startCheckCtrl.cancelButton.onClick.RemoveAllListeners();
		if(answer == 1)
		{
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			owner.startCheckCtrl.gameObject.SetActive(false);
			owner.fadeOut.gameObject.SetActive(true);
			// The tutorial starts a fixed game. It uses faction 4 and month 25, clears the
			// 128-entry flag arrays and the 80-entry war counters, and sets a random supplies
			// selling rate from 60 to 164.
			Controller.playFaction = 4;
			Controller.month = 25;
			Controller.isBeginning = true;
			Controller.teaching = false;
			Controller.teachStep = 0;
			Controller.teachStepSuccess = false;
			Controller.missionSuccess = false;
			Controller.missionCount = 0;
			Controller.battleConversationFriendRecord = new bool[128];
			Controller.battleConversationEnemyRecord = new bool[128];
			Controller.suppliesSellingRate = Random.Range(60, 165);
			Informations.Instance.GetFaction(7).alienUnlocked = true;
			Controller.historyEvents = new bool[128];
			Controller.imperialFoe = 0;
			Controller.arkPlanet = 0;
			Controller.arkLeavingMonth = 0;
			Controller.arkKnowledge = 0;
			Controller.isArkKnowledgeSellOut = false;
			Controller.arkBlueprint = 0;
			Controller.isArkBlueprintSellOut = false;
			Controller.arkSkillchip = 0;
			Controller.isArkSkillchipSellOut = false;
			Controller.isPrincessWandering = false;
			Controller.blackDragonDead = false;
			Controller.isAutoUpgrate = false;
			Controller.isAlienInvasion = true;
			Controller.alienDirection = 1;
			Controller.playerEconomicsLevel = 2;
			Controller.AIEconomicsLevel = 1;
			Informations.Instance.spaceWarCount = new int[80];
			Informations.Instance.planetWarCount = new int[80];
			owner.fadeOut.SetLevelName("Strategy");
		}
		else
		{
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
			owner.startCheckCtrl.gameObject.SetActive(false);
			// On cancel the listeners are attached again; the state was never left, so Enter does
			// not run again.
			AddListeners();
		}
	}
}
