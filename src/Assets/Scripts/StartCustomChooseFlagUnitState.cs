/*
 * Runs the flag unit picker used while editing a custom commander. Enter shows the unit list and
 * attaches a handler to each unit button; the all, ship and arm tabs redraw the list and attach
 * handlers to whatever chooseUnitButtons then holds. instate works as a lock: each handler clears
 * it before its 0.2 second wait, so clicks during the wait are ignored, and the tab and unit
 * handlers set it again afterwards. OK writes the chosen unit into the custom commander table
 * while back discards it, and both return to StartCustomEditState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartCustomChooseFlagUnitState : StartState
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
		owner.customCoCtrl.ChooseUnitShow ();
		UnitAddListeners ();
	}

	/// <summary>
	/// 按钮事件添加函数
	/// </summary>
	protected override void AddListeners ()
	{
		owner.customCoCtrl.tagAllButton.onClick.AddListener (() => {
			StartCoroutine (ITagAllButton ());
		});
		owner.customCoCtrl.tagShipButton.onClick.AddListener (() => {
			StartCoroutine (ITagShipButton ());
		});
		owner.customCoCtrl.tagArmButton.onClick.AddListener (() => {
			StartCoroutine (ITagArmButton ());
		});
		owner.customCoCtrl.chooseUnitOKButton.onClick.AddListener (() => {
			StartCoroutine (IOKButton ());
		});
		owner.customCoCtrl.chooseUnitBackButton.onClick.AddListener (() => {
			StartCoroutine (IBackButton ());
		});
	}

	/// <summary>
	/// 按钮事件移除函数
	/// </summary>
	protected override void RemoveListeners ()
	{
		owner.customCoCtrl.tagAllButton.onClick.RemoveAllListeners ();
		owner.customCoCtrl.tagShipButton.onClick.RemoveAllListeners ();
		owner.customCoCtrl.tagArmButton.onClick.RemoveAllListeners ();
		owner.customCoCtrl.chooseUnitOKButton.onClick.RemoveAllListeners ();
		owner.customCoCtrl.chooseUnitBackButton.onClick.RemoveAllListeners ();
	}

	/// <summary>
	/// 退出该状态时调用执行
	/// </summary>
	public override void Exit ()
	{
		instate = false;
		//顶层执行
		base.Exit ();
	}

	/// <summary>
	/// 更新函数
	/// </summary>
	private void Update ()
	{
		// Right mouse runs the same back coroutine as the back button.
		if (Rewired.ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton") && instate) {
			owner.customCoCtrl.chooseUnitBackButton.GetComponent<CommonButton> ().Click ();
			StartCoroutine (IBackButton ());
		}
	}

	/// <summary>
	/// 添加单位选择状态中的按钮回调函数
	/// </summary>
	private void UnitAddListeners ()
	{
		int count = owner.customCoCtrl.chooseUnitButtons.Count;
		for (int i=0; i<count; i++) {
			// The id is copied into a per-iteration local, so each handler passes its own button's
			// id.
			int unitId = owner.customCoCtrl.chooseUnitButtons [i].id;
			owner.customCoCtrl.chooseUnitButtons [i].GetComponent<Button> ().onClick.AddListener (() => {
				StartCoroutine (IChooseUnit (unitId));
			});
		}
	}

	/// <summary>
	/// 协程
	/// </summary>
	private IEnumerator IChooseUnit (int unitId)
	{
		if (instate) {
			instate = false;
			SoundController.Instance.PlaySound ("Effect/UI/buttonL");
			// The unit is selected before the wait; only the lock is held for the 0.2 seconds.
			owner.customCoCtrl.SelectUnit (unitId);
			yield return new WaitForSeconds (0.2f);
			instate = true;
		}
	}

	private IEnumerator ITagAllButton ()
	{
		if (instate) {
			instate = false;
			SoundController.Instance.PlaySound ("Effect/UI/buttonL");	
			yield return new WaitForSeconds (0.2f);

			owner.customCoCtrl.ShowUnitAll ();
			// After the tab redraws the list, handlers are attached to the current contents of
			// chooseUnitButtons.
			UnitAddListeners ();
			instate = true;
		}
	}

	private IEnumerator ITagShipButton ()
	{
		if (instate) {
			instate = false;
			SoundController.Instance.PlaySound ("Effect/UI/buttonL");	
			yield return new WaitForSeconds (0.2f);

			owner.customCoCtrl.ShowUnitShip ();
			UnitAddListeners ();
			instate = true;
		}
	}

	private IEnumerator ITagArmButton ()
	{
		if (instate) {
			instate = false;
			SoundController.Instance.PlaySound ("Effect/UI/buttonL");
			yield return new WaitForSeconds (0.2f);

			owner.customCoCtrl.ShowUnitArm ();
			UnitAddListeners ();
			instate = true;
		}
	}

	private IEnumerator IOKButton ()
	{
		if (instate) {
			instate = false;
			RemoveListeners ();
			SoundController.Instance.PlaySound ("Effect/UI/buttonH");
			
			yield return new WaitForSeconds (0.2f);

			// selectSlot indexes customCommanderTable, so the choice is stored on the commander
			// being edited. The write happens only after the wait, and back skips it entirely.
			Informations.Instance.customCommanderTable [owner.customCoCtrl.selectSlot].flagUnit = owner.customCoCtrl.selectFlagUnit;
			owner.ChangeState<StartCustomEditState> ();
		}
	}

	private IEnumerator IBackButton ()
	{
		if (instate) {
			instate = false;
			RemoveListeners ();
			SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");
			
			yield return new WaitForSeconds (0.2f);
			owner.ChangeState<StartCustomEditState> ();
		}
	}
}
