/*
 * Runs the player's turn on the strategy map, from entering the state to handing off to another
 * state. Enter clears the selection and starts Init as a coroutine. Init plays out any pending
 * battle report, levels up commanders, then takes one path: the faction-4 opening, the next
 * tutorial step, a mission result, or an ordinary turn that shows the main menu and finally sets
 * inState. Update turns mouse input into map selection or hover previews, mostly only while
 * inState is true, and lets right-click answer whichever modal is waiting. Button handlers are
 * coroutines that clear inState, remove listeners, play a sound, wait 0.2 s and switch owner to
 * another state. The fields answer, isCheck and isGameGoal are the flags that modal waits loop on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StrategyMainState : StrategyState
{
	/// <summary>
	/// Input gate for the whole state. It becomes true only at the end of Init's ordinary path, and
	/// handlers that leave the state or open a modal clear it first. That way a second click, or
	/// Update, cannot start a parallel transition during the 0.2 s sound delays.
	/// </summary>
	private bool inState;

	/// <summary>
	/// Result of a two-button prompt: -1 while the prompt waits, 1 for OK and 0 for cancel. Update
	/// treats -1 as "a prompt is open" and turns a right-click into a cancel click.
	/// </summary>
	private int answer;

	/// <summary>
	/// True while ILevelUpUI waits on the commander level-up panel. The panel's OK listener, or a
	/// right-click seen by Update, sets it back to false and ends the wait.
	/// </summary>
	private bool isCheck;

	/// <summary>
	/// Game-goal panel flag. Init sets it to 1 and loops while it is above 0. The OK listener bound
	/// in AddListeners, or a right-click in Update, writes 0.
	/// </summary>
	private int isGameGoal;

	/// <summary>
	/// Resets the map selection to the (-1,-1) "nothing selected" sentinel and clears grid
	/// highlights, so nothing selected by an earlier state leaks into hover or click handling. Init
	/// then runs as a coroutine, and input stays off until it reaches the end of its ordinary path.
	/// </summary>
	public override void Enter()
	{
		base.Enter();
		owner.mapGrid.SetActive(Controller.isStrategyGridView);
		owner.SelectFleetShow(false);
		owner.selectFleet = null;
		owner.selectPoint = new BiasPoint(-1, -1);
		owner.ClearGrid();
		StartCoroutine(Init());
	}

	/// <summary>
	/// Chooses how this turn starts. The battle report is settled first, so fleet losses and AI
	/// level-ups are applied before the player's commanders are checked. Only one of four paths
	/// runs: the faction-4 opening with its tutorial question, the next tutorial step, a mission
	/// result, or the ordinary turn. Only the ordinary path ends by showing the main menu and
	/// setting inState; the other paths hand control to dialogue buttons or to coroutines that call
	/// Init again later.
	/// </summary>
	private IEnumerator Init()
	{
		if (Informations.Instance.battleReport != null)
		{
			yield return StartCoroutine(ICheckBattleReport());
		}
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		// Walks the player's fleets from last to first and checks only fleets whose lost is 0.
		// CheckCommanderLevelUp recurses, so a commander with enough experience for several stars
		// shows one panel per star before the next fleet is checked.
		for (int j = player.fleets.Count - 1; j >= 0; j--)
		{
			if (player.fleets[j].lost == 0)
			{
				yield return StartCoroutine(CheckCommanderLevelUp(player.fleets[j].commander));
			}
		}
		// The list is sorted after the level-ups. ISelectFleet maps a list button's position
		// straight to player.fleets[order], so the buttons rebuilt later must see the final order.
		player.SortFleet();
		// Faction-4 opening, taken only while no tutorial has been started. It sets the capital,
		// removes the fleet led by commander 23, places Typhoeus, plays dialogue 1 and then asks
		// about the tutorial. inState is never set on this path; the player's answer starts
		// ITeaching or INoTeaching.
		if (!Controller.teaching && Controller.playFaction == 4)
		{
			Controller.isBeginning = false;
			player.capital = owner.GetCapital(Controller.playFaction);
			player.changeCapitalTime = 0;
			Informations.Instance.GetPlanet(player.capital).controller.CheckCaptial();
			// Searches from the end and stops at the first fleet whose commander is 23, so at most
			// one fleet is removed. The map point's fleet reference and the fleet's point are
			// cleared before its GameObject is destroyed, so the grid keeps no reference to a
			// destroyed controller.
			for (int i = player.fleets.Count - 1; i >= 0; i--)
			{
				Fleet fleet = player.fleets[i];
				if (fleet.commander == 23)
				{
					player.fleets.RemoveAt(i);
					owner.GetStrategyPoint(fleet.point).fleet = null;
					fleet.point = new BiasPoint(-1, -1);
					UnityEngine.Object.Destroy(fleet.controller.gameObject);
					break;
				}
			}
			owner.PlaceTyphoeus();
			SoundController.Instance.PlayBackgroundMusic("Music/Event");
			yield return StartCoroutine(owner.dialogueCtrl.Dialogue(1));
			// ITeachingAsk only shows the prompt and binds its two buttons, then returns. Init
			// therefore finishes here, and the button the player picks drives what happens next.
			yield return StartCoroutine(ITeachingAsk());
		}
		else if (Controller.teachStep > 0 && Controller.teachStepSuccess)
		{
			// Reached when a tutorial step is in progress and its success flag has been set, so
			// the next step starts instead of a normal turn.
			yield return StartCoroutine(ITeaching());
		}
		else if (CheckMission())
		{
			// CheckMission is true when a mission exists and has either succeeded or passed its
			// month limit. MissionResult settles it, and for ordinary missions it starts Init
			// again.
			yield return StartCoroutine(MissionResult());
		}
		else
		{
			// First turn of a new game. It places custom fleets, optionally places Typhoeus,
			// builds proposals for faction side 2, sets up missions and the capital, plays any
			// opening dialogue, and then shows the game-goal panel.
			if (Controller.isBeginning)
			{
				owner.PlaceCustomFleet();
				if (Controller.isAlienInvasion)
				{
					owner.PlaceTyphoeus();
				}
				if (player.factionSide == 2)
				{
					player.proposals = player.GetProposalList();
				}
				owner.CheckMissions(player);
				// The capital is recalculated only when the faction's status is not 2 and it owns
				// at least one planet. A faction with no planets skips the GetPlanet lookup.
				if (player.factionStatus != 2 && player.planets.Count > 0)
				{
					player.capital = owner.GetCapital(Controller.playFaction);
					player.changeCapitalTime = 0;
					Informations.Instance.GetPlanet(player.capital).controller.CheckCaptial();
				}
				// A faction with a startDialogue above 0 plays that dialogue. Otherwise factions
				// with ids 38 to 40 run the custom-faction start. Any other faction starts with no
				// dialogue.
				if (player.startDialogue > 0)
				{
					SoundController.Instance.PlayBackgroundMusic("Music/Event");
					yield return new WaitForSeconds(0.2f);
					yield return StartCoroutine(owner.dialogueCtrl.Dialogue(player.startDialogue));
				}
				else if (player.id >= 38 && player.id <= 40)
				{
					yield return StartCoroutine(owner.ICustomFactionStart());
				}
				// Runs inside the isBeginning block, just before the flag is cleared, so faction
				// 5's relation toward faction 6 drops by 50 once per new game.
				Faction faction = Informations.Instance.GetFaction(5);
				faction.ModifyRelation(6, -50);
				// Clearing the flag here means a later Enter, which reruns Init, takes the
				// later-turn branch instead of redoing the setup.
				Controller.isBeginning = false;
				SoundController.Instance.PlayBackgroundMusic("Music/FactionSide" + player.factionSide + "Strategy");
				yield return new WaitForSeconds(0.2f);
				// The flag is raised before the panel appears, and the loop yields one frame at a
				// time. It ends when the OK listener or Update's right-click handling writes 0.
				isGameGoal = 1;
				owner.gameGoalCtrl.gameObject.SetActive(true);
				owner.gameGoalCtrl.Show();
				while (isGameGoal > 0)
				{
					yield return 0;
				}
				// Drops the OK listener once the panel is closed, so later clicks cannot change
				// isGameGoal. RemoveListeners clears the same button again when the state is left.
				owner.gameGoalCtrl.okButton.onClick.RemoveAllListeners();
				if (isGameGoal == 0)
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds(0.2f);
					owner.gameGoalCtrl.gameObject.SetActive(false);
				}
			}
			else
			{
				// On later turns the capital is recalculated only when none is set (capital is 0),
				// the faction owns planets and its status is not 2.
				SoundController.Instance.PlayBackgroundMusic("Music/FactionSide" + player.factionSide + "Strategy");
				if (player.factionStatus != 2 && player.capital == 0 && player.planets.Count > 0)
				{
					player.capital = owner.GetCapital(Controller.playFaction);
					player.changeCapitalTime = 0;
					Informations.Instance.GetPlanet(player.capital).controller.CheckCaptial();
				}
			}
			// Mission-related diplomacy is checked before the menu appears, so any dialogue it
			// plays runs while input is still off.
			yield return StartCoroutine(owner.ICheckMissionDiplomacy(Controller.playFaction));
			owner.mainCtrl.gameObject.SetActive(true);
			owner.mainCtrl.leftMenu.SetActive(true);
			owner.mainCtrl.Show();
			owner.mainCtrl.missionButton.GetComponent<MissionSmallController>().Show();
			owner.mainCtrl.endMonthButton.gameObject.SetActive(true);
			// Rebinds the planet and fleet list buttons to this state's handlers before input is
			// enabled.
			InitButtons();
			answer = 0;
			// Decides whether the end-month button should flash, using the same checks
			// IEndMonthButton uses to decide whether to prompt.
			CheckEndTurnFlash();
			owner.isCamControll = true;
			// Set last, so Update handles no click or hover until the menu, buttons and camera
			// control are all ready.
			inState = true;
			isCheck = false;
		}
	}

	/// <summary>
	/// Binds each planet and fleet list button to select by its position in the list. Each loop
	/// index is copied into a local (i, j) because a C# for-loop variable is shared by every lambda
	/// made in the loop. Without the copy, with 3 buttons every click would call ISelectPlanet(3).
	/// </summary>
	private void InitButtons()
	{
		if (owner.mainCtrl.planetButtons.Count > 0)
		{
			for (int j = 0; j < owner.mainCtrl.planetButtons.Count; j++)
			{
				int i = j;
				// Listeners are cleared before adding, because this runs again from Init and from
				// the end-month cancel path. Without clearing, each rebinding would stack another
				// handler, and one click would start several selections.
				owner.mainCtrl.planetButtons[j].onClick.RemoveAllListeners();
				owner.mainCtrl.planetButtons[j].onClick.AddListener(delegate
				{
					StartCoroutine(ISelectPlanet(i));
				});
			}
		}
		if (owner.mainCtrl.fleetButtons.Count <= 0)
		{
			return;
		}
		for (int k = 0; k < owner.mainCtrl.fleetButtons.Count; k++)
		{
			int j = k;
			owner.mainCtrl.fleetButtons[k].onClick.RemoveAllListeners();
			owner.mainCtrl.fleetButtons[k].onClick.AddListener(delegate
			{
				StartCoroutine(ISelectFleet(j));
			});
		}
	}

	/// <summary>
	/// Binds every main-menu button to a coroutine. Most of those coroutines check inState
	/// themselves, so clicks during a transition or a modal are ignored. The evolution and policy2
	/// buttons both lead to the policy screen. The game-goal OK button ends Init's wait by writing
	/// 0 to isGameGoal.
	/// </summary>
	protected override void AddListeners()
	{
		owner.mainCtrl.planetButton.onClick.AddListener(delegate
		{
			StartCoroutine(IPlanetButton());
		});
		owner.mainCtrl.fleetButton.onClick.AddListener(delegate
		{
			StartCoroutine(IFleetButton());
		});
		owner.mainCtrl.systemButton.onClick.AddListener(delegate
		{
			StartCoroutine(ISystemButton());
		});
		owner.mainCtrl.diplomacyButton.onClick.AddListener(delegate
		{
			StartCoroutine(IDiplomacyButton());
		});
		owner.mainCtrl.policyButton.onClick.AddListener(delegate
		{
			StartCoroutine(IPolicyButton());
		});
		owner.mainCtrl.rankButton.onClick.AddListener(delegate
		{
			StartCoroutine(IRankButton());
		});
		owner.mainCtrl.tradingButton.onClick.AddListener(delegate
		{
			StartCoroutine(ITradingButton());
		});
		owner.mainCtrl.garageButton.onClick.AddListener(delegate
		{
			StartCoroutine(IGarageButton());
		});
		owner.mainCtrl.mercenaryButton.onClick.AddListener(delegate
		{
			StartCoroutine(IMercenaryButton());
		});
		owner.mainCtrl.assassinButton.onClick.AddListener(delegate
		{
			StartCoroutine(IAssassinButton());
		});
		owner.mainCtrl.decodingButton.onClick.AddListener(delegate
		{
			StartCoroutine(IDecodingButton());
		});
		owner.mainCtrl.revolutionButton.onClick.AddListener(delegate
		{
			StartCoroutine(IRevolutionButton());
		});
		owner.mainCtrl.arkButton.onClick.AddListener(delegate
		{
			StartCoroutine(IArkButton());
		});
		owner.mainCtrl.hiveMindButton.onClick.AddListener(delegate
		{
			StartCoroutine(IHiveButton());
		});
		owner.mainCtrl.personnelButton.onClick.AddListener(delegate
		{
			StartCoroutine(IPersonnelButton());
		});
		owner.mainCtrl.optionButton.onClick.AddListener(delegate
		{
			StartCoroutine(IOptionButton());
		});
		owner.mainCtrl.quickSaveButton.onClick.AddListener(delegate
		{
			StartCoroutine(IQuickSaveButton());
		});
		owner.mainCtrl.quickLoadButton.onClick.AddListener(delegate
		{
			StartCoroutine(IQuickLoadButton());
		});
		owner.mainCtrl.saveButton.onClick.AddListener(delegate
		{
			StartCoroutine(ISaveButton());
		});
		owner.mainCtrl.loadButton.onClick.AddListener(delegate
		{
			StartCoroutine(ILoadButton());
		});
		owner.mainCtrl.exitButton.onClick.AddListener(delegate
		{
			StartCoroutine(IExitButton());
		});
		owner.mainCtrl.evolutionButton.onClick.AddListener(delegate
		{
			StartCoroutine(IPolicyNext());
		});
		owner.mainCtrl.policy2Button.onClick.AddListener(delegate
		{
			StartCoroutine(IPolicyNext());
		});
		owner.mainCtrl.AlienButton.onClick.AddListener(delegate
		{
			StartCoroutine(IBioPolicyNext());
		});
		owner.mainCtrl.endMonthButton.onClick.AddListener(delegate
		{
			StartCoroutine(IEndMonthButton());
		});
		// The mission button gets a handler only when a mission exists; otherwise clicking it does
		// nothing in this state.
		if (Informations.Instance.strategyMission != null)
		{
			owner.mainCtrl.missionButton.onClick.AddListener(delegate
			{
				StartCoroutine(IStrategyMissionUI());
			});
		}
		owner.mainCtrl.mapInButton.onClick.AddListener(delegate
		{
			StartCoroutine(IMapIn());
		});
		owner.mainCtrl.mapOutButton.onClick.AddListener(delegate
		{
			StartCoroutine(IMapOut());
		});
		owner.mainCtrl.mapInButton.GetComponent<ArrowLeftRightButton>().Enable(true);
		owner.mainCtrl.mapOutButton.GetComponent<SelectListButton>().Enable(true);
		owner.gameGoalCtrl.okButton.onClick.AddListener(delegate
		{
			isGameGoal = 0;
		});
	}

	/// <summary>
	/// Clears every listener that AddListeners, InitButtons, IFleetButton, IPlanetButton and the
	/// tutorial steps attach, plus the two tile-select buttons. Handlers call it before changing
	/// state, so this state's handlers cannot fire while the next state is active.
	/// </summary>
	protected override void RemoveListeners()
	{
		owner.mainCtrl.planetButton.onClick.RemoveAllListeners();
		owner.mainCtrl.fleetButton.onClick.RemoveAllListeners();
		owner.mainCtrl.systemButton.onClick.RemoveAllListeners();
		owner.mainCtrl.diplomacyButton.onClick.RemoveAllListeners();
		owner.mainCtrl.policyButton.onClick.RemoveAllListeners();
		owner.mainCtrl.rankButton.onClick.RemoveAllListeners();
		owner.mainCtrl.tradingButton.onClick.RemoveAllListeners();
		owner.mainCtrl.garageButton.onClick.RemoveAllListeners();
		owner.mainCtrl.mercenaryButton.onClick.RemoveAllListeners();
		owner.mainCtrl.assassinButton.onClick.RemoveAllListeners();
		owner.mainCtrl.decodingButton.onClick.RemoveAllListeners();
		owner.mainCtrl.revolutionButton.onClick.RemoveAllListeners();
		owner.mainCtrl.hiveMindButton.onClick.RemoveAllListeners();
		owner.mainCtrl.arkButton.onClick.RemoveAllListeners();
		owner.mainCtrl.personnelButton.onClick.RemoveAllListeners();
		owner.mainCtrl.optionButton.onClick.RemoveAllListeners();
		owner.mainCtrl.quickSaveButton.onClick.RemoveAllListeners();
		owner.mainCtrl.quickLoadButton.onClick.RemoveAllListeners();
		owner.mainCtrl.saveButton.onClick.RemoveAllListeners();
		owner.mainCtrl.loadButton.onClick.RemoveAllListeners();
		owner.mainCtrl.exitButton.onClick.RemoveAllListeners();
		owner.mainCtrl.endMonthButton.onClick.RemoveAllListeners();
		owner.mainCtrl.evolutionButton.onClick.RemoveAllListeners();
		owner.mainCtrl.policy2Button.onClick.RemoveAllListeners();
		owner.mainCtrl.AlienButton.onClick.RemoveAllListeners();
		owner.tileSelectPlanetButton.onClick.RemoveAllListeners();
		owner.tileSelectFleetButton.onClick.RemoveAllListeners();
		owner.mainCtrl.missionButton.onClick.RemoveAllListeners();
		if (owner.mainCtrl.planetButtons.Count > 0)
		{
			for (int j = 0; j < owner.mainCtrl.planetButtons.Count; j++)
			{
				owner.mainCtrl.planetButtons[j].onClick.RemoveAllListeners();
			}
		}
		if (owner.mainCtrl.fleetButtons.Count > 0)
		{
			for (int i = 0; i < owner.mainCtrl.fleetButtons.Count; i++)
			{
				owner.mainCtrl.fleetButtons[i].onClick.RemoveAllListeners();
			}
		}
		owner.mainCtrl.mapInButton.onClick.RemoveAllListeners();
		owner.mainCtrl.mapOutButton.onClick.RemoveAllListeners();
		owner.gameGoalCtrl.okButton.onClick.RemoveAllListeners();
	}

	/// <summary>
	/// Polls input every frame. While inState is true, a map click selects and mouse movement
	/// refreshes the hover preview. Over UI, only minimap clicks are handled here. During tutorial
	/// steps 1 and 3 map clicks still work with inState false. Right-clicks close whichever modal
	/// is waiting.
	/// </summary>
	private void Update()
	{
		if (inState)
		{
			// Pointer-over-UI clicks are left to the UI buttons, so a click on a panel does not
			// also select the map tile underneath it.
			if (!EventSystem.current.IsPointerOverGameObject())
			{
				if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
				{
					// Converts the mouse position from screen to world to grid coordinates.
					// SelectPoint rejects points that CheckPoint reports as off the map.
					BiasPoint point2 = owner.PostoPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
					StartCoroutine(SelectPoint(point2));
				}
				else if (ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseX") != 0f || ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseY") != 0f || Input.GetAxis("Mouse X") != 0f || Input.GetAxis("Mouse Y") != 0f)
				{
					// Reached when either Rewired's raw mouse delta or Unity's legacy mouse axes
					// report movement. ShowPoint ignores the hover while a fleet is selected.
					BiasPoint point3 = owner.PostoPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
					ShowPoint(point3);
				}
			}
			else if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
			{
				// Raycasts every UI element under the mouse. If any hit lies on the "minmap"
				// layer, the minimap box jumps to the cursor and owner.SetMinmapBox repositions
				// the view from it.
				PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
				pointerEventData.position = owner.mousePosition;
				List<RaycastResult> list = new List<RaycastResult>();
				EventSystem.current.RaycastAll(pointerEventData, list);
				bool flag = false;
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].gameObject.layer == LayerMask.NameToLayer("minmap"))
					{
						flag = true;
						break;
					}
				}
				if (flag)
				{
					owner.mainCtrl.minmapBox.position = new Vector2(owner.mousePosition.x, owner.mousePosition.y);
					owner.SetMinmapBox();
				}
			}
		}
		else if (!Controller.teachStepSuccess)
		{
			// Tutorial steps 1 and 3 let the player click the map even though inState is false, so
			// the highlighted fleet or planet can be reached. SelectPoint ignores every other
			// target during these steps.
			if (Controller.teachStep == 1)
			{
				if (!EventSystem.current.IsPointerOverGameObject() && ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
				{
					BiasPoint point4 = owner.PostoPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
					StartCoroutine(SelectPoint(point4));
				}
			}
			else if (Controller.teachStep == 3 && !EventSystem.current.IsPointerOverGameObject() && ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
			{
				BiasPoint point5 = owner.PostoPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
				StartCoroutine(SelectPoint(point5));
			}
		}
		// Each right-click shortcut presses the waiting modal's own button through
		// CommonButton.Click, then clears its wait flag here as well. The three checks are
		// independent: each waiting flag handles the same right-click.
		if (isGameGoal > 0 && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
		{
			owner.gameGoalCtrl.okButton.GetComponent<CommonButton>().Click();
			isGameGoal = 0;
		}
		// answer is -1 only while the exit or end-month prompt waits, so a right-click here means
		// cancel.
		if (answer == -1 && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
		{
			owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
			answer = 0;
		}
		if (isCheck && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
		{
			owner.commanderLevelUpCtrl.okButton.GetComponent<CommonButton>().Click();
			isCheck = false;
		}
	}

	/// <summary>
	/// Hides the end-month button, collapses any open button list and clears inState before the
	/// base exit, so Update stops acting while the next state sets up.
	/// </summary>
	public override void Exit()
	{
		owner.mainCtrl.endMonthButton.gameObject.SetActive(false);
		owner.mainCtrl.ButtonListBack();
		inState = false;
		base.Exit();
	}

	/// <summary>
	/// Hover preview. It does nothing for an invalid point or while a fleet is already selected.
	/// Otherwise it highlights the hovered tile and shows the fleet panel with the commands area
	/// hidden if a fleet stands there, or hides the panel if not.
	/// </summary>
	private void ShowPoint(BiasPoint point)
	{
		if (!owner.CheckPoint(point) || !(owner.selectFleet == null))
		{
			return;
		}
		StrategyPoint strategyPoint = owner.GetStrategyPoint(point);
		owner.CreateSelectGrid(point);
		if (strategyPoint.fleet != null)
		{
			owner.FleetMenuCtrl.gameObject.SetActive(true);
			owner.FleetMenuCtrl.UIback.gameObject.SetActive(true);
			owner.FleetMenuCtrl.commandsBack.SetActive(false);
			owner.FleetMenuCtrl.UIbackNext.gameObject.SetActive(false);
			owner.FleetMenuCtrl.Show(strategyPoint.fleet, false);
		}
		else
		{
			owner.FleetMenuCtrl.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Handles a map click at a grid point. It redraws the grid for the current selection and
	/// collapses the button lists, then branches on the tutorial step and on what occupies the
	/// point. A click on an empty point, or on a non-target during tutorial steps 1 and 3, changes
	/// nothing else.
	/// </summary>
	private IEnumerator SelectPoint(BiasPoint point)
	{
		if (!owner.CheckPoint(point))
		{
			yield break;
		}
		StrategyPoint strategyPoint = owner.GetStrategyPoint(point);
		owner.CreateSelectGrid(owner.selectPoint);
		owner.mainCtrl.ButtonListBack();
		// Tutorial step 1 accepts only the fleet led by commander 20. Its current point is saved
		// as moveBackPoint before the fleet state opens.
		if (Controller.teachStep == 1 && !Controller.teachStepSuccess)
		{
			if (strategyPoint.fleet != null && strategyPoint.fleet.commander == 20)
			{
				owner.selectPoint = point;
				owner.CreateSelectGrid(owner.selectPoint);
				owner.selectFleet = strategyPoint.fleet;
				owner.selectFleet.moveBackPoint = owner.selectFleet.point;
				owner.SelectFleetShow(true);
				owner.mainCtrl.ShowFleet(true);
				owner.ChangeState<StrategyFleetMainState>();
			}
		}
		else
		{
			// Tutorial step 3 accepts only planet 5. Every other click ends the coroutine,
			// including clicks on fleets.
			if (Controller.teachStep == 3 && !Controller.teachStepSuccess)
			{
				if (strategyPoint.planet != null && strategyPoint.planet.id == 5)
				{
					owner.selectPoint = point;
					owner.CreateSelectGrid(owner.selectPoint);
					owner.ChangeState<StrategyPlanetManageState>();
				}
				yield break;
			}
			owner.selectPoint = point;
			owner.CreateSelectGrid(owner.selectPoint);
			// A planet takes priority over a fleet on the same point. If both are present,
			// StrategyChooseFleetPlaentState lets the player choose. A foreign planet goes
			// straight to the manage state. The player's own planet first has its list button
			// highlighted, with a 0.2 s pause.
			if (strategyPoint.planet != null)
			{
				inState = false;
				if (strategyPoint.fleet != null)
				{
					owner.ChangeState<StrategyChooseFleetPlaentState>();
					yield break;
				}
				if (strategyPoint.planet.faction == Controller.playFaction)
				{
					owner.mainCtrl.ShowPlanet(true);
					if (owner.mainCtrl.planetButtons.Count > 0)
					{
						for (int i = 0; i < owner.mainCtrl.planetButtons.Count; i++)
						{
							// List buttons are matched by the planet id stored on the
							// PlanetListButton, not by list position. Clicking planet 12 selects
							// the button whose id is 12 and deselects the rest.
							int j = owner.mainCtrl.planetButtons[i].GetComponent<PlanetListButton>().id;
							owner.mainCtrl.planetButtons[i].GetComponent<PlanetListButton>().Select(j == strategyPoint.planet.id);
						}
					}
					yield return new WaitForSeconds(0.2f);
				}
				owner.ChangeState<StrategyPlanetManageState>();
			}
			else
			{
				// An empty point ends here with inState still true, so the player can click again.
				if (!(strategyPoint.planet == null) || strategyPoint.fleet == null)
				{
					yield break;
				}
				inState = false;
				owner.selectFleet = strategyPoint.fleet;
				owner.SelectFleetShow(true);
				if (strategyPoint.fleet.faction == Controller.playFaction)
				{
					owner.mainCtrl.ShowFleet(true);
					if (owner.mainCtrl.fleetButtons.Count > 0)
					{
						for (int k = 0; k < owner.mainCtrl.fleetButtons.Count; k++)
						{
							// Fleet buttons are matched by commander id. A fleet led by commander
							// 7 lights the button whose FleetListButton.id is 7.
							int l = owner.mainCtrl.fleetButtons[k].GetComponent<FleetListButton>().id;
							owner.mainCtrl.fleetButtons[k].GetComponent<FleetListButton>().Select(l == strategyPoint.fleet.commander);
						}
					}
					yield return new WaitForSeconds(0.2f);
				}
				owner.ChangeState<StrategyFleetMainState>();
			}
		}
	}

	/// <summary>
	/// Toggles the policy submenu. It runs while inState is true, and also during unfinished
	/// tutorial step 2 when inState is false. For example, with inState false, teachStep 2 and
	/// teachStepSuccess false, the guard evaluates to true &amp;&amp; false, so the toggle runs.
	/// The system submenu is deselected first, so only one submenu is open.
	/// </summary>
	private IEnumerator IPolicyButton()
	{
		if (!inState && (Controller.teachStep != 2 || Controller.teachStepSuccess))
		{
			yield break;
		}
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		owner.mainCtrl.systemButton.GetComponent<StrategyMainButton>().Select(false);
		owner.mainCtrl.policyButton.GetComponent<StrategyMainButton>().Select(!owner.mainCtrl.policyButton.GetComponent<StrategyMainButton>().select);
		owner.mainCtrl.CheckButtonList();
	}

	/// <summary>
	/// No inState check, because the cancel branch of IEndMonthButton calls this after inState has
	/// already been cleared. It clears inState and the listeners itself before switching to the
	/// policy state.
	/// </summary>
	private IEnumerator IPolicyNext()
	{
		inState = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StrategyPolicyState>();
	}

	/// <summary>
	/// Same pattern as IPolicyNext, but it opens the bio-policy state. The alien-tech cancel branch
	/// of IEndMonthButton reaches it the same way.
	/// </summary>
	private IEnumerator IBioPolicyNext()
	{
		inState = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StrategyBioPolicyState>();
	}

	/// <summary>
	/// Shared pattern for the menu buttons below: act only when inState is true, then clear inState
	/// and all listeners before the 0.2 s sound delay. A second click during the delay is then
	/// ignored instead of starting a second state change.
	/// </summary>
	private IEnumerator IPersonnelButton()
	{
		if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyPersonnelState>();
		}
	}

	private IEnumerator IDiplomacyButton()
	{
		if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyDiplomacyState>();
		}
	}

	private IEnumerator IRankButton()
	{
		if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyRankState>();
		}
	}

	private IEnumerator ITradingButton()
	{
		if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyTradingState>();
		}
	}

	private IEnumerator IGarageButton()
	{
		if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyGarageState>();
		}
	}

	private IEnumerator IMercenaryButton()
	{
		if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyMercenaryState>();
		}
	}

	private IEnumerator IAssassinButton()
	{
		if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyAssassinState>();
		}
	}

	private IEnumerator IDecodingButton()
	{
		if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyDecodingState>();
		}
	}

	private IEnumerator IRevolutionButton()
	{
		if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyRevolutionState>();
		}
	}

	private IEnumerator IArkButton()
	{
		if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyArkState>();
		}
	}

	private IEnumerator IHiveButton()
	{
		if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyHiveMindState>();
		}
	}

	/// <summary>
	/// Toggles the system submenu and closes the policy one. Unlike IPolicyButton, it has no
	/// inState check.
	/// </summary>
	private IEnumerator ISystemButton()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		owner.mainCtrl.policyButton.GetComponent<StrategyMainButton>().Select(false);
		owner.mainCtrl.systemButton.GetComponent<StrategyMainButton>().Select(!owner.mainCtrl.systemButton.GetComponent<StrategyMainButton>().select);
		owner.mainCtrl.CheckButtonList();
	}

	/// <summary>
	/// Saves without leaving the state. Input stays off while the tip shows, and the 0.5 s wait
	/// lets the tip appear before QuickSave runs. Afterwards the tip is hidden and inState is
	/// restored. Listeners are never removed here.
	/// </summary>
	private IEnumerator IQuickSaveButton()
	{
		if (inState)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			owner.ShowTip(5947);
			yield return new WaitForSeconds(0.5f);
			RecordController.QuickSave();
			owner.tipBack.SetActive(false);
			owner.mainCtrl.ButtonListBack();
			inState = true;
		}
	}

	/// <summary>
	/// Runs only when a quick save exists. It removes listeners and shows the fake loading fade,
	/// loads the save, then tells fadeOut to load the "Strategy" level. inState is not restored
	/// because the level load follows.
	/// </summary>
	private IEnumerator IQuickLoadButton()
	{
		if (RecordController.CheckQuickSave())
		{
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			owner.fadeOut.FakeLoad();
			yield return new WaitForSeconds(0.5f);
			RecordController.QuickLoad();
			owner.fadeOut.SetLevelName("Strategy");
		}
	}

	/// <summary>
	/// The option, save and load buttons skip the inState check. They clear inState and the
	/// listeners themselves before switching.
	/// </summary>
	private IEnumerator IOptionButton()
	{
		inState = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StrategyOptionHelperState>();
	}

	private IEnumerator ISaveButton()
	{
		inState = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StrategySaveState>();
	}

	private IEnumerator ILoadButton()
	{
		inState = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StrategyLoadState>();
	}

	/// <summary>
	/// Asks the counsellor's confirmation before quitting. The answer listeners are bound after the
	/// prompt is shown, and answer is set to -1 so the loop and Update's right-click cancel both
	/// apply. OK removes every listener and loads "StartGame". Cancel closes the dialogue and
	/// restores inState; listeners were never removed on this path, so the menu works again at
	/// once.
	/// </summary>
	private IEnumerator IExitButton()
	{
		inState = false;
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		Faction f = Informations.Instance.GetFaction(Controller.playFaction);
		string text = LanguageCollect.Instance.GetMenuName(61, LanguageCollect.Instance.GetMenuName(f.leaderTitle));
		yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(f.GetCounsellor(), text, 10, 12));
		owner.dialogueCtrl.okButton.onClick.AddListener(delegate
		{
			answer = 1;
		});
		owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
		{
			answer = 0;
		});
		answer = -1;
		while (answer == -1)
		{
			yield return 0;
		}
		// The dialogue buttons are shared with other prompts, so their listeners are removed as
		// soon as the answer is read.
		owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
		owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
		if (answer == 1)
		{
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			owner.dialogueCtrl.talkUI.SetActive(false);
			owner.fadeOut.SetLevelName("StartGame");
		}
		else
		{
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
			owner.dialogueCtrl.talkUI.SetActive(false);
			inState = true;
		}
	}

	/// <summary>
	/// Ends the month, but first asks about pending work. Only the first of three checks that holds
	/// produces a prompt: no active policy study while one is available, then the same for alien
	/// tech, then fleets that can still act. OK ends the month; cancel takes the player to the
	/// matching screen or back to the map.
	/// </summary>
	private IEnumerator IEndMonthButton()
	{
		if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			owner.mainCtrl.ButtonListBack();
			// Finishing tutorial step 4 means ending the month, so the step is marked done and the
			// month ends without any prompt.
			if (Controller.teachStep == 4 && !Controller.teachStepSuccess)
			{
				Controller.teachStepSuccess = true;
				owner.tipBack.SetActive(false);
				yield return StartCoroutine(IEndMonth());
				yield break;
			}
			Faction f = Informations.Instance.GetFaction(Controller.playFaction);
			bool flag = false;
			// Scans all 24 policy slots. Any slot whose learned value is 1 sets flag, and then no
			// policy prompt is shown. If no slot has learned 1 and GetAblePolicy(true) returns,
			// say, [3, 7], flag2 becomes true.
			for (int j = 0; j < 24; j++)
			{
				if (f.policyStatus[j].learned == 1)
				{
					flag = true;
					break;
				}
			}
			bool flag2 = false;
			List<int> ablePolicy = f.GetAblePolicy(true);
			if (!flag && ablePolicy.Count > 0)
			{
				flag2 = true;
			}
			bool flag3 = false;
			bool flag4 = false;
			// Alien tech is checked only when it is unlocked and the faction's status is not 2.
			// Otherwise flag4 stays false.
			if (f.factionStatus != 2 && f.alienUnlocked)
			{
				for (int l = 0; l < 24; l++)
				{
					if (f.alienStudyStatus[l].learned == 1)
					{
						flag3 = true;
						break;
					}
				}
				List<int> ableAlienTech = f.GetAbleAlienTech(true);
				if (!flag3 && ableAlienTech.Count > 0)
				{
					flag4 = true;
				}
			}
			bool flag5 = false;
			// flag5 is set by any fleet that is not lost, has not acted and is not asleep.
			for (int j = f.fleets.Count - 1; j >= 0; j--)
			{
				if (f.fleets[j].lost == 0 && !f.fleets[j].actOver && !f.fleets[j].isSleep)
				{
					flag5 = true;
					break;
				}
			}
			string text;
			// Policy prompt: cancel opens the policy screen through IPolicyNext, which clears
			// inState and listeners again.
			if (flag2)
			{
				text = LanguageCollect.Instance.GetMenuName(527, LanguageCollect.Instance.GetMenuName(f.leaderTitle));
				yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(f.GetCounsellor(), text, 10, 111));
				owner.dialogueCtrl.okButton.onClick.AddListener(delegate
				{
					answer = 1;
				});
				owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
				{
					answer = 0;
				});
				answer = -1;
				while (answer == -1)
				{
					yield return 0;
				}
				owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
				owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
				if (answer == 1)
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return StartCoroutine(IEndMonth());
				}
				else
				{
					owner.dialogueCtrl.talkUI.SetActive(false);
					yield return StartCoroutine(IPolicyNext());
				}
			}
			else if (flag4)
			{
				// Alien-tech prompt: cancel opens the bio-policy screen.
				text = LanguageCollect.Instance.GetMenuName(528, LanguageCollect.Instance.GetMenuName(f.leaderTitle));
				yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(f.GetCounsellor(), text, 10, 112));
				owner.dialogueCtrl.okButton.onClick.AddListener(delegate
				{
					answer = 1;
				});
				owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
				{
					answer = 0;
				});
				answer = -1;
				while (answer == -1)
				{
					yield return 0;
				}
				owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
				owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
				if (answer == 1)
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return StartCoroutine(IEndMonth());
				}
				else
				{
					owner.dialogueCtrl.talkUI.SetActive(false);
					yield return StartCoroutine(IBioPolicyNext());
				}
			}
			else if (flag5)
			{
				// Idle-fleet prompt. Cancel returns to the map, so inState, AddListeners and
				// InitButtons are all restored here, undoing the RemoveListeners call at the top
				// of this method.
				text = LanguageCollect.Instance.GetMenuName(529, LanguageCollect.Instance.GetMenuName(f.leaderTitle));
				yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(f.GetCounsellor(), text, 10, 12));
				owner.dialogueCtrl.okButton.onClick.AddListener(delegate
				{
					answer = 1;
				});
				owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
				{
					answer = 0;
				});
				answer = -1;
				while (answer == -1)
				{
					yield return 0;
				}
				owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
				owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
				if (answer == 1)
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return StartCoroutine(IEndMonth());
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
					yield return new WaitForSeconds(0.2f);
					owner.dialogueCtrl.talkUI.SetActive(false);
					inState = true;
					AddListeners();
					InitButtons();
				}
			}
			else
			{
				// With nothing pending, the month ends with no prompt.
				yield return StartCoroutine(IEndMonth());
			}
		}
	}

	/// <summary>
	/// Repeats the three checks from IEndMonthButton and makes the end-month button flash only when
	/// none of them would prompt. For example, an idle fleet sets flag5, so the button does not
	/// flash. The two methods must be changed together, or the flash would disagree with the
	/// prompt.
	/// </summary>
	private void CheckEndTurnFlash()
	{
		Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
		bool flag = false;
		for (int i = 0; i < 24; i++)
		{
			if (faction.policyStatus[i].learned == 1)
			{
				flag = true;
				break;
			}
		}
		bool flag2 = false;
		List<int> ablePolicy = faction.GetAblePolicy(true);
		if (!flag && ablePolicy.Count > 0)
		{
			flag2 = true;
		}
		bool flag3 = false;
		bool flag4 = false;
		if (faction.factionStatus != 2 && faction.alienUnlocked)
		{
			for (int j = 0; j < 24; j++)
			{
				if (faction.alienStudyStatus[j].learned == 1)
				{
					flag3 = true;
					break;
				}
			}
			List<int> ableAlienTech = faction.GetAbleAlienTech(true);
			if (!flag3 && ableAlienTech.Count > 0)
			{
				flag4 = true;
			}
		}
		bool flag5 = false;
		for (int num = faction.fleets.Count - 1; num >= 0; num--)
		{
			if (faction.fleets[num].lost == 0 && !faction.fleets[num].actOver && !faction.fleets[num].isSleep)
			{
				flag5 = true;
				break;
			}
		}
		owner.mainCtrl.endMonthButton.GetComponent<EndTurnButton>().SetFlash(!flag2 && !flag4 && !flag5);
	}

	/// <summary>
	/// Hands the month to the other factions. It hides the dialogue and the main menu, resets
	/// actingFaction to 0, strips the turn-limited fleet statuses and switches to
	/// StrategyEnemyMonthState. It also removes listeners itself, so it is complete when called
	/// from any path.
	/// </summary>
	private IEnumerator IEndMonth()
	{
		inState = false;
		RemoveListeners();
		yield return new WaitForSeconds(0.2f);
		owner.dialogueCtrl.talkUI.SetActive(false);
		owner.mainCtrl.gameObject.SetActive(false);
		Controller.actingFaction = 0;
		CheckFleetStatus();
		owner.ChangeState<StrategyEnemyMonthState>();
	}

	/// <summary>
	/// Removes status codes 3, 4, 5 and 10 from every player fleet. Each removal is guarded by
	/// Contains; all other codes carry into the next month.
	/// </summary>
	private void CheckFleetStatus()
	{
		Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
		for (int num = faction.fleets.Count - 1; num >= 0; num--)
		{
			if (faction.fleets[num].status.Contains(3))
			{
				faction.fleets[num].status.Remove(3);
			}
			if (faction.fleets[num].status.Contains(4))
			{
				faction.fleets[num].status.Remove(4);
			}
			if (faction.fleets[num].status.Contains(5))
			{
				faction.fleets[num].status.Remove(5);
			}
			if (faction.fleets[num].status.Contains(10))
			{
				faction.fleets[num].status.Remove(10);
			}
		}
	}

	/// <summary>
	/// Opens the fleet list and rebinds each button to ISelectFleet with its own list index. The
	/// local copy num is needed because the lambda would otherwise capture the shared loop
	/// variable.
	/// </summary>
	private IEnumerator IFleetButton()
	{
		if (inState)
		{
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.mainCtrl.ShowFleet(false);
			if (owner.mainCtrl.fleetButtons.Count > 0)
			{
				for (int i = 0; i < owner.mainCtrl.fleetButtons.Count; i++)
				{
					int num = i;
					owner.mainCtrl.fleetButtons[i].onClick.RemoveAllListeners();
					owner.mainCtrl.fleetButtons[i].onClick.AddListener(delegate
					{
						StartCoroutine(ISelectFleet(num));
					});
				}
			}
		}
	}

	/// <summary>
	/// Planet counterpart of IFleetButton. It opens the planet list and binds each button to
	/// ISelectPlanet with a per-iteration copy of the index.
	/// </summary>
	private IEnumerator IPlanetButton()
	{
		if (inState)
		{
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.mainCtrl.ShowPlanet(false);
			if (owner.mainCtrl.planetButtons.Count > 0)
			{
				for (int i = 0; i < owner.mainCtrl.planetButtons.Count; i++)
				{
					owner.mainCtrl.planetButtons[i].onClick.RemoveAllListeners();
					int num = i;
					owner.mainCtrl.planetButtons[i].onClick.AddListener(delegate
					{
						StartCoroutine(ISelectPlanet(num));
					});
				}
			}
		}
	}

	/// <summary>
	/// order is both the button's position and the index into the player's fleets list, so the
	/// third button selects f.fleets[2]. During tutorial step 1 only the fleet led by commander 20
	/// is accepted, without an inState check because inState is false then. In normal play inState
	/// is required. Both paths turn off camera control and wait 0.2 s before opening
	/// StrategyFleetMainState.
	/// </summary>
	private IEnumerator ISelectFleet(int order)
	{
		Faction f = Informations.Instance.GetFaction(Controller.playFaction);
		if (Controller.teachStep == 1 && !Controller.teachStepSuccess)
		{
			if (f.fleets[order].commander == 20)
			{
				RemoveListeners();
				SoundController.Instance.PlaySound("Effect/UI/buttonL");
				owner.selectFleet = f.fleets[order];
				owner.selectPoint = owner.selectFleet.point;
				// Saving the current point as moveBackPoint matches what SelectPoint does for the
				// tutorial fleet.
				owner.selectFleet.moveBackPoint = owner.selectFleet.point;
				owner.mainCtrl.ShowFleet(true);
				if (owner.mainCtrl.fleetButtons.Count > 0)
				{
					for (int j = 0; j < owner.mainCtrl.fleetButtons.Count; j++)
					{
						int i = j;
						owner.mainCtrl.fleetButtons[j].GetComponent<FleetListButton>().Select(i == order);
					}
				}
				owner.isCamControll = false;
				yield return new WaitForSeconds(0.2f);
				owner.ChangeState<StrategyFleetMainState>();
			}
		}
		else if (inState)
		{
			inState = false;
			RemoveListeners();
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			owner.selectPoint = f.fleets[order].point;
			owner.selectFleet = f.fleets[order];
			owner.SelectFleetShow(true);
			owner.CreateSelectGrid(owner.selectPoint);
			if (owner.mainCtrl.fleetButtons.Count > 0)
			{
				for (int k = 0; k < owner.mainCtrl.fleetButtons.Count; k++)
				{
					int l = k;
					owner.mainCtrl.fleetButtons[k].GetComponent<FleetListButton>().Select(l == order);
				}
			}
			owner.isCamControll = false;
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyFleetMainState>();
		}
	}

	/// <summary>
	/// num indexes the player's planets list, which holds planet ids. The id is resolved to a map
	/// point, the matching button is highlighted and the camera moves there with SetCam before the
	/// manage state opens. It has no inState check, so it relies on being bound only while
	/// selection is allowed.
	/// </summary>
	private IEnumerator ISelectPlanet(int num)
	{
		inState = false;
		RemoveListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		Faction f = Informations.Instance.GetFaction(Controller.playFaction);
		owner.selectPoint = Informations.Instance.GetPlanet(f.planets[num]).point;
		owner.mainCtrl.ShowPlanet(true);
		owner.CreateSelectGrid(owner.selectPoint);
		if (owner.mainCtrl.planetButtons.Count > 0)
		{
			for (int i = 0; i < owner.mainCtrl.planetButtons.Count; i++)
			{
				int j = i;
				owner.mainCtrl.planetButtons[i].GetComponent<PlanetListButton>().Select(j == num);
			}
		}
		owner.isCamControll = false;
		owner.SetCam(owner.PointtoPos(owner.selectPoint));
		yield return new WaitForSeconds(0.2f);
		owner.ChangeState<StrategyPlanetManageState>();
	}

	/// <summary>
	/// Levels up the commander with id co while star is below 10 and NextExp reads 0. Each level-up
	/// shows a counsellor line and the report panel, then the method calls itself for the same
	/// commander. It stops at star 10 or once NextExp is non-zero.
	/// </summary>
	private IEnumerator CheckCommanderLevelUp(int co)
	{
		Commander c = Informations.Instance.GetCommander(co);
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		if (c.star < 10 && c.NextExp == 0)
		{
			CommanderLevelUpReport report = c.CommanderLevelUp();
			string tx = LanguageCollect.Instance.GetMenuName(3342, LanguageCollect.Instance.GetMenuName(c.name));
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), tx, true));
			yield return StartCoroutine(ILevelUpUI(report));
			yield return StartCoroutine(CheckCommanderLevelUp(co));
		}
	}

	/// <summary>
	/// Shows one level-up report and waits. The OK listener is bound before isCheck is raised, so a
	/// click can always end the wait, and Update's right-click presses the same button. The
	/// listener is removed afterwards so the panel's button is free for the next report.
	/// </summary>
	private IEnumerator ILevelUpUI(CommanderLevelUpReport report)
	{
		owner.commanderLevelUpCtrl.gameObject.SetActive(true);
		owner.commanderLevelUpCtrl.Show(report);
		owner.commanderLevelUpCtrl.okButton.onClick.RemoveAllListeners();
		owner.commanderLevelUpCtrl.okButton.onClick.AddListener(delegate
		{
			isCheck = false;
		});
		isCheck = true;
		while (isCheck)
		{
			yield return 0;
		}
		owner.commanderLevelUpCtrl.okButton.onClick.RemoveAllListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		yield return new WaitForSeconds(0.2f);
		owner.commanderLevelUpCtrl.gameObject.SetActive(false);
	}

	/// <summary>
	/// Plays out the result of the battle just fought, then clears the report and
	/// BattleController's fleet and arrival-turn fields. Init calls this only while a report
	/// exists, so clearing it prevents a replay on the next Enter. Attacking and defending factions
	/// are gathered into lists, with an aid fleet's faction added only if it is not already listed.
	/// Report results 0, 1 and 2 each take their own path.
	/// </summary>
	private IEnumerator ICheckBattleReport()
	{
		if (Informations.Instance.battleReport == null)
		{
			yield break;
		}
		BattleReport report = Informations.Instance.battleReport;
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		BiasPoint defencePoint = new BiasPoint(-1, -1);
		int defenceFaction = 0;
		List<int> attackFactions = new List<int>();
		List<int> defenceFactions = new List<int>();
		// The attacking side, passed to IFleetDestory when defending fleets are destroyed. An
		// attacker from faction 3 with an aid fleet also from faction 3 gives [3].
		attackFactions.Add(report.attackFleet.faction);
		if (report.attackAidFleet != null && !attackFactions.Contains(report.attackAidFleet.faction))
		{
			attackFactions.Add(report.attackAidFleet.faction);
		}
		// Without a defence fleet the battle is at a planet, so the planet's point and owner act
		// as the defender for camera moves and prestige.
		if (report.defenceFleet != null)
		{
			defencePoint = report.defenceFleet.point;
			defenceFaction = report.defenceFleet.faction;
		}
		else
		{
			defencePoint = Informations.Instance.GetPlanet(report.planetId).point;
			defenceFaction = Informations.Instance.GetPlanet(report.planetId).faction;
		}
		defenceFactions.Add(defenceFaction);
		if (report.defenceAidFleet != null && !defenceFactions.Contains(report.defenceAidFleet.faction))
		{
			defenceFactions.Add(report.defenceAidFleet.faction);
		}
		switch (report.result)
		{
		// Result 0: the defending fleets are destroyed. Each one first has its rebel planet calmed
		// if it has one and its faction is a rebel. The planet loses its orbital defences and
		// mines, and the attacker takes the point through IWinerMatch. Prestige rises for the
		// attacker's faction and falls for the defender's.
		case 0:
		{
			string text2 = LanguageCollect.Instance.GetMenuName(182);
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), text2, false));
			yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
			if (report.defenceFleet != null)
			{
				Faction fac = Informations.Instance.GetFaction(report.defenceFleet.faction);
				if (report.defenceFleet.rebelPlanet > 0 && fac.factionStatus == FactionStatus.Rebel)
				{
					yield return StartCoroutine(owner.ICalmRebel(report.defenceFleet.rebelPlanet));
				}
				yield return StartCoroutine(owner.IFleetDestory(report.defenceFleet, attackFactions, false));
			}
			if (report.defenceAidFleet != null)
			{
				Faction fac2 = Informations.Instance.GetFaction(report.defenceAidFleet.faction);
				if (report.defenceAidFleet.rebelPlanet > 0 && fac2.factionStatus == FactionStatus.Rebel)
				{
					yield return StartCoroutine(owner.ICalmRebel(report.defenceAidFleet.rebelPlanet));
				}
				yield return StartCoroutine(owner.IFleetDestory(report.defenceAidFleet, attackFactions, false));
			}
			Informations.Instance.GetCommander(report.attackFleet.commander);
			string text3 = LanguageCollect.Instance.GetMenuName(183);
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.attackFleet.commander, text3, false));
			if (report.attackAidFleet != null)
			{
				Commander comm = Informations.Instance.GetCommander(report.attackAidFleet.commander);
				if (report.attackAidFleet.faction == Controller.playFaction)
				{
					string text4 = LanguageCollect.Instance.GetMenuName(177);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.attackAidFleet.commander, text4, false));
				}
				else
				{
					// A non-player aid commander levels up automatically. While star is below 10
					// and exp reaches commanderStarTable[star], AIGetLevelUp runs again. For
					// example, a commander at star 2 whose exp meets both the star-2 and star-3
					// thresholds gains two stars. The player's aid commander gets a spoken line
					// instead.
					while (comm.star < 10 && comm.exp >= Informations.commanderStarTable[comm.star])
					{
						comm.AIGetLevelUp();
					}
				}
				report.attackAidFleet.controller.Show();
			}
			if (report.planetId > 0)
			{
				Planet p = Informations.Instance.GetPlanet(report.planetId);
				// Clears all 6 orbital slots. Only positive entries are reset to 0; zero and
				// negative values are kept.
				for (int l = 0; l < 6; l++)
				{
					if (p.orbitalDefense[l] > 0)
					{
						p.orbitalDefense[l] = 0;
					}
					if (p.orbitalMine[l] > 0)
					{
						p.orbitalMine[l] = 0;
					}
				}
				p.controller.Show();
			}
			yield return StartCoroutine(owner.IWinerMatch(report.attackFleet, defencePoint));
			// The attacker is marked as having acted, and its move-back point is reset to the
			// sentinel so it cannot undo the move.
			report.attackFleet.actOver = true;
			report.attackFleet.controller.Show();
			report.attackFleet.moveBackPoint = new BiasPoint(-1, -1);
			// The prestige message is skipped when the player is faction 12, but the prestige
			// changes below are still applied.
			if (Controller.playFaction != 12)
			{
				string text5 = LanguageCollect.Instance.GetMenuName(3340, player.GetBattlePrestige(true).ToString());
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(text5, true));
			}
			Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige(true);
			Informations.Instance.GetFaction(defenceFaction).BattleModifyPrestige(false);
			break;
		}
		// Result 1: neither side is destroyed. The attacker keeps its point, and every non-player
		// commander involved runs the automatic level-up loop. Prestige goes the other way from
		// result 0: the defender gains and the attacker loses.
		case 1:
		{
			string text6 = LanguageCollect.Instance.GetMenuName(184);
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), text6, false));
			Informations.Instance.GetCommander(report.attackFleet.commander);
			yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.attackFleet.point)));
			string text7 = LanguageCollect.Instance.GetMenuName(185);
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.attackFleet.commander, text7, false));
			if (report.attackAidFleet != null)
			{
				Commander comm2 = Informations.Instance.GetCommander(report.attackAidFleet.commander);
				if (report.attackAidFleet.faction == Controller.playFaction)
				{
					string text8 = LanguageCollect.Instance.GetMenuName(178);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(report.attackAidFleet.commander, text8, false));
				}
				else
				{
					while (comm2.star < 10 && comm2.exp >= Informations.commanderStarTable[comm2.star])
					{
						comm2.AIGetLevelUp();
					}
				}
				report.attackAidFleet.controller.Show();
			}
			if (report.defenceFleet != null)
			{
				Commander comm3 = Informations.Instance.GetCommander(report.defenceFleet.commander);
				while (comm3.star < 10 && comm3.exp >= Informations.commanderStarTable[comm3.star])
				{
					comm3.AIGetLevelUp();
				}
				report.defenceFleet.controller.Show();
			}
			if (report.defenceAidFleet != null)
			{
				Commander comm4 = Informations.Instance.GetCommander(report.defenceAidFleet.commander);
				while (comm4.star < 10 && comm4.exp >= Informations.commanderStarTable[comm4.star])
				{
					comm4.AIGetLevelUp();
				}
				report.defenceAidFleet.controller.Show();
			}
			report.attackFleet.actOver = true;
			report.attackFleet.controller.Show();
			report.attackFleet.moveBackPoint = new BiasPoint(-1, -1);
			// At a planet, if the four fleetKillPower entries add up to at least 10000,
			// OrbitDestory may remove an orbital building and return its id, or 0. For example,
			// 4000+3000+2000+1500 = 10500 triggers the check, but a total of 9999 does not.
			if (report.planetId > 0 && report.fleetKillPower[0] + report.fleetKillPower[1] + report.fleetKillPower[2] + report.fleetKillPower[3] >= 10000)
			{
				Planet tp = Informations.Instance.GetPlanet(report.planetId);
				int orbit = tp.OrbitDestory();
				if (orbit > 0)
				{
					string tx = LanguageCollect.Instance.GetMenuName(3933, LanguageCollect.Instance.GetMenuName(tp.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetBuilding(orbit).name));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(tx, false));
				}
			}
			if (Controller.playFaction != 12)
			{
				string text9 = LanguageCollect.Instance.GetMenuName(3341, player.GetBattlePrestige(false).ToString());
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(text9, true));
			}
			Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige(false);
			Informations.Instance.GetFaction(defenceFaction).BattleModifyPrestige(true);
			break;
		}
		// Result 2: the attacker and its aid fleet are destroyed, crediting the defending
		// factions, with the counsellor narrating. Defending commanders run the automatic level-up
		// loop. The orbit check and prestige match result 1.
		case 2:
		{
			string text = LanguageCollect.Instance.GetMenuName(186);
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), text, false));
			yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.attackFleet.point)));
			string text4 = LanguageCollect.Instance.GetMenuName(175, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(report.attackFleet.commander).name));
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), text4, false));
			Faction fac4 = Informations.Instance.GetFaction(report.attackFleet.faction);
			if (report.attackFleet.rebelPlanet > 0 && fac4.factionStatus == FactionStatus.Rebel)
			{
				yield return StartCoroutine(owner.ICalmRebel(report.attackFleet.rebelPlanet));
			}
			yield return StartCoroutine(owner.IFleetDestory(report.attackFleet, defenceFactions, false));
			if (report.attackAidFleet != null)
			{
				if (report.attackAidFleet.faction == Controller.playFaction)
				{
					yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(report.attackAidFleet.point)));
					string tx = LanguageCollect.Instance.GetMenuName(176, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(report.attackAidFleet.commander).name));
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), tx, false));
				}
				Faction fac3 = Informations.Instance.GetFaction(report.attackAidFleet.faction);
				if (report.attackAidFleet.rebelPlanet > 0 && fac3.factionStatus == FactionStatus.Rebel)
				{
					yield return StartCoroutine(owner.ICalmRebel(report.attackAidFleet.rebelPlanet));
				}
				yield return StartCoroutine(owner.IFleetDestory(report.attackAidFleet, defenceFactions, false));
			}
			if (report.defenceFleet != null)
			{
				Commander comm5 = Informations.Instance.GetCommander(report.defenceFleet.commander);
				while (comm5.star < 10 && comm5.exp >= Informations.commanderStarTable[comm5.star])
				{
					comm5.AIGetLevelUp();
				}
				report.defenceFleet.controller.Show();
			}
			if (report.defenceAidFleet != null)
			{
				Commander comm6 = Informations.Instance.GetCommander(report.defenceAidFleet.commander);
				while (comm6.star < 10 && comm6.exp >= Informations.commanderStarTable[comm6.star])
				{
					comm6.AIGetLevelUp();
				}
				report.defenceAidFleet.controller.Show();
			}
			if (report.planetId > 0 && report.fleetKillPower[0] + report.fleetKillPower[1] + report.fleetKillPower[2] + report.fleetKillPower[3] >= 10000)
			{
				Planet tp = Informations.Instance.GetPlanet(report.planetId);
				int orbit = tp.OrbitDestory();
				if (orbit > 0)
				{
					string tx = LanguageCollect.Instance.GetMenuName(3933, LanguageCollect.Instance.GetMenuName(tp.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetBuilding(orbit).name));
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(tx, false));
				}
			}
			if (Controller.playFaction != 12)
			{
				string text5 = LanguageCollect.Instance.GetMenuName(3341, player.GetBattlePrestige(false).ToString());
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(text5, true));
			}
			Informations.Instance.GetFaction(report.attackFleet.faction).BattleModifyPrestige(false);
			Informations.Instance.GetFaction(defenceFaction).BattleModifyPrestige(true);
			break;
		}
		}
		// Runs for every result, after the outcome is shown, and before the report and
		// BattleController fields are cleared.
		yield return StartCoroutine(owner.CheckWinBonus(report));
		owner.dialogueCtrl.talkUI.SetActive(false);
		Informations.Instance.battleReport = null;
		BattleController.attackFleet = null;
		BattleController.defenceFleet = null;
		BattleController.attackAidFleet = null;
		BattleController.defenceAidFleet = null;
		BattleController.attackFleetArriveTurn = 0;
		BattleController.defenceFleetArriveTurn = 0;
		BattleController.attackAidFleetArriveTurn = 0;
		BattleController.defenceAidFleetArriveTurn = 0;
		// Redraws resources and all fleet markers, because fleets may have been destroyed, moved
		// or levelled during the report.
		owner.mainCtrl.ShowResource();
		owner.CreateFleets();
	}

	/// <summary>
	/// Opens the mission screen. Like the other menu buttons it clears inState and listeners before
	/// the 0.2 s wait.
	/// </summary>
	private IEnumerator IStrategyMissionUI()
	{
		if (inState)
		{
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			inState = false;
			RemoveListeners();
			yield return new WaitForSeconds(0.2f);
			owner.ChangeState<StrategyMissionUIState>();
		}
	}

	/// <summary>
	/// Shows the yes/no tutorial question, then binds OK to ITeaching and cancel to INoTeaching.
	/// Both handlers remove the dialogue listeners themselves. Init does not wait for the answer.
	/// </summary>
	private IEnumerator ITeachingAsk()
	{
		int counsellor = Informations.Instance.GetFaction(Controller.playFaction).GetCounsellor();
		int leaderTitle = Informations.Instance.GetFaction(Controller.playFaction).leaderTitle;
		yield return owner.dialogueCtrl.TalkTwoButton(counsellor, LanguageCollect.Instance.GetMenuName(3154, LanguageCollect.Instance.GetMenuName(leaderTitle)), 16, 17);
		owner.dialogueCtrl.okButton.onClick.AddListener(delegate
		{
			StartCoroutine(ITeaching());
		});
		owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
		{
			StartCoroutine(INoTeaching());
		});
	}

	/// <summary>
	/// Advances the tutorial one step and runs it. A counter of 5 or less is incremented, so 0
	/// becomes 1 and 4 becomes 5; a larger counter resets to 0 and nothing runs. teachStepSuccess
	/// is set false so Update and SelectPoint apply the step's click limits. When a step is done,
	/// its success flag is set, and Init comes back here for the next step.
	/// </summary>
	private IEnumerator ITeaching()
	{
		if (Controller.teachStep <= 5)
		{
			Controller.teachStep++;
			Controller.teachStepSuccess = false;
		}
		else
		{
			Controller.teachStep = 0;
		}
		if (!Controller.teaching)
		{
			Controller.teaching = true;
		}
		if (Controller.teachStep > 0)
		{
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			int leader = player.leader;
			int counsellor = player.GetCounsellor();
			player.GetMarshal();
			LanguageCollect.Instance.GetMenuName(player.leaderTitle);
			Controller.teachStepSuccess = false;
			switch (Controller.teachStep)
			{
			// Step 1 teaches fleet selection. Only the first fleet button is bound and
			// highlighted, and the first fleet shows its mission marker. The rest of the menu
			// stays unbound.
			case 1:
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
				owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
				yield return new WaitForSeconds(0.2f);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(leader, LanguageCollect.Instance.GetMenuName(3155), false));
				SoundController.Instance.PlayBackgroundMusic("Music/Event");
				yield return StartCoroutine(owner.dialogueCtrl.Dialogue(6));
				owner.ShowTip(3163);
				owner.mainCtrl.gameObject.SetActive(true);
				owner.mainCtrl.Show();
				owner.mainCtrl.ShowFleet(true);
				owner.mainCtrl.fleetButtons[0].onClick.AddListener(delegate
				{
					StartCoroutine(ISelectFleet(0));
				});
				owner.mainCtrl.fleetButtons[0].GetComponent<FleetListButton>().Select(true);
				player.fleets[0].controller.CheckMission();
				owner.isCamControll = true;
				break;
			// Step 2 opens the policy submenu. IPolicyButton accepts clicks during this step even
			// though inState is false. The first fleet button's listener is removed so the step-1
			// action cannot repeat.
			case 2:
				SoundController.Instance.PlayBackgroundMusic("Music/Event");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(counsellor, LanguageCollect.Instance.GetMenuName(3168), true));
				owner.ShowTip(3169);
				owner.mainCtrl.fleetButtons[0].onClick.RemoveAllListeners();
				owner.mainCtrl.leftMenu.SetActive(true);
				owner.mainCtrl.policyButton.GetComponent<StrategyMainButton>().Select(true);
				owner.mainCtrl.CheckButtonList();
				break;
			// Step 3 points the camera at planet 5. Only the list button of the planet with id 5
			// gets a listener, and the loop finds its position in the player's planet list.
			case 3:
				SoundController.Instance.PlayBackgroundMusic("Music/Event");
				yield return owner.MoveCam(owner.PointtoPos(Informations.Instance.GetPlanet(5).point));
				yield return StartCoroutine(owner.dialogueCtrl.Dialogue(17));
				owner.ShowTip(3175);
				owner.mainCtrl.ShowPlanet(true);
				for (int i = 0; i < player.planets.Count; i++)
				{
					if (player.planets[i] == 5)
					{
						int num = i;
						owner.mainCtrl.planetButtons[num].onClick.AddListener(delegate
						{
							StartCoroutine(ISelectPlanet(num));
						});
						owner.mainCtrl.planetButtons[num].GetComponent<PlanetListButton>().Select(true);
						Informations.Instance.GetPlanet(player.planets[num]).controller.CheckMission();
						break;
					}
				}
				break;
			// Step 4 starts Init as a separate coroutine without waiting. teachStepSuccess is
			// false, so Init takes the ordinary path and enables the menu; IEndMonthButton then
			// completes the step.
			case 4:
				SoundController.Instance.PlayBackgroundMusic("Music/Event");
				owner.ShowTip(3182);
				yield return StartCoroutine(owner.dialogueCtrl.Dialogue(21));
				StartCoroutine(Init());
				break;
			// Step 5 makes planet 6 rebel, redraws fleets and creates the tutorial mission (id
			// -2). The mission pays 15 prestige on success and costs 10 on failure, with a limit
			// two months ahead. It then sets teachStep to 0 and teachStepSuccess to true, which
			// ends the tutorial.
			case 5:
				SoundController.Instance.PlayBackgroundMusic("Music/Event");
				owner.Rebel(6);
				owner.CreateFleets();
				yield return owner.MoveCam(owner.PointtoPos(Informations.Instance.GetPlanet(6).point));
				yield return StartCoroutine(owner.dialogueCtrl.Dialogue(24));
				Informations.Instance.strategyMission = new Mission();
				Informations.Instance.strategyMission.id = -2;
				Informations.Instance.strategyMission.missionName = 3462;
				Informations.Instance.strategyMission.detail = 3188;
				Informations.Instance.strategyMission.target = 2;
				Informations.Instance.strategyMission.targetCount = 6;
				Informations.Instance.strategyMission.targetCount2 = 0;
				// The limit is absolute: in month 7 it becomes 9, and CheckMission treats the
				// mission as failed from month 10 if it has not succeeded.
				Informations.Instance.strategyMission.monthLimit = Controller.month + 2;
				Informations.Instance.strategyMission.successType = 0;
				Informations.Instance.strategyMission.successCount = 15;
				Informations.Instance.strategyMission.failType = 0;
				Informations.Instance.strategyMission.failCount = -10;
				Controller.teachStep = 0;
				Controller.teachStepSuccess = true;
				owner.mainCtrl.ShowMission();
				owner.ChangeState<StrategyMissionUIState>();
				break;
			}
		}
	}

	/// <summary>
	/// Path taken when the player declines the tutorial. It clears the dialogue listeners and shows
	/// the leader's line. teaching is set true so Init never takes the faction-4 opening again, and
	/// then the demo mission starts.
	/// </summary>
	private IEnumerator INoTeaching()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
		owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
		yield return new WaitForSeconds(0.2f);
		yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Informations.Instance.GetFaction(Controller.playFaction).leader, LanguageCollect.Instance.GetMenuName(3156), true));
		Controller.teaching = true;
		StartCoroutine(IDemoTaskBegin());
	}

	/// <summary>
	/// True only when a mission exists and has either succeeded or passed its limit. Month 9 with
	/// limit 9 is still running; month 10 is over.
	/// </summary>
	private bool CheckMission()
	{
		bool result = false;
		if (Informations.Instance.strategyMission != null)
		{
			if (Controller.missionSuccess)
			{
				result = true;
			}
			else if (Controller.month > Informations.Instance.strategyMission.monthLimit)
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Settles the current mission. A success with successType 0 adds successCount prestige, and a
	/// failure with failType 0 adds failCount. Mission -2 then starts the demo mission. Mission -1
	/// plays the ending, records the event, sets gameOver and loads "StartGame". Any other mission
	/// is cleared and Init starts again, which now takes the ordinary path because CheckMission is
	/// false.
	/// </summary>
	private IEnumerator MissionResult()
	{
		if (Informations.Instance.strategyMission != null)
		{
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			Mission mission = Informations.Instance.strategyMission;
			string misName = LanguageCollect.Instance.GetMenuName(mission.missionName);
			if (Controller.missionSuccess)
			{
				SoundController.Instance.PlaySound("Effect/UI/battleWin");
				if (mission.successType == 0)
				{
					player.ModifyPrestige(mission.successCount);
					owner.mainCtrl.ShowResource();
					string text = LanguageCollect.Instance.GetMenuName(3189, misName, mission.successCount.ToString());
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(text, true));
				}
				if (mission.id == -2)
				{
					yield return StartCoroutine(owner.dialogueCtrl.Dialogue(28));
					Informations.Instance.strategyMission = null;
					Controller.missionSuccess = false;
					StartCoroutine(IDemoTaskBegin());
				}
				else if (mission.id == -1)
				{
					SoundController.Instance.PlayBackgroundMusic("Music/Boss");
					yield return StartCoroutine(owner.dialogueCtrl.Dialogue(41));
					Controller.historyEvents[HistoryEvents.StartBlackDragon] = true;
					RecordController.GainEventCollection(16);
					Informations.Instance.strategyMission = null;
					Controller.missionSuccess = false;
					owner.gameOver = true;
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3225), true));
					owner.fadeOut.SetLevelName("StartGame");
				}
				else
				{
					Informations.Instance.strategyMission = null;
					Controller.missionSuccess = false;
					Controller.missionCount = 0;
					StartCoroutine(Init());
				}
			}
			else
			{
				// Without success, the result is settled only once the month limit has passed.
				// Otherwise the coroutine ends and the mission stays in place.
				if (!(Controller.month > Informations.Instance.strategyMission.monthLimit))
				{
					yield break;
				}
				SoundController.Instance.PlaySound("Effect/UI/trick");
				if (mission.failType == 0)
				{
					// failCount is stored as a negative number. The text shows its negation while
					// the raw value is applied, so -10 is shown as 10 and removes 10 prestige.
					string tx2 = (-mission.failCount).ToString();
					player.ModifyPrestige(mission.failCount);
					owner.mainCtrl.ShowResource();
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3192, misName, tx2), true));
				}
				if (mission.id == -2)
				{
					yield return StartCoroutine(owner.dialogueCtrl.Dialogue(30));
					Informations.Instance.strategyMission = null;
					Controller.missionSuccess = false;
					StartCoroutine(IDemoTaskBegin());
				}
				else if (mission.id == -1)
				{
					SoundController.Instance.PlayBackgroundMusic("Music/Boss");
					yield return StartCoroutine(owner.dialogueCtrl.Dialogue(50));
					Controller.historyEvents[HistoryEvents.StartBlackDragon] = true;
					RecordController.GainEventCollection(16);
					Informations.Instance.strategyMission = null;
					Controller.missionSuccess = false;
					owner.gameOver = true;
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3225), true));
					owner.fadeOut.SetLevelName("StartGame");
				}
				else
				{
					Informations.Instance.strategyMission = null;
					Controller.missionSuccess = false;
					Controller.missionCount = 0;
					StartCoroutine(Init());
				}
			}
		}
	}

	/// <summary>
	/// Starts the demo mission. A fleet led by commander 23 is placed at planet 4, or at the first
	/// player planet whose point has no fleet if planet 4's point is occupied. If no point is free,
	/// planet 4's point is used anyway. Mission id -1 is then created with an absolute limit of
	/// month 48. Its success and fail types are 3, so MissionResult adds no prestige for it.
	/// </summary>
	private IEnumerator IDemoTaskBegin()
	{
		SoundController.Instance.PlayBackgroundMusic("Music/Event");
		yield return StartCoroutine(owner.dialogueCtrl.Dialogue(32));
		yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3204), true));
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		BiasPoint point = Informations.Instance.GetPlanet(4).point;
		if (owner.GetStrategyPoint(point).fleet != null)
		{
			for (int i = 0; i < player.planets.Count; i++)
			{
				BiasPoint point2 = Informations.Instance.GetPlanet(player.planets[i]).point;
				if (owner.GetStrategyPoint(point2).fleet == null)
				{
					point = point2;
					break;
				}
			}
		}
		// The fleet is added to the faction with AddSortFleet, so the fleet list stays in the
		// sorted order that list-button indices rely on.
		Fleet fleet = new Fleet(Controller.playFaction, 23, point, 0, false);
		player.AddSortFleet(fleet);
		// Creates the map marker and links it both ways: the controller holds the fleet and the
		// fleet holds the controller. The strategy point is registered too, so clicks and hovers
		// find the fleet.
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet")) as GameObject;
		gameObject.transform.SetParent(owner.fleetList, false);
		gameObject.GetComponent<MapFleetController>().fleet = fleet;
		fleet.controller = gameObject.GetComponent<MapFleetController>();
		gameObject.GetComponent<Transform>().localPosition = owner.PointtoPos(fleet.point);
		owner.GetStrategyPoint(fleet.point).fleet = fleet;
		gameObject.GetComponent<MapFleetController>().Show();
		Informations.Instance.strategyMission = new Mission();
		Informations.Instance.strategyMission.id = -1;
		Informations.Instance.strategyMission.missionName = 3463;
		Informations.Instance.strategyMission.detail = 3205;
		Informations.Instance.strategyMission.target = 1;
		Informations.Instance.strategyMission.targetCount = 70;
		Informations.Instance.strategyMission.targetCount2 = 0;
		Informations.Instance.strategyMission.monthLimit = 48;
		Informations.Instance.strategyMission.successType = 3;
		Informations.Instance.strategyMission.successCount = 0;
		Informations.Instance.strategyMission.failType = 3;
		Informations.Instance.strategyMission.failCount = 0;
		owner.mainCtrl.ShowMission();
		// The mission screen opens before CreateFleets, so the fleet markers are redrawn while
		// that state is active.
		owner.ChangeState<StrategyMissionUIState>();
		owner.CreateFleets();
	}

	/// <summary>
	/// Zooms the map without leaving the state. inState is off only for the 0.2 s sound delay and
	/// the zoom call, and listeners stay bound.
	/// </summary>
	private IEnumerator IMapIn()
	{
		if (inState)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.mainCtrl.MapIn();
			inState = true;
		}
	}

	private IEnumerator IMapOut()
	{
		if (inState)
		{
			inState = false;
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			owner.mainCtrl.MapOut();
			inState = true;
		}
	}
}
