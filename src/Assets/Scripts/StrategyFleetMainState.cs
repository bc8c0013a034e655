/*
 * Runs the command menu for the fleet picked on the strategy map, and hands control to other
 * states of the owner's state machine. On Enter, ICheckFleet takes one of three paths: it returns
 * to the main state when no fleet is picked, moves on to the move state for a player fleet that
 * can still act, or opens the menu in view or teaching mode and wires its buttons through
 * InitButtons according to commandStatus. Each button coroutine clears inState to block repeats,
 * plays a sound and waits briefly. It then either switches state or runs a two-button dialogue
 * polled through the answer field, after which it acts or restores the menu. Update maps a
 * right-click to undoing a move, deselecting the fleet or cancelling an open dialogue. Shared
 * state lives on owner (selectFleet, selectPoint, FleetMenuCtrl, dialogueCtrl) and is read and
 * changed by the states this one switches to.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Active while one fleet's command menu is open; it reads and rewrites owner.selectFleet and
/// owner.selectPoint, which the states it switches to go on using.
/// </summary>
public class StrategyFleetMainState : StrategyState
{	
	/// <summary>
	/// True only while the menu accepts input. Update and every action coroutine test it, and each
	/// action clears it before its first wait, so a second click or right-click during the 0.2 s
	/// delay does nothing.
	/// </summary>
	private bool inState;
	/// <summary>
	/// Result of the open two-button dialogue: -1 while waiting, 1 for OK, 0 for cancel. Coroutines
	/// spin on it once per frame, and Update turns a right-click into 0 while it is -1.
	/// </summary>
	private int answer;

	public override void Enter()
	{
		base.Enter();
		// Runs as a coroutine because two of its branches wait 0.1 s before changing state.
		StartCoroutine(ICheckFleet());
	}

	/// <summary>
	/// Also re-run by ISelectFleet for a newly picked fleet and by IAwake after waking, so its
	/// result always reflects the fleet's current flags.
	/// </summary>
	IEnumerator ICheckFleet()
	{
		if (owner.selectFleet!=null)
		{
			owner.mainCtrl.leftMenu.SetActive(false);

			owner.isCamControll = false;
			inState = true;
			owner.ClearGrid();

			// The camera is centred on the grid position of the picked point before the fleet
			// marker and fleet list are shown.
			owner.SetCam(owner.PointtoPos(owner.selectPoint));
			owner.SelectFleetShow(true);

			owner.mainCtrl.ShowFleet(true);
			if (owner.mainCtrl.fleetButtons.Count>0)
			{
				// 舰队快捷按键
				for (int i=0; i<owner.mainCtrl.fleetButtons.Count; i++)
				{
					// Copies i so each lambda captures its own index; capturing the loop variable
					// itself would give every handler the final value, Count.
					int order = i;
					// The button whose id matches the picked fleet's commander is highlighted and
					// left with no click handler, so clicking the current fleet again does
					// nothing; every other button reselects by its list index.
					if (owner.mainCtrl.fleetButtons[i].GetComponent<FleetListButton>().id == owner.selectFleet.commander)
					{
						owner.mainCtrl.fleetButtons[i].onClick.RemoveAllListeners();
						owner.mainCtrl.fleetButtons[i].GetComponent<FleetListButton>().Select(true);
					}
					else
					{
						owner.mainCtrl.fleetButtons[i].GetComponent<FleetListButton>().Select(false);
						owner.mainCtrl.fleetButtons[i].onClick.RemoveAllListeners();
						// order is later used to index the player's fleets list, so button i is
						// expected to match player.fleets[i].
						owner.mainCtrl.fleetButtons[i].onClick.AddListener(() => {StartCoroutine(ISelectFleet(order));});
					}
				}
			}
			if (owner.selectFleet.faction!=Controller.playFaction)
			{
				// 不是玩家的舰队
				owner.ShowMoveGrid(false);
			}

			// In teaching step 1 before success, inState stays false, so right-click and most
			// buttons stay inert. IFormation is the one action whose guard also admits this
			// condition, and the recruit button's Animator is switched on.
			if (Controller.teachStep == 1 && !Controller.teachStepSuccess)
			{
				inState = false;
				// 教学阶段，禁用两个箭头按钮
				owner.FleetMenuCtrl.gameObject.SetActive(true);
				owner.mainCtrl.mapInButton.GetComponent<ArrowLeftRightButton>().Enable(false);
				owner.mainCtrl.mapOutButton.GetComponent<SelectListButton>().Enable(false);
				owner.FleetMenuCtrl.normalRecruitButton.GetComponent<Animator>().enabled = true;
				InitButtons();
			}
			else
			{
				// Any one of these opens view mode: another faction's fleet, a fleet with a valid
				// move-back point, one that has already acted, or a sleeping one. Only a player
				// fleet meeting none of them goes straight on to the move state.
				if (owner.selectFleet.faction != Controller.playFaction || owner.CheckPoint(owner.selectFleet.moveBackPoint) || owner.selectFleet.actOver || owner.selectFleet.isSleep)
				{
					// 检视态
					owner.FleetMenuCtrl.gameObject.SetActive(true);
					// 禁用两个箭头按钮
					owner.mainCtrl.mapInButton.GetComponent<ArrowLeftRightButton>().Enable(false);
					owner.mainCtrl.mapOutButton.GetComponent<SelectListButton>().Enable(false);
					// View mode switches the recruit button's animation off and tints its image to
					// alpha 220 of 255, undoing the teaching-mode highlight.
					owner.FleetMenuCtrl.normalRecruitButton.GetComponent<Animator>().enabled = false;
					owner.FleetMenuCtrl.normalRecruitButton.GetComponent<Image>().color = new Color32(255, 255, 255, 220);
					InitButtons();
					// Set only after InitButtons has wired the handlers, so the menu takes input
					// only once it is fully built.
					inState = true;
				}
				else
				{
					yield return new WaitForSeconds(0.1f);
					owner.ChangeState<StrategyFleetMoveState>();
				}
			}
		}
		else
		{
			yield return new WaitForSeconds(0.1f);
			owner.ChangeState<StrategyMainState>();
		}
	}

	/// <summary>
	/// 去掉按钮响应事件
	/// </summary>
	protected override void RemoveListeners()
	{
		// Every button group is cleared whatever the current commandStatus, because the status may
		// differ from the one the handlers were added under; this keeps handlers from stacking
		// across visits.
		owner.FleetMenuCtrl.strategyButton.onClick.RemoveAllListeners();

		owner.FleetMenuCtrl.normalAttackButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.normalCaptureButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.normalInfoButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.normalRestButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.normalRecruitButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.normalDisbandButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.normalGarageButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.normalTrainButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.normalTransferButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.normalSleepButton.onClick.RemoveAllListeners();

		owner.FleetMenuCtrl.alienAttackButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.alienCaptureButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.alienInfoButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.alienRestButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.alienBreedButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.alienTrainButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.alienTransferButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.alienSleepButton.onClick.RemoveAllListeners();

		owner.FleetMenuCtrl.peaceInfoButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.peaceRestButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.peaceRecruitButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.peaceDisbandButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.peaceGarageButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.peaceTrainButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.peaceTransferButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.peaceSleepButton.onClick.RemoveAllListeners();

		owner.FleetMenuCtrl.restInfoButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.restSleepButton.onClick.RemoveAllListeners();

		owner.FleetMenuCtrl.sleepInfoButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.sleepAwakeButton.onClick.RemoveAllListeners();

		owner.FleetMenuCtrl.forceMoveButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.forceMoveCancelButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.forceInfoButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.forceRestButton.onClick.RemoveAllListeners();
		owner.FleetMenuCtrl.forceSleepButton.onClick.RemoveAllListeners();

		owner.FleetMenuCtrl.otherInfoButton.onClick.RemoveAllListeners();
	}

	/// <summary>
	/// 去掉对话框按钮响应
	/// </summary>
	void RemoveTalkListener()
	{
		// Run after each dialogue answer so the OK and cancel lambdas that write answer do not
		// stay on the shared dialogue buttons and fire during a later dialogue.
		owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
		owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
	}

	private void Update()
	{
		// Right-click is handled here only while the menu is live; during teaching mode or while
		// an action coroutine runs it is ignored.
		if (inState)
		{
			if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
			{
				// Status 3 and above (the force, peace, alien and normal button groups) go through
				// IMoveBack, which can undo a move. Status 0 to 2 just deselects the fleet. For
				// example, status 4 runs IMoveBack and status 1 clears the selection.
				if (owner.FleetMenuCtrl.commandStatus >= 3)
				{
					// 回退
					StartCoroutine(IMoveBack());
				}
				else
				{
					// 返回
					inState = false;
					owner.FleetMenuCtrl.gameObject.SetActive(false);

					owner.SelectFleetShow(false);
					owner.selectFleet = null;
					// (-1, -1) marks "no point", the same value the actions write into
					// moveBackPoint to clear it.
					owner.selectPoint = new BiasPoint(-1, -1);
					owner.ClearGrid();

					owner.ChangeState<StrategyMainState>();
				}
			}
		}

		// Tested outside the inState block because inState is false while a dialogue is open.
		// Setting answer to 0 first lets the waiting coroutine leave its loop on its next frame;
		// the cancel button is then clicked through its CommonButton as well.
		if (answer == -1 && Rewired.ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
		{
			answer = 0;
			owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
		}
	}

	public override void Exit()
	{
		// Clearing inState stops Update from acting on right-clicks once another state is active;
		// the menu, grid and tip panel are hidden before the base Exit runs.
		inState = false;
		owner.FleetMenuCtrl.gameObject.SetActive(false);
		owner.ClearGrid();
		owner.tipBack.SetActive(false);
		base.Exit();
	}

	/// <summary>
	/// 根据舰队位置添加响应按钮
	/// </summary>
	void InitButtons()
	{
		// Old handlers are removed first so that exactly one set is attached. commandStatus is
		// read only after Show(selectFleet, true) has run for the current fleet.
		RemoveListeners();
		owner.FleetMenuCtrl.Show(owner.selectFleet, true);

		// The strategy button is wired only when the reference is set, using Unity's
		// object-to-bool check.
		if (owner.FleetMenuCtrl.strategyButton)
		{
			owner.FleetMenuCtrl.strategyButton.onClick.AddListener(() => {StartCoroutine(IStrategy());});
		}

		// Each case wires one button group to its coroutines, calls ExitDo on each wired button
		// and shows that status's tip id. For example, status 2 sends restInfo to IInfo and
		// restSleep to ISleep. A value outside 0 to 6 leaves every group without handlers.
		switch (owner.FleetMenuCtrl.commandStatus)
		{
			case 0:
                owner.FleetMenuCtrl.otherInfoButton.onClick.AddListener(() => { StartCoroutine(IInfo()); });
                owner.FleetMenuCtrl.otherInfoButton.GetComponent<CommonButton>().ExitDo();
				owner.ShowTip(4021);
				break;

			case 1:
				owner.FleetMenuCtrl.sleepInfoButton.onClick.AddListener(() => { StartCoroutine(IInfo()); });
				owner.FleetMenuCtrl.sleepAwakeButton.onClick.AddListener(() => { StartCoroutine(IAwake()); });
				owner.FleetMenuCtrl.sleepInfoButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.sleepAwakeButton.GetComponent<CommonButton>().ExitDo();
				owner.ShowTip(4022);
				break;

			case 2:
				owner.FleetMenuCtrl.restInfoButton.onClick.AddListener(() => { StartCoroutine(IInfo()); });
				owner.FleetMenuCtrl.restSleepButton.onClick.AddListener(() => { StartCoroutine(ISleep()); });
				owner.FleetMenuCtrl.restInfoButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.restSleepButton.GetComponent<CommonButton>().ExitDo();
				owner.ShowTip(4023);
				break;

			case 3:
				owner.FleetMenuCtrl.forceInfoButton.onClick.AddListener(() => { StartCoroutine(IInfo()); });
				owner.FleetMenuCtrl.forceRestButton.onClick.AddListener(() => { StartCoroutine(IRest()); });
				owner.FleetMenuCtrl.forceSleepButton.onClick.AddListener(() => { StartCoroutine(ISleep()); });
				owner.FleetMenuCtrl.forceInfoButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.forceRestButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.forceSleepButton.GetComponent<CommonButton>().ExitDo();
				owner.ShowTip(4024);
				break;

			case 4:
				owner.FleetMenuCtrl.peaceInfoButton.onClick.AddListener(() => { StartCoroutine(IInfo()); });
				owner.FleetMenuCtrl.peaceRestButton.onClick.AddListener(() => { StartCoroutine(IRest()); });
				owner.FleetMenuCtrl.peaceRecruitButton.onClick.AddListener(() => { StartCoroutine(IFormation()); });
				// Recruit and disband both lead to IFormation and so to the same formation state.
				owner.FleetMenuCtrl.peaceDisbandButton.onClick.AddListener(() => { StartCoroutine(IFormation()); });
				owner.FleetMenuCtrl.peaceGarageButton.onClick.AddListener(() => { StartCoroutine(IGarage()); });
				owner.FleetMenuCtrl.peaceTrainButton.onClick.AddListener(() => { StartCoroutine(ITrain()); });
				owner.FleetMenuCtrl.peaceTransferButton.onClick.AddListener(() => { StartCoroutine(ITransfer()); });
			    owner.FleetMenuCtrl.peaceSleepButton.onClick.AddListener(() => { StartCoroutine(ISleep()); });
				owner.FleetMenuCtrl.peaceInfoButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.peaceRestButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.peaceRecruitButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.peaceDisbandButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.peaceGarageButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.peaceTrainButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.peaceTransferButton.GetComponent<CommonButton>().ExitDo();
			    owner.FleetMenuCtrl.peaceSleepButton.GetComponent<CommonButton>().ExitDo();
				owner.ShowTip(4025);
				break;

			case 5:
				owner.FleetMenuCtrl.alienAttackButton.onClick.AddListener(() => { StartCoroutine(IAttack()); });
				owner.FleetMenuCtrl.alienCaptureButton.onClick.AddListener(() => { StartCoroutine(ICapture()); });
				owner.FleetMenuCtrl.alienInfoButton.onClick.AddListener(() => { StartCoroutine(IInfo()); });
				owner.FleetMenuCtrl.alienRestButton.onClick.AddListener(() => { StartCoroutine(IRest()); });
				owner.FleetMenuCtrl.alienBreedButton.onClick.AddListener(() => { StartCoroutine(IFormation()); });
				owner.FleetMenuCtrl.alienTrainButton.onClick.AddListener(() => { StartCoroutine(ITrain()); });
				owner.FleetMenuCtrl.alienTransferButton.onClick.AddListener(() => { StartCoroutine(ITransfer()); });
				owner.FleetMenuCtrl.alienSleepButton.onClick.AddListener(() => { StartCoroutine(ISleep()); });
				owner.FleetMenuCtrl.alienAttackButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.alienCaptureButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.alienInfoButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.alienRestButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.alienBreedButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.alienTrainButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.alienTransferButton.GetComponent<CommonButton>().ExitDo();
			    owner.FleetMenuCtrl.alienSleepButton.GetComponent<CommonButton>().ExitDo();
				owner.ShowTip(4026);
				break;

			case 6:
				owner.FleetMenuCtrl.normalAttackButton.onClick.AddListener(() => { StartCoroutine(IAttack()); });
				owner.FleetMenuCtrl.normalCaptureButton.onClick.AddListener(() => { StartCoroutine(ICapture()); });
				owner.FleetMenuCtrl.normalInfoButton.onClick.AddListener(() => { StartCoroutine(IInfo()); });
				owner.FleetMenuCtrl.normalRestButton.onClick.AddListener(() => { StartCoroutine(IRest()); });
				owner.FleetMenuCtrl.normalRecruitButton.onClick.AddListener(() => { StartCoroutine(IFormation()); });
				owner.FleetMenuCtrl.normalDisbandButton.onClick.AddListener(() => { StartCoroutine(IFormation()); });
			    owner.FleetMenuCtrl.normalGarageButton.onClick.AddListener(() => { StartCoroutine(IGarage()); });
				owner.FleetMenuCtrl.normalTrainButton.onClick.AddListener(() => { StartCoroutine(ITrain()); });
				owner.FleetMenuCtrl.normalTransferButton.onClick.AddListener(() => { StartCoroutine(ITransfer()); });
			    owner.FleetMenuCtrl.normalSleepButton.onClick.AddListener(() => { StartCoroutine(ISleep()); });
				owner.FleetMenuCtrl.normalAttackButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.normalCaptureButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.normalInfoButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.normalRestButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.normalRecruitButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.normalDisbandButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.normalGarageButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.normalTrainButton.GetComponent<CommonButton>().ExitDo();
				owner.FleetMenuCtrl.normalTransferButton.GetComponent<CommonButton>().ExitDo();
			    owner.FleetMenuCtrl.normalSleepButton.GetComponent<CommonButton>().ExitDo();
			    // Status 6 skips the tip during teaching step 1 before success; otherwise it shows
			    // the same tip id as status 5.
			    if (!(Controller.teachStep == 1 && !Controller.teachStepSuccess))
			    {
			        owner.ShowTip(4026);
			    }
				break;
		}
	}

	/// <summary>
	/// Picks another player fleet from the quick buttons. It acts only when the current fleet is
	/// another faction's, has acted or is asleep. For a player fleet that can still act, this state
	/// is normally already left for the move state.
	/// </summary>
	IEnumerator ISelectFleet(int order)
	{
		if (inState && owner.selectFleet!=null)
		{
			if (owner.selectFleet.faction != Controller.playFaction || owner.selectFleet.actOver || owner.selectFleet.isSleep)
			{
				inState = false;
				RemoveListeners();
				SoundController.Instance.PlaySound("Effect/UI/buttonL");
				Faction player = Informations.Instance.GetFaction(Controller.playFaction);
				// The button index chooses from the player's own fleet list, whatever faction the
				// previous selection had.
				owner.selectPoint = player.fleets[order].point;
				owner.selectFleet = player.fleets[order];
				owner.SelectFleetShow(true);
				owner.CreateSelectGrid(owner.selectPoint);
				// 设置舰队菜单选择
				if (owner.mainCtrl.fleetButtons.Count>0)
				{
					for (int i=0; i<owner.mainCtrl.fleetButtons.Count; i++)
					{
						int j = i;
						// Only the button at order is highlighted; all the others are cleared.
						owner.mainCtrl.fleetButtons[i].GetComponent<FleetListButton>().Select(j == order);
					}
				}
				owner.isCamControll = false;
				yield return new WaitForSeconds(0.2f);
				// Re-runs the fleet check inline for the new fleet, which may switch straight to
				// the move state.
				yield return StartCoroutine(ICheckFleet());
			}
		}
	}

	IEnumerator IStrategy()
	{
		// Hands the fleet to StrategyFleetStrategyState after clearing the grid and hiding
		// commandsBack.
		if (inState && owner.selectFleet!=null)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			owner.ClearGrid();
			owner.FleetMenuCtrl.commandsBack.SetActive(false);
			owner.ChangeState<StrategyFleetStrategyState>();
		}
	}
	
	IEnumerator IMoveBack()
	{
		// Undoes this turn's move when moveBackPoint holds a valid point. Example: a fleet moved
		// from A to B has moveBackPoint A. A right-click takes it off B, puts it back on A, clears
		// moveBackPoint and returns to the move state so it can move again.
		if (inState && owner.selectFleet!=null)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);

			if (owner.selectFleet!=null && owner.CheckPoint(owner.selectFleet.moveBackPoint))
			{
				// 移动已经开始过了，则退回舰队位置并且设置所有标记
				// 这里主要是退回，退回也是移动，所以有很多要处理的东西
                if (owner.selectFleet.moveBackPoint != owner.selectFleet.point)
                {
                    // 起点退出
                    owner.GetStrategyPoint(owner.selectFleet.point).fleet = null;
                    // Siege is rechecked on the planet at the point being left and again on the
                    // one returned to (below), since fleet presence changed on both.
                    if (owner.GetStrategyPoint(owner.selectFleet.point).planet != null)
                    {
                        owner.GetStrategyPoint(owner.selectFleet.point).planet.controller.CheckSeige();
                    }
                    // 更改坐标
                    owner.selectFleet.point = owner.selectFleet.moveBackPoint;
                    // The grid point gets the fleet reference and the controller's transform moves
                    // to the matching position, keeping the data grid and the visible fleet in
                    // step.
                    owner.GetStrategyPoint(owner.selectFleet.point).fleet = owner.selectFleet;
                    // 刷新位置和信息
                    owner.selectFleet.controller.transform.localPosition = owner.PointtoPos(owner.selectFleet.point);
                    owner.selectFleet.controller.SortingOrder();
                    // 限制星球包围
                    if (owner.GetStrategyPoint(owner.selectFleet.point).planet != null)
                    {
                        owner.GetStrategyPoint(owner.selectFleet.point).planet.controller.CheckSeige();
                    }
                }
			    // Reset even when the fleet never left its point, so CheckPoint fails next time
			    // and the move cannot be undone twice.
			    owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
				owner.selectPoint = owner.selectFleet.point;
				owner.SelectFleetShow(true);
				owner.FleetMenuCtrl.commandsBack.SetActive(false);
				owner.SetCam(owner.PointtoPos(owner.selectPoint));
				owner.ChangeState<StrategyFleetMoveState>();
			}
			else
			{
				// 移动没有开始过了，取消选择，返回整体状态
				owner.SelectFleetShow(false);
				// With no move to undo, the fleet is deselected and control returns to the main
				// state.
				owner.selectFleet = null;
				owner.selectPoint = new BiasPoint(-1, -1);
				owner.FleetMenuCtrl.gameObject.SetActive(false);
				owner.ChangeState<StrategyMainState>();
			}
		}
	}

	IEnumerator IAttack()
	{
		// Hides commandsBack and hands over to StrategyFleetAttackState; RemoveListeners runs
		// first so no other menu button can fire during the delay.
		if (inState && owner.selectFleet!=null)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.FleetMenuCtrl.commandsBack.SetActive(false);
			owner.ChangeState<StrategyFleetAttackState>();
		}
	}

	IEnumerator ICapture()
	{
		// Expects a planet at the fleet's point. A wasteland gets a restoration offer, a planet
		// CheckEnemyPlanet accepts goes to the capture state, and any other planet gets a
		// diplomacy prompt.
		if (inState && owner.selectFleet!=null)
		{
			inState = false;
			owner.FleetMenuCtrl.commandsBack.SetActive(false);
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);

			Planet planet = owner.GetStrategyPoint(owner.selectFleet.point).planet;
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			if (planet.isWasteland)
			{
				// 荒星支持
				string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
				string treasurerName = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
				// The cost is worked out before the CanEcologicalRestore test so that both the
				// offer and the refusal message can show it.
				int cost = planet.GetEcologicalRestoreCost();
				if (player.CanEcologicalRestore())
				{
					// 财务可以执行星球改造任务
					string str = LanguageCollect.Instance.GetMenuName(407, treasurerName, cost.ToString(), planetName);
					// The dialogue is opened first; only after it returns are answer reset and the
					// OK and cancel handlers attached.
					yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(player.GetTreasurer(), str, 10, 12));

					answer = -1;
					owner.dialogueCtrl.okButton.onClick.AddListener(() => {answer = 1;});
					owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {answer = 0;});
					// OK is disabled when supply is below the cost, so only cancel can end the
					// wait. For example, supply 80 against a cost of 100 leaves cancel as the only
					// choice.
					if (player.supply<cost)
					{
						owner.dialogueCtrl.okButton.GetComponent<CommonButton>().Enable(false);
					}
					else
					{
						owner.dialogueCtrl.okButton.GetComponent<CommonButton>().Enable(true);
					}

					// yield return 0 waits one frame per pass; the loop ends when a dialogue
					// button or a right-click in Update writes answer.
					while (answer==-1)
					{
						yield return 0;
					}

					RemoveTalkListener();
					if (answer==1)
					{
						SoundController.Instance.PlaySound("Effect/UI/buttonH");
						yield return new WaitForSeconds(0.2f);
						// 星球在改造中
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetTreasurer(), 
                            LanguageCollect.Instance.GetMenuName(3457, planetName), true));
						// The planet joins the player's list and takes the fleet's faction before
						// EcologicalRestore and CaptureDiscontent run; the planet-mission check is
						// awaited before CreatePlanets redraws the planets.
						player.planets.Add(planet.id);
						planet.faction = owner.selectFleet.faction;
						planet.EcologicalRestore();
						planet.CaptureDiscontent(owner.selectFleet);

                        yield return StartCoroutine(owner.ICheckPlanetMission(planet.id));
						owner.CreatePlanets();
						// The commander gains 10 experience, and the fleet is marked acted with
						// its move-back point cleared, so the capture cannot be undone with a
						// right-click.
						Informations.Instance.GetCommander(owner.selectFleet.commander).GetCommanderExp(10);
						owner.selectFleet.actOver = true;
						owner.selectFleet.controller.CheckActOver();
						owner.FleetMenuCtrl.gameObject.SetActive(false);
						owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
						owner.ChangeState<StrategyMainState>();
					}
					else
					{
						SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
						yield return new WaitForSeconds(0.2f);
						owner.dialogueCtrl.talkUI.SetActive(false);
						owner.FleetMenuCtrl.gameObject.SetActive(true);
						// Cancelling rebuilds the menu through InitButtons and sets inState last,
						// leaving the menu as it was before the capture was chosen.
						InitButtons();
						inState = true;
					}
				}
				else
				{
					// 财务不能执行星球改造任务
					string str = LanguageCollect.Instance.GetMenuName(405, cost.ToString());
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetTreasurer(), str, true));
					owner.FleetMenuCtrl.gameObject.SetActive(true);
					InitButtons();
					inState = true;
				}
			}
			else if (owner.selectFleet.CheckEnemyPlanet(planet))
			{
				// 是敌人的据点
				RemoveListeners();
				owner.ChangeState<StrategyFleetCaptureState>();
			}
			else
			{
				// 不是敌对据点
				// 是否征服
				string str = "";
				// 选择菜单刷新
				List<int> diploList = owner.diplomacyCtrl.GetDiplomacyFactionList();
				// The list count bounds both searches; diploOrder stays -1 when the wanted faction
				// is not in the list.
				int diploFactionOrder = diploList.Count;
				int diploOrder = -1;
				Faction other = Informations.Instance.GetFaction(planet.faction);
				// With a suzerain (id above 0), the diplomacy list is pre-selected on the
				// suzerain; otherwise it is pre-selected on the planet's owner. For example, with
				// a list of [3, 5, 7] and suzerain 5, selectFactionOrder becomes 1.
				if (player.suzerain > 0)
				{
					// 征服宗主国的属国
					for (int i = 0; i < diploFactionOrder; i++)
					{
						if (diploList[i] == player.suzerain)
						{
							diploOrder = i;
							break;
						}
					}
					owner.diplomacyCtrl.selectFactionOrder = diploOrder;
					str = LanguageCollect.Instance.GetMenuName(509, LanguageCollect.Instance.GetMenuName(other.name));
				}
				else
				{
					for (int i = 0; i < diploFactionOrder; i++)
					{
						if (diploList[i] == other.id)
						{
							diploOrder = i;
							break;
						}
					}
					owner.diplomacyCtrl.selectFactionOrder = diploOrder;
					str = LanguageCollect.Instance.GetMenuName(508, LanguageCollect.Instance.GetMenuName(other.name));
				}
				
				// Unlike the restoration offer, this prompt is spoken by the fleet's commander
				// rather than the treasurer.
				yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, str, 10, 12));
				owner.dialogueCtrl.okButton.onClick.AddListener(() => {answer = 1;});
				owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {answer = 0;});
				
				answer = -1;
				while(answer == -1)
				{
					yield return 0;
				}
				
				RemoveTalkListener();
				if (answer == 1)
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds(0.2f);
					GoDiplomacy();
				}
				else
				{
					// 取消
					SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
					yield return new WaitForSeconds(0.2f);
					owner.dialogueCtrl.talkUI.SetActive(false);
					owner.FleetMenuCtrl.gameObject.SetActive(true);
					InitButtons();
					inState = true;
				}
			}
		}
	}

	/// <summary>
	/// 进入战争协议状态
	/// </summary>
	private void GoDiplomacy()
	{
		// Only selectPoint is cleared here; selectFleet is left as it is when control passes to
		// StrategyDiplomacyState.
		owner.dialogueCtrl.talkUI.SetActive(false);
		owner.selectPoint = new BiasPoint(-1, -1);
		owner.FleetMenuCtrl.gameObject.SetActive(false);
		owner.ChangeState<StrategyDiplomacyState>();
	}

	IEnumerator IInfo()
	{
		// Clears the grid, hides the menu and opens StrategyFleetInfoState.
		if (inState && owner.selectFleet!=null)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.ClearGrid();
			owner.FleetMenuCtrl.gameObject.SetActive(false);
			owner.ChangeState<StrategyFleetInfoState>();
		}
	}

	IEnumerator IRest()
	{
		// Resting ends the fleet's turn and clears its move-back point, so the move can no longer
		// be undone; control returns to the main state.
		if (inState && owner.selectFleet!=null)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.selectFleet.actOver = true;
			owner.selectFleet.controller.CheckActOver();
			owner.FleetMenuCtrl.gameObject.SetActive(false);
			owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
			owner.ChangeState<StrategyMainState>();
		}
	}

	IEnumerator ITrain()
	{
		// Offers training. The message depends on cost: cost 0 gets message 302 and a disabled OK,
		// and factionSide 10 gets a different cost message.
		if (inState && owner.selectFleet!=null)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");

			// 武器升级
			int co = owner.selectFleet.commander;
			Commander commander = Informations.Instance.GetCommander(co);
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			int cost = owner.selectFleet.GetTrainCost();
			string str = "";
			if (cost == 0)
			{
				str = LanguageCollect.Instance.GetMenuName(302);
			}
			else
			{
				// factionSide 10 pays in lifeGene and every other side pays in supply, as the OK
				// test below also shows.
				if (player.factionSide == 10)
				{
					str = LanguageCollect.Instance.GetMenuName(3345, LanguageCollect.Instance.GetMenuName(commander.name), cost.ToString());
				}
				else
				{
					str = LanguageCollect.Instance.GetMenuName(299, LanguageCollect.Instance.GetMenuName(commander.name), cost.ToString());
				}
			}

			owner.FleetMenuCtrl.commandsBack.SetActive(false);
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(co, str, 10, 12));
			answer = -1;
			owner.dialogueCtrl.okButton.onClick.AddListener(() => {answer = 1;});
			owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {answer = 0;});
			
			// OK is disabled when cost is 0 or the side's currency falls short. For example,
			// factionSide 3 with supply 50 against cost 60 is disabled, while factionSide 10 with
			// lifeGene 70 against cost 60 is enabled.
			if (cost == 0 || ((player.factionSide != 10 && player.supply<cost) || (player.factionSide == 10 && player.lifeGene<cost)))
			{
				owner.dialogueCtrl.okButton.GetComponent<CommonButton>().Enable(false);
			}
			else
			{
				owner.dialogueCtrl.okButton.GetComponent<CommonButton>().Enable(true);
			}
			
			while (answer == -1)
			{
				yield return 0;
			}
			
			RemoveTalkListener();
			if (answer ==1)
			{
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				
				// Unit levels are snapshotted before and after Train; this expects Train to keep
				// the unit count and order, since both lists are compared index by index.
				List<int> levelBefore = new List<int>();
				for (int i=0; i<owner.selectFleet.units.Count; i++)
				{
					int lv = owner.selectFleet.units[i].Level;
					levelBefore.Add(lv);
				}
				owner.selectFleet.Train();
				owner.mainCtrl.ShowResource();

				List<int> levelAfter = new List<int>();
				for (int i=0; i<owner.selectFleet.units.Count; i++)
				{
					int lv = owner.selectFleet.units[i].Level;
					levelAfter.Add(lv);
				}
				List<string> unitNames = new List<string>();
				for (int i=0; i<owner.selectFleet.units.Count; i++)
				{
					// Only units whose level rose are named. For example, levels [2, 3] before and
					// [3, 3] after name only unit 0.
					if (levelAfter[i] > levelBefore[i])
					{
						int uType = owner.selectFleet.units[i].Mold;
						unitNames.Add(LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(uType).name));
					}
				}
				
				string pro = LanguageCollect.Instance.GetMenuName(300);
				for (int i=0; i<unitNames.Count; i++)
				{
					// In English each unit fragment is preceded by a space; other languages join
					// the fragments directly.
					if (Controller.languageSelect == "EN")
					{
						pro += " ";
					}
					pro += LanguageCollect.Instance.GetMenuName(301, unitNames[i]);
				}
				
				// The summary is awaited before control returns to the main state.
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(co, pro, true));
				owner.ChangeState<StrategyMainState>();
			}
			else // answer == 0
			{
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				owner.FleetMenuCtrl.gameObject.SetActive(true);
				owner.dialogueCtrl.talkUI.SetActive(false);
				// 刷新
				InitButtons();
				inState = true;
			}
		}
	}

	IEnumerator IFormation()
	{
		// Also passes in teaching step 1 before success, when inState is false; this is how the
		// highlighted recruit button works in teaching mode.
		if (inState || (Controller.teachStep == 1 && !Controller.teachStepSuccess))
		{
			if (owner.selectFleet!=null)
			{
				inState = false;
				RemoveListeners();
				SoundController.Instance.PlaySound("Effect/UI/buttonL");
				yield return new WaitForSeconds(0.2f);
				owner.FleetMenuCtrl.commandsBack.SetActive(false);
				owner.ChangeState<StrategyFleetFormState>();
			}
		}
	}

	IEnumerator ITransfer()
	{
		// Hands the fleet to StrategyFleetTransferSelectState after hiding commandsBack.
		if (inState && owner.selectFleet!=null)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.FleetMenuCtrl.commandsBack.SetActive(false);
			owner.ChangeState<StrategyFleetTransferSelectState>();
		}
	}

	IEnumerator ISleep()
	{
		// Skipped for a fleet already asleep. A fleet that has not acted gets a confirmation
		// first; one that has acted falls asleep at once.
		if (inState && owner.selectFleet!=null && !owner.selectFleet.isSleep)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			
			if (!owner.selectFleet.actOver)
			{
				owner.FleetMenuCtrl.commandsBack.SetActive(false);
				yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, 
					LanguageCollect.Instance.GetMenuName(3929), 10, 12));
				answer = -1;
				owner.dialogueCtrl.okButton.onClick.AddListener(() => {answer = 1;});
				owner.dialogueCtrl.cancelButton.onClick.AddListener(() => {answer = 0;});
				while (answer == -1)
				{
					yield return 0;
				}
				
				RemoveTalkListener();
				if (answer ==1)
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds(0.2f);
					owner.dialogueCtrl.talkUI.SetActive(false);
					
					// Confirming puts the fleet to sleep, ends its turn and clears its move-back
					// point in one step.
					owner.selectFleet.isSleep = true;
					owner.selectFleet.actOver = true;
					owner.selectFleet.moveBackPoint = new BiasPoint(-1, -1);
					owner.selectFleet.controller.CheckActOver();
					owner.ChangeState<StrategyMainState>();
				}
				else // answer == 0
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
					yield return new WaitForSeconds(0.2f);
					owner.dialogueCtrl.talkUI.SetActive(false);
					owner.FleetMenuCtrl.gameObject.SetActive(true);
					InitButtons();
					inState = true;
				}
			}
			else
			{
				// The fleet has already acted, so only isSleep changes; no dialogue is shown.
				owner.selectFleet.isSleep = true;
				owner.selectFleet.controller.CheckActOver();
				owner.FleetMenuCtrl.gameObject.SetActive(false);
				owner.ChangeState<StrategyMainState>();
			}
		}
	}

	IEnumerator IAwake()
	{
		// Wakes the fleet, refreshes its marker and re-runs ICheckFleet. The fleet then goes to
		// the move state if it has not acted and has no move-back point, and otherwise reopens the
		// menu in view mode.
		if (inState && owner.selectFleet!=null && owner.selectFleet.isSleep)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			owner.selectFleet.isSleep = false;
			owner.selectFleet.controller.CheckActOver();
			yield return new WaitForSeconds(0.1f);
		    StartCoroutine(ICheckFleet());
		}
	}

    IEnumerator IGarage()
    {
        // Hands the fleet to StrategyFleetGarageState after hiding commandsBack.
        if (inState && owner.selectFleet != null)
        {
            inState = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonL");
            yield return new WaitForSeconds(0.2f);
            owner.FleetMenuCtrl.commandsBack.SetActive(false);
            owner.ChangeState<StrategyFleetGarageState>();
        }
    }
}
