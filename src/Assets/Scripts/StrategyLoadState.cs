/*
 * Runs the load-game screen as a strategy state: entering shows the save/load panel and wires each
 * slot button to select its slot. The instate flag gates input. Both the load and back coroutines
 * clear that flag and remove the button listeners before their delay, so repeated clicks or
 * right-clicks start only one transition. Load opens the selected slot's file after a fake-load
 * fade, and back returns to StrategyMainState.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using Rewired;

public class StrategyLoadState : StrategyState {

	private bool
		instate;

	public override void Enter()
	{
		base.Enter();

		instate = true;

		owner.saveLoadCtrl.gameObject.SetActive(true);
		owner.saveLoadCtrl.Show(false);

		// The bound is inclusive, so a saveSoltNum of 5 wires six slots, indices 0 to 5.
		for (int i = 0; i <= Informations.saveSoltNum; ++i)
		{
			// Each lambda needs its own copy of the index; capturing i directly would give every
			// button the final loop value.
			int row = i;
			owner.saveLoadCtrl.slots[i].GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
				() =>
				{
					SelectSlot(row);
				}
			);
		}
	}

	protected override void AddListeners()
	{
		owner.saveLoadCtrl.setQuickButton.onClick.AddListener(this.SetQuick);
		owner.saveLoadCtrl.saveLoadButton.onClick.AddListener( () => {StartCoroutine(ILoadGame());} );
		owner.saveLoadCtrl.backButton.onClick.AddListener( () => {StartCoroutine(IBackButton());} );
	}

	protected override void RemoveListeners()
	{
		owner.saveLoadCtrl.setQuickButton.onClick.RemoveAllListeners();
		owner.saveLoadCtrl.saveLoadButton.onClick.RemoveAllListeners();
		owner.saveLoadCtrl.backButton.onClick.RemoveAllListeners();
	}

	public override void Exit()
	{
		owner.saveLoadCtrl.gameObject.SetActive(false);
		base.Exit();
	}

	void Update(){
		// Right mouse acts as back only while instate is still set.
		if ( ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton") && instate){
			StartCoroutine(IBackButton());
			owner.saveLoadCtrl.backButton.GetComponent<CommonButton>().Click();
		}
	}

	private void SetQuick()
	{
		if (Controller.quickSaveSlot != owner.saveLoadCtrl.selectOrder)
		{
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			Controller.quickSaveSlot = owner.saveLoadCtrl.selectOrder;
			RecordController.SaveConfig();

			// Shows the quick marker on the newly chosen slot only and hides it on every other
			// slot.
			for (int i = 0; i <= Informations.saveSoltNum; ++i)
			{
				int		row = i;
				owner.saveLoadCtrl.slots[i].quick.gameObject.SetActive(row == Controller.quickSaveSlot);
			}
			owner.mainCtrl.quickLoadButton.gameObject.SetActive(RecordController.CheckQuickSave());
		}
	}

	private IEnumerator IBackButton(){
		if (instate){
			instate = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyMainState>();
		}
	}

	private IEnumerator ILoadGame()
	{
		int i = owner.saveLoadCtrl.selectOrder;
		string filename = Application.persistentDataPath + "/savedata" + i + ".cg2";
		// Loading goes ahead only for an in-range selection whose file exists; otherwise the click
		// does nothing and the screen stays active.
		if (instate && i >= 0 && i <= Informations.saveSoltNum	&& File.Exists(filename))
		{
			instate = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			owner.fadeOut.FakeLoad();
			yield return new WaitForSeconds(0.5f);

			RecordController.LoadGame(i);
			owner.fadeOut.SetLevelName("Strategy");
		}
	}

	private void SelectSlot(int num)
	{
		// Selecting the slot that is already selected is ignored, with no sound.
		if (owner.saveLoadCtrl.selectOrder != num)
		{
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			owner.saveLoadCtrl.SelectSlot(num, false);
		}
	}
}
