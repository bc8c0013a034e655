/*
 * Runs the audio page of the options menu as a state of its owner. On entry it shows the option UI
 * at status 1, and the video, helper and back buttons or a right mouse press each leave through a
 * coroutine. Each leaving coroutine clears instate, removes the listeners, plays a sound and waits
 * 0.2 s before switching state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StrategyOptionAudioState : StrategyState
{
	/// <summary>
	/// True from Enter until a leaving coroutine starts; Update checks it so a right-click during
	/// the 0.2 s wait does not start a second exit.
	/// </summary>
	private bool instate;
	public override void Enter()
	{
		base.Enter();
		this.instate = true;
		this.owner.optionUIController.gameObject.SetActive(true);
		this.owner.optionUIController.SelectStatus(1);
	}

	protected override void AddListeners()
	{
		// Each click starts a coroutine on this component instead of switching at once, so the
		// state change waits behind the sound delay.
		this.owner.optionUIController.videoButton.onClick.AddListener(() => base.StartCoroutine(this.IChangeToVideo()));
		this.owner.optionUIController.helperButton.onClick.AddListener(() => base.StartCoroutine(this.IChangeToHelper()));
		this.owner.optionUIController.audioPanel.backButton.onClick.AddListener(() => base.StartCoroutine(this.IBackOption()));
	}

	protected override void RemoveListeners()
	{
		this.owner.optionUIController.videoButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.helperButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.audioPanel.backButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		base.Exit();
	}

	private void Update()
	{
		if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && this.instate)
		{
			// StartCoroutine runs IBackOption up to its first yield at once, so instate is already
			// false and the listeners already removed when Click is called on the back button's
			// CommonButton.
			base.StartCoroutine(this.IBackOption());
			this.owner.optionUIController.audioPanel.backButton.GetComponent<CommonButton>().Click();
		}
	}

	private IEnumerator IBackOption()
	{
		this.instate = false;
		this.RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds(0.2f);
		// Only the back path hides the option UI; the page-switch paths leave it active for the
		// next option state.
		this.owner.optionUIController.gameObject.SetActive(false);
		this.owner.ChangeState<StrategyMainState>();
		yield break;
	}

	private IEnumerator IChangeToVideo()
	{
		this.instate = false;
		this.RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		this.owner.ChangeState<StrategyOptionVideoState>();
		yield break;
	}

	private IEnumerator IChangeToHelper()
	{
		this.instate = false;
		this.RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		this.owner.ChangeState<StrategyOptionHelperState>();
		yield break;
	}
}
