/*
 * Runs the top level of the start-screen settings menu. Enter shows the settingButtons group and
 * hides the option panel, and AddListeners maps the language, option, control, developer and back
 * buttons to coroutines. Each coroutine plays a sound, waits 0.2 seconds and switches to its
 * matching state. While instate is set, a right mouse click acts as the back button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
public class StartOptionMainState : StartState {
    private bool instate;

    // Use this for initialization
    public override  void Enter()
    {
		base.Enter();
		instate = true;
		// The option panel is hidden here because the sub-states, such as the helper and video
		// states, show it again on their own entry.
		owner.settingButtons.gameObject.SetActive (true);
		owner.optionUIController.gameObject.SetActive (false);
    }

	protected override void AddListeners(){
		owner.languageButton.onClick.AddListener (() => {
			StartCoroutine (ILanguageButtonn());
		});

		owner.optionButton.onClick.AddListener (() => {
			StartCoroutine(IOptionButton());
		});

		owner.controlButton.onClick.AddListener (() => {
			StartCoroutine(IControlButton());
		});

		owner.developerButton.onClick.AddListener (() => {
			StartCoroutine(IDevelopButton());
		});

		owner.backButton.onClick.AddListener (() => {
			StartCoroutine(IBackButton());
		});
	}

	protected override void RemoveListeners(){
		owner.languageButton.onClick.RemoveAllListeners ();
		owner.optionButton.onClick.RemoveAllListeners();
		owner.controlButton.onClick.RemoveAllListeners();
		owner.developerButton.onClick.RemoveAllListeners();
		owner.backButton.onClick.RemoveAllListeners ();
	}

    public override  void Exit() {
		// Exit also hides settingButtons, which Enter shows again on the next visit.
		instate = false;
        base.Exit();
		owner.settingButtons.gameObject.SetActive (false);
    }
		
	void Update(){
		if (ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton")&&instate) {
			// Cleared at once so that a later right-click during the 0.2 second wait cannot start
			// a second back transition.
			instate = false;
			owner.backButton.GetComponent<TextOutlineButton> ().Click ();
			StartCoroutine(IBackButton ());
		}
	}

	IEnumerator ILanguageButtonn(){
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<StartLanguageState> ();
	}

	IEnumerator IOptionButton(){
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.2f);
		// The options entry opens the helper tab first, which shows the option UI itself.
		owner.ChangeState<StartOptionHelperState> ();
	}

	IEnumerator IControlButton(){
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<StartControlState>();
	}

	IEnumerator IBackButton(){
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<StartMainState> ();
	}

	IEnumerator IDevelopButton(){
		RemoveListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<StartDeveloperState>();
	}
}
