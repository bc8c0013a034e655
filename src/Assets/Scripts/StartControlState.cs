using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 显示操作状态
/// </summary>
public class StartControlState : StartState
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
		owner.controlCtrl.gameObject.SetActive (true);
		owner.controlCtrl.Show ();
	}
	
	/// <summary>
	/// 按钮事件添加函数
	/// </summary>
	protected override void AddListeners ()
	{
		owner.controlCtrl.back.onClick.AddListener (() => {
			StartCoroutine (IBackButton ());
		});
	}
	
	/// <summary>
	/// 按钮事件移除函数
	/// </summary>
	protected override void RemoveListeners ()
	{
		owner.controlCtrl.back.onClick.RemoveAllListeners ();
	}
	
	/// <summary>
	/// 退出该状态时调用执行
	/// </summary>
	public override void Exit ()
	{
		instate = false;
		// 关闭界面
		owner.controlCtrl.gameObject.SetActive (false);
		
		//顶层执行
		base.Exit ();
	}
	
	/// <summary>
	/// 更新函数
	/// </summary>
	private void Update ()
	{
		if (Rewired.ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton") && instate) {
			// The flag is cleared at once so a repeated right-click cannot start a second return.
			instate = false;
			owner.controlCtrl.back.GetComponent<CommonButton> ().Click ();
			StartCoroutine (IBackButton ());
		}
	}
	
	/// <summary>
	/// 协程
	/// </summary>
	private IEnumerator IBackButton ()
	{
		// Listeners are removed before the 0.2 s wait so the back button cannot start another
		// transition.
		instate = false;
		RemoveListeners ();
		// 设置按键音源，播放按钮声音
		SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");
		
		yield return new WaitForSeconds (0.2f);
		owner.ChangeState<StartOptionMainState> ();
	}
}
