/*
 * Runs the fleet-formation screen for the fleet on the selected strategy point. On Enter,
 * InitButtons opens the panel and picks one of three layouts from the fleet's faction status and
 * the owner of the planet at that point. It then wires the unit buttons, and in two layouts the
 * recruit buttons, to selection coroutines. Disband, recruit and breed change the fleet, rebuild
 * the buttons through InitButtons and mark the fleet as having acted. inState lets only one of
 * these actions run at a time, and isDone decides whether Back returns to the fleet menu or to the
 * main strategy state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Rewired;

public class StrategyFleetFormState : StrategyState {

	private bool inState;	// InState可执行状态
	/// <summary>
	/// Set by every disband, recruit or breed. IBackButton then drops the selection and goes to
	/// StrategyMainState instead of StrategyFleetMainState.
	/// </summary>
	private bool isDone;
	/// <summary>
	/// Re-read from the selected point each time InitButtons runs, so it always follows the fleet
	/// standing there.
	/// </summary>
	private Fleet currentFleet;	// 当前舰队
	private int formType;	// 0其他势力舰队编成 1行星编成 2异种编成
	
	public override void Enter () {
		base.Enter();
		owner.isCamControll = false;
		isDone = false;
		// InitButtons runs only when the selected point is valid and holds a fleet; otherwise the
		// panel stays closed and currentFleet keeps its previous value.
		if (owner.CheckPoint (owner.selectPoint) && owner.GetStrategyPoint (owner.selectPoint).fleet != null) {
			InitButtons (true);
		}
		// While tutorial step 1 is unfinished, inState stays false, so Back, Disband, Breed and
		// right-click are ignored. IRecruit has its own tutorial exception and sets inState to
		// true when it finishes.
		if (Controller.teachStep == 1 && Controller.teachStepSuccess == false) {
			inState = false;
			owner.ShowTip (3167);
			StartCoroutine (owner.dialogueCtrl.Dialogue (12));
		} else {
			inState = true;
		}
	}

	/// <summary>
	/// Only the fixed panel buttons are wired here. The per-unit buttons and recruitButton are
	/// wired in InitButtons, and RemoveListeners also clears recruitButton.
	/// </summary>
	protected override void AddListeners () {
		owner.fleetFromationCtrl.backButton.onClick.AddListener (() => {
			StartCoroutine (IBackButton ());	
		});
		owner.fleetFromationCtrl.disbandButton.onClick.AddListener (() => {
			StartCoroutine (IDisband ());	
		});
		owner.fleetFromationCtrl.tagAllButton.onClick.AddListener (() => {
			StartCoroutine (ITagAll ());
		});
		owner.fleetFromationCtrl.tagShipButton.onClick.AddListener (() => {
			StartCoroutine (ITagShip ());	
		});
		owner.fleetFromationCtrl.tagArmButton.onClick.AddListener (() => {
			StartCoroutine (ITagArm ());	
		});
	}
		
	protected override void RemoveListeners () {
		owner.fleetFromationCtrl.backButton.onClick.RemoveAllListeners ();
		owner.fleetFromationCtrl.disbandButton.onClick.RemoveAllListeners ();
		owner.fleetFromationCtrl.recruitButton.onClick.RemoveAllListeners ();
		owner.fleetFromationCtrl.tagAllButton.onClick.RemoveAllListeners ();
		owner.fleetFromationCtrl.tagArmButton.onClick.RemoveAllListeners ();
		owner.fleetFromationCtrl.tagShipButton.onClick.RemoveAllListeners ();
	}

	public override void Exit() {
		inState = false;
		owner.tipBack.SetActive (false);
		base.Exit ();
    }

    private void Update()
    {
        // Right-click works as Back only while the state accepts input and no dialogue is open.
        // Calling Click on the CommonButton plays its press before IBackButton runs.
        if (inState && !owner.dialogueCtrl.talkUI.activeSelf && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
        {
            owner.fleetFromationCtrl.backButton.GetComponent<CommonButton>().Click();
            StartCoroutine(IBackButton());
        }
    }

	// 按钮生成
	private void InitButtons (bool needShow) {
		owner.fleetFromationCtrl.gameObject.SetActive (true);
		currentFleet = owner.GetStrategyPoint (owner.selectPoint).fleet;
		
		// 展示舰队
		if (Informations.Instance.GetFaction (currentFleet.faction).factionStatus == 2) {
			owner.ShowTip (4031);
			formType = 2;
		} else {
			// Layout 1 needs a planet at the point that belongs to the player's faction. Every
			// other case, including a point with no planet, falls to layout 0.
			if (owner.GetStrategyPoint (owner.selectPoint).planet != null && owner.GetStrategyPoint (owner.selectPoint).planet.faction == Controller.playFaction) {
				owner.ShowTip (4030);
				formType = 1;
			} else {
				owner.ShowTip (4032);
				formType = 0;
			}
		}
		switch (formType) {
			case 0:
				owner.fleetFromationCtrl.SpaceShow (currentFleet, needShow);		
				break;
			case 1:
				owner.fleetFromationCtrl.ObitalShow (currentFleet, owner.GetStrategyPoint (owner.selectPoint).planet, needShow);			
				break;
			case 2:
				owner.fleetFromationCtrl.AlienShow (currentFleet, needShow);		
				break;
		}

		// 舰队编组界面按钮生成（舰队编组/建造编组）
		int count = 0;
		switch (formType) {
			default:
				break;
			// Layout 0 only lets the player select units already in the fleet. No recruit list and
			// no recruit button are wired.
			case 0:
				count = owner.fleetFromationCtrl.unitButtons.Count;
				if (count > 0) {
					for (int i = 0; i < count; i++) {
						// Copying i into order gives each lambda its own index. A C# for-loop
						// shares one variable across iterations, so capturing i directly would
						// give every button the final value.
						int order = i;
						owner.fleetFromationCtrl.unitButtons [i].onClick.AddListener (() => {
							StartCoroutine (ISelectFleetUnit (order));
						});	
					}
				}
				break;
			case 1:
				count = owner.fleetFromationCtrl.unitButtons.Count;
				if (count > 0) {
					for (int i = 0; i < count; i++) {
						int order = i;
						owner.fleetFromationCtrl.unitButtons [i].onClick.AddListener (() => {
							StartCoroutine (ISelectFleetUnit (order));
						});	
					}
				}
				count = owner.fleetFromationCtrl.recruitButtons.Count;
				if (count > 0) {
					for (int i = 0; i < count; i++) {
						int order = i;
						owner.fleetFromationCtrl.recruitButtons [i].onClick.AddListener (() => {
							StartCoroutine (ISelectRecruitUnit (order));
						});	
					}
				}
				// Clearing first keeps a single handler when InitButtons runs again after an
				// action. The planet is looked up from the selected point when the button is
				// clicked.
				owner.fleetFromationCtrl.recruitButton.onClick.RemoveAllListeners ();
				owner.fleetFromationCtrl.recruitButton.onClick.AddListener (() => {
					StartCoroutine (IRecruit (owner.GetStrategyPoint (owner.selectPoint).planet));
				});
				break;
			case 2:
				count = owner.fleetFromationCtrl.unitButtons.Count;
				if (count > 0) {
					for (int i = 0; i < count; i++) {
						int order = i;
						owner.fleetFromationCtrl.unitButtons [i].onClick.AddListener (() => {
							StartCoroutine (ISelectFleetUnit (order));
						});	
					}
				}
				count = owner.fleetFromationCtrl.recruitButtons.Count;
				if (count > 0) {
					for (int i = 0; i < count; i++) {
						int order = i;
						owner.fleetFromationCtrl.recruitButtons [i].onClick.AddListener (() => {
							StartCoroutine (ISelectRecruitUnit (order));
						});	
					}
				}
				// Same reset, but in the alien layout the recruit button starts IBreed instead of
				// IRecruit.
				owner.fleetFromationCtrl.recruitButton.onClick.RemoveAllListeners ();
				owner.fleetFromationCtrl.recruitButton.onClick.AddListener (() => {
					StartCoroutine (IBreed ());	
				});
				break;
		}
	}

	// 选择全部编组项
	IEnumerator ITagAll () {
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (.2f);
		owner.fleetFromationCtrl.SelectTag (0);
		int count = owner.fleetFromationCtrl.recruitButtons.Count;
		if (count > 0) {
			for (int i = 0; i < count; i++) {
				int order = i;
				owner.fleetFromationCtrl.recruitButtons [i].onClick.AddListener (() => {
					StartCoroutine (ISelectRecruitUnit (order));
				});	
			}
		}
	}

	// 选择舰艇编组项
	IEnumerator ITagShip () {
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (.2f);
		owner.fleetFromationCtrl.SelectTag (1);
		int count = owner.fleetFromationCtrl.recruitButtons.Count;
		if (count > 0) {
			for (int i = 0; i < count; i++) {
				int order = i;
				owner.fleetFromationCtrl.recruitButtons [i].onClick.AddListener (() => {
					StartCoroutine (ISelectRecruitUnit (order));
				});	
			}
		}
	}

	// 选择要塞编组项
	IEnumerator ITagArm () {
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (.2f);
		owner.fleetFromationCtrl.SelectTag (2);
		int count = owner.fleetFromationCtrl.recruitButtons.Count;
		if (count > 0) {
			for (int i = 0; i < count; i++) {
				int order = i;
				owner.fleetFromationCtrl.recruitButtons [i].onClick.AddListener (() => {
					StartCoroutine (ISelectRecruitUnit (order));
				});	
			}
		}
	}

	// 返回编组战力主界面
	IEnumerator IBackButton () {
		// Clearing inState first makes a second click or right-click during the 0.2 s delay do
		// nothing.
		if (inState) {
			inState = false;
			RemoveListeners ();
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds (.2f);
			owner.fleetFromationCtrl.gameObject.SetActive (false);
			// After any change, the fleet selection and fleet menu are closed and control goes to
			// the main strategy state. Otherwise control returns to the fleet menu state.
			if (isDone == true) {
				owner.SelectFleetShow (false);
				owner.selectPoint = new BiasPoint (-1, -1);
				owner.FleetMenuCtrl.gameObject.SetActive (false);
				owner.ChangeState<StrategyMainState> ();
			} else {
				owner.ChangeState<StrategyFleetMainState> ();
			}
		}
	}

	// 解散选中单位
	IEnumerator IDisband () {
		if (inState) {
			inState = false;
			isDone = true;
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds (.2f);
			Faction playFaction = Informations.Instance.GetFaction (Controller.playFaction);
			// Removes the unit at the selected index. The selection is then reset to -1 and the
			// disband button stays disabled until another unit is chosen.
			currentFleet.DiscardUnit (owner.fleetFromationCtrl.selectUnitOrder);
			owner.fleetFromationCtrl.selectUnitOrder = -1;
			// Passing false rebuilds the layout and listeners from the fleet at the selected point
			// without the show flag.
			InitButtons (false);
			owner.fleetFromationCtrl.disbandButton.GetComponent<CommonButton> ().Enable (false);
			// 物资显示
			owner.mainCtrl.ShowResource ();
			// Marks the fleet as having acted and sets its move-back point to (-1, -1), the same
			// no-point value used for selectPoint.
			currentFleet.actOver = true;
			currentFleet.controller.Show ();
			currentFleet.moveBackPoint = new BiasPoint (-1, -1);
			inState = true;
		}
	}

	// 建造编组
	IEnumerator IRecruit (Planet planet) {
		// During tutorial step 1 this runs even though inState is false, and it marks the step as
		// done. Later calls then need inState like the other actions.
		if (inState || (Controller.teachStep == 1 && Controller.teachStepSuccess == false)) {
			inState = false;
			isDone = true;
			if (Controller.teachStep == 1 && Controller.teachStepSuccess == false) {
				Controller.teachStepSuccess = true;
			}
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds (.2f);
			Faction playFaction = Informations.Instance.GetFaction (Controller.playFaction);
			// The unit id comes from the recruit button at selectRecruitOrder, so a recruit entry
			// must be selected before this runs.
			int unitId = owner.fleetFromationCtrl.recruitButtons [owner.fleetFromationCtrl.selectRecruitOrder].GetComponent<UnitRecruitButton> ().id;
			currentFleet.RecruitUnit (unitId, true);
			UnitTypeData unit = Informations.Instance.GetUnitTypeData (unitId);
			// The unit's cost goes to shipProduced for kind 1 or armProduced for kind 2; any other
			// kind adds to neither. For example, a kind 1 unit costing 30 raises shipProduced from
			// 50 to 80.
			if (unit.kind == 1) {
				planet.shipProduced += unit.cost;		
			} else if (unit.kind == 2) {
				planet.armProduced += unit.cost;	
			}
			owner.fleetFromationCtrl.ShowFleet ();
			InitButtons (false);
			owner.fleetFromationCtrl.ShowResource (planet);	// 实力显示
			owner.mainCtrl.ShowResource ();	// 物资显示
			// Re-selects the same recruit entry on the rebuilt buttons and waits for it to finish
			// before the fleet is marked done and inState reopens.
			yield return StartCoroutine(ISelectRecruitUnit (owner.fleetFromationCtrl.selectRecruitOrder));
			currentFleet.actOver = true;
			currentFleet.controller.Show ();
			currentFleet.moveBackPoint = new BiasPoint (-1, -1);
			inState = true;
		}
	}

	// 血脉建造编组
	IEnumerator IBreed () {
		if (inState) {
			inState = false;
			isDone = true;
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds (.2f);
			Faction playFaction = Informations.Instance.GetFaction (Controller.playFaction);
			int unitId = owner.fleetFromationCtrl.recruitButtons [owner.fleetFromationCtrl.selectRecruitOrder].GetComponent<UnitRecruitButton> ().id;
			UnitTypeData unit = Informations.Instance.GetUnitTypeData (unitId);
			currentFleet.RecruitUnit (unit.id, true);
			// Breeding charges the unit's cost to the fleet's breedingUsed, not to a planet.
			currentFleet.breedingUsed += unit.cost;
			owner.fleetFromationCtrl.ShowFleet ();
			InitButtons (false);
			owner.fleetFromationCtrl.ShowAlienResource ();
			yield return StartCoroutine(ISelectRecruitUnit (owner.fleetFromationCtrl.selectRecruitOrder));
			owner.mainCtrl.ShowResource ();
			currentFleet.actOver = true;
			currentFleet.controller.Show ();
			currentFleet.moveBackPoint = new BiasPoint (-1, -1);
			inState = true;
		}
	}

	// 选择左边舰队单位
	IEnumerator ISelectFleetUnit (int order) {
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (.2f);
		owner.fleetFromationCtrl.SelectFleetUnit (order);
	}

	// 选择右边舰队单位
	IEnumerator ISelectRecruitUnit (int order) {
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds (.2f);
		owner.fleetFromationCtrl.SelectRecruitUnit (order);
	}
}
