/*
 * Runs the faction selection screen of the start menu as one state of the owner's state machine.
 * Enter opens the selection panel on faction 1 and wires the faction head buttons, while the
 * start, back, story and data buttons are wired through the AddListeners override. Start moves on
 * to StartCampaignSetState. Back, by button or right mouse, goes to StartEditSnrMainState when any
 * active commanders exist and to StartMainState otherwise. Clearing instate and the listeners at
 * the start of each leaving coroutine stops a second click from starting another transition during
 * the 0.2 second wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectFactionState : StartState
{
	/// <summary>
	/// 类内属性
	/// </summary>
	private bool instate;

	/// <summary>
	/// 进入该状态时调用执行
	/// </summary>
	public override void Enter ()
	{
		//顶层执行
		base.Enter ();

		// 更改标志
		instate = true;

		// 打开界面
		owner.selectCtrl.gameObject.SetActive (true);
		owner.selectCtrl.Init ();
		// Faction 1 is shown until the player clicks another head.
		owner.selectCtrl.Show (1);
		// 添加按键监听
		FactionAddListeners ();
	}
	
	/// <summary>
	/// 按钮事件添加函数
	/// </summary>
	protected override void AddListeners ()
	{
		owner.selectCtrl.startButton.onClick.AddListener (() => {
			StartCoroutine (IStartButton ());
		});
		owner.selectCtrl.backButton.onClick.AddListener (() => {
			StartCoroutine (IBackOption ());
		});
		owner.selectCtrl.storyButton.onClick.AddListener (() => {
			SelectStoryData (true);
		});
		owner.selectCtrl.dataButton.onClick.AddListener (() => {
			SelectStoryData (false);
		});
	}
	
	/// <summary>
	/// 按钮事件移除函数
	/// </summary>
	protected override void RemoveListeners ()
	{
		// A destroyed Unity object tests false, so removal is skipped when the panel no longer
		// exists.
		if (owner.selectCtrl) {
			owner.selectCtrl.startButton.onClick.RemoveAllListeners ();
			owner.selectCtrl.backButton.onClick.RemoveAllListeners ();
			owner.selectCtrl.storyButton.onClick.RemoveAllListeners ();
			owner.selectCtrl.dataButton.onClick.RemoveAllListeners ();
			// The head handlers are added in Enter rather than AddListeners, but they are cleared
			// here with the rest: factionSelectNum regular heads and the three custom heads.
			for (int i=0; i<Informations.factionSelectNum; i++) {
				owner.selectCtrl.factionHeads [i].GetComponent<Button> ().onClick.RemoveAllListeners ();
			}
			for (int i=0; i<3; i++) {
				owner.selectCtrl.customFactionHeads [i].GetComponent<Button> ().onClick.RemoveAllListeners ();
			}
		}
	}

	/// <summary>
	/// 下面标签切换图标事件添加函数
	/// </summary>
	private void FactionAddListeners ()
	{
		for (int i=0; i<Informations.factionSelectNum; i++) {
			// The faId is read now into a per-iteration local, so each click handler calls
			// SelectFaction with its own head's id.
			int capId = owner.selectCtrl.factionHeads [i].faId;
			owner.selectCtrl.factionHeads [i].GetComponent<Button> ().onClick.AddListener (() => {
				SelectFaction (capId);
			});
		}
		for (int i=0; i<3; i++) {
			int capId = owner.selectCtrl.customFactionHeads [i].faId;
			owner.selectCtrl.customFactionHeads [i].GetComponent<Button> ().onClick.AddListener (() => {
				SelectFaction (capId);
			});
		}
	}

	/// <summary>
	/// 退出该状态时调用执行
	/// </summary>
	public override void Exit ()
	{
		//顶层执行
		base.Exit ();
		
		// 更改标志
		instate = false;

		// 关闭界面		
		owner.selectCtrl.gameObject.SetActive (false);
	}

	/// <summary>
	/// 更新函数
	/// </summary>
	private void Update ()
	{
		if (instate && Rewired.ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton")) {
			owner.selectCtrl.backButton.GetComponent<CommonButton> ().Click ();
			StartCoroutine (IBackOption ());
		}
	}

	/// <summary>
	/// 协程
	/// </summary>
	private IEnumerator IStartButton ()
	{
		// StartCoroutine runs the coroutine up to its first yield at once, so instate and the
		// listeners are cleared before any further input is read.
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound ("Effect/UI/buttonH");
		
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<StartCampaignSetState> ();
	}
	
	private IEnumerator IBackOption ()
	{
		instate = false;
		RemoveListeners ();
		SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");
		
		yield return new WaitForSeconds (0.2f);
		// With at least one active commander, editFactionOrder is reset to 0 before switching to
		// StartEditSnrMainState; with none, the main menu is opened.
		if (owner.activeCommanders.Count > 0) {
			owner.editFactionOrder = 0;
			owner.ChangeState<StartEditSnrMainState> ();
		} else {
			owner.ChangeState<StartMainState> ();
		}
	}

	/// <summary>
	/// 选择势力
	/// </summary>
	private void SelectFaction (int id)
	{
		// Clicking the faction already shown does nothing, not even the sound.
		if (owner.selectCtrl.selectFaction != id) {
			SoundController.Instance.PlaySound ("Effect/UI/buttonH");
			owner.selectCtrl.Show (id);
		}
	}

	/// <summary>
	/// 右边故事设定标签切换
	/// </summary>
	private void SelectStoryData (bool story)
	{
		SoundController.Instance.PlaySound ("Effect/UI/buttonL");
		
		// true shows the story tab and false the data tab, matching the storyButton and dataButton
		// handlers.
		owner.selectCtrl.showStory = story;
		owner.selectCtrl.ShowStoryData ();
	}
}
