/*
 * Shows the audio page of the option panel through SelectStatus(1). The video and helper buttons
 * switch to those option states. The back button or a right click returns to StartOptionMainState.
 * Each path plays a sound and waits 0.2 seconds before changing state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StartOptionAudioState : StartState
{
	bool instate;

	public override void Enter()
	{
		base.Enter();
		instate = true;
		owner.optionUIController.gameObject.SetActive(true);
		owner.optionUIController.SelectStatus(1);
	}

	protected override void AddListeners()
	{
		owner.optionUIController.videoButton.onClick.AddListener(delegate { StartCoroutine(IChangeToVideo()); });
		owner.optionUIController.helperButton.onClick.AddListener(delegate { StartCoroutine(IChangeToHelper()); });
		owner.optionUIController.audioPanel.backButton.onClick.AddListener(delegate { StartCoroutine(IBackOption()); });
	}

	protected override void RemoveListeners()
	{
		owner.optionUIController.videoButton.onClick.RemoveAllListeners();
		owner.optionUIController.helperButton.onClick.RemoveAllListeners();
		owner.optionUIController.audioPanel.backButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		base.Exit();
	}

	void Update()
	{
		// Every handler clears instate first, so a right click during the 0.2 second delay after
		// any button starts no second transition.
		if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate)
		{
			StartCoroutine(IBackOption());
			owner.optionUIController.audioPanel.backButton.GetComponent<CommonButton>().Click();
		}
	}

	IEnumerator IBackOption()
	{
		instate = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StartOptionMainState>();
	}

	IEnumerator IChangeToVideo()
	{
		instate = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StartOptionVideoState>();
	}

	IEnumerator IChangeToHelper()
	{
		instate = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StartOptionHelperState>();
	}
}
