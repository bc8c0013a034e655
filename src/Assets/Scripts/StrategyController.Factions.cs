/*
 * Handles faction-level strategy logic for the map. It picks neighbouring planets as diplomatic
 * asks, handles AI treatment of captured commanders, and runs the arrival and departure of faction
 * 15's ark fleet along with its trade stock. It also chooses capitals, places fleets of commanders
 * numbered 220 and up, and plays a custom faction's opening scene. The coroutines change shared
 * state in Informations and in static Controller fields, then play dialogue through dialogueCtrl
 * and wait for it before going on. ICheckArk first removes an ark whose leaving month has come and
 * may then place a new one in the same call through PlaceArk and CheckArkOrder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class StrategyController : StateMachine {

	private int cameraBorder = 5;

	private float cameraMoveSpeed = 10.0f;

	private float cameraPosMinX = -30f;

	private float cameraPosMaxX = 30f;

	private float cameraPosMinY = -15f;

	private float cameraPosMaxY = 15f;

	public BiasPoint selectPoint = new BiasPoint (-1, -1);

	private int xMax = 150;

	private int yMax = 75;

	/// <summary>
	/// One controller slot per space lane, sized by Informations.spaceLaneNum; each slot is null
	/// until assigned.
	/// </summary>
	private SpaceLaneController[] laneCtrls = new SpaceLaneController[Informations.spaceLaneNum];

	/// <summary>
	/// Keyed by map grid point.
	/// </summary>
	public Dictionary<BiasPoint, MoveRange> mapRoad = new Dictionary<BiasPoint, MoveRange> ();

	/// <summary>
	/// Gets the neighbor planets.
	/// </summary>
	/// <returns>The neighbor planets.</returns>
	/// <param name="fa">Fa.</param>
	public List<int> GetNeighborPlanets(int fa) {
		// Collects every planet in systems neighbouring any of fa's planets that belongs to
		// another faction and is not wasteland. Contains keeps the list free of duplicates. A
		// faction with no planets yields an empty list.
		List<int> planetList = new List<int> ();
		Faction faction = Informations.Instance.GetFaction (fa);
		if (faction.planets.Count > 0) {
			for (int i = faction.planets.Count - 1; i >= 0; i--) {
				List<int> systemList = this.NeighborSystems (faction.planets [i]);
				for (int j = systemList.Count - 1; j >= 0; j--) {
					Planet planet = Informations.Instance.GetPlanet (systemList [j]);
					if (planet.faction != fa && !planetList.Contains (planet.id) && !planet.isWasteland) {
						planetList.Add (planet.id);
					}
				}
			}
		}
		return planetList;
	}

	/// <summary>
	/// Gets the neighbor planet to ask.
	/// </summary>
	/// <returns>The neighbor planet to ask.</returns>
	/// <param name="faA">Fa.</param>
	/// <param name="faB">Fb.</param>
	public int GetNeighborPlanetToAsk(int faA, int faB) {
		// Picks the planet with the highest Value among faA's neighbouring planets that faB owns.
		// Ties keep the first one found in the reverse walk. For example, candidates valued 40 and
		// 70 give the 70 one.
		List<int> planetList = this.GetNeighborPlanets (faA);
		Faction faction = Informations.Instance.GetFaction (faB);
		int target = 0;
		int targetValue = 0;
		if (planetList.Count > 0) {
			for (int i = planetList.Count - 1; i >= 0; i--) {
				if (faction.planets.Contains (planetList [i])) {
					Planet planet = Informations.Instance.GetPlanet (planetList [i]);
					if (planet.Value > targetValue) {
						targetValue = planet.Value;
						target = planet.id;
					}
				}
			}
		}
		// When no candidate exists, or none has a Value above 0, target stays 0 and faB's greatest
		// planet is returned instead.
		if (target == 0) {
			return faction.GetGreatestPlanet ();
		}
		return target;
	}

	/// <summary>
	/// AI prisoner deal.
	/// </summary>
	/// <returns>The prisoner deal.</returns>
	/// <param name="faction">Faction.</param>
	public IEnumerator IAIPrisonerDeal(Faction faction, bool isDiplomacy) {
		if (faction.prisoners.Count > 0) {
			// Walks prisoners backwards because every branch below removes the current prisoner,
			// which keeps the lower indices valid.
			for (int j = faction.prisoners.Count - 1; j >= 0; j--) {
				Commander willPrisoner = Informations.Instance.GetCommander (faction.prisoners [j]);
				Commander leader = Informations.Instance.GetCommander (faction.leader);
				// dealType drives the message at the end. 1 means the prisoner joined as a new
				// fleet. 2 means prestige fell by 20 and any imperial rank the prisoner held was
				// cleared. 0 means the prisoner was added to rogueList and nothing is said.
				int dealType = 0;
				int needPrestige = willPrisoner.needPrestige;
				List<Policy> ipolicys = faction.GetAvailablePolicys ();
				bool isAlien = false;
				// Each available policy with effectType 6 lowers the needed prestige by 100. For
				// faction 10, once history event 44 is set, the scan stops at the first effectType
				// 11 policy. Policies after it in the reverse order then give no discount.
				if (ipolicys.Count > 0) {
					for (int i = ipolicys.Count - 1; i >= 0; i--) {
						if (ipolicys [i].effectType == 6) {
							needPrestige -= 100;
						}
						if (faction.id == 10 && ipolicys [i].effectType == 11 && Controller.historyEvents [44]) {
							isAlien = true;
							break;
						}
					}
				}
				// For faction side 6 without isAlien, species 2 prisoners always join. Others go
				// to rogueList during diplomacy and take the dealType 2 path otherwise.
				if ((faction.factionSide == 6 && !isAlien)) {
					if (willPrisoner.species == 2) {
						// The recruit becomes a fleet with no map position (-1, -1) and lost set
						// to 1.
						Fleet newFleet = new Fleet (faction.id, faction.prisoners [j], new BiasPoint (-1, -1), 0, false);
						newFleet.lost = 1;
						faction.AddSortFleet (newFleet);
						dealType = 1;
						faction.prisoners.Remove (faction.prisoners [j]);
					} else if (isDiplomacy) {
						Informations.Instance.rogueList.Add(new Rogue(faction.prisoners [j], 1));
						faction.prisoners.Remove(faction.prisoners [j]);
					} else {
						dealType = 2;
						faction.ModifyPrestige (-20);
						for (int i = 0; i < Informations.rankNum; i++) {
							if (Informations.Instance.imperialRanks [i] == faction.prisoners [j]) {
								Informations.Instance.imperialRanks [i] = 0;
								break;
							}
						}
						faction.prisoners.Remove (faction.prisoners [j]);
					}
				} else if (faction.factionSide == 6 && isAlien && willPrisoner.species == 2) {
					Fleet newFleet = new Fleet (faction.id, faction.prisoners [j], new BiasPoint (-1, -1), 0, false);
					newFleet.lost = 1;
					faction.AddSortFleet (newFleet);
					dealType = 1;
					faction.prisoners.Remove (faction.prisoners [j]);
				} else if ((leader.PersonalityDValue (faction.prisoners [j]) >= 40 && !isDiplomacy) && UnityEngine.Random.Range (0, 100) < 30) {
					dealType = 2;
					faction.ModifyPrestige (-20);
					for (int i = 0; i < Informations.rankNum; i++) {
						if (Informations.Instance.imperialRanks [i] == faction.prisoners [j]) {
							Informations.Instance.imperialRanks [i] = 0;
							break;
						}
					}
					faction.prisoners.Remove (faction.prisoners [j]);
				} else if (faction.prestige >= leader.PersonalityDValue (faction.prisoners [j]) * 10 + needPrestige) {
					Fleet newFleet = new Fleet (faction.id, faction.prisoners [j], new BiasPoint (-1, -1), 0, false);
					newFleet.lost = 1;
					faction.AddSortFleet (newFleet);
					dealType = 1;
					faction.prisoners.Remove (faction.prisoners [j]);
				} else {
					Informations.Instance.rogueList.Add(new Rogue(faction.prisoners [j], 1));
					faction.prisoners.Remove(faction.prisoners [j]);
				}
				// The report is spoken by the player's counsellor whichever faction held the
				// prisoner. The coroutine waits for each message before moving to the next
				// prisoner.
				int playerCounsellor = Informations.Instance.GetFaction (Controller.playFaction).GetCounsellor ();
				int playerLeaderTitle = Informations.Instance.GetFaction (Controller.playFaction).leaderTitle;
				if (dealType == 1) {
					string sayText = LanguageCollect.Instance.GetMenuName (3411, LanguageCollect.Instance.GetMenuName (playerLeaderTitle), LanguageCollect.Instance.GetMenuName (faction.name), LanguageCollect.Instance.GetMenuName (willPrisoner.name));
					yield return StartCoroutine (this.dialogueCtrl.TalkShort (playerCounsellor, sayText, true));
				} else if (dealType == 2) {
					string sayText = LanguageCollect.Instance.GetMenuName (3413, LanguageCollect.Instance.GetMenuName (playerLeaderTitle), LanguageCollect.Instance.GetMenuName (faction.name), LanguageCollect.Instance.GetMenuName (willPrisoner.name));
					yield return StartCoroutine (this.dialogueCtrl.TalkShort (playerCounsellor, sayText, true));
				}
			}
		}
	}

	public IEnumerator ICheckArk() {
		// First stage: once the leaving month is reached and faction 15 has status 4, the ark
		// state is reset and the ark's first fleet is destroyed.
		if (Controller.arkPlanet > 0 && Controller.month >= Controller.arkLeavingMonth && Informations.Instance.GetFaction (15).factionStatus == 4) {
			Controller.arkPlanet = 0;
			Controller.arkLeavingMonth = 0;
			Faction arkFac = Informations.Instance.GetFaction (15);
			if (arkFac.fleets.Count > 0) {
				Fleet arkFleet = arkFac.fleets [0];
				// Waits for IFleetDestory to finish. The fleet list is then cleared even if it
				// held no fleet.
				yield return StartCoroutine (this.IFleetDestory (arkFleet, new List<int> (), false));
			}
			arkFac.fleets.Clear ();
		}
		// Second stage, which can run right after the removal above: after month 36 and on a 50%
		// roll, a new host planet is chosen.
		if (Controller.arkPlanet == 0 && Controller.month > 36 && Informations.Instance.GetFaction (15).factionStatus == 4 && UnityEngine.Random.Range (0, 100) < 50) {
			// Candidates are planets owned by a status 1 faction other than 10, for which
			// CheckSeige returns -1, with at least one adjacent cell that passes CheckPoint and
			// holds no fleet. The player's planets are added twice, so two AI planets plus one
			// player planet give the player's planet 2 of 4 slots.
			List<int> traceList = new List<int> ();
			for (int i = 1; i <= Informations.planetNum; i++) {
				Planet planet = Informations.Instance.GetPlanet (i);
				if (planet.faction > 0 && planet.faction != 10 && this.CheckSeige (planet) == -1) {
					if (Informations.Instance.GetFaction (planet.faction).factionStatus == 1) {
						List<BiasPoint> sideList = this.GetCircle (planet.point, 1, false);
						for (int j = sideList.Count - 1; j >= 0; j--) {
							if (this.CheckPoint (sideList [j]) && this.GetStrategyPoint (sideList [j]).fleet == null) {
								traceList.Add (planet.id);
								if (planet.faction == Controller.playFaction) {
									traceList.Add (planet.id);
								}
								break;
							}
						}
					}
				}
			}
			// upNum is 0 when no planet qualifies, and the call then ends without placing an ark.
			int upNum = traceList.Count;
			if (upNum > 0) {
				Controller.arkPlanet = traceList [UnityEngine.Random.Range (0, upNum)];
				// The ark leaves three months after arrival; the first stage checks this on a
				// later call.
				Controller.arkLeavingMonth = Controller.month + 3;
				this.PlaceArk ();
				this.CheckArkOrder ();
				Planet arkPlanet = Informations.Instance.GetPlanet (Controller.arkPlanet);
				Faction playerFac = Informations.Instance.GetFaction (Controller.playFaction);
				int leader = playerFac.leader;
				int counsellor = playerFac.GetCounsellor ();
				int marshal = playerFac.GetMarshal ();
				int treasurer = playerFac.GetTreasurer ();
				string leaderTitle = LanguageCollect.Instance.GetMenuName (playerFac.leaderTitle);
				string planetName = LanguageCollect.Instance.GetMenuName (arkPlanet.name);
				if (arkPlanet.faction == Controller.playFaction) {
					// The full scene plays once, guarded and then recorded by history event 42.
					// Later arrivals on the player's planets get a single counsellor line.
					if (!Controller.historyEvents [42]) {
						eventShow.gameObject.SetActive (true);
						yield return StartCoroutine (this.dialogueCtrl.eventShow.Show (Controller.playFaction, leader, counsellor, marshal, treasurer, 55));
						yield return new WaitForSeconds (0.1f);
						yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (marshal, LanguageCollect.Instance.GetMenuName (5831, leaderTitle, planetName), false));
						yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5832), false));
						yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (marshal, LanguageCollect.Instance.GetMenuName (5833), false));
						yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5834), false));
						yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (55, LanguageCollect.Instance.GetMenuName (5835, leaderTitle), false));
						yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5836), false));
						yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (55, LanguageCollect.Instance.GetMenuName (5837), false));
						yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5838), false));
						yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (55, LanguageCollect.Instance.GetMenuName (5839, planetName), false));
						yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5840), false));
						yield return new WaitForSeconds (0.1f);
						eventShow.gameObject.SetActive (false);
						dialogueCtrl.talkUI.SetActive (false);
						Controller.historyEvents [42] = true;
						RecordController.GainEventCollection (42);
					} else {
						yield return StartCoroutine (this.dialogueCtrl.TalkShort (counsellor, LanguageCollect.Instance.GetMenuName (5841, leaderTitle, planetName), true));
					}
				}
				// A player faction 10 gets its own notice wherever the ark lands, on top of the
				// one above when the host planet is the player's.
				if (Controller.playFaction == 10) {
					yield return StartCoroutine (this.dialogueCtrl.TalkShort (counsellor, LanguageCollect.Instance.GetMenuName (5842, leaderTitle, planetName), true));
				}
			}
		}
	}

	private void CheckArkOrder() {
		// Rolls the ark's stock from the host faction's arkRelationship. arkKnowledge is 200 plus
		// 100 per full ten points of favorability, so favorability 47 gives 200 + 4 * 100 = 600
		// through integer division.
		Planet planet = Informations.Instance.GetPlanet (Controller.arkPlanet);
		Faction belongFac = Informations.Instance.GetFaction (planet.faction);
		Faction arkFac = Informations.Instance.GetFaction (15);
		int favorability = belongFac.arkRelationship;
		Controller.arkKnowledge = 200 + favorability / 10 * 100;
		Controller.isArkKnowledgeSellOut = false;
		List<int> ids = new List<int> ();
		// Blueprint candidates are ark forts and units the host faction cannot build yet. Rank 2
		// always qualifies, rank 3 needs favorability 30, rank 4 needs 70, and any other rank
		// never qualifies.
		for (int i = arkFac.buildableForts.Count - 1; i >= 0; i--) {
			UnitTypeData fortData = Informations.Instance.GetUnitTypeData (arkFac.buildableForts [i]);
			if (!belongFac.buildableForts.Contains (fortData.id)) {
				bool realValid = false;
				switch (fortData.rank) {
				case 2:
					realValid = true;
					break;
				case 3:
					if (favorability >= 30) {
						realValid = true;
					}
					break;
				case 4:
					if (favorability >= 70) {
						realValid = true;
					}
					break;
				default:
					break;
				}
				if (realValid) {
					ids.Add (fortData.id);
				}
			}
		}
		for (int i = arkFac.buildableUnits.Count - 1; i >= 0; i--) {
			UnitTypeData fortData = Informations.Instance.GetUnitTypeData (arkFac.buildableUnits [i]);
			if (!belongFac.buildableUnits.Contains (fortData.id)) {
				bool realValid = false;
				switch (fortData.rank) {
				case 2:
					realValid = true;
					break;
				case 3:
					if (favorability >= 30) {
						realValid = true;
					}
					break;
				case 4:
					if (favorability >= 70) {
						realValid = true;
					}
					break;
				default:
					break;
				}
				if (realValid) {
					ids.Add (fortData.id);
				}
			}
		}
		// With no candidate the blueprint stays 0 and is marked sold out.
		int blueprint = 0;
		int num = ids.Count;
		if (num > 0) {
			blueprint = ids [UnityEngine.Random.Range (0, num)];
		}
		Controller.arkBlueprint = blueprint;
		Controller.isArkBlueprintSellOut = (blueprint <= 0);
		// Integer Random.Range excludes its upper bound, so the skill chip is 1 to 40 below
		// favorability 50 and 1 to 60 from 50 upward.
		if (favorability < 50) {
			Controller.arkSkillchip = UnityEngine.Random.Range (1, 41);
		} else {
			Controller.arkSkillchip = UnityEngine.Random.Range (1, 61);
		}
		Controller.isArkSkillchipSellOut = false;
	}

	private void PlaceArk() {
		// Builds faction 15's fleet under commander 55 on a random fleet-free cell next to the
		// host planet, then creates its map object.
		Planet targetPlanet = Informations.Instance.GetPlanet (Controller.arkPlanet);
		Faction arkFac = Informations.Instance.GetFaction (15);
		Commander captain = Informations.Instance.GetCommander (55);
		// The captain gains one star per 12 months, capped at 10: month 75 gives 6, month 130
		// gives 10.
		int star = Controller.month / 12;
		if (star > 10) {
			star = 10;
		}
		captain.SetStar (star);
		List<BiasPoint> sideList = this.GetCircle (targetPlanet.point, 1, false);
		for (int i = sideList.Count - 1; i >= 0; i--) {
			if (this.GetStrategyPoint (sideList [i]).fleet != null) {
				sideList.RemoveAt (i);
			}
		}
		BiasPoint point = sideList [UnityEngine.Random.Range (0, sideList.Count)];
		Fleet arkFleet = new Fleet (15, 55, point, 0, true);
		arkFac.AddSortFleet (arkFleet);
		GameObject ship = (GameObject)GameObject.Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
		ship.transform.SetParent (this.fleetList, false);
		ship.GetComponent<MapFleetController> ().fleet = arkFleet;
		arkFleet.controller = ship.GetComponent<MapFleetController> ();
		BiasPoint inPoint = arkFleet.point;
		ship.GetComponent<Transform>().localPosition = this.PointtoPos (inPoint);
		// Registering the fleet on its strategy point makes the cell count as occupied in later
		// placement checks.
		this.strategyPoints [inPoint.x, inPoint.y].fleet = arkFleet;
		// Clamps each unit's power and energy to their maxima.
		for (int i = 0; i < arkFleet.units.Count; i++) {
			Unit unit = arkFleet.units [i];
			if (unit.power > unit.PowerMax) {
				unit.power = unit.PowerMax;
			}
			if (unit.energy > unit.EnergyMax) {
				unit.energy = unit.EnergyMax;
			}
		}
		ship.GetComponent<MapFleetController> ().Show ();
	}

	public int GetCapital(int factionId) {
		// A player capital that is already set is kept. Otherwise the planet with the highest
		// score wins, where the score is the summed production maxima scaled by a feature bonus.
		Faction fac = Informations.Instance.GetFaction (factionId);
		if (fac.capital > 0 && factionId == Controller.playFaction) {
			return fac.capital;
		}
		int capital = 0;
		int capitalStarValue = 0;
		for (int i = fac.planets.Count - 1; i >= 0; i--) {
			Planet Planet = Informations.Instance.GetPlanet (fac.planets [i]);
			int starValue = Planet.ArmProductionMax + Planet.ShipProductionMax;
			double rate = 1d;
			// Features 12 to 20 add between 5% and 30%. For example, 200 production on feature 12
			// scores (int)(200 * 1.3) = 260.
			if (Planet.feature == 12) {
				rate += 0.3;
			} else if (Planet.feature == 13) {
				rate += 0.05;
			} else if (Planet.feature == 14) {
				rate += 0.05;
			} else if (Planet.feature == 15) {
				rate += 0.1;
			} else if (Planet.feature == 16) {
				rate += 0.3;
			} else if (Planet.feature == 17) {
				rate += 0.1;
			} else if (Planet.feature == 18) {
				rate += 0.15;
			} else if (Planet.feature == 19) {
				rate += 0.1;
			} else if (Planet.feature == 20) {
				rate += 0.1;
			}
			starValue = (int)(starValue * rate);
			// A planet for which CheckSeige returns above -1 scores 1, so it is picked only when
			// no other planet scores more than 1.
			if (this.CheckSeige (Planet) > -1) {
				starValue = 1;
			}
			if (starValue > capitalStarValue) {
				capitalStarValue = starValue;
				capital = Planet.id;
			}
		}
		// If every planet scored 0, or the faction has none, the faction's greatest planet is
		// used.
		if (capital == 0) {
			capital = fac.GetGreatestPlanet ();
		}
		return capital;
	}

	public void PlaceCustomFleet() {
		// For each status 1 faction from index 1 to factionNum - 1, every fleet whose commander is
		// 220 or higher goes to the capital. If that cell holds a fleet, GetCircle rings of
		// growing radius are searched for the first free cell.
		for (int i = 1; i < Informations.factionNum; i++) {
			Faction faction = Informations.Instance.GetFaction (i);
			if (faction.factionStatus == 1) {
				for (int j = 0; j < faction.fleets.Count; j++) {
					Fleet fleet = faction.fleets [j];
					if (fleet.commander >= 220) {
						BiasPoint point = Informations.Instance.GetPlanet (this.GetCapital (faction.id)).point;
						if (this.GetStrategyPoint (point).fleet != null) {
							bool havePlace = false;
							int factor = 1;
							while (!havePlace) {
								List<BiasPoint> sideList = this.GetCircle (point, factor, false);
								for (int m = 0; m < sideList.Count; m++) {
									BiasPoint trablePoint = sideList [m];
									if (this.GetStrategyPoint (trablePoint).fleet == null) {
										point = trablePoint;
										havePlace = true;
										break;
									}
								}
								factor++;
							}
						}
						GameObject ship = (GameObject)GameObject.Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
						ship.transform.SetParent (this.fleetList, false);
						ship.GetComponent<MapFleetController> ().fleet = fleet;
						fleet.controller = ship.GetComponent<MapFleetController> ();
						// The map object, the fleet's point and lost flag, and the strategy point
						// are all set here, so the map and the fleet agree on the position.
						fleet.point = point;
						fleet.lost = 0; 
						ship.GetComponent<Transform>().localPosition = this.PointtoPos (fleet.point);
						this.GetStrategyPoint (fleet.point).fleet = fleet;
						ship.GetComponent<MapFleetController> ().Show ();
					}
				}
			}
		}
	}

	public IEnumerator ICustomFactionStart() {
		// Plays the opening for the player's custom faction on customPlanet: event music, the
		// event panel, then four lines chosen by factionSide 1 to 7. Any other side shows the
		// panel with no lines. The panel and the talk UI are hidden at the end.
		Faction player = Informations.Instance.GetFaction (Controller.playFaction);
		string planetName = LanguageCollect.Instance.GetMenuName (Informations.Instance.GetPlanet (player.customPlanet).name);
		string leaderName = LanguageCollect.Instance.GetMenuName (Informations.Instance.GetCommander (player.leader).name);
		string leaderTitle = LanguageCollect.Instance.GetMenuName (player.leaderTitle);
		string playerName = LanguageCollect.Instance.GetMenuName (player.name);
		SoundController.Instance.PlayBackgroundMusic ("Music/Event");
		yield return new WaitForSeconds (0.2f);
		eventShow.gameObject.SetActive (true);
		yield return StartCoroutine (this.dialogueCtrl.eventShow.Show (Controller.playFaction, player.leader, player.GetCounsellor (), player.GetMarshal (), player.GetTreasurer (), 0));
		switch (player.factionSide) {
		case 1:
			yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6211, planetName), false));
			yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (player.leader, LanguageCollect.Instance.GetMenuName (6212), false));
			yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (player.GetCounsellor (), LanguageCollect.Instance.GetMenuName (6213, leaderTitle), false));
			yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6214, planetName, leaderName, playerName), true));
			break;
		case 2:
			yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6215, planetName, leaderName), false));
			yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (player.GetCounsellor (), LanguageCollect.Instance.GetMenuName (6216, leaderName), false));
			yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (player.leader, LanguageCollect.Instance.GetMenuName (6217, planetName), false));
			yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6218, planetName, leaderName, playerName), true));
			break;
		case 3:
			yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6219, leaderName, planetName), false));
			yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (player.leader, LanguageCollect.Instance.GetMenuName (6220, planetName), false));
			yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (player.GetCounsellor (), LanguageCollect.Instance.GetMenuName (6221, leaderTitle), false));
			yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6222, planetName, playerName), true));
			break;
		case 4:
			yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6223, playerName, leaderName, planetName), false));
			yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (player.GetCounsellor (), LanguageCollect.Instance.GetMenuName (6224), false));
			yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (player.leader, LanguageCollect.Instance.GetMenuName (6225, planetName, playerName), false));
			yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6226, playerName, planetName), true));
			break;
		case 5:
			yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6227, planetName), false));
			yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (player.GetCounsellor (), LanguageCollect.Instance.GetMenuName (6228), false));
			yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (player.leader, LanguageCollect.Instance.GetMenuName (6229, planetName), false));
			yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6230, planetName, playerName), true));
			break;
		case 6:
			yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6231, planetName), false));
			yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (player.GetCounsellor (), LanguageCollect.Instance.GetMenuName (6232), false));
			yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (player.leader, LanguageCollect.Instance.GetMenuName (6233), false));
			yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6234, planetName), true));
			break;
		case 7:
			yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6235, planetName, leaderName), false));
			yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (player.GetCounsellor (), LanguageCollect.Instance.GetMenuName (6236, leaderTitle), false));
			yield return StartCoroutine (this.dialogueCtrl.RoomTalkShort (player.leader, LanguageCollect.Instance.GetMenuName (6237), false));
			yield return StartCoroutine (this.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6238, planetName, playerName), true));
			break;
		}

		yield return new WaitForSeconds (0.1f);
		eventShow.gameObject.SetActive (false);
		dialogueCtrl.talkUI.SetActive (false);
		yield return new WaitForSeconds (0.2f);
	}
}
