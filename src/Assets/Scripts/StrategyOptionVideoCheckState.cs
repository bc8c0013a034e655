/*
 * Asks the player to confirm a just-applied resolution before a countdown runs out. Enter hides
 * the video panel's apply and back buttons, shows startCheckCtrl, wires its OK and cancel buttons
 * and starts a 15 second count that Update lowers every frame. OK stores the panel's chosen
 * resolution and full-screen flag in Controller and saves the config. Cancel, right-click or the
 * count running out restores the saved resolution through SetOldResolution, and every path ends in
 * StrategyOptionVideoState.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StrategyOptionVideoCheckState : StrategyState
{
	private bool instate;
	private float timeCount;
	/// <summary>
	/// Set only while the countdown runs; each exit path clears it, so Update stops counting and
	/// does not revert a second time.
	/// </summary>
	private bool waitReset;
	public override void Enter()
	{
		base.Enter();
		this.instate = true;
		this.owner.optionUIController.videoPanel.applyButton.gameObject.SetActive(false);
		this.owner.optionUIController.videoPanel.backButton.gameObject.SetActive(false);
		this.owner.startCheckCtrl.gameObject.SetActive(true);
		this.owner.startCheckCtrl.ResolutionCheck();
		// Listeners are added here rather than in an AddListeners override; RemoveListeners clears
		// both.
		this.owner.startCheckCtrl.OKButton.onClick.AddListener(() => base.StartCoroutine(this.IOKButton()));
		this.owner.startCheckCtrl.cancelButton.onClick.AddListener(() => base.StartCoroutine(this.IBackButton()));
		this.StartCheck();
	}

	protected override void RemoveListeners()
	{
		this.owner.startCheckCtrl.OKButton.onClick.RemoveAllListeners();
		this.owner.startCheckCtrl.cancelButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		base.Exit();
		this.owner.startCheckCtrl.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && this.instate)
		{
			base.StartCoroutine(this.IBackButton());
			this.owner.startCheckCtrl.cancelButton.GetComponent<CommonButton>().Click();
		}
		if (!this.waitReset)
		{
			return;
		}
		// Counts down by frame time and refreshes the text; once timeCount reaches zero or below,
		// the change is treated as declined.
		if (this.timeCount > 0f)
		{
			this.timeCount -= Time.deltaTime;
			this.SetResolutionText(this.timeCount);
			return;
		}
		this.instate = false;
		this.waitReset = false;
		this.SetOldResolution();
		this.RemoveListeners();
		this.owner.ChangeState<StrategyOptionVideoState>();
	}

	public void StartCheck()
	{
		this.timeCount = 15f;
		this.waitReset = true;
		this.SetResolutionText(15f);
	}

	private void SetResolutionText(float timeCount)
	{
		// The rounded value picks both the shown number and the message: 1.6 shows 2 with menu
		// entry 64, 1.4 shows 1 with entry 65.
		int num = Mathf.RoundToInt(timeCount);
		this.owner.startCheckCtrl.timeCount.text = num.ToString();
		if (num > 1)
		{
			this.owner.startCheckCtrl.talkText.text = LanguageCollect.Instance.GetMenuName(64);
		}
		else
		{
			this.owner.startCheckCtrl.talkText.text = LanguageCollect.Instance.GetMenuName(65);
		}
	}

	private IEnumerator IOKButton()
	{
		this.instate = false;
		this.RemoveListeners();
		this.waitReset = false;
		this.SaveResolution();
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds(0.2f);
		this.owner.ChangeState<StrategyOptionVideoState>();
		yield break;
	}

	private IEnumerator IBackButton()
	{
		this.instate = false;
		this.RemoveListeners();
		this.waitReset = false;
		this.SetOldResolution();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds(0.2f);
		this.owner.ChangeState<StrategyOptionVideoState>();
		yield break;
	}

	public void SetOldResolution()
	{
		// Looks for the saved Controller size among the sizes the screen reports; if found, it is
		// applied again with the saved full-screen flag.
		Resolution[] resolutions = Screen.resolutions;
		bool flag = false;
		for (int i = 0; i < resolutions.Length; i++)
		{
			if (resolutions[i].width == Controller.videoResolutionX && resolutions[i].height == Controller.videoResolutionY)
			{
				Screen.SetResolution(Controller.videoResolutionX, Controller.videoResolutionY, Controller.isfullScreen);
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			// With no match, applies the last listed resolution in full screen, then writes
			// Screen.currentResolution into Controller and saves the config.
			Screen.SetResolution(resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length - 1].height, true);
			Controller.videoResolutionX = Screen.currentResolution.width;
			Controller.videoResolutionY = Screen.currentResolution.height;
			RecordController.SaveConfig();
		}
	}

	public void SaveResolution()
	{
		// resolutionNum is used as an index into Screen.resolutions, so it must lie within that
		// array.
		Controller.videoResolutionX = Screen.resolutions[this.owner.optionUIController.videoPanel.resolutionNum].width;
		Controller.videoResolutionY = Screen.resolutions[this.owner.optionUIController.videoPanel.resolutionNum].height;
		Controller.isfullScreen = this.owner.optionUIController.videoPanel.full;
		RecordController.SaveConfig();
	}
}
