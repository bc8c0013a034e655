/*
 * Runs the helper page of the options menu at status 2, where three settings are each changed
 * through a pair of left and right buttons. The panel's ChangeHelper, ChangeBigMapGrid and
 * ChangeBattleGrid make the actual change. The video and audio buttons move to the sibling option
 * states, and back or a right mouse press closes the option UI and returns to StrategyMainState.
 * Leaving coroutines clear instate and remove all nine listeners before their 0.2 s wait, so no
 * further click reaches this state once it is leaving.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StrategyOptionHelperState : StrategyState
{
	/// <summary>
	/// True while this page accepts the right mouse press; set false by each leaving coroutine, but
	/// not by the toggles.
	/// </summary>
	private bool instate;
	public override void Enter()
	{
		base.Enter();
		this.instate = true;
		this.owner.optionUIController.gameObject.SetActive(true);
		this.owner.optionUIController.SelectStatus(2);
	}

	protected override void AddListeners()
	{
		this.owner.optionUIController.videoButton.onClick.AddListener(() => base.StartCoroutine(this.IChangeToVideo()));
		this.owner.optionUIController.audioButton.onClick.AddListener(() => base.StartCoroutine(this.IChangeToAudio()));
		// The left and right buttons of a pair call the same coroutine, so either button changes
		// that setting in the same way.
		this.owner.optionUIController.helperPanel.showHelperLeftButton.onClick.AddListener(() => base.StartCoroutine(this.IChangeHelper()));
		this.owner.optionUIController.helperPanel.showHelperRightButton.onClick.AddListener(() => base.StartCoroutine(this.IChangeHelper()));
		this.owner.optionUIController.helperPanel.showBigMapGridLeftButton.onClick.AddListener(() => base.StartCoroutine(this.IChangeBigMapGrid()));
		this.owner.optionUIController.helperPanel.showBigMapGridRightButton.onClick.AddListener(() => base.StartCoroutine(this.IChangeBigMapGrid()));
		this.owner.optionUIController.helperPanel.showBattleGridLeftButton.onClick.AddListener(() => base.StartCoroutine(this.IChangeBattleGrid()));
		this.owner.optionUIController.helperPanel.showBattleGridRightButton.onClick.AddListener(() => base.StartCoroutine(this.IChangeBattleGrid()));
		this.owner.optionUIController.helperPanel.backButton.onClick.AddListener(() => base.StartCoroutine(this.IBackOption()));
	}

	/// <summary>
	/// Clears every button AddListeners wired, including the video and audio tab buttons that other
	/// option states also wire; without this, those buttons would keep this state's handlers beside
	/// the next state's.
	/// </summary>
	protected override void RemoveListeners()
	{
		this.owner.optionUIController.videoButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.audioButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.helperPanel.showHelperLeftButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.helperPanel.showHelperRightButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.helperPanel.showBigMapGridLeftButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.helperPanel.showBigMapGridRightButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.helperPanel.showBattleGridLeftButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.helperPanel.showBattleGridRightButton.onClick.RemoveAllListeners();
		this.owner.optionUIController.helperPanel.backButton.onClick.RemoveAllListeners();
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
			// IBackOption has already run to its first yield, so instate is false and the
			// listeners are gone when Click is called on the back button's CommonButton.
			this.owner.optionUIController.helperPanel.backButton.GetComponent<CommonButton>().Click();
		}
	}

	private IEnumerator IBackOption()
	{
		this.instate = false;
		this.RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds(0.2f);
		// Only the back path hides the option UI; the video and audio paths keep it active for the
		// next option page.
		this.owner.optionUIController.gameObject.SetActive(false);
		this.owner.ChangeState<StrategyMainState>();
		yield break;
	}

	/// <summary>
	/// Unlike the leaving coroutines, the toggles keep instate and listeners, so each click starts
	/// its own coroutine; two clicks within 0.2 s both call ChangeHelper, each 0.2 s after its own
	/// click.
	/// </summary>
	private IEnumerator IChangeHelper()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		this.owner.optionUIController.helperPanel.ChangeHelper();
		yield break;
	}

	private IEnumerator IChangeBigMapGrid()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		this.owner.optionUIController.helperPanel.ChangeBigMapGrid();
		yield break;
	}

	private IEnumerator IChangeBattleGrid()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		this.owner.optionUIController.helperPanel.ChangeBattleGrid();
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

	private IEnumerator IChangeToAudio()
	{
		this.instate = false;
		this.RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		this.owner.ChangeState<StrategyOptionAudioState>();
		yield break;
	}
}
