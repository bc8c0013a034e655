/*
 * Runs the helper tab of the start-screen options menu as a state whose owner is a
 * StartSceneController. On entry it shows the option UI and passes 2 to SelectStatus, and
 * AddListeners wires the video and audio tabs, the left and right arrows of three helper toggles,
 * and the back button to coroutines. Each coroutine plays a UI sound and waits 0.2 seconds. It
 * then either flips a toggle on the helper panel and stays here, or moves to the video, audio or
 * main options state. The instate flag lets a right mouse click take the back route only while
 * this state is active and not already leaving.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
public class StartOptionHelperState : StartState {

	/// <summary>
	/// True from Enter until a leaving coroutine starts, so Update can gate the right-click back
	/// route on it.
	/// </summary>
	private bool instate;

    // Use this for initialization
    public override  void Enter()
    {
		base.Enter();
		instate = true;
		owner.optionUIController.gameObject.SetActive (true);
		owner.optionUIController.SelectStatus (2);
    }

	protected override void AddListeners(){
		owner.optionUIController.videoButton.onClick.AddListener (() => {
			StartCoroutine (IChangeToVideo());
		});

		owner.optionUIController.audioButton.onClick.AddListener (() => {
			StartCoroutine(IChangeToAudio());
		});

		// The left and right arrows start the same coroutine, so either one has the same effect on
		// the setting; the same holds for the two grid toggles below.
		owner.optionUIController.helperPanel.showHelperLeftButton.onClick.AddListener (() => {
			StartCoroutine(IChangeHelper());
		});

		owner.optionUIController.helperPanel.showHelperRightButton.onClick.AddListener (() => {
			StartCoroutine(IChangeHelper());
		});

		owner.optionUIController.helperPanel.showBigMapGridLeftButton.onClick.AddListener (() => {
			StartCoroutine(IChangeBigMapGrid());
		});

		owner.optionUIController.helperPanel.showBigMapGridRightButton.onClick.AddListener (() => {
			StartCoroutine(IChangeBigMapGrid());
		});

		owner.optionUIController.helperPanel.showBattleGridLeftButton.onClick.AddListener (() => {
			StartCoroutine(IChangeBattleGrid());
		});

		owner.optionUIController.helperPanel.showBattleGridRightButton.onClick.AddListener (() => {
			StartCoroutine(IChangeBattleGrid());
		});

		owner.optionUIController.helperPanel.backButton.onClick.AddListener (() => {
			StartCoroutine(IBackOption());
		});
	}

	/// <summary>
	/// Clears every button wired in AddListeners; the leaving coroutines call it before their delay
	/// so that clicks during the 0.2 seconds cannot start another transition.
	/// </summary>
	protected override void RemoveListeners(){
		owner.optionUIController.videoButton.onClick.RemoveAllListeners ();
		owner.optionUIController.audioButton.onClick.RemoveAllListeners ();
		owner.optionUIController.helperPanel.showHelperLeftButton.onClick.RemoveAllListeners();
		owner.optionUIController.helperPanel.showHelperRightButton.onClick.RemoveAllListeners();
		owner.optionUIController.helperPanel.showBigMapGridLeftButton.onClick.RemoveAllListeners();
		owner.optionUIController.helperPanel.showBigMapGridRightButton.onClick.RemoveAllListeners();
		owner.optionUIController.helperPanel.showBattleGridLeftButton.onClick.RemoveAllListeners();
		owner.optionUIController.helperPanel.showBattleGridRightButton.onClick.RemoveAllListeners();
		owner.optionUIController.helperPanel.backButton.onClick.RemoveAllListeners ();
	}

    public override  void Exit() {
		
		base.Exit();
    }

	void Update(){
		// The right mouse button of Rewired player 0 acts as a back key, but only while instate is
		// still true.
		if (ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton")&&instate) {
			StartCoroutine(IBackOption());

			owner.optionUIController.helperPanel.backButton.GetComponent<CommonButton> ().Click ();
		}
	}

	IEnumerator IBackOption(){
		// Cleared before the wait so a second right-click within the next 0.2 seconds is ignored.
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<StartOptionMainState> ();
	}

	IEnumerator IChangeHelper(){
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.2f);
		// The toggle is applied only after the sound and the delay; unlike the leaving coroutines,
		// this one keeps instate and the listeners, so the player stays on this tab.
		owner.optionUIController.helperPanel.ChangeHelper();
	}

	IEnumerator IChangeBigMapGrid(){
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.2f);
		owner.optionUIController.helperPanel.ChangeBigMapGrid();
	}

	IEnumerator IChangeBattleGrid(){
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.2f);
		owner.optionUIController.helperPanel.ChangeBattleGrid();
	}

	IEnumerator IChangeToVideo(){
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<StartOptionVideoState> ();
	}

	IEnumerator IChangeToAudio(){
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<StartOptionAudioState> ();
	}
}
