/*
 * Asks the player to confirm a resolution that was just applied, with a 15 second countdown. Enter
 * hides the video panel's apply and back buttons, shows the check dialog, hooks its OK and cancel
 * buttons, and starts the timer. Update counts down each frame and refreshes the text. OK saves
 * the chosen resolution to Controller and the config, while cancel, right-click or the timer
 * reaching zero restore the stored resolution instead; every route returns to
 * StartOptionVideoState.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Rewired;
public class StartOptionVideoCheckState:StartState {
	private bool instate;

	// Use this for initialization
	public override void Enter(){

		base.Enter ();
		instate = true;
		owner.optionUIController.videoPanel.applyButton.gameObject.SetActive (false);
		owner.optionUIController.videoPanel.backButton.gameObject.SetActive (false);
		owner.startCheckCtrl.gameObject.SetActive (true);
		owner.startCheckCtrl.ResolutionCheck ();

		// The listeners are added here in Enter rather than in an AddListeners override;
		// RemoveListeners clears them on each way out.
		owner.startCheckCtrl.OKButton.onClick.AddListener (()=>{
			StartCoroutine(IOKButton());
		});

		owner.startCheckCtrl.cancelButton.onClick.AddListener (()=>{
			StartCoroutine(IBackButton());
		});

		StartCheck ();
	}

	protected override void RemoveListeners(){
		owner.startCheckCtrl.OKButton.onClick.RemoveAllListeners ();
		owner.startCheckCtrl.cancelButton.onClick.RemoveAllListeners ();
	}

	public override void Exit(){
		base.Exit ();
		owner.startCheckCtrl.gameObject.SetActive (false);
	}

	/// <summary>
	/// Seconds left before the old resolution is restored; it only counts down while waitReset is
	/// true.
	/// </summary>
	float timeCount;
	bool waitReset;
	void Update(){
		if (ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton")&&instate) {
			StartCoroutine (IBackButton ());
			owner.startCheckCtrl.cancelButton.GetComponent <CommonButton> ().Click ();
		}
		if (waitReset) {
			// Example: starting at 15, after about 15 seconds of summed deltaTime the value
			// reaches zero or below, and the else branch restores the old resolution and leaves.
			if (timeCount > 0) {
				timeCount -= Time.deltaTime;
				SetResolutionText (timeCount);
			} else {
				instate = false;
				waitReset = false;
				SetOldResolution ();
				RemoveListeners ();
				owner.ChangeState<StartOptionVideoState> ();
			}
		}
	}

	//resolution check
	public void StartCheck(){
		timeCount = 15;
		waitReset = true;
		SetResolutionText (15);
	}

	void SetResolutionText(float timeCount){
		// Rounded to the nearest second, so 1.4 shows as 1 and picks menu entry 65, while 1.6
		// shows as 2 and picks entry 64.
		int seconds = Mathf.RoundToInt (timeCount);
		owner.startCheckCtrl.timeCount.text = "" + seconds;
		if (seconds > 1) {
			owner.startCheckCtrl.talkText.text = LanguageCollect.Instance.GetMenuName (64);
		} else {
			owner.startCheckCtrl.talkText.text = LanguageCollect.Instance.GetMenuName (65);
		}
	}

	//switch by button
	IEnumerator IOKButton(){
		instate = false;
		RemoveListeners ();
		// Stopping the timer here keeps Update from also restoring the resolution during the 0.2
		// second wait.
		waitReset = false;
		SaveResolution ();
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<StartOptionVideoState> ();
	}

	IEnumerator IBackButton(){
		instate = false;
		RemoveListeners ();
		waitReset = false;
		SetOldResolution ();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<StartOptionVideoState> ();
	}

	//logic
	public void SetOldResolution(){
		Resolution[] resolutions = Screen.resolutions;
		bool matched = false;
		for (int i = 0; i < resolutions.Length; i++) {
			// Looks for the stored width and height among the resolutions the screen reports, and
			// reapplies them with the stored full-screen flag.
			if (resolutions [i].width == Controller.videoResolutionX && resolutions [i].height == Controller.videoResolutionY) {
				Screen.SetResolution (Controller.videoResolutionX, Controller.videoResolutionY, Controller.isfullScreen);
				matched = true;
				break;
			}
		}
		if (!matched) {
			// With no match it falls back to the last entry of Screen.resolutions in full screen,
			// copies Screen.currentResolution back into Controller and saves the config.
			Screen.SetResolution (resolutions [resolutions.Length-1].width, resolutions [resolutions.Length-1].height, true);
			Controller.videoResolutionX = Screen.currentResolution.width;
			Controller.videoResolutionY = Screen.currentResolution.height;
			RecordController.SaveConfig ();
		}
	}

	public void SaveResolution(){
		// resolutionNum must be a valid index into Screen.resolutions; this pair and the panel's
		// full flag become the stored values that SetOldResolution restores on a later check.
		Controller.videoResolutionX = Screen.resolutions [owner.optionUIController.videoPanel.resolutionNum].width;
		Controller.videoResolutionY = Screen.resolutions [owner.optionUIController.videoPanel.resolutionNum].height;
		Controller.isfullScreen = owner.optionUIController.videoPanel.full;
		RecordController.SaveConfig ();
	}
}
