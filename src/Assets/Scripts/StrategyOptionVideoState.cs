/*
 * Runs the video page of the options menu at status 0. Left and right buttons step the panel's
 * resolution choice, two screen buttons call ChangeFullScreen, and apply hands off to
 * StrategyOptionVideoCheckState for confirmation. Enter shows the apply and back buttons again
 * because the check state hides them. Audio and helper buttons switch to those option states, back
 * or a right mouse press hides the option UI and returns to StrategyMainState, and every leaving
 * coroutine clears instate and removes the listeners before its 0.2 s wait.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StrategyOptionVideoState : StrategyState
{
	private bool instate;
	public override void Enter()
	{
		base.Enter();
		this.instate = true;
		this.owner.optionUIController.gameObject.SetActive(true);
		this.owner.optionUIController.SelectStatus(0);
		this.owner.optionUIController.videoPanel.applyButton.gameObject.SetActive(true);
		this.owner.optionUIController.videoPanel.backButton.gameObject.SetActive(true);
	}

	protected override void AddListeners()
	{
		this.owner.optionUIController.audioButton.onClick.AddListener(() => base.StartCoroutine(this.IChangeToAudio()));
		this.owner.optionUIController.helperButton.onClick.AddListener(() => base.StartCoroutine(this.IChangeToHelper()));
		this.owner.optionUIController.videoPanel.backButton.onClick.AddListener(() => base.StartCoroutine(this.IBackOption()));
		// Apply leaves this state, so the stepping and screen buttons stop responding until the
		// check state changes back to this one.
		this.owner.optionUIController.videoPanel.applyButton.onClick.AddListener(() => base.StartCoroutine(this.ICheckResolution()));
		this.owner.optionUIController.videoPanel.leftButton.onClick.AddListener(() => base.StartCoroutine(this.IReduceResolution()));
		this.owner.optionUIController.videoPanel.rightButton.onClick.AddListener(() => base.StartCoroutine(this.IAddResolution()));
		// Both screen buttons call the same toggle, so either direction flips full screen the same
		// way.
		this.owner.optionUIController.videoPanel.screenLeftButton.onClick.AddListener(() => base.StartCoroutine(this.IChangeFullScreen()));
		this.owner.optionUIController.videoPanel.screenRightButton.onClick.AddListener(() => base.StartCoroutine(this.IChangeFullScreen()));
	}

	protected override void RemoveListeners()
	{
		this.owner.optionUIController.audioButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.helperButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.videoPanel.backButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.videoPanel.applyButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.videoPanel.leftButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.videoPanel.rightButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.videoPanel.screenLeftButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.videoPanel.screenRightButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		base.Exit();
	}

	private void Update()
	{
		if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && this.instate)
		{
			base.StartCoroutine(this.IBackOption());
			// IBackOption has already cleared instate and removed the listeners by the time Click
			// is called on the back button's CommonButton.
			this.owner.optionUIController.videoPanel.backButton.GetComponent<CommonButton>().Click();
		}
	}

	private IEnumerator IBackOption()
	{
		this.instate = false;
		this.RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds(0.2f);
		// Only the back path hides the option UI; the audio and helper paths leave it active for
		// the next option page.
		this.owner.optionUIController.gameObject.SetActive(false);
		this.owner.ChangeState<StrategyMainState>();
		yield break;
	}

	private IEnumerator ICheckResolution()
	{
		this.instate = false;
		this.RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds(0.2f);
		// Apply runs only after the delay; the check state that follows saves from this same panel
		// on OK and restores Controller's stored size on cancel or timeout.
		this.owner.optionUIController.videoPanel.Apply();
		this.owner.ChangeState<StrategyOptionVideoCheckState>();
		yield break;
	}

	private IEnumerator IChangeToAudio()
	{
		this.instate = false;
		this.RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		this.owner.ChangeState<StrategyOptionAudioState>();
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

	/// <summary>
	/// Stepping coroutines keep instate and the listeners, so each click runs its own coroutine;
	/// three fast clicks call ReduceResolution three times, each 0.2 s after its click.
	/// </summary>
	private IEnumerator IReduceResolution()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		this.owner.optionUIController.videoPanel.ReduceResolution();
		yield break;
	}

	private IEnumerator IAddResolution()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		this.owner.optionUIController.videoPanel.AddResolution();
		yield break;
	}

	private IEnumerator IChangeFullScreen()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		this.owner.optionUIController.videoPanel.ChangeFullScreen();
		yield break;
	}
}
