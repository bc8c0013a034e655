/*
 * Runs the load game screen of the start menu. Enter shows the save panel and attaches a selection
 * handler to each of the saveSoltNum + 1 slots; RemoveListeners later clears these with the other
 * buttons. Loading needs a selected slot in range whose save file exists. It then fades out, loads
 * the record and sets the Strategy scene, while back returns to StartMainState. The instate flag
 * lets only the first load or back action go through.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

/// <summary>
/// 开始状态类
/// </summary>
public class StartContinueState : StartState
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
		
		// 打开界面
		instate = true;		
		owner.loadCtrl.gameObject.SetActive (true);
		owner.loadCtrl.Show (false);
		// The bound is inclusive, so slots 0 through saveSoltNum are wired and slots must hold
		// saveSoltNum + 1 entries.
		for (int i=0; i<=Informations.saveSoltNum; i++) {
			int capId = i;
			owner.loadCtrl.slots [i].GetComponent<Button> ().onClick.AddListener (() => {
				SelectSlot (capId);
			});
		}
	}
	
	/// <summary>
	/// 按钮事件添加函数
	/// </summary>
	protected override void AddListeners ()
	{
		// 添加按钮回调事件
		owner.loadCtrl.setQuickButton.onClick.AddListener (SetQuick);
		owner.loadCtrl.saveLoadButton.onClick.AddListener (() => {
			StartCoroutine (ILoadGame ());
		});
		owner.loadCtrl.backButton.onClick.AddListener (() => {
			StartCoroutine (IBackButton ());
		});
	}
	
	/// <summary>
	/// 按钮事件移除函数
	/// </summary>
	protected override void RemoveListeners ()
	{
		if (owner.loadCtrl) {
			owner.loadCtrl.saveLoadButton.onClick.RemoveAllListeners ();
			owner.loadCtrl.backButton.onClick.RemoveAllListeners ();
			owner.loadCtrl.setQuickButton.onClick.RemoveAllListeners ();
			for (int i=0; i<=Informations.saveSoltNum; i++) {
				owner.loadCtrl.slots [i].GetComponent<Button> ().onClick.RemoveAllListeners ();
			}
		}
	}
	
	/// <summary>
	/// 退出该状态时调用执行
	/// </summary>
	public override void Exit ()
	{
		// 关闭界面
		owner.loadCtrl.gameObject.SetActive (false);

		//顶层执行
		base.Exit ();
	}

	/// <summary>
	/// 更新函数
	/// </summary>
	private void Update ()
	{
		if (Rewired.ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton") && instate) {
			owner.loadCtrl.backButton.GetComponent<CommonButton> ().Click ();
			StartCoroutine (IBackButton ());
		}
	}

	/// <summary>
	/// 协程
	/// </summary>
	private IEnumerator IBackButton ()
	{
		// The guard stops a second back press or right click from starting another transition
		// during the wait.
		if (instate) {
			instate = false;
			RemoveListeners ();
			// 设置按键音源，播放按钮声音
			SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");
			
			yield return new WaitForSeconds (0.2f);
			owner.ChangeState<StartMainState> ();
		}
	}
	
	private IEnumerator ILoadGame ()
	{
		int soltNum = owner.loadCtrl.selectOrder;
		// Slot 2 reads persistentDataPath + "/savedata2.cg2".
		string filePath = Application.persistentDataPath + "/savedata" + soltNum + ".cg2";
		
		//必须是存在的文件，才能启动相关的任务
		if (instate && soltNum >= 0 && soltNum <= Informations.saveSoltNum && File.Exists (filePath)) {
			instate = false;
			RemoveListeners ();
			// 设置按键音源，播放按钮声音
			SoundController.Instance.PlaySound ("Effect/UI/buttonH");
			
			owner.fadeOut.FakeLoad ();
			yield return new WaitForSeconds (0.5f);

			// The record is loaded only after the fake load has run for 0.5 seconds, and the
			// Strategy scene name is set once loading returns.
			RecordController.LoadGame (soltNum);
			Informations.Instance.GetFaction (Controller.playFaction);

			owner.fadeOut.SetLevelName ("Strategy");
		}
	}

	/// <summary>
	/// 选择插槽
	/// </summary>
	private void SelectSlot (int num)
	{
		// Clicking the slot already selected does nothing.
		if (owner.loadCtrl.selectOrder != num) {
			SoundController.Instance.PlaySound ("Effect/UI/buttonL");
			owner.loadCtrl.SelectSlot (num, false);
		}
	}
	
	/// <summary>
	/// 设置自动快速存档
	/// </summary>
	private void SetQuick ()
	{
		// Choosing the current quick-save slot again does nothing. Otherwise the config is saved
		// and the quick marker is shown only on the matching slot.
		if (Controller.quickSaveSlot != owner.loadCtrl.selectOrder) {
			SoundController.Instance.PlaySound ("Effect/UI/buttonL");
			Controller.quickSaveSlot = owner.loadCtrl.selectOrder;
			RecordController.SaveConfig ();
			
			for (int i=0; i<=Informations.saveSoltNum; i++) {
				int capId = i;
				owner.loadCtrl.slots [i].quick.gameObject.SetActive (capId == Controller.quickSaveSlot);
			}
		}
	}
}
