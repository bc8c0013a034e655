/*
 * Runs the strategy-map step in which a selected fleet picks an adjacent hostile fleet or
 * fortified planet to attack. While inState is true, Update turns mouse input into hover previews,
 * minimap jumps, target clicks and right-click cancels. A click on a valid target starts one of
 * the two IAttackCheck coroutines. Each gathers reinforcement candidates within four tiles, fills
 * the static BattleController fields and waits on a dialogue whose buttons write the shared answer
 * field. The answer leads to a manual battle scene load, an auto-resolved battle, the diplomacy
 * state, or NoBattle, which re-arms input, so inState and answer must be reset before control goes
 * back to Update.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A state that holds no map data of its own; it reads and writes the selection, grid, camera, menu
/// and dialogue members of owner.
/// </summary>
public class StrategyFleetAttackState : StrategyState
{
	/// <summary>
	/// Friendly fleets within four tiles of the target that may join the attack, filled by
	/// IAttackCheck. Entry k matches reinforce button k+1 and dialogue order k+1, so the aid
	/// coroutines read aidFleets[order - 1].
	/// </summary>
	List<Fleet> aidFleets = new List<Fleet>();
	/// <summary>
	/// Parallel to aidFleets: the distance from the target to the fleet at the same index. The aid
	/// coroutines subtract 1 to get the arrival turn, so a fleet at distance 1 arrives on turn 0.
	/// </summary>
	List<int> aidDistance = new List<int>();

	/// <summary>
	/// True while this state accepts map input. Each coroutine that opens a dialogue or leaves the
	/// state clears it first, which also stops a second click from starting a parallel flow;
	/// NoBattle and AutoBack set it back.
	/// </summary>
	bool inState;
	/// <summary>
	/// Dialogue result shared with the button listeners: -1 while waiting, 0 cancel, 1 confirm, and
	/// 2 for the check button, which leads to an auto battle. The wait loops spin until a listener
	/// or the right-click path in Update moves it off -1.
	/// </summary>
	int answer;

	/// <summary>
	/// Resets answer so the right-click handler in Update stays idle, and builds the attack grid
	/// and fleet panel only when a fleet is selected. With no fleet, the state stays open with a
	/// cleared grid until the first left click in Update sends it back to StrategyMainState.
	/// </summary>
	public override void Enter() {
		base.Enter();
		owner.isCamControll = true;
		inState = true;
		owner.ClearGrid();
		answer = 0;
		if(owner.selectFleet != null) {
			owner.SetCam(owner.PointtoPos(owner.selectFleet.point));
			owner.FleetMenuCtrl.gameObject.SetActive(true);
			// The command row is hidden, so the panel shows only fleet information while a target
			// is picked.
			owner.FleetMenuCtrl.commandsBack.SetActive(false);
			owner.FleetMenuCtrl.Show(owner.selectFleet, false);
			// Runs after the ClearGrid call above, so only the attack markers of the selected
			// fleet are on the map.
			owner.CreateAttackGrid();
			owner.ShowTip(4028);
		}
	}

	/// <summary>
	/// These overrides are empty: this state polls input in Update instead of using listeners.
	/// IAttackCheck still calls RemoveListeners before it opens its dialogue.
	/// </summary>
	protected override void AddListeners() {
	}
			
	protected override void RemoveListeners() {
	}

	/// <summary>
	/// Polls player 0 through Rewired each frame. Map clicks are handled only when the pointer is
	/// not over a UI element; over UI, a left click is checked only for the minimap. Right-click
	/// cancel works in either case, and a separate check after the inState block lets right-click
	/// close an open dialogue.
	/// </summary>
	void Update () {
		if(inState) {
			if(!EventSystem.current.IsPointerOverGameObject()) {
				if(ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton")) {
					BiasPoint mouseOverPoint = owner.PostoPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
					// With no fleet selected, Enter skipped its setup, so any left click on the
					// map clears the selection and returns to the main state. (-1, -1) is the
					// off-map value this file uses for "nothing selected".
					if(owner.selectFleet == null) {
						inState = false;
						owner.SelectFleetShow(false);
						owner.FleetMenuCtrl.gameObject.SetActive(false);
						owner.selectPoint = new BiasPoint(-1, -1);
						owner.ClearGrid();
						owner.ChangeState<StrategyMainState>();
					} else {
						// Started as a coroutine because the attack flow waits on dialogues.
						// SelectPoint returns at once if inState was already cleared.
						StartCoroutine(SelectPoint(mouseOverPoint));
					}
				} else if(ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseX") != 0 ||
					ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseY") != 0 ||
					Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0) {

					// Reached only when the Rewired or the legacy Input axes report mouse
					// movement, so the preview is not rebuilt on frames where the mouse is still.
					BiasPoint mouseOverPoint = owner.PostoPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
					ShowPoint(mouseOverPoint);
				}
			} else {
				if(ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton")) {
					PointerEventData pointerData = new PointerEventData(EventSystem.current) {
						position = owner.mousePosition
					};
					// RaycastAll collects every UI element under the cursor. The click counts as a
					// minimap click if any of them is on the minmap layer, even when another
					// element lies above it.
					List<RaycastResult> results = new List<RaycastResult>();
					EventSystem.current.RaycastAll(pointerData, results);
					bool checkRect = false;
					for(int i = 0; i < results.Count; i++) {
						if(results[i].gameObject.layer == LayerMask.NameToLayer("minmap")) {
							checkRect = true;
							break;
						}
					}
					if(checkRect) {
						// The box is placed at the raw screen-space mouse position, because the
						// minimap is a UI element rather than a world object.
						owner.mainCtrl.minmapBox.transform.position = new Vector2(owner.mousePosition.x, owner.mousePosition.y);
						owner.SetMinmapBox();
					}
				}
			}
			if(ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton")) {
				// ICancel clears inState before its 0.2 s delay, so more right clicks during the
				// delay do not start a second cancel.
				StartCoroutine(ICancel());
			}
		}

		// This check sits outside the inState block because inState is false while a dialogue
		// waits. answer is -1 only inside the wait loops, so here right-click clicks the
		// dialogue's cancel button, whose listener sets answer to 0. answer is also set to 0
		// directly, so the wait ends even if the click reaches no listener.
		if(answer == -1) {
			if(ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton")) {
				owner.dialogueCtrl.cancelButton.GetComponent<CommonButton>().Click();
				answer = 0;
			}
		}
	}

	/// <summary>
	/// Clears inState so Update stops handling input once the state is left, and hides the target
	/// preview panel and the tip opened in Enter.
	/// </summary>
	public override void Exit() {
		inState = false;
		owner.FleetMenuCtrl.UIbackNext.gameObject.SetActive(false);
		owner.tipBack.SetActive(false);
		base.Exit();
	}

	/// <summary>
	/// Hover preview. It ignores invalid points and the selected fleet's own tile and moves the
	/// select grid to the hovered tile. The target panel is shown only when a fleet stands there;
	/// hovering an empty or planet tile hides it.
	/// </summary>
	void ShowPoint(BiasPoint point) {
		if(owner.CheckPoint(point) && owner.selectFleet.point != point) {
			StrategyPoint strategyPoint = owner.GetStrategyPoint(point);
			owner.CreateSelectGrid(point);
			if(strategyPoint.fleet != null) {
				owner.FleetMenuCtrl.commandsBack.SetActive(false);
				owner.FleetMenuCtrl.UIbackNext.gameObject.SetActive(true);
				owner.FleetMenuCtrl.ShowNext(strategyPoint.fleet);
			} else {
				owner.FleetMenuCtrl.UIbackNext.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Handles a left click on the map. Clicking the tile already in selectPoint does nothing, and
	/// any other valid tile becomes the new selection. An attack starts only when the tile is in
	/// the radius-1 circle around the attacking fleet and holds one of two things: a fleet whose
	/// faction and fromFaction are both not the player's, or a planet with a fort that is not the
	/// player's. A tile's fleet takes precedence: a tile with both a fleet and a planet is judged
	/// only by its fleet.
	/// </summary>
	IEnumerator SelectPoint(BiasPoint point) {
		if(!inState) {
			yield break;
		}
		if(owner.CheckPoint(point) && owner.selectPoint != point) {
			StrategyPoint strategyPoint = owner.GetStrategyPoint(point);
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			owner.SelectFleetShow(false);
			owner.selectPoint = point;
			owner.CreateSelectGrid(owner.selectPoint);

			if(strategyPoint.fleet != null) {
				List<BiasPoint> pointList = owner.GetCircle(owner.selectFleet.point, 1, false);
				if(pointList.Contains(point) && strategyPoint.fleet.faction != Controller.playFaction && strategyPoint.fleet.fromFaction != Controller.playFaction) {
					// The target fleet is highlighted before the battle prompt; planet targets do
					// not get this highlight.
					owner.SelectFleetShow(true);
					yield return StartCoroutine(IAttackCheck(strategyPoint.fleet));
				}
			} else if(strategyPoint.planet != null) {
				List<BiasPoint> pointList = owner.GetCircle(owner.selectFleet.point, 1, false);
				if(pointList.Contains(point) && strategyPoint.planet.faction != Controller.playFaction && strategyPoint.planet.HasFort()) {
					yield return StartCoroutine(IAttackCheck(strategyPoint.planet));
				}
			}
		}
	}

	/// <summary>
	/// Backs out on right-click. With a fleet selected, it moves the selection back onto the
	/// fleet's own tile and returns to StrategyFleetMainState. Without one, it clears the selection
	/// and hides the fleet menu before returning to StrategyMainState.
	/// </summary>
	IEnumerator ICancel() {
		if(!inState) {
			yield break;
		}
		inState = false;
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		// There is a 0.2 s pause after the sound before the state changes, as after every button
		// sound in this file.
		yield return new WaitForSeconds(0.2f);
		if(owner.selectFleet != null) {
			owner.SelectFleetShow(false);
			owner.selectPoint = owner.selectFleet.point;
			owner.SelectFleetShow(true);
			owner.ClearGrid();
			owner.ChangeState<StrategyFleetMainState>();
		} else {
			owner.SelectFleetShow(false);
			owner.selectPoint = new BiasPoint(-1, -1);
			owner.ClearGrid();
			owner.FleetMenuCtrl.gameObject.SetActive(false);
			owner.ChangeState<StrategyMainState>();
		}
	}

	/// <summary>
	/// Resolves an attack on an adjacent fleet. If CheckEnemyFleet allows combat, it fills
	/// BattleController with the attacker, the defender and the defender's planet id (0 in open
	/// space). It then picks the strongest defending reinforcement and the player's possible
	/// reinforcements, sums the enemy power for the dialogue, and waits for confirm, auto-resolve
	/// or cancel. Otherwise it offers a diplomacy prompt, or just a counsellor line when the
	/// defending faction's factionStatus is 4.
	/// </summary>
	IEnumerator IAttackCheck(Fleet defenceFleet) {
		if(!inState) {
			yield break;
		}
		// Clearing inState first makes the guard above reject later calls until NoBattle or
		// AutoBack sets it again. It also stops Update from handling map clicks behind the
		// dialogue.
		inState = false;
		RemoveListeners();
		// Camera control is taken away and the camera is centred on the target while the dialogue
		// is open; NoBattle restores isCamControll.
		owner.isCamControll = false;
		owner.SetCam(owner.PointtoPos(owner.selectPoint));
		owner.FleetMenuCtrl.gameObject.SetActive(false);
		owner.ClearGrid();
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		Faction faction = Informations.Instance.GetFaction(defenceFleet.faction);
		StrategyPoint strategyPoint = owner.GetStrategyPoint(defenceFleet.point);
		Commander commander = Informations.Instance.GetCommander(defenceFleet.commander);

		if(owner.selectFleet.CheckEnemyFleet(defenceFleet)) {
			BattleController.attackFleet = owner.selectFleet;
			BattleController.defenceFleet = defenceFleet;
			// planetId stays 0 for a battle in open space; later steps read it to choose between
			// the planet and space war counters.
			if(strategyPoint.planet != null) {
				BattleController.planetId = strategyPoint.planet.id;
			} else {
				BattleController.planetId = 0;
			}
			// The aid slots and lists are reset on each call, since AutoBack re-enters this method
			// and the static fields would otherwise keep the previous pick.
			BattleController.attackAidFleet = null;
			BattleController.defenceAidFleet = null;
			aidFleets.Clear();
			aidDistance.Clear();
			// Candidates are all tiles within radius 4 of the defender, minus the attacker's own
			// tile, so the attacking fleet is never counted as its own reinforcement.
			List<BiasPoint> pointList = owner.GetCircle(defenceFleet.point, 4, false);
			pointList.Remove(owner.selectFleet.point);
			// Fleets whose status list contains 5 are skipped. A fleet that meets any defender
			// condition goes to the defending side and is never offered to the player, because the
			// player-side test is an else-if.
			for(int i = pointList.Count - 1; i >= 0; i--) {
				if(owner.GetStrategyPoint(pointList[i]).fleet != null && !owner.GetStrategyPoint(pointList[i]).fleet.status.Contains(5)) {
					Fleet fleet = owner.GetStrategyPoint(pointList[i]).fleet;
					// A fleet joins the defending side if it has the defender's faction, or is a
					// friend of the defender's faction but not of the player, or makes
					// CheckFromFleet on the defender true.
					if(fleet.faction == defenceFleet.faction || (faction.CheckFriend(fleet.faction) && !player.CheckFriend(fleet.faction)) || fleet.CheckFromFleet(defenceFleet)) {
						// Only the strongest defending fleet is kept. The comparison is strict, so
						// on equal TotalPower the first fleet found wins, which is the one nearest
						// the end of GetCircle's list because the loop runs backwards. Example:
						// powers 300, 500, 500 found in that order leave the first 500.
						if(BattleController.defenceAidFleet != null && fleet.TotalPower > BattleController.defenceAidFleet.TotalPower) {
							BattleController.defenceAidFleet = fleet;
							// The arrival turn is the distance minus one, so a fleet two tiles
							// from the defender is stored as arriving on turn 1.
							BattleController.defenceAidFleetArriveTurn = owner.GetDistance(fleet.point, defenceFleet.point, 4) - 1;
						} else if(BattleController.defenceAidFleet == null) {
							BattleController.defenceAidFleet = fleet;
							BattleController.defenceAidFleetArriveTurn = owner.GetDistance(fleet.point, defenceFleet.point, 4) - 1;
						}
					} else if(fleet.faction == Controller.playFaction || player.CheckFriend(fleet.faction) || fleet.fromFaction == Controller.playFaction) {
						aidFleets.Add(fleet);
						aidDistance.Add(owner.GetDistance(defenceFleet.point, fleet.point, 4));
					}
				}
			}
			// Powers shown in the prompt. Example: a defender of 500, a defended fortified planet
			// with two filled orbital slots of unit power 100 each, and a defending aid fleet of
			// 300 give enemyPower 500 + 200 + 300 = 1000. Player aid fleets are not added to
			// ourPower.
			owner.dialogueCtrl.ourPower = BattleController.attackFleet.TotalPower;
			owner.dialogueCtrl.enemyPower = 0;
			if(BattleController.defenceFleet != null) {
				owner.dialogueCtrl.enemyPower += BattleController.defenceFleet.TotalPower;
			}
			if(strategyPoint.planet != null) {
				// Orbital defences count only when the planet belongs to the defending fleet's
				// faction and has a fort. Each of the six slots with a value above 0 is read as a
				// building id, and that building's unit type supplies the power.
				if(strategyPoint.planet.faction == BattleController.defenceFleet.faction && strategyPoint.planet.HasFort()) {
					for(int i = 0; i < 6; i++) {
						if(strategyPoint.planet.orbitalDefense[i] > 0) {
							owner.dialogueCtrl.enemyPower += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(strategyPoint.planet.orbitalDefense[i]).unit).power;
						}
					}
				}
			}
			if(BattleController.defenceAidFleet != null) {
				owner.dialogueCtrl.enemyPower += BattleController.defenceAidFleet.TotalPower;
			}
			string talk = LanguageCollect.Instance.GetMenuName(147, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(commander.name));
			// When reinforcements are possible, the dialogue lists them and uses a different
			// prompt text. Without them, the same SelectReinforcement dialogue opens with null
			// lists.
			if(aidFleets.Count > 0) {
				talk = LanguageCollect.Instance.GetMenuName(148, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(commander.name));
				yield return StartCoroutine(owner.dialogueCtrl.SelectReinforcement(owner.selectFleet.commander, talk, 227, 137, 11, aidFleets, aidDistance));
				// Wires aidFleets.Count + 1 buttons: button 0 refocuses the target and button k (k
				// >= 1) selects aidFleets[k - 1]; with two aid fleets, buttons 0, 1 and 2 are
				// wired. The copy into j is needed because a for loop variable is shared by all
				// iterations; without it, every delegate would see the final value Count + 1 and
				// index past the list.
				for(int i = 0; i <= aidFleets.Count; i++) {
					int j = i;
					// Each click records the choice in the dialogue through SelectReinforce, which
					// is later read back as selectOrder, and moves the highlight and camera to the
					// chosen fleet.
					owner.dialogueCtrl.reinforceButtons[j].onClick.AddListener(delegate() {
						owner.dialogueCtrl.SelectReinforce(j);
						if(j > 0) {
							owner.SelectFleetShow(false);
							owner.selectPoint = aidFleets[j - 1].point;
							owner.SelectFleetShow(true);
							owner.CreateSelectGrid(owner.selectPoint);
							owner.SetCam(owner.PointtoPos(aidFleets[j - 1].point));
						} else {
							owner.SelectFleetShow(false);
							owner.selectPoint = defenceFleet.point;
							owner.SelectFleetShow(true);
							owner.CreateSelectGrid(owner.selectPoint);
							owner.SetCam(owner.PointtoPos(defenceFleet.point));
						}
					});
				}
				// The dialogue buttons only set answer; the coroutine below does the work once
				// answer leaves -1.
				owner.dialogueCtrl.okButton.onClick.AddListener(delegate() {
					answer = 1;
				});
				owner.dialogueCtrl.checkButton.onClick.AddListener(delegate() {
					answer = 2;
				});
				owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate() {
					answer = 0;
				});
				// Setting -1 after the listeners are attached starts the wait. yield return 0
				// resumes once per frame until a button or a right-click changes answer.
				answer = -1;
				while(answer == -1) {
					yield return 0;
				}
				// The listeners are cleared before the next dialogue, because those shared buttons
				// get new listeners there and the old ones would still fire.
				RemoveTalkListeners();
				if(answer == 1) {
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds(0.2f);
					// selectOrder is read as the reinforce index: 0 for the target button, and k
					// for aidFleets[k - 1].
					yield return StartCoroutine(GoBattleWithAid(owner.dialogueCtrl.selectOrder));
				} else if(answer == 2) {
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds(0.2f);
					yield return StartCoroutine(AutoBattleWithAidCheck(owner.dialogueCtrl.selectOrder));
				} else {
					SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
					yield return new WaitForSeconds(0.2f);
					NoBattle();
				}
			} else {
				yield return StartCoroutine(owner.dialogueCtrl.SelectReinforcement(owner.selectFleet.commander, talk, 227, 137, 11, null, null));
				owner.dialogueCtrl.okButton.onClick.AddListener(delegate() {
					answer = 1;
				});
				owner.dialogueCtrl.checkButton.onClick.AddListener(delegate() {
					answer = 2;
				});
				owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate() {
					answer = 0;
				});
				answer = -1;
				while(answer == -1) {
					yield return 0;
				}
				RemoveTalkListeners();
				if(answer == 1) {
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds(0.2f);
					yield return StartCoroutine(GoBattle());
				} else if(answer == 2) {
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds(0.2f);
					// This is the auto-battle confirmation; declining it comes back to this prompt
					// through AutoBack.
					yield return StartCoroutine(AutoBattleCheck());
				} else {
					SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
					yield return new WaitForSeconds(0.2f);
					NoBattle();
				}
			}
		} else {
			// A factionStatus of 4 ends with a counsellor line and no prompt; other factions get a
			// yes/no offer to open diplomacy.
			if(faction.factionStatus == 4) {
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(5909), true));
				NoBattle();
			} else {
				string sentence = "";
				// Preselects a faction in the diplomacy list: the player's suzerain when the
				// player has one (suzerain > 0), otherwise the target faction. If that id is not
				// in the list, selectFactionOrder is left at -1.
				List<int> list = owner.diplomacyCtrl.GetDiplomacyFactionList();
				int length = list.Count;
				int id = -1;
				if(player.suzerain > 0) {
					for(int i = 0; i < length; i++) {
						if(list[i] == player.suzerain) {
							id = i;
							break;
						}
					}
					owner.diplomacyCtrl.selectFactionOrder = id;
					sentence = LanguageCollect.Instance.GetMenuName(509, LanguageCollect.Instance.GetMenuName(faction.name));
				} else {
					for(int i = 0; i < length; i++) {
						if(list[i] == faction.id) {
							id = i;
							break;
						}
					}
					owner.diplomacyCtrl.selectFactionOrder = id;
					sentence = LanguageCollect.Instance.GetMenuName(508, LanguageCollect.Instance.GetMenuName(faction.name));
				}
				yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, sentence, 10, 12));
				owner.dialogueCtrl.okButton.onClick.AddListener(delegate() {
					answer = 1;
				});
				owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate() {
					answer = 0;
				});
				answer = -1;
				while(answer == -1) {
					yield return 0;
				}
				RemoveTalkListeners();
				if(answer == 1) {
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds(0.2f);
					// The faction order picked above is already stored on diplomacyCtrl when the
					// diplomacy state opens.
					GoDiplomacy();
				} else {
					SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
					yield return new WaitForSeconds(0.2f);
					NoBattle();
				}
			}
		}
	}

	/// <summary>
	/// Same flow as the fleet overload, for an adjacent fortified planet. SelectPoint calls it only
	/// for tiles without a fleet, and AutoBack calls it when no defence fleet was set. defenceFleet
	/// is null, the defending side may also take fleets that pass CheckFromFleet against a fleet on
	/// the planet's tile, and orbital defences count whenever the planet has a fort.
	/// </summary>
	IEnumerator IAttackCheck(Planet planet) {
		if(!inState) {
			yield break;
		}
		inState = false;
		RemoveListeners();
		owner.isCamControll = false;
		owner.SetCam(owner.PointtoPos(owner.selectPoint));
		owner.FleetMenuCtrl.gameObject.SetActive(false);
		owner.ClearGrid();
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		Faction faction = Informations.Instance.GetFaction(planet.faction);
		StrategyPoint strategyPoint = owner.GetStrategyPoint(planet.point);
		Commander commander = Informations.Instance.GetCommander(faction.officer);

		if(owner.selectFleet.CheckEnemyPlanet(planet)) {
			BattleController.attackFleet = owner.selectFleet;
			// A null defenceFleet is how the later methods tell a planet assault from a fleet
			// battle.
			BattleController.defenceFleet = null;
			if(strategyPoint.planet != null) {
				BattleController.planetId = strategyPoint.planet.id;
			} else {
				BattleController.planetId = 0;
			}
			BattleController.attackAidFleet = null;
			BattleController.defenceAidFleet = null;
			aidFleets.Clear();
			aidDistance.Clear();
			List<BiasPoint> pointList = owner.GetCircle(planet.point, 4, false);
			pointList.Remove(owner.selectFleet.point);
			for(int i = pointList.Count - 1; i >= 0; i--) {
				if(owner.GetStrategyPoint(pointList[i]).fleet != null && !owner.GetStrategyPoint(pointList[i]).fleet.status.Contains(5)) {
					Fleet fleet = owner.GetStrategyPoint(pointList[i]).fleet;
					// strategyPoint.fleet is null-checked because the planet's tile may hold no
					// fleet; when there is one, fleets that pass its CheckFromFleet defend.
					if(fleet.faction == planet.faction || (faction.CheckFriend(fleet.faction) && !player.CheckFriend(fleet.faction)) || (strategyPoint.fleet != null && strategyPoint.fleet.CheckFromFleet(fleet))) {
						if(BattleController.defenceAidFleet != null && fleet.TotalPower > BattleController.defenceAidFleet.TotalPower) {
							BattleController.defenceAidFleet = fleet;
							BattleController.defenceAidFleetArriveTurn = owner.GetDistance(fleet.point, planet.point, 4) - 1;
						} else if(BattleController.defenceAidFleet == null) {
							BattleController.defenceAidFleet = fleet;
							BattleController.defenceAidFleetArriveTurn = owner.GetDistance(fleet.point, planet.point, 4) - 1;
						}
					} else if(fleet.faction == Controller.playFaction || player.CheckFriend(fleet.faction) || fleet.fromFaction == Controller.playFaction) {
						aidFleets.Add(fleet);
						aidDistance.Add(owner.GetDistance(planet.point, fleet.point, 4));
					}
				}
			}
			// attackPlanet is looked up by planetId only for its name in the prompt text.
			Planet attackPlanet = Informations.Instance.GetPlanet(BattleController.planetId);
			owner.dialogueCtrl.ourPower = BattleController.attackFleet.TotalPower;
			owner.dialogueCtrl.enemyPower = 0;
			// Here orbital defences count whenever the planet has a fort, with no faction check,
			// and there is no defending fleet to add.
			if(strategyPoint.planet != null) {
				if(strategyPoint.planet.HasFort()) {
					for(int i = 0; i < 6; i++) {
						if(strategyPoint.planet.orbitalDefense[i] > 0) {
							owner.dialogueCtrl.enemyPower += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(strategyPoint.planet.orbitalDefense[i]).unit).power;
						}
					}
				}
			}
			if(BattleController.defenceAidFleet != null) {
				owner.dialogueCtrl.enemyPower += BattleController.defenceAidFleet.TotalPower;
			}
			string talk = LanguageCollect.Instance.GetMenuName(149, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(attackPlanet.name));
			if(aidFleets.Count > 0) {
				talk = LanguageCollect.Instance.GetMenuName(150, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(attackPlanet.name));
				yield return StartCoroutine(owner.dialogueCtrl.SelectReinforcement(owner.selectFleet.commander, talk, 227, 137, 11, aidFleets, aidDistance));
				for(int i = 0; i <= aidFleets.Count; i++) {
					int j = i;
					owner.dialogueCtrl.reinforceButtons[j].onClick.AddListener(delegate() {
						owner.dialogueCtrl.SelectReinforce(j);
						if(j > 0) {
							owner.SelectFleetShow(false);
							owner.selectPoint = aidFleets[j - 1].point;
							owner.SelectFleetShow(true);
							owner.CreateSelectGrid(owner.selectPoint);
							owner.SetCam(owner.PointtoPos(aidFleets[j - 1].point));
						} else {
							owner.SelectFleetShow(false);
							owner.selectPoint = planet.point;
							owner.SelectFleetShow(true);
							owner.CreateSelectGrid(owner.selectPoint);
							owner.SetCam(owner.PointtoPos(planet.point));
						}
					});
				}
				owner.dialogueCtrl.okButton.onClick.AddListener(delegate() {
					answer = 1;
				});
				owner.dialogueCtrl.checkButton.onClick.AddListener(delegate() {
					answer = 2;
				});
				owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate() {
					answer = 0;
				});
				answer = -1;
				while(answer == -1) {
					yield return 0;
				}
				RemoveTalkListeners();
				if(answer == 1) {
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds(0.2f);
					yield return StartCoroutine(GoBattleWithAid(owner.dialogueCtrl.selectOrder));
				} else if(answer == 2) {
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds(0.2f);
					yield return StartCoroutine(AutoBattleWithAidCheck(owner.dialogueCtrl.selectOrder));
				} else {
					SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
					yield return new WaitForSeconds(0.2f);
					NoBattle();
				}
			} else {
				yield return StartCoroutine(owner.dialogueCtrl.SelectReinforcement(owner.selectFleet.commander, talk, 227, 137, 11, null, null));
				owner.dialogueCtrl.okButton.onClick.AddListener(delegate() {
					answer = 1;
				});
				owner.dialogueCtrl.checkButton.onClick.AddListener(delegate() {
					answer = 2;
				});
				owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate() {
					answer = 0;
				});
				answer = -1;
				while(answer == -1) {
					yield return 0;
				}
				RemoveTalkListeners();
				if(answer == 1) {
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds(0.2f);
					yield return StartCoroutine(GoBattle());
				} else if(answer == 2) {
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds(0.2f);
					yield return StartCoroutine(AutoBattleCheck());
				} else {
					SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
					yield return new WaitForSeconds(0.2f);
					NoBattle();
				}
			}
		} else {
			// There is no factionStatus check here: any faction whose planet CheckEnemyPlanet
			// rejects goes straight to the diplomacy offer.
			string sentence = "";
			List<int> list = owner.diplomacyCtrl.GetDiplomacyFactionList();
			int length = list.Count;
			int id = -1;
			if(player.suzerain > 0) {
				for(int i = 0; i < length; i++) {
					if(list[i] == player.suzerain) {
						id = i;
						break;
					}
				}
				owner.diplomacyCtrl.selectFactionOrder = id;
				sentence = LanguageCollect.Instance.GetMenuName(509, LanguageCollect.Instance.GetMenuName(faction.name));
			} else {
				for(int i = 0; i < length; i++) {
					if(list[i] == faction.id) {
						id = i;
						break;
					}
				}
				owner.diplomacyCtrl.selectFactionOrder = id;
				sentence = LanguageCollect.Instance.GetMenuName(508, LanguageCollect.Instance.GetMenuName(faction.name));
			}
			yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, sentence, 10, 12));
			owner.dialogueCtrl.okButton.onClick.AddListener(delegate() {
				answer = 1;
			});
			owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate() {
				answer = 0;
			});
			answer = -1;
			while(answer == -1) {
				yield return 0;
			}
			RemoveTalkListeners();
			if(answer == 1) {
				SoundController.Instance.PlaySound("Effect/UI/buttonH");
				yield return new WaitForSeconds(0.2f);
				GoDiplomacy();
			} else {
				SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
				yield return new WaitForSeconds(0.2f);
				NoBattle();
			}
		}
	}

	/// <summary>
	/// Clears the listeners on the shared dialogue buttons so each prompt starts with only its own.
	/// The reinforce buttons are cleared from the last one downward, and only when the list is not
	/// empty.
	/// </summary>
	void RemoveTalkListeners() {
		owner.dialogueCtrl.checkButton.onClick.RemoveAllListeners();
		owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
		owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
		if(owner.dialogueCtrl.reinforceButtons.Count > 0) {
			for(int i = owner.dialogueCtrl.reinforceButtons.Count - 1; i > 0; i--) {
				owner.dialogueCtrl.reinforceButtons[i].onClick.RemoveAllListeners();
			}
		}
	}

	/// <summary>
	/// Starts a manual battle without aid. It announces the target, clears the map selection and
	/// writes systemId and noPlanetFleetType for the battle scene (0 with a defending fleet, 1 for
	/// a planet assault). It then bumps the war counter and starts the camera move and the fade to
	/// the Battle scene. All battle data travels in BattleController's static fields, which must be
	/// set before SetLevelName.
	/// </summary>
	IEnumerator GoBattle() {
		owner.tipBack.SetActive(false);
		owner.dialogueCtrl.talkUI.SetActive(false);
		string talk = "";
		if(BattleController.defenceFleet != null) {
			talk = LanguageCollect.Instance.GetMenuName(158, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.defenceFleet.commander).name));
		} else {
			talk = LanguageCollect.Instance.GetMenuName(159, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(BattleController.planetId).name));
		}
		yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, talk, true));
		owner.SelectFleetShow(false);
		owner.selectPoint = new BiasPoint(-1, -1);
		BiasPoint point = new BiasPoint(-1, -1);
		if(BattleController.defenceFleet != null) {
			// For a fleet battle the system comes from the defender's position; for a planet
			// assault the planet id doubles as systemId.
			BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
			BattleController.noPlanetFleetType = 0;
			point = BattleController.defenceFleet.point;
		} else {
			BattleController.systemId = BattleController.planetId;
			BattleController.noPlanetFleetType = 1;
			point = Informations.Instance.GetPlanet(BattleController.planetId).point;
		}
		// The ids are 1-based and the counters 0-based: planet 3 increments planetWarCount[2]. A
		// battle on a planet tile counts as a planet war even when a fleet defends it; only
		// planetId 0 counts toward spaceWarCount[systemId - 1].
		if(BattleController.planetId > 0) {
			Informations.Instance.planetWarCount[BattleController.planetId - 1] ++;
		} else {
			Informations.Instance.spaceWarCount[BattleController.systemId - 1] ++;
		}
		owner.SetCam(owner.PointtoPos(point));
		yield return StartCoroutine(owner.CheckBattleConversation());
		yield return new WaitForSeconds(0.2f);
		// ICameraGoToWar is not awaited, so the scene change is requested in the same frame the
		// camera move begins.
		StartCoroutine(owner.ICameraGoToWar());
		owner.fadeOut.SetLevelName("Battle");
	}

	/// <summary>
	/// Asks the chosen reinforcement to join, then runs the same steps as GoBattle. order 0
	/// requests no aid, and order k picks aidFleets[k - 1]. The player's own fleets and fleets from
	/// the player's faction join. The player's suzerain, a vassal of the player, or a faction with
	/// factionStatus 1 whose prestige-based score reaches 100 joins and raises relation by 5. Later
	/// branches refuse, and relation drops by 5 if that faction's factionStatus is 1.
	/// </summary>
	IEnumerator GoBattleWithAid(int order) {
		owner.tipBack.SetActive(false);
		if(order > 0) {
			Faction player = Informations.Instance.GetFaction(Controller.playFaction);
			string talk = "";
			string aidSpeak2 = "";
			int i = order - 1;
			Fleet selectFleet = aidFleets[i];
			// The arrival turn is one less than the stored distance. An adjacent fleet (distance
			// 1) arrives on turn 0 and gets the no-delay line; distance 3 gives turn 2 and a text
			// with "2" inserted.
			int distance = aidDistance[i] - 1;
			Faction selectFaction = Informations.Instance.GetFaction(selectFleet.faction);
			int id = 0;
			if(selectFleet.faction == Controller.playFaction || selectFleet.fromFaction == Controller.playFaction) {
				if(distance == 0) {
					talk = LanguageCollect.Instance.GetMenuName(166);
				} else if(distance == 1) {
					talk = LanguageCollect.Instance.GetMenuName(292, distance.ToString());
				} else {
					talk = LanguageCollect.Instance.GetMenuName(293, distance.ToString());
				}
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, talk, false));
				BattleController.attackAidFleet = selectFleet;
				BattleController.attackAidFleetArriveTurn = distance;
			} else if(selectFaction.CheckFriend(id)) {
				talk = LanguageCollect.Instance.GetMenuName(161);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, talk, false));
			} else if(player.suzerain == selectFleet.faction) {
				if(distance == 0) {
					talk = LanguageCollect.Instance.GetMenuName(162);
				} else if(distance == 1) {
					talk = LanguageCollect.Instance.GetMenuName(294, distance.ToString());
				} else {
					talk = LanguageCollect.Instance.GetMenuName(295, distance.ToString());
				}
				// The "5" passed to the event text matches the relation change of 5 applied below.
				aidSpeak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(selectFaction.name), "5");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, talk, false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, false));
				BattleController.attackAidFleet = selectFleet;
				BattleController.attackAidFleetArriveTurn = distance;
				player.ModifyRelation(selectFleet.faction, 5);
			} else if(selectFaction.suzerain == Controller.playFaction) {
				if(distance == 0) {
					talk = LanguageCollect.Instance.GetMenuName(163, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				} else if(distance == 1) {
					talk = LanguageCollect.Instance.GetMenuName(296, LanguageCollect.Instance.GetMenuName(player.leaderTitle), distance.ToString());
				} else {
					talk = LanguageCollect.Instance.GetMenuName(297, LanguageCollect.Instance.GetMenuName(player.leaderTitle), distance.ToString());
				}
				aidSpeak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(selectFaction.name), "5");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, talk, false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, false));
				BattleController.attackAidFleet = selectFleet;
				BattleController.attackAidFleetArriveTurn = distance;
				player.ModifyRelation(selectFleet.faction, 5);
			} else if(selectFaction.factionStatus == 1 && player.prestige * 0.1f + player.relationTable[selectFleet.faction] >= 100f) {
				if(distance == 0) {
					talk = LanguageCollect.Instance.GetMenuName(164);
				} else if(distance == 1) {
					talk = LanguageCollect.Instance.GetMenuName(3358, distance.ToString());
				} else {
					talk = LanguageCollect.Instance.GetMenuName(3359, distance.ToString());
				}
				aidSpeak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(selectFaction.name), "5");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, talk, false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, false));
				BattleController.attackAidFleet = selectFleet;
				BattleController.attackAidFleetArriveTurn = distance;
				player.ModifyRelation(selectFleet.faction, 5);
			} else if(selectFleet.fromFaction == Controller.playFaction) {
				if(distance == 0) {
					talk = LanguageCollect.Instance.GetMenuName(166);
				} else if(distance == 1) {
					talk = LanguageCollect.Instance.GetMenuName(292, distance.ToString());
				} else {
					talk = LanguageCollect.Instance.GetMenuName(293, distance.ToString());
				}
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, talk, false));
				BattleController.attackAidFleet = selectFleet;
				BattleController.attackAidFleetArriveTurn = distance;
			} else {
				talk = LanguageCollect.Instance.GetMenuName(165, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				aidSpeak2 = LanguageCollect.Instance.GetMenuName(3357, LanguageCollect.Instance.GetMenuName(selectFaction.name), "5");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, talk, false));
				// Relation drops only for factions with factionStatus 1; other factions refuse
				// without a relation change, and attackAidFleet stays null.
				if(selectFaction.factionStatus == 1) {
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, false));
					player.ModifyRelation(selectFleet.faction, -5);
				}
				BattleController.attackAidFleet = null;
			}
		}
		string talk2 = "";
		if(BattleController.defenceFleet != null) {
			talk2 = LanguageCollect.Instance.GetMenuName(158, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.defenceFleet.commander).name));
		} else {
			talk2 = LanguageCollect.Instance.GetMenuName(159, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(BattleController.planetId).name));
		}
		// The closing line and the battle setup run for every order, including a refused request.
		yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, talk2, true));
		owner.SelectFleetShow(false);
		owner.selectPoint = new BiasPoint(-1, -1);
		BiasPoint point = new BiasPoint(-1, -1);
		if(BattleController.defenceFleet != null) {
			BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
			BattleController.noPlanetFleetType = 0;
			point = BattleController.defenceFleet.point;
		} else {
			BattleController.systemId = BattleController.planetId;
			BattleController.noPlanetFleetType = 1;
			point = Informations.Instance.GetPlanet(BattleController.planetId).point;
		}
		if(BattleController.planetId > 0) {
			Informations.Instance.planetWarCount[BattleController.planetId - 1] ++;
		} else {
			Informations.Instance.spaceWarCount[BattleController.systemId - 1] ++;
		}
		owner.SetCam(owner.PointtoPos(point));
		yield return StartCoroutine(owner.CheckBattleConversation());
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(owner.ICameraGoToWar());
		owner.fadeOut.SetLevelName("Battle");
	}

	/// <summary>
	/// Asks the player to confirm auto-resolution. Confirm runs AutoBattle; cancel goes through
	/// AutoBack to the attack prompt instead of leaving the attack.
	/// </summary>
	IEnumerator AutoBattleCheck() {
		string leader = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(Controller.playFaction).leaderTitle);
		string talk = LanguageCollect.Instance.GetMenuName(188, leader);
		yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, talk, 10, 12));
		owner.dialogueCtrl.okButton.onClick.AddListener(delegate() {
			answer = 1;
		});
		owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate() {
			answer = 0;
		});
		answer = -1;
		while(answer == -1) {
			yield return 0;
		}
		RemoveTalkListeners();
		if(answer == 1) {
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			yield return StartCoroutine(AutoBattle());
		} else {
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
			AutoBack();
		}
	}

	/// <summary>
	/// Same confirmation as AutoBattleCheck, but it keeps the chosen reinforcement order and passes
	/// it to AutoBattleWithAid. The listeners are also cleared on entry, before new ones are added.
	/// </summary>
	IEnumerator AutoBattleWithAidCheck(int order) {
		RemoveTalkListeners();
		SoundController.Instance.PlaySound("Effect/UI/buttonL");
		string leader = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(Controller.playFaction).leaderTitle);
		string talk = LanguageCollect.Instance.GetMenuName(188, leader);
		yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(owner.selectFleet.commander, talk, 10, 12));
		owner.dialogueCtrl.okButton.onClick.AddListener(delegate() {
			answer = 1;
		});
		owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate() {
			answer = 0;
		});
		answer = -1;
		while(answer == -1) {
			yield return 0;
		}
		RemoveTalkListeners();
		if(answer == 1) {
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			yield return StartCoroutine(AutoBattleWithAid(order));
		} else {
			SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
			yield return new WaitForSeconds(0.2f);
			AutoBack();
		}
	}

	/// <summary>
	/// Resolves the battle without loading the battle scene. autoCtrl.AutoBattle returns an array
	/// whose element 0 is the outcome; elements 1 to 4 go to the report's fleetKillPower. The
	/// attacker sprite moves to the target and, when the outcome is above 0, back to its start. The
	/// report is stored in Informations.battleReport and the state returns to StrategyMainState
	/// with no fleet selected.
	/// </summary>
	IEnumerator AutoBattle() {
		owner.tipBack.SetActive(false);
		owner.dialogueCtrl.talkUI.SetActive(false);
		// The start position is saved so the attacker can move back after the lunge.
		Vector3 pos1 = BattleController.attackFleet.controller.transform.localPosition;
		Vector3 pos2 = new Vector2(-1, -1);
		Planet planet = null;
		if(BattleController.defenceFleet != null) {
			pos2 = BattleController.defenceFleet.controller.transform.localPosition;
			// The facing is taken from the attacker's point toward the target's point.
			BattleController.attackFleet.dir = BattleController.attackFleet.point.GetDirections(BattleController.defenceFleet.point);
		} else if(BattleController.planetId > 0) {
			planet = Informations.Instance.GetPlanet(BattleController.planetId);
			pos2 = planet.controller.transform.localPosition;
			BattleController.attackFleet.dir = BattleController.attackFleet.point.GetDirections(planet.point);
		}
		BattleController.attackFleet.controller.Show();
		if(BattleController.defenceFleet != null) {
			BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
			BattleController.noPlanetFleetType = 0;
		} else {
			BattleController.systemId = BattleController.planetId;
			BattleController.noPlanetFleetType = 1;
		}
		if(BattleController.planetId > 0) {
			Informations.Instance.planetWarCount[BattleController.planetId - 1] ++;
		} else {
			Informations.Instance.spaceWarCount[BattleController.systemId - 1] ++;
		}
		yield return StartCoroutine(owner.CheckBattleConversation());
		// The planet is passed only for a planet assault; a fleet battle above a planet passes
		// null even though planetId is set. Aid slots that were not filled are passed as null.
		int[] result = owner.autoCtrl.AutoBattle(BattleController.attackFleet, BattleController.defenceFleet, BattleController.attackAidFleet, BattleController.defenceAidFleet, planet);
		// The move takes 0.2 s, and a further 0.1 s passes before the outcome is checked. With
		// outcome 0 the attacker is left at the target's position.
		BattleController.attackFleet.controller.transform.MoveToLocal(pos2,0.2f);
		yield return new WaitForSeconds(0.3f);
		if(result[0] > 0) {
			BattleController.attackFleet.controller.transform.MoveToLocal(pos1, 0.2f);
			yield return new WaitForSeconds(0.2f);
		}
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		string leader = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
		// Outcomes 0, 1 and 2 each pick a different commander line; any other value shows none.
		if(result[0] == 0) {
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, LanguageCollect.Instance.GetMenuName(191, leader), true));
		} else if(result[0] == 2) {
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, LanguageCollect.Instance.GetMenuName(194, leader), true));
		} else if(result[0] == 1) {
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, LanguageCollect.Instance.GetMenuName(192, leader), true));
		}
		// Only result[0] to result[4] are read, so the array from AutoBattle must hold at least
		// five entries.
		Informations.Instance.battleReport = new BattleReport() {
			attackFleet = BattleController.attackFleet,
			defenceFleet = BattleController.defenceFleet,
			attackAidFleet = BattleController.attackAidFleet,
			defenceAidFleet = BattleController.defenceAidFleet,
			planetId = BattleController.planetId,
			result = result[0],
			noPlanetFleetType = BattleController.noPlanetFleetType,
			fleetKillPower = new int[]{ result[1], result[2], result[3], result[4] }
		};
		// Unlike NoBattle, this deselects the attacking fleet before returning to the main state.
		owner.selectFleet = null;
		owner.ClearGrid();
		owner.SelectFleetShow(false);
		owner.selectPoint = new BiasPoint(-1, -1);
		owner.ChangeState<StrategyMainState>();
	}

	/// <summary>
	/// Combines the reinforcement request of GoBattleWithAid with the auto-resolution of
	/// AutoBattle. Here pos2 starts at the attacker's own position, so if no target position is
	/// found the lunge does not move it.
	/// </summary>
	IEnumerator AutoBattleWithAid(int order) {
		owner.tipBack.SetActive(false);
		owner.dialogueCtrl.talkUI.SetActive(false);
		Faction player = Informations.Instance.GetFaction(Controller.playFaction);
		if(order > 0) {
			string talk = "";
			string aidSpeak2 = "";
			int i = order - 1;
			Fleet selectFleet = aidFleets[i];
			int distance = aidDistance[i] - 1;
			Faction selectFaction = Informations.Instance.GetFaction(selectFleet.faction);
			int id = 0;
			if(selectFleet.faction == Controller.playFaction || selectFleet.fromFaction == Controller.playFaction) {
				if(distance == 0) {
					talk = LanguageCollect.Instance.GetMenuName(166);
				} else if(distance == 1) {
					talk = LanguageCollect.Instance.GetMenuName(292, distance.ToString());
				} else {
					talk = LanguageCollect.Instance.GetMenuName(293, distance.ToString());
				}
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, talk, false));
				BattleController.attackAidFleet = selectFleet;
			} else if(selectFaction.CheckFriend(id)) {
				talk = LanguageCollect.Instance.GetMenuName(161);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, talk, false));
			} else if(player.suzerain == selectFleet.faction) {
				if(distance == 0) {
					talk = LanguageCollect.Instance.GetMenuName(162);
				} else if(distance == 1) {
					talk = LanguageCollect.Instance.GetMenuName(294, distance.ToString());
				} else {
					talk = LanguageCollect.Instance.GetMenuName(295, distance.ToString());
				}
				aidSpeak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(selectFaction.name), "5");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, talk, false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, false));
				BattleController.attackAidFleet = selectFleet;
				BattleController.attackAidFleetArriveTurn = distance;
				player.ModifyRelation(selectFleet.faction, 5);
			} else if(selectFaction.suzerain == Controller.playFaction) {
				if(distance == 0) {
					talk = LanguageCollect.Instance.GetMenuName(163, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				} else if(distance == 1) {
					talk = LanguageCollect.Instance.GetMenuName(296, LanguageCollect.Instance.GetMenuName(player.leaderTitle), distance.ToString());
				} else {
					talk = LanguageCollect.Instance.GetMenuName(297, LanguageCollect.Instance.GetMenuName(player.leaderTitle), distance.ToString());
				}
				aidSpeak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(selectFaction.name), "5");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, talk, false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, false));
				BattleController.attackAidFleet = selectFleet;
				BattleController.attackAidFleetArriveTurn = distance;
				player.ModifyRelation(selectFleet.faction, 5);
			} else if(selectFaction.factionStatus == 1 && player.prestige * 0.1f + player.relationTable[selectFleet.faction] >= 100f) {
				if(distance == 0) {
					talk = LanguageCollect.Instance.GetMenuName(164);
				} else if(distance == 1) {
					talk = LanguageCollect.Instance.GetMenuName(3358, distance.ToString());
				} else {
					talk = LanguageCollect.Instance.GetMenuName(3359, distance.ToString());
				}
				aidSpeak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(selectFaction.name), "5");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, talk, false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, false));
				BattleController.attackAidFleet = selectFleet;
				BattleController.attackAidFleetArriveTurn = distance;
				player.ModifyRelation(selectFleet.faction, 5);
			} else if(selectFleet.fromFaction == Controller.playFaction) {
				if(distance == 0) {
					talk = LanguageCollect.Instance.GetMenuName(166);
				} else if(distance == 1) {
					talk = LanguageCollect.Instance.GetMenuName(292, distance.ToString());
				} else {
					talk = LanguageCollect.Instance.GetMenuName(293, distance.ToString());
				}
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, talk, false));
				BattleController.attackAidFleet = selectFleet;
				BattleController.attackAidFleetArriveTurn = distance;
			} else {
				talk = LanguageCollect.Instance.GetMenuName(165, LanguageCollect.Instance.GetMenuName(player.leaderTitle));
				aidSpeak2 = LanguageCollect.Instance.GetMenuName(3357, LanguageCollect.Instance.GetMenuName(selectFaction.name), "5");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(selectFleet.commander, talk, false));
				if(selectFaction.factionStatus == 1) {
					yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, false));
					player.ModifyRelation(selectFleet.faction, -5);
				}
				BattleController.attackAidFleet = null;
			}
		}
		string talk2 = "";
		if(BattleController.defenceFleet != null) {
			talk2 = LanguageCollect.Instance.GetMenuName(158, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.defenceFleet.commander).name));
		} else {
			talk2 = LanguageCollect.Instance.GetMenuName(159, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(BattleController.planetId).name));
		}
		yield return StartCoroutine(owner.dialogueCtrl.TalkShort(owner.selectFleet.commander, talk2, true));
		Vector3 pos1 = BattleController.attackFleet.controller.transform.localPosition;
		Vector3 pos2 = BattleController.attackFleet.controller.transform.localPosition;
		Planet planet = null;
		if(BattleController.defenceFleet != null) {
			pos2 = BattleController.defenceFleet.controller.transform.localPosition;
			BattleController.attackFleet.dir = BattleController.attackFleet.point.GetDirections(BattleController.defenceFleet.point);
		} else if(BattleController.planetId > 0) {
			planet = Informations.Instance.GetPlanet(BattleController.planetId);
			pos2 = planet.controller.transform.localPosition;
			BattleController.attackFleet.dir = BattleController.attackFleet.point.GetDirections(planet.point);
		}
		BattleController.attackFleet.controller.Show();
		if(BattleController.defenceFleet != null) {
			BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
			BattleController.noPlanetFleetType = 0;
		} else {
			BattleController.systemId = BattleController.planetId;
			BattleController.noPlanetFleetType = 1;
		}
		if(BattleController.planetId > 0) {
			Informations.Instance.planetWarCount[BattleController.planetId - 1] ++;
		} else {
			Informations.Instance.spaceWarCount[BattleController.systemId - 1] ++;
		}
		yield return StartCoroutine(owner.CheckBattleConversation());
		int[] result = owner.autoCtrl.AutoBattle(BattleController.attackFleet, BattleController.defenceFleet, BattleController.attackAidFleet, BattleController.defenceAidFleet, planet);
		BattleController.attackFleet.controller.transform.MoveToLocal(pos2, 0.2f);
		yield return new WaitForSeconds(0.3f);
		if(result[0] > 0) {
			BattleController.attackFleet.controller.transform.MoveToLocal(pos1, 0.2f);
			yield return new WaitForSeconds(0.2f);
		}
		string leader = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
		if(result[0] == 0) {
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, LanguageCollect.Instance.GetMenuName(191, leader), true));
		} else if(result[0] == 2) {
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, LanguageCollect.Instance.GetMenuName(194, leader), true));
		} else if(result[0] == 1) {
			yield return StartCoroutine(owner.dialogueCtrl.TalkShort(BattleController.attackFleet.commander, LanguageCollect.Instance.GetMenuName(192, leader), true));
		}
		Informations.Instance.battleReport = new BattleReport() {
			attackFleet = BattleController.attackFleet,
			defenceFleet = BattleController.defenceFleet,
			attackAidFleet = BattleController.attackAidFleet,
			defenceAidFleet = BattleController.defenceAidFleet,
			planetId = BattleController.planetId,
			result = result[0],
			noPlanetFleetType = BattleController.noPlanetFleetType,
			fleetKillPower = new int[]{ result[1], result[2], result[3], result[4] }
		};
		owner.ClearGrid();
		owner.SelectFleetShow(false);
		owner.selectFleet = null;
		owner.selectPoint = new BiasPoint(-1, -1);
		owner.ChangeState<StrategyMainState>();
	}

	/// <summary>
	/// Returns from a declined auto battle to the attack prompt. inState must be true first,
	/// because IAttackCheck exits at once otherwise. The prompt is rebuilt from scratch, so the aid
	/// lists and powers are recomputed; with no defence fleet and planetId 0, nothing starts and
	/// inState stays true.
	/// </summary>
	void AutoBack() {
		owner.dialogueCtrl.talkUI.SetActive(false);
		inState = true;
		if(BattleController.defenceFleet != null) {
			StartCoroutine(IAttackCheck(BattleController.defenceFleet));
		} else {
			if(BattleController.planetId > 0) {
				Planet planet = Informations.Instance.GetPlanet(BattleController.planetId);
				StartCoroutine(IAttackCheck(planet));
			}
		}
	}

	/// <summary>
	/// Undoes the dialogue setup, leaving the state ready for another target. It moves the
	/// highlight back to the attacking fleet, re-enables input and camera control, and rebuilds the
	/// attack grid. selectFleet must still be set here.
	/// </summary>
	void NoBattle() {
		owner.dialogueCtrl.talkUI.SetActive(false);
		owner.SelectFleetShow(false);
		owner.selectPoint = owner.selectFleet.point;
		owner.SelectFleetShow(true);
		inState = true;
		owner.isCamControll = true;
		owner.SetCam(owner.PointtoPos(owner.selectPoint));
		owner.FleetMenuCtrl.gameObject.SetActive(true);
		owner.CreateAttackGrid();
	}

	/// <summary>
	/// Leaves for StrategyDiplomacyState after clearing the selection and hiding the fleet menu;
	/// IAttackCheck has already stored the faction to open with on diplomacyCtrl.
	/// </summary>
	void GoDiplomacy() {
		owner.dialogueCtrl.talkUI.SetActive(false);
		owner.selectPoint = new BiasPoint(-1, -1);
		owner.ClearGrid();
		owner.FleetMenuCtrl.gameObject.SetActive(false);
		owner.ChangeState<StrategyDiplomacyState>();
	}
}
