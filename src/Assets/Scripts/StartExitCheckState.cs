/*
 * Shows the quit confirmation dialog on startCheckCtrl. OK plays a sound, waits 0.2 seconds and
 * quits the application; cancel or a right click returns to StartMainState. Listeners are attached
 * in Enter here, and each handler clears instate and removes them first, so only one choice is
 * acted on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StartExitCheckState : StartState
{
	bool instate;

	public override void Enter()
	{
		base.Enter();
		instate = true;
		owner.startCheckCtrl.gameObject.SetActive(true);
		owner.startCheckCtrl.ExitGameCheck();
		owner.startCheckCtrl.OKButton.onClick.AddListener(delegate { StartCoroutine(IExitButton()); });
		owner.startCheckCtrl.cancelButton.onClick.AddListener(delegate { StartCoroutine(IBackButton()); });
	}

	protected override void RemoveListeners()
	{
		owner.startCheckCtrl.OKButton.onClick.RemoveAllListeners();
		owner.startCheckCtrl.cancelButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		base.Exit();
		// The dialog is hidden on every way out of this state.
		owner.startCheckCtrl.gameObject.SetActive(false);
	}

	void Update()
	{
		if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate)
		{
			owner.startCheckCtrl.cancelButton.GetComponent<CommonButton>().Click();
			StartCoroutine(IBackButton());
		}
	}

	IEnumerator IExitButton()
	{
		instate = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds(0.2f);
		// Application.Quit has no effect when running inside the Unity editor.
		Application.Quit();
	}

	IEnumerator IBackButton()
	{
		instate = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StartMainState>();
	}
}
