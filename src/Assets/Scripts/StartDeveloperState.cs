/*
 * Shows the developer panel as a start-menu state, and returns to StartOptionMainState when its
 * back button or the right mouse button is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class StartDeveloperState : StartState
{
	
	private bool instate;

	public override void Enter()
	{
		base.Enter();
        instate = true;
		owner.developer.gameObject.SetActive(true);
		owner.developer.Show();
	}

	protected override void AddListeners()
	{
		owner.developer.back.onClick.AddListener(() => StartCoroutine(IBackButton()));
	}

	protected override void RemoveListeners()
	{
		owner.developer.back.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		instate = false;
		owner.developer.gameObject.SetActive(false);
		base.Exit();
	}

	void Update()
    {
        if (ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton")&&instate)
        {
            instate = false;
			owner.developer.back.GetComponent<CommonButton>().Click();
            StartCoroutine(IBackButton());
        }
    }

	/// <summary>
	/// This handler has no instate check of its own. Update clears instate before starting it, so a
	/// second right-click cannot start it again.
	/// </summary>
	IEnumerator IBackButton()
	{
		instate = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StartOptionMainState>();
	}
}
