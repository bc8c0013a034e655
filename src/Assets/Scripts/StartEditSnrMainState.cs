/*
 * Drives the scenario-editing main screen of the start menu. Enter shows the editSnrCtrl panel,
 * and AddListeners wires its buttons to coroutines. Each coroutine plays a sound, waits 0.2
 * seconds, and then either switches to another StartState through owner.ChangeState or updates the
 * panel in place. The instate flag gates every handler so that only one click is acted on at a
 * time. Handlers that leave the state remove listeners first, while ISelectFlag and IDeleteButton
 * keep them and set instate back to true when done.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StartEditSnrMainState : StartState
{
	/// <summary>
	/// Result of the delete dialog, shared by IDeleteButton and Update: -1 while waiting, 1 for OK,
	/// 0 for cancel.
	/// </summary>
	int answer;
	/// <summary>
	/// True while the screen accepts input. Each handler and Exit clear it, so a second click or
	/// right click during the 0.2 second delay does nothing.
	/// </summary>
	bool instate;

	public override void Enter()
	{
		base.Enter();
		owner.editSnrCtrl.gameObject.SetActive(true);
		owner.editSnrCtrl.MainShow();
		instate = true;
	}

	protected override void AddListeners()
	{
		owner.editSnrCtrl.activeButton.onClick.AddListener(delegate { StartCoroutine(IActiveButton()); });
		owner.editSnrCtrl.placeButton.onClick.AddListener(delegate { StartCoroutine(IPlaceButton()); });
		owner.editSnrCtrl.nextButton.onClick.AddListener(delegate { StartCoroutine(INextButton()); });
		owner.editSnrCtrl.mainBackButton.onClick.AddListener(delegate { StartCoroutine(IBackButton()); });
		// The three faction slot buttons. copyi gives each delegate its own index; capturing i
		// directly would make every delegate see the final loop value 3.
		for(int i = 0; i < 3; i++)
		{
			int copyi = i;
			owner.editSnrCtrl.editFactionButtons[i].onClick.AddListener(delegate { StartCoroutine(ISelectFlag(copyi)); });
		}
		owner.editSnrCtrl.newFactionButton.onClick.AddListener(delegate { StartCoroutine(IEditButton()); });
		owner.editSnrCtrl.editFactionButton.onClick.AddListener(delegate { StartCoroutine(IEditButton()); });
		owner.editSnrCtrl.deleteFactionButton.onClick.AddListener(delegate { StartCoroutine(IDeleteButton()); });
	}

	protected override void RemoveListeners()
	{
		owner.editSnrCtrl.activeButton.onClick.RemoveAllListeners();
		owner.editSnrCtrl.placeButton.onClick.RemoveAllListeners();
		owner.editSnrCtrl.nextButton.onClick.RemoveAllListeners();
		owner.editSnrCtrl.mainBackButton.onClick.RemoveAllListeners();
		for(int i = 0; i < 3; i++)
		{
			owner.editSnrCtrl.editFactionButtons[i].onClick.RemoveAllListeners();
		}
		owner.editSnrCtrl.newFactionButton.onClick.RemoveAllListeners();
		owner.editSnrCtrl.editFactionButton.onClick.RemoveAllListeners();
		owner.editSnrCtrl.deleteFactionButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		instate = false;
		base.Exit();
	}

	void Update()
	{
		// A right click while idle presses the back button visually and runs the same back path.
		// During the delete dialog instate is false, so the else branch presses the dialog's
		// cancel button instead and sets answer to 0, which ends the wait loop in IDeleteButton.
		if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate)
		{
			owner.editSnrCtrl.mainBackButton.GetComponent<CommonButton>().Click();
			StartCoroutine(IBackButton());
		}
		else if(answer == -1 && Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
		{
			owner.startCheckCtrl.cancelButton.GetComponent<CommonButton>().Click();
			answer = 0;
		}
	}

	IEnumerator IActiveButton()
	{
		if(instate)
		{
			instate = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StartEditActiveCommanderState>();
		}
	}

	IEnumerator IPlaceButton()
	{
		if(instate)
		{
			instate = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StartEditPlaceCommanderState>();
		}
	}

	/// <summary>
	/// Makes slot order the one to edit and refreshes the panel. Listeners stay attached because
	/// the state is not left.
	/// </summary>
	IEnumerator ISelectFlag(int order)
	{
		if(instate)
		{
			instate = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.editFactionOrder = order;
			owner.editSnrCtrl.CheckEditFaction();
			instate = true;
		}
	}

	IEnumerator IEditButton()
	{
		if(instate)
		{
			instate = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			// Both the new and edit buttons take this path. tempFaction is built from the slot
			// selected by editFactionOrder before the faction editor state starts.
			owner.editSnrCtrl.tempFaction = new CustomFaction(Informations.Instance.customFactions[owner.editFactionOrder]);
			owner.ChangeState<StartEditFactionMainState>();
		}
	}

	IEnumerator IDeleteButton()
	{
		if(instate)
		{
			instate = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.startCheckCtrl.gameObject.SetActive(true);
			// Opens the confirmation dialog. The two handlers below only set answer, and the loop
			// after them polls it once per frame.
			owner.startCheckCtrl.Ask(DataLoader.Instance.lsEditFaction.messages[3], DataLoader.Instance.lsPublic.messages[1], 12f);
			owner.startCheckCtrl.OKButton.onClick.AddListener(delegate { answer = 1; });
			owner.startCheckCtrl.cancelButton.onClick.AddListener(delegate { answer = 0; });
			// Set after the listeners are attached and before the loop, so both the loop and the
			// right-click branch in Update see a pending dialog.
			answer = -1;
			while(answer == -1)
			{
				yield return null;
			}
			// The dialog buttons are shared, so this state's handlers are stripped before acting
			// on the answer.
			owner.startCheckCtrl.OKButton.onClick.RemoveAllListeners();
			owner.startCheckCtrl.cancelButton.onClick.RemoveAllListeners();
			if(answer == 1)
			{
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				owner.startCheckCtrl.gameObject.SetActive(false);
				// Releases commanders stationed in the deleted slot. For slot 1, a status of 39
				// becomes 0, while commanders with 38 or 40 keep theirs.
				for(int i = owner.activeCommanders.Count, j = 0; j < i; j++)
				{
					if(owner.activeCommanders[j].status == 38 + owner.editFactionOrder)         // 停駐於該部隊
					{
						owner.activeCommanders[j].status = 0;
					}
				}
				// The slot is replaced by an empty CustomFaction rather than removed, so the array
				// keeps three entries.
				Informations.Instance.customFactions[owner.editFactionOrder] = new CustomFaction();
				owner.editSnrCtrl.CheckEditFaction();
			}
			else
			{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.startCheckCtrl.gameObject.SetActive(false);
			}
			// Reached after both OK and cancel, re-enabling input.
			instate = true;
		}
	}

	IEnumerator INextButton()
	{
		if(instate)
		{
			instate = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			owner.editSnrCtrl.gameObject.SetActive(false);
			owner.tipBack.SetActive(false);
			owner.ChangeState<SelectFactionState>();
		}
	}

	IEnumerator IBackButton()
	{
		if(instate)
		{
			instate = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
			owner.editSnrCtrl.gameObject.SetActive(false);
			owner.tipBack.SetActive(false);
			owner.ChangeState<StartMainState>();
		}
	}
}
