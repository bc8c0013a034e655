/*
 * Runs the video tab of the options menu. Enter shows the option UI, passes 0 to SelectStatus and
 * reveals the apply and back buttons that StartOptionVideoCheckState hides. The resolution arrows
 * and both full-screen arrows change the video panel after a 0.2 second sound delay without
 * leaving this state. Apply calls videoPanel.Apply and hands over to the check state, which keeps
 * or reverts the result. The audio and helper tabs, the back button and right-click leave after
 * the same delay with the listeners removed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
public class StartOptionVideoState : StartState {
	/// <summary>
	/// Set on Enter and cleared by each leaving coroutine; Update uses it to gate the right-click
	/// back route.
	/// </summary>
	private bool instate;

	// Use this for initialization
	public override void Enter(){
		instate = true;
		base.Enter ();
		owner.optionUIController.gameObject.SetActive (true);
		owner.optionUIController.SelectStatus (0);
		// The check state turns these two buttons off while its dialog is open, so they are turned
		// back on each time this state is entered.
		owner.optionUIController.videoPanel.applyButton.gameObject.SetActive (true);
		owner.optionUIController.videoPanel.backButton.gameObject.SetActive (true);
	}

	protected override void AddListeners(){
		owner.optionUIController.audioButton.onClick.AddListener (()=>{
			StartCoroutine(IChangeToAudio());
		});

		owner.optionUIController.helperButton.onClick.AddListener (()=>{
			StartCoroutine(IChangeToHelper());
		});

		owner.optionUIController.videoPanel.backButton.onClick.AddListener (()=>{
			StartCoroutine(IBackOption());
		});

		owner.optionUIController.videoPanel.applyButton.onClick.AddListener (()=>{
			StartCoroutine(ICheckResolution());
		});

		owner.optionUIController.videoPanel.leftButton.onClick.AddListener (()=>{
			StartCoroutine(IReduceResolution());
		});

		owner.optionUIController.videoPanel.rightButton.onClick.AddListener (()=>{
			StartCoroutine(IAddResolution());
		});

		owner.optionUIController.videoPanel.screenLeftButton.onClick.AddListener (()=>{
			// Both full-screen arrows start the same coroutine and so have the same effect.
			StartCoroutine(IChangeFullScreen());
		});

		owner.optionUIController.videoPanel.screenRightButton.onClick.AddListener (()=>{
			StartCoroutine(IChangeFullScreen());
		});
	}

	protected override void RemoveListeners(){
		owner.optionUIController.audioButton.onClick.RemoveAllListeners ();
		owner.optionUIController.helperButton.onClick.RemoveAllListeners ();
		owner.optionUIController.videoPanel.backButton.onClick.RemoveAllListeners ();
		owner.optionUIController.videoPanel.applyButton.onClick.RemoveAllListeners ();
		owner.optionUIController.videoPanel.leftButton.onClick.RemoveAllListeners ();
		owner.optionUIController.videoPanel.rightButton.onClick.RemoveAllListeners ();
		owner.optionUIController.videoPanel.screenLeftButton.onClick.RemoveAllListeners ();
		owner.optionUIController.videoPanel.screenRightButton.onClick.RemoveAllListeners ();
	}

	public override void Exit(){
		base.Exit ();
	}

	void Update(){
		if (ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton")&&instate) {
			StartCoroutine (IBackOption ());
			// After starting the back coroutine it also calls Click on the back button's
			// CommonButton component.
			owner.optionUIController.videoPanel.backButton.GetComponent <CommonButton> ().Click ();
		}
	}
		
	IEnumerator IBackOption(){
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<StartOptionMainState> ();
	}

	IEnumerator ICheckResolution(){
		// Cleared together with the listeners before the wait, so no further click or right-click
		// in the 0.2 seconds can start another transition.
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds (0.2f);
		// Apply runs before the state change, so its result is in place when the check dialog
		// opens; that state then either saves the panel's choice or restores the stored
		// resolution.
		owner.optionUIController.videoPanel.Apply ();
		owner.ChangeState<StartOptionVideoCheckState> ();
	}

	IEnumerator IChangeToAudio(){
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<StartOptionAudioState> ();
	}

	IEnumerator IChangeToHelper(){
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<StartOptionHelperState>();
	}

	IEnumerator IReduceResolution(){
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.2f);
		// Unlike the tab and back coroutines, this one keeps instate and the listeners, so the
		// player can keep stepping through resolutions here.
		owner.optionUIController.videoPanel.ReduceResolution();
	}

	IEnumerator IAddResolution(){
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.2f);
		owner.optionUIController.videoPanel.AddResolution();
	}

	IEnumerator IChangeFullScreen(){
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.2f);
		owner.optionUIController.videoPanel.ChangeFullScreen ();
	}
}
