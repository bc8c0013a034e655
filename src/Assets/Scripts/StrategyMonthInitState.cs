/*
 * Carries the strategy game from one month to the next. Enter clears the wait fields and starts
 * MonthInit, which advances the month and walks each faction index through elimination, diplomacy
 * timers, income, research countdowns, and planet and random-event checks. It then processes
 * planets, rogue commanders and the player's fleets, shows the monthly report, saves to slot 0 and
 * switches to StrategyMainState. Steps that need the player (report, level-up panel, hire panel,
 * two-button choices) pause the coroutine by polling the isReport, isCheck, waitingRogue and
 * answer fields; button listeners clear these, and Update also clears the report, level-up and
 * choice waits on a right click. Battles started by fleets with a grudge go through the static
 * BattleController fields and a BattleReport on Informations, which AutoBattleCheckBattleReport
 * applies and then clears.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;
using Rewired;
using RL2012;

/// <summary>
/// Reaches the map, dialogue, report, hire and level-up controllers through owner, and the game
/// data through the Informations and Controller statics. Methods here pass each other only ids and
/// read or write that shared state directly, so the order in which MonthInit calls them decides
/// what each one sees.
/// </summary>
public class StrategyMonthInitState : StrategyState
{
	/// <summary>
	/// Index in Informations.Instance.rogueList of the rogue whose hire panel is open, or -1 when
	/// none is. CheckRougeCommander sets it and polls until it drops below 0. IRecruit removes the
	/// list entry at this index, while IRelease leaves the entry in place; both then reset the
	/// field to -1.
	/// </summary>
	private int waitingRogue;
	/// <summary>
	/// True while IReportShow waits for the monthly report to be closed; the OK listener and a
	/// right click in Update both set it back to false.
	/// </summary>
	private bool isReport;
	/// <summary>
	/// Choice for the current two-button event: -1 while waiting for the player, 1 for OK and 0 for
	/// cancel. For AI factions the events write a random 0 or 1 here instead of waiting, so the
	/// same field drives both paths.
	/// </summary>
	private int answer;
	/// <summary>
	/// True while ILevelUpUI waits for the level-up panel's OK button; cleared by that button's
	/// listener or by a right click.
	/// </summary>
	private bool isCheck;
	/// <summary>
	/// Clears all four wait fields before the month starts, so Update does not click a button for a
	/// wait left over from an earlier run. It also turns off camera control and marks no faction as
	/// acting (-1), then launches MonthInit, which ends by changing to StrategyMainState itself.
	/// </summary>
	public override void Enter()
	{
		base.Enter ();
		waitingRogue = -1;
		isReport = false;
		isCheck = false;
		answer = 0;
		owner.isCamControll = false;
		Controller.actingFaction = -1;
		StartCoroutine (MonthInit ());
	}

	public override void Exit()
	{
		base.Exit ();
	}

	/// <summary>
	/// Gives the right mouse button (Rewired action MouseRightButton of player 0) the meaning of
	/// whichever button the coroutines are waiting on. The checks run in the order answer, report,
	/// level-up, and each returns after handling one press, so a single press never closes two
	/// waits in the same frame.
	/// </summary>
	void Update()
	{
		if (answer == -1)
		{
			if (ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton")) {
				// Clicking cancel runs its listener, which writes 0; the field is also written
				// here directly so the waiting loop in ICheckRandomEvents ends on the next frame.
				owner.dialogueCtrl.cancelButton.GetComponent<CommonButton> ().Click ();
				answer = 0;
				return;
			}
		}
		if (isReport)
		{
			if (ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton")) {
				// Presses the report's OK button the same way a left click would, and clears
				// isReport so IReportShow leaves its polling loop.
				owner.reportCtrl.OKButton.GetComponent<CommonButton> ().Click ();
				isReport = false;
				return;
			}
		}
		if (isCheck)
		{
			if (ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton")) {
				// Same pattern for the commander level-up panel opened by ILevelUpUI.
				owner.commanderLevelUpCtrl.okButton.GetComponent<CommonButton> ().Click ();
				isCheck = false;
				return;
			}
		}
	}

	/// <summary>
	/// Runs the whole month change in a fixed order: month counter and prices, a pass over every
	/// faction index, a pass over planets 1 to planetNum, alien rogue timers, then the player-only
	/// steps (rogues, fleets, report, save) and the switch back to StrategyMainState. Each yield on
	/// a nested coroutine waits for its dialogue or animation to finish before the next faction or
	/// planet is touched.
	/// </summary>
	IEnumerator MonthInit()
	{
		// Incremented first, so the AI income formulas below and the eligibility test in
		// CheckRougeCommander already see the new month.
		Controller.month++;

		// Called once per month, before any faction is processed.
		owner.ModfiySuppliesPrice ();

		// Index 0 is included here, while the AI hiring search in CheckRougeCommander starts its
		// faction loop at 1.
		for (int i = 0; i < Informations.factionNum; i++) {
			Faction faction = Informations.Instance.GetFaction (i);
			// A status 1 faction that has lost its last planet is eliminated. Each fleet's
			// commander loses its imperial rank slot, the fleet is destroyed, diplomacy is ended
			// and the status becomes -1, so the later steps in this iteration that are guarded by
			// statuses 1 to 4 skip it.
			if (faction.factionStatus == 1) {
				if (faction.planets.Count == 0) {
					int j;
					// Walks the fleet list from the end so the index stays valid if IFleetDestory
					// takes the fleet out of faction.fleets; the Clear after the loop empties the
					// list either way.
					for (j = faction.fleets.Count - 1; j >= 0; j--) {
						Fleet fleet = faction.fleets [j];
						// Only the first rank slot holding this commander is cleared, then the
						// search stops.
						for (int k = 0; k < Informations.rankNum; k++) {
							if (Informations.Instance.imperialRanks [k] == fleet.commander) {
								Informations.Instance.imperialRanks [k] = 0;
								break;
							}
						}
						yield return StartCoroutine (owner.IFleetDestory (fleet, new List<int> (), false));
					}
					faction.fleets.Clear ();
					faction.DiplomacyDie ();
					faction.factionStatus = -1;
				}
			}
			// A faction whose suzerain has reached status -1 loses that link; the field is set to
			// -1, not 0.
			if (faction.suzerain > 0) {
				if (Informations.Instance.GetFaction (faction.suzerain).factionStatus == -1) {
					faction.suzerain = -1;
				}
			}

			// For each other faction index, the peace counter drops by one and stops at 0, and the
			// diplomacyOver flag is cleared for the new month.
			for (int j = 0; j < Informations.factionNum; j++) {
				if (faction.peaceTime [j] > 0) {
					faction.peaceTime [j]--;
				}
				faction.diplomacyOver [j] = false;
			}

			// The boolean passed is true for AI factions and false for the player's faction.
			faction.CheckLearningPoint (faction.id != Controller.playFaction);
			faction.CheckPrestige (faction.id != Controller.playFaction);
			faction.CheckInfluence ();
			// Monthly production counters and the trade usage count start again from 0.
			faction.skillChipProduced = 0;
			faction.bioChipProduced = 0;
			faction.tradingTimeUsed = 0;

			// All 80 revolution action flags are cleared for the new month.
			for (int j = 0; j < 80; j++) {
				faction.revolutionActionsOver [j] = false;
			}

			// Statuses 1 and 3 run the planet economy. Planets are visited from the last index
			// down, and each planet's rebellion check finishes, including its dialogue, before the
			// next planet starts.
			if (faction.factionStatus == 1 || faction.factionStatus == 3) {
				for (int j = faction.planets.Count - 1; j >= 0; j--) {
					Planet planet = Informations.Instance.GetPlanet (faction.planets [j]);
					planet.MonthLearning ();
					planet.MonthAlienKnowledge ();
					planet.MonthGoldTax ();
					planet.MonthSupplyTax ();
					planet.MonthLaobor ();
					planet.MonthDefense ();
					planet.controller.Show ();

					// Auto-upgrade applies only to the player's planets and only when
					// Controller.isAutoUpgrate is set.
					if (faction.id == Controller.playFaction) {
						if (Controller.isAutoUpgrate) {
							planet.AutoUpgrade();
						}
					}

					// A commander orbiting the planet gains Admin / 3 experience with integer
					// division: Admin 50 gives 16, and Admin 2 gives 0. A GetOrbitFleet result of
					// 0 or less skips the reward.
					int orbitFleet = planet.GetOrbitFleet ();
					if (orbitFleet > 0) {
						Commander commander = Informations.Instance.GetCommander (orbitFleet);
						commander.GetCommanderExp (commander.Admin / 3);
					}
					planet.MonthResistance();

					// Ship and arm production counters reset after the monthly steps, so they
					// count again from 0.
					planet.shipProduced = 0;
					planet.armProduced = 0;

					// Awaited per planet, so a rebellion's fleets and dialogue exist before the
					// next planet is taxed.
					yield return StartCoroutine (ICheckPlanetRebel (planet.id));
				}
			}
			// Status 2 factions earn lifeGene instead of gold and supply. For the player, the base
			// amount is scaled by playerEconomicsLevel: level 1 doubles it, level 2 quadruples it,
			// and any other value leaves baseGene unchanged.
			if (faction.factionStatus == 2) {
				int resource = Informations.baseGene;
				if (Controller.playerEconomicsLevel == 1) {
					resource = Informations.baseGene * 2;
				}  else if (Controller.playerEconomicsLevel == 2) {
					resource = Informations.baseGene * 4;
				}

				// AI factions replace that value with a month-driven formula. The month is capped
				// at 90, giving month * 20 + baseGene, which is doubled at AIEconomicsLevel 1 and
				// quadrupled at 2. For example, month 120 counts as 90, giving 1800 + baseGene, or
				// (1800 + baseGene) * 4 at level 2.
				if (faction.id != Controller.playFaction) {
					int month = Controller.month;
					if (month > 90) {
						month = 90;
					}
					resource = month * 20 + Informations.baseGene;
					if (Controller.AIEconomicsLevel == 1) {
						resource = (month * 20 + Informations.baseGene) * 2;
					} else if (Controller.AIEconomicsLevel == 2) {
						resource = (month * 20 + Informations.baseGene) * 4;
					}
				}

				// Each available policy with effectType 30 adds its parameter1 after the level
				// scaling, so these bonuses are never multiplied.
				List<Policy> NonStandardPolicys = faction.GetAvailablePolicys ();
				if (NonStandardPolicys.Count > 0) {
					for (int j = NonStandardPolicys.Count - 1; j >= 0; j--) {
						Policy policy = NonStandardPolicys [j];
						if (policy.effectType == 30) {
							resource += policy.parameter1;
						}
					}
				}

				// eventGene only collects the player's amount, for the monthly report shown by
				// IReportShow.
				faction.lifeGene += resource;
				if (faction.id == Controller.playFaction) {
					Informations.Instance.eventGene += resource;
				}
			} else {
				// Every status other than 2 earns gold and supply here; the player's base values
				// use the same 1x, 2x and 4x scaling by playerEconomicsLevel.
				int planetGold = Informations.baseGold;
				int planetSupply = Informations.baseSupply;
				if (Controller.playerEconomicsLevel == 1) {
					planetGold = Informations.baseGold * 2;
					planetSupply = Informations.baseSupply * 2;
				}  else if (Controller.playerEconomicsLevel == 2) {
					planetGold = Informations.baseGold * 4;
					planetSupply = Informations.baseSupply * 4;
				}

				// For AI factions, the capped month is scaled by planet count before use: 5 or
				// fewer planets halve it, 6 to 9 planets multiply it by planetNum * 0.1, and 10 or
				// more keep it whole. For example, month 40 with 7 planets gives (int)(40 * 7 *
				// 0.1) = 28, so gold 280 + baseGold and supply 560 + baseSupply before the
				// AIEconomicsLevel multiplier.
				if (faction.id != Controller.playFaction) {
					int month = Controller.month;
					if (month > 90) {
						month = 90;
					}
					int planetNum = faction.planets.Count;
					if (planetNum <= 5) {
						month = (int)(month * 0.5);
					} else if (planetNum < 10) {
						month = (int)(month * planetNum * 0.1);
					}
					planetGold = month * 10 + Informations.baseGold;
					planetSupply = month * 20 + Informations.baseSupply;
					if (Controller.AIEconomicsLevel == 1) {
						planetGold = (month * 10 + Informations.baseGold) * 2;
						planetSupply = (month * 20 + Informations.baseSupply) * 2;
					} else if (Controller.AIEconomicsLevel == 2) {
						planetGold = (month * 10 + Informations.baseGold) * 4;
						planetSupply = (month * 20 + Informations.baseSupply) * 4;
					}
				}

				faction.gold += planetGold;
				faction.supply += planetSupply;

				// Salary is charged after income has been added; no lower bound is applied to gold
				// here.
				int upkeepGold = faction.GetSalary();
				faction.gold -= upkeepGold;

				// The player's figures go to the report accumulators. salaryGold is decreased, so
				// it holds the salary as a negative amount.
				if (faction.id == Controller.playFaction) {
					Informations.Instance.planetGold += planetGold;
					Informations.Instance.planetSupply += planetSupply;
					Informations.Instance.salaryGold -= upkeepGold;
				}
			}

			// Only status 1 factions have investment reports, mission deadlines and, for
			// factionSide 7, planet agents processed; missions are checked for the player only.
			if (faction.factionStatus == 1) {
				yield return StartCoroutine (owner.IReportInvest (faction));

				yield return StartCoroutine (owner.ICheckMissionTime (faction));

				if (faction.id == Controller.playFaction) {
					owner.CheckMissions (faction);
				}

				// Each planet holding an agent of this faction loses that agent with a 15 percent
				// chance (Random.Range(0, 100) below 15). planetAgents is indexed from 0, so index
				// j belongs to planet id j + 1.
				if (faction.factionSide == 7) {
					for (int j = 0; j < Informations.planetNum; j++) {
						if (faction.planetAgents [j]) {
							int planetId = j + 1;
							Planet planet = Informations.Instance.GetPlanet (planetId);
							if (UnityEngine.Random.Range (0, 100) < 15) {
								faction.planetAgents [j] = false;
								// The loss is announced only when it concerns the player. For the
								// player's own agents, the player's counsellor speaks text 5613;
								// when another faction's agent leaves a player planet, the
								// counsellor of the planet's owner speaks text 5620.
								if (faction.id == Controller.playFaction) {
									yield return StartCoroutine (owner.dialogueCtrl.TalkShort (faction.GetCounsellor (), LanguageCollect.Instance.GetMenuName (5613, LanguageCollect.Instance.GetMenuName (planet.name)), true));
								} else if (planet.faction == Controller.playFaction) {
									Faction allyFaction = Informations.Instance.GetFaction (planet.faction);
									yield return StartCoroutine (owner.dialogueCtrl.TalkShort (allyFaction.GetCounsellor (), LanguageCollect.Instance.GetMenuName (5620, LanguageCollect.Instance.GetMenuName (planet.name), LanguageCollect.Instance.GetMenuName (faction.name)), true));
								}
							}
						}
					}
				}
			}

			// Walks the 24 policy slots. learned 1 marks a policy being studied, whose
			// learningTime drops by one per month. At 0 or below it becomes learned 2 and the
			// faction gains needTime * 2 prestige, so a policy with needTime 6 gives 12.
			for (int j = 0; j < 24; j++) {
				if (faction.policyStatus [j].learned == 1) {
					faction.policyStatus [j].learningTime--;
					if (faction.policyStatus [j].learningTime <= 0) {
						faction.policyStatus [j].learned = 2;
						// The policy is looked up by the faction's policy table id and the 1-based
						// slot number.
						Policy policy = Informations.Instance.GetPolicy (faction.policyId, j + 1);

						int xpCount = policy.needTime * 2;
						faction.ModifyPrestige (xpCount);

						if (faction.id == Controller.playFaction) {
							string speak = LanguageCollect.Instance.GetMenuName (531, LanguageCollect.Instance.GetMenuName (policy.name));
							// factionSide 10 uses its own completion texts, 3410 and 3409, in
							// place of 531 and 3408.
							if (faction.factionSide == 10) {
								speak = LanguageCollect.Instance.GetMenuName (3410, LanguageCollect.Instance.GetMenuName (policy.name));
							}
							string speak2 = LanguageCollect.Instance.GetMenuName (3340, xpCount.ToString ());
							// An effectType 1 policy unlocks unit type parameter1 unless that type
							// is already buildable as a fort or a unit. The player sees a
							// blueprint report with the unit line appended after a line break;
							// other factions just get the unit added without dialogue.
							if (policy.effectType == 1 && !faction.buildableForts.Contains (policy.parameter1) && !faction.buildableUnits.Contains (policy.parameter1)) {
								speak = LanguageCollect.Instance.GetMenuName (531, LanguageCollect.Instance.GetMenuName (policy.name)) + "\r\n" + LanguageCollect.Instance.GetMenuName (3408, LanguageCollect.Instance.GetMenuName (Informations.Instance.GetUnitTypeData (policy.parameter1).name));
								if (faction.factionSide == 10) {
									speak = LanguageCollect.Instance.GetMenuName (3410, LanguageCollect.Instance.GetMenuName (policy.name)) + "\r\n" + LanguageCollect.Instance.GetMenuName (3409, LanguageCollect.Instance.GetMenuName (Informations.Instance.GetUnitTypeData (policy.parameter1).name));
								}
								faction.AddBuildableUnits (policy.parameter1);
								yield return StartCoroutine (owner.dialogueCtrl.ReportBlueprint (faction.leader, policy.parameter1, speak));
							} else {
								yield return StartCoroutine (owner.dialogueCtrl.TalkShort (faction.leader, speak, false));
							}
							// The prestige message is shown only while the player's faction has
							// status 1.
							if (faction.factionStatus == 1) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (speak2, true));
							}
						} else {
							if (policy.effectType == 1 && !faction.buildableForts.Contains (policy.parameter1) && !faction.buildableUnits.Contains (policy.parameter1)) {
								faction.AddBuildableUnits (policy.parameter1);
							}
						}
					}
				}
			}

			// Alien studies follow the same countdown, prestige reward and unit unlock as
			// policies, read from policy table 13, without the factionSide 10 texts.
			if (faction.alienUnlocked) {
				for (int j = 0; j < 24; j++) {
					if (faction.alienStudyStatus [j].learned == 1) {
						faction.alienStudyStatus [j].learningTime--;
						if (faction.alienStudyStatus [j].learningTime <= 0) {
							faction.alienStudyStatus [j].learned = 2;
							Policy policy = Informations.Instance.GetPolicy (13, j + 1);

							int xpCount = policy.needTime * 2;
							faction.ModifyPrestige (xpCount);

							if (faction.id == Controller.playFaction) {
								string speak = LanguageCollect.Instance.GetMenuName (532, LanguageCollect.Instance.GetMenuName (policy.name));
								string speak2 = LanguageCollect.Instance.GetMenuName (3340, xpCount.ToString ());
								if (policy.effectType == 1 && !faction.buildableForts.Contains (policy.parameter1) && !faction.buildableUnits.Contains (policy.parameter1)) {
									speak = LanguageCollect.Instance.GetMenuName (532, LanguageCollect.Instance.GetMenuName (policy.name)) + "\r\n" + LanguageCollect.Instance.GetMenuName (3408, LanguageCollect.Instance.GetMenuName (Informations.Instance.GetUnitTypeData (policy.parameter1).name));
									faction.AddBuildableUnits (policy.parameter1);
									yield return StartCoroutine (owner.dialogueCtrl.ReportBlueprint (faction.leader, policy.parameter1, speak));
								} else {
									yield return StartCoroutine (owner.dialogueCtrl.TalkShort (faction.leader, speak, false));
								}
								if (faction.factionStatus == 1) {
									yield return StartCoroutine (owner.dialogueCtrl.EventShort (speak2, true));
								}
							} else {
								if (policy.effectType == 1 && !faction.buildableForts.Contains (policy.parameter1) && !faction.buildableUnits.Contains (policy.parameter1)) {
									faction.AddBuildableUnits (policy.parameter1);
								}
							}
						}
					}
				}
			}

			// Random story events are checked only for status 1 factions, and the ark check only
			// for status 4; both may open dialogues and, for the player, wait for choices.
			if (faction.factionStatus == 1) {
				yield return StartCoroutine (ICheckRandomEvents (faction.id));
			}

			if (faction.factionStatus == 4) {
				yield return StartCoroutine (owner.ICheckArk ());
			}

			// For statuses 1 to 3, each fleet on the map (lost 0) whose commander has fewer than
			// 10 stars and at least commanderStarTable[star] experience gets one AIGetLevelUp
			// call, with no panel. This includes the player's fleets.
			if (faction.factionStatus >= 1 && faction.factionStatus <= 3) {
				for (int j = 0; j < faction.fleets.Count; j++) {
					if (faction.fleets [j].lost == 0) {
						Commander commander = Informations.Instance.GetCommander (faction.fleets [j].commander);
						if (commander.star < 10 && commander.exp >= Informations.commanderStarTable [commander.star]) {
							commander.AIGetLevelUp ();
						}
					}
				}
			}

			// Called for every faction index at the end of its iteration, whatever its status.
			owner.FactionFleetOut (faction.id);
		}

		// Second pass over planets, by id from 1 to planetNum.
		for (int i = 1; i <= Informations.planetNum; i++) {
			int planetId = i;

			Planet planet = Informations.Instance.GetPlanet (planetId);
			// Culture 8 planets roll for space worms only until history event 40 has been
			// recorded, which ICheckRandomEvents sets.
			if (planet.culture == 8) {
				if (!Controller.historyEvents [40]) {
					yield return StartCoroutine (ICheckSpaceWorms (planetId));
				}
			}

			// A wasteland planet is taken from its owner: removed from the owner's planet list if
			// present, and set to faction 0.
			if (planet.isWasteland) {
				if (planet.faction > 0) {
					Faction faction = Informations.Instance.GetFaction (planet.faction);
					if (faction.planets.Contains (planetId)) {
						faction.planets.Remove (planetId);
					}
					planet.faction = 0;
				}
			}
		}

		// Each alien rogue entry's month counter drops by one and stops at 0.
		if (Informations.Instance.alienRogueList.Count > 0) {
			for (int i = Informations.Instance.alienRogueList.Count, j = 0; j < i; j++) {
				if (Informations.Instance.alienRogueList [j].month > 0) {
					Informations.Instance.alienRogueList [j].month--;
				}
			}
		}

		// From here on, only the player's faction is handled.
		Faction playFaction = Informations.Instance.GetFaction (Controller.playFaction);

		// The background track is chosen by the player's factionSide, as
		// Music/FactionSide<side>Strategy.
		SoundController.Instance.PlayBackgroundMusic ("Music/FactionSide" + playFaction.factionSide + "Strategy");

		// Rogue hiring runs before IPlayerFleetInit, so a fleet hired this month with lost = 1 is
		// counted down to 0 and placed on the map in the same month.
		yield return StartCoroutine (CheckRougeCommander ());

		yield return StartCoroutine (IPlayerFleetInit ());

		// For factionSide 2, a new proposal list is built only when no proposal is current
		// (commanderId 0).
		if (playFaction.factionSide == 2) {
			if (playFaction.currentProposal.commanderId == 0) {
				playFaction.proposals = playFaction.GetProposalList ();
			}
		}

		// The report comes after all of the month's income and upkeep have been booked, and
		// IReportShow zeroes the accumulators before returning, so the save below stores them
		// empty.
		yield return StartCoroutine (IReportShow ());

		// Started without yield, so the autosave tip is on screen while the save runs.
		StartCoroutine (IAutoSaveShow ());

		yield return new WaitForSeconds (0.2f);

		// Slot 0 is written after 0.2 seconds, while the 0.8 second tip is still visible.
		RecordController.SaveGame (0);

		yield return new WaitForSeconds (0.2f);

		// Fleets and planets are rebuilt from the data changed during the month before control
		// returns to StrategyMainState.
		owner.CreateFleets ();
		owner.CreatePlanets ();

		owner.ChangeState<StrategyMainState> ();
	}

	/// <summary>
	/// Shows tip 3934 for 0.8 seconds, then hides tipBack.
	/// </summary>
	IEnumerator IAutoSaveShow()
	{
		owner.ShowTip (3934);
		yield return new WaitForSeconds (0.8f);
		owner.tipBack.SetActive (false);
	}

	/// <summary>
	/// The treasurer opens the report (text 3419 instead of 104 for status 2), and the report panel
	/// is shown. The coroutine then waits until isReport is cleared by OK or by a right click.
	/// After that, every monthly accumulator is reset and the treasurer gives a closing remark
	/// chosen from the faction's stock.
	/// </summary>
	IEnumerator IReportShow()
	{
		Faction playFaction = Informations.Instance.GetFaction (Controller.playFaction);
		string speak = LanguageCollect.Instance.GetMenuName (104, LanguageCollect.Instance.GetMenuName (playFaction.leaderTitle));
		if (playFaction.factionStatus == 2) {
			speak = LanguageCollect.Instance.GetMenuName (3419);
		}
		yield return StartCoroutine (owner.dialogueCtrl.TalkShort (playFaction.GetTreasurer (), speak, true));
		yield return new WaitForSeconds (0.2f);
		owner.reportCtrl.gameObject.SetActive (true);
		yield return StartCoroutine (owner.reportCtrl.Show ());
		yield return new WaitForSeconds (0.2f);
		// The listener is added before isReport is set and removed after the wait, so OK handlers
		// do not pile up across months.
		owner.reportCtrl.OKButton.onClick.AddListener (() => {
			isReport = false;
			return;
		});
		isReport = true;
		while (isReport) {
			yield return 0;
		}
		owner.reportCtrl.OKButton.onClick.RemoveAllListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds (0.2f);
		owner.reportCtrl.gameObject.SetActive (false);

		// Accumulators are zeroed only after the panel closes, so the report covers everything
		// booked since the previous report, including this month's income added earlier in
		// MonthInit.
		Informations.Instance.planetGold = 0;
		Informations.Instance.manageGold = 0;
		Informations.Instance.recruitGold = 0;
		Informations.Instance.salaryGold = 0;
		Informations.Instance.retrieveGold = 0;
		Informations.Instance.diplomacyGold = 0;
		Informations.Instance.eventGold = 0;
		Informations.Instance.tradeGold = 0;
		Informations.Instance.investGold = 0;
		Informations.Instance.revolutionGold = 0;

		Informations.Instance.planetSupply = 0;
		Informations.Instance.recruitSupply = 0;
		Informations.Instance.upkeepSupply = 0;
		Informations.Instance.disbandSupply = 0;
		Informations.Instance.trainSupply = 0;
		Informations.Instance.diplomacySupply = 0;
		Informations.Instance.eventSupply = 0;
		Informations.Instance.tradeSupply = 0;

		Informations.Instance.battleGene = 0;
		Informations.Instance.planetGene = 0;
		Informations.Instance.policyGenen = 0;
		Informations.Instance.breedingGene = 0;
		Informations.Instance.upkeepGene = 0;
		Informations.Instance.disbandGene = 0;
		Informations.Instance.trainGene = 0;
		Informations.Instance.eventGene = 0;

		Informations.Instance.essenceGet = 0;
		Informations.Instance.essenceSpent = 0;

		string leaderSpeak = "";
		// For statuses 1 and 3 the remark is chosen in order: both stocks at 10000 or more give
		// 105, then supply below 100 gives 109, supply below 2000 gives 108, gold below 2000 gives
		// 107, and anything else gives 106. Supply is tested before gold, so gold 1500 with supply
		// 1500 gives 108.
		if (playFaction.factionStatus == 1 || playFaction.factionStatus == 3) {
			if (playFaction.gold >= 10000 && playFaction.supply >= 10000) {
				leaderSpeak = LanguageCollect.Instance.GetMenuName(105, LanguageCollect.Instance.GetMenuName(playFaction.leaderTitle));
			}
			else if (playFaction.supply < 100) {
				leaderSpeak = LanguageCollect.Instance.GetMenuName(109, LanguageCollect.Instance.GetMenuName(playFaction.leaderTitle));
			}
			else if (playFaction.supply < 2000) {
				leaderSpeak = LanguageCollect.Instance.GetMenuName(108, LanguageCollect.Instance.GetMenuName(playFaction.leaderTitle));
			}
			else if (playFaction.gold < 2000) {
				leaderSpeak = LanguageCollect.Instance.GetMenuName(107, LanguageCollect.Instance.GetMenuName(playFaction.leaderTitle));
			} 
			else {
				leaderSpeak = LanguageCollect.Instance.GetMenuName(106, LanguageCollect.Instance.GetMenuName(playFaction.leaderTitle));
			}
		} else if (playFaction.factionStatus == 2) {
			// Status 2 has one fixed remark, 3420.
			leaderSpeak = LanguageCollect.Instance.GetMenuName(3420);
		}
		yield return StartCoroutine (owner.dialogueCtrl.TalkShort (playFaction.GetTreasurer (), leaderSpeak, true));
	}

	/// <summary>
	/// Walks rogueList from the end and considers only entries whose month is before the current
	/// month. The player is offered at most one rogue per month. An entry that fails the player's
	/// roll, or that comes after the player's offer, may instead go to an AI faction with a 15
	/// percent chance.
	/// </summary>
	IEnumerator CheckRougeCommander()
	{
		if (Informations.Instance.rogueList.Count > 0) {
			// Set once the player has had an offer this month, or when the player's faction has
			// status 2; after that, only the AI branch runs for the remaining entries.
			bool playerCheck = false;
			// Going from the end keeps the indices of unvisited entries valid when an entry is
			// removed, which matters because IRecruit removes by the stored index.
			for (int j = Informations.Instance.rogueList.Count - 1; j >= 0; j--) {
				if (Informations.Instance.rogueList [j].month < Controller.month) {
					int rougeIndex = j;
					int rouge = Informations.Instance.rogueList [j].id;
					Commander rougeCommander = Informations.Instance.GetCommander (rouge);
					// Player hire chance by fleet count: 4 or fewer fleets 60, 5 fleets 50, 6
					// fleets 40, 7 fleets 30, 8 or more 20. The offer happens when the 0 to 99
					// roll is below that value.
					int rougeRank = UnityEngine.Random.Range (0, 100);
					int hireRank = 0;
					Faction playFaction = Informations.Instance.GetFaction (Controller.playFaction);
					if (playFaction.factionStatus == 2) {
						playerCheck = true;
					}
					if (playFaction.fleets.Count <= 4) {
						hireRank = 60;
					} else if (playFaction.fleets.Count == 5) {
						hireRank = 50;
					} else if (playFaction.fleets.Count == 6) {
						hireRank = 40;
					} else if (playFaction.fleets.Count < 8) {
						hireRank = 30;
					} else {
						hireRank = 20;
					}

					// If the roll succeeds but the rogue cannot be hired, this entry is left
					// alone, because the AI branch is only the else of this test.
					if (!playerCheck && rougeRank < hireRank) {
						Commander leaderCommander = Informations.Instance.GetCommander (playFaction.leader);
						bool canHireRogue = false;
						// Each available effectType 6 policy lowers the prestige needed by 100.
						int needPrestige = rougeCommander.needPrestige;
						List<Policy> NonStandardPolicys = playFaction.GetAvailablePolicys ();
						bool liberationSend = false;
						if (NonStandardPolicys.Count > 0) {
							for (int i = NonStandardPolicys.Count - 1; i >= 0; i--) {
								if (NonStandardPolicys [i].effectType == 6) {
									needPrestige -= 100;
								}
								// Liberation applies only when the player's faction id is 10, an
								// effectType 11 policy is available and history event 44 is
								// recorded. The loop breaks there, so effectType 6 policies at
								// lower indices are no longer counted.
								if (Controller.playFaction == 10 && NonStandardPolicys [i].effectType == 11 && Controller.historyEvents [44]) {
									liberationSend = true;
									break;
								}
							}
						}

						// factionSide 6 without liberation can hire only species 2. With
						// liberation, species 2 is hired outright and any other species falls
						// through to the prestige test.
						if (playFaction.factionSide == 6 && !liberationSend) {
							canHireRogue = rougeCommander.species == 2;
						} else if (playFaction.factionSide == 6 && liberationSend && rougeCommander.species == 2) {
							canHireRogue = true;
						} else {
							// Prestige test: the leader's PersonalityDValue toward the rogue must
							// be below 40, and prestige must reach that value * 10 + needPrestige.
							// For example, a value of 15 with needPrestige 300, lowered once by
							// 100, needs 150 + 200 = 350 prestige.
							if (leaderCommander.PersonalityDValue (rouge) < 40) {
								if (playFaction.prestige >= leaderCommander.PersonalityDValue (rouge) * 10 + needPrestige) {
									canHireRogue = true;
								}
							}
						}

						// The rogue speaks and IHire opens the hire panel and returns.
						// waitingRogue is then set to this entry, and the loop polls until
						// IRecruit or IRelease sets it back to -1.
						if (canHireRogue) {
							string speak = LanguageCollect.Instance.GetMenuName (445, LanguageCollect.Instance.GetMenuName (playFaction.leaderTitle), LanguageCollect.Instance.GetMenuName (playFaction.name));
							yield return StartCoroutine (owner.dialogueCtrl.TalkShort (rouge, speak, true));
							yield return StartCoroutine (IHire (rouge));
							waitingRogue = rougeIndex;
							playerCheck = true;
							while (waitingRogue >= 0) {
								yield return 0;
							}
						}
					} else {
						// AI hiring: on a 15 percent roll, every status 1 AI faction (ids from 1,
						// skipping the player) that meets the same rules is collected.
						int hireRankAI = UnityEngine.Random.Range (0, 100);
						if (hireRankAI < 15) {
							List<int> hirerFactions = new List<int> ();
							for (int i = 1; i < Informations.factionNum; i++) {
								Faction faction = Informations.Instance.GetFaction (i);
								if (faction.factionStatus == 1) {
									if (i != Controller.playFaction) {
										bool canHireRogue = false;
										Commander leaderCommander = Informations.Instance.GetCommander (faction.leader);
										int needPrestige = rougeCommander.needPrestige;
										List<Policy> NonStandardPolicys = faction.GetAvailablePolicys ();
										bool liberationSend = false;
										if (NonStandardPolicys.Count > 0) {
											for (int k = NonStandardPolicys.Count - 1; k >= 0; k--) {
												if (NonStandardPolicys [k].effectType == 6) {
													needPrestige -= 100;
												}
												// As in the player branch, liberation needs faction
												// id 10, an effectType 11 policy and history event
												// 44.
												if (faction.id == 10 && NonStandardPolicys [k].effectType == 11 && Controller.historyEvents [44]) {
													liberationSend = true;
													break;
												}
											}
										}

										if (faction.factionSide == 6 && !liberationSend) {
											canHireRogue = rougeCommander.species == 2;
										} else if (faction.factionSide == 6 && liberationSend && rougeCommander.species == 2) {
											canHireRogue = true;
										} else {
											if (leaderCommander.PersonalityDValue (rouge) < 40) {
												if (faction.prestige >= leaderCommander.PersonalityDValue (rouge) * 10 + needPrestige) {
													// AI factions also need no more fleets than planets.
													if (faction.fleets.Count <= faction.planets.Count) {
														canHireRogue = true;
													}
												}
											}
										}

										if (canHireRogue) {
											hirerFactions.Add (i);
										}
									}
								}
							}
							if (hirerFactions.Count > 0) {
								// One eligible faction is picked at random. The fleet starts at
								// point (-1, -1) with lost = 1, and the player's counsellor
								// announces the hire.
								int faction = hirerFactions [UnityEngine.Random.Range (0, hirerFactions.Count)];
								Fleet fleet = new Fleet (faction, rouge, new BiasPoint (-1, -1), 0, false) {lost = 1};
								Faction rougeFaction = Informations.Instance.GetFaction (faction);
								rougeFaction.AddSortFleet (fleet);
								string speak = LanguageCollect.Instance.GetMenuName (3412, LanguageCollect.Instance.GetMenuName (playFaction.leaderTitle), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(rouge).name), LanguageCollect.Instance.GetMenuName (rougeFaction.name), LanguageCollect.Instance.GetMenuName (rougeFaction.name));
								yield return owner.dialogueCtrl.TalkShort (playFaction.GetCounsellor (), speak, true);
								// Entries are removed only here or in IRecruit; a refused or
								// unhired rogue stays in the list for later months.
								Informations.Instance.rogueList.RemoveAt (rougeIndex);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Fills the hire panel for rogue co and enables its hire button by the same rules as
	/// CheckRougeCommander, with a tooltip for each outcome. Tooltip 3838 means hiring is allowed,
	/// 3841 a species mismatch under factionSide 6, 3840 a PersonalityDValue of 40 or more, and
	/// 3839 short prestige. It returns after 0.2 seconds without waiting for a click; the buttons
	/// start IRecruit or IRelease.
	/// </summary>
	IEnumerator IHire(int co)
	{
		owner.hireCtrl.gameObject.SetActive (true);
		owner.hireCtrl.ShowCandidate (co);

		Faction playFaction = Informations.Instance.GetFaction (Controller.playFaction);
		Commander rougeCommander = Informations.Instance.GetCommander (co);
		Commander leaderCommander = Informations.Instance.GetCommander (playFaction.leader);
		int needPrestige = rougeCommander.needPrestige;

		List<Policy> NonStandardPolicys = playFaction.GetAvailablePolicys ();
		bool liberationSend = false;
		if (NonStandardPolicys.Count > 0) {
			for (int i = NonStandardPolicys.Count - 1; i >= 0; i--) {
				if (NonStandardPolicys [i].effectType == 6) {
					needPrestige -= 100;
				}
				// Here liberation is set by any effectType 11 policy together with history event
				// 44, without the faction id test used in CheckRougeCommander.
				if (NonStandardPolicys [i].effectType == 11 && Controller.historyEvents [44]) {
					liberationSend = true;
					break;
				}
			}
		}
		string coName = LanguageCollect.Instance.GetMenuName(rougeCommander.name);

		if (playFaction.factionSide == 6 && !liberationSend) {
			if (rougeCommander.species == 2) {
				owner.hireCtrl.candidateHireButton.GetComponent<CommonButton> ().Enable (true);
				owner.hireCtrl.candidateHireButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(3838, coName));
			} else {
				owner.hireCtrl.candidateHireButton.GetComponent<CommonButton> ().Enable (false);
				owner.hireCtrl.candidateHireButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(3841));
			}
		} else if (playFaction.factionSide == 6 && liberationSend && rougeCommander.species == 2) {
			owner.hireCtrl.candidateHireButton.GetComponent<CommonButton> ().Enable (true);
			owner.hireCtrl.candidateHireButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(3838, coName));
		} else {
			if (leaderCommander.PersonalityDValue (co) >= 40) {
				owner.hireCtrl.candidateHireButton.GetComponent<CommonButton> ().Enable (false);
				owner.hireCtrl.candidateHireButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(3840, coName));
			} else {
				if (playFaction.prestige >= leaderCommander.PersonalityDValue (co) * 10 + needPrestige) {
					owner.hireCtrl.candidateHireButton.GetComponent<CommonButton> ().Enable (true);
					owner.hireCtrl.candidateHireButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(3838, coName));
				} else {
					owner.hireCtrl.candidateHireButton.GetComponent<CommonButton> ().Enable (false);
					owner.hireCtrl.candidateHireButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(3839, coName));
				}
			}
		}

		// Old listeners are removed first, so a click does not also run handlers left from an
		// earlier offer.
		owner.hireCtrl.candidateHireButton.onClick.RemoveAllListeners ();
		owner.hireCtrl.refuseButton.onClick.RemoveAllListeners ();

		owner.hireCtrl.candidateHireButton.onClick.AddListener (() => {
			StartCoroutine (IRecruit (co));
			return;
		});
		owner.hireCtrl.refuseButton.onClick.AddListener (() => {
			StartCoroutine (IRelease (co));
			return;
		});

		yield return new WaitForSeconds (0.2f);
	}

	/// <summary>
	/// Handles a click on the hire button. Both listeners are removed first, so a second click
	/// cannot start another IRecruit or IRelease for the same offer.
	/// </summary>
	IEnumerator IRecruit(int co)
	{
		owner.hireCtrl.candidateHireButton.onClick.RemoveAllListeners ();
		owner.hireCtrl.refuseButton.onClick.RemoveAllListeners ();

		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds (0.2f);

		owner.hireCtrl.gameObject.SetActive (false);

		Faction playFaction = Informations.Instance.GetFaction (Controller.playFaction);

		// The new fleet gets lost = 1 and no map point. IPlayerFleetInit, which MonthInit runs
		// right after the rogue checks, counts it down to 0 and places it near the capital.
		Fleet fleet = new Fleet (Controller.playFaction, co, new BiasPoint (-1, -1), 0, false){lost = 1};
		playFaction.AddSortFleet (fleet);

		// Removes the rogue by the index that CheckRougeCommander stored in waitingRogue; that
		// loop runs backwards, so the index still refers to this rogue.
		Informations.Instance.rogueList.RemoveAt (waitingRogue);

		string speak = LanguageCollect.Instance.GetMenuName (442, LanguageCollect.Instance.GetMenuName (Informations.Instance.GetCommander (co).name));
		yield return StartCoroutine (owner.dialogueCtrl.TalkShort (playFaction.GetCounsellor (), speak, false));

		// Unlocks the first not-yet-gained commander collection entry for this commander, but only
		// if its need value is 0.
		for (int i = 0; i < Informations.commanderCollectionCount; i++) {
			CollectionCommander collectionCommander = Informations.Instance.GetCollectionCommander (i);
			if (!Controller.commanderCollections [i]) {
				if (co == collectionCommander.commander) {
					if (collectionCommander.need == 0) {
						RecordController.GainCommanderCollection (i);
						break;
					}
				}
			}
		}

		// Resetting waitingRogue releases the wait loop in CheckRougeCommander. It happens after
		// the dialogue, so the next offer cannot start while this one is still speaking.
		waitingRogue = -1;
	}

	/// <summary>
	/// Handles a refusal: closes the panel and has the counsellor speak text 446. The rogue stays
	/// in rogueList, so it can be offered again in a later month.
	/// </summary>
	IEnumerator IRelease(int co)
	{
		owner.hireCtrl.candidateHireButton.onClick.RemoveAllListeners ();
		owner.hireCtrl.refuseButton.onClick.RemoveAllListeners ();

		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds (0.2f);

		owner.hireCtrl.gameObject.SetActive (false);

		Faction playFaction = Informations.Instance.GetFaction (Controller.playFaction);

		string speak = LanguageCollect.Instance.GetMenuName (446, LanguageCollect.Instance.GetMenuName (Informations.Instance.GetCommander (co).name));
		yield return StartCoroutine (owner.dialogueCtrl.TalkShort (playFaction.GetCounsellor (), speak, false));
		waitingRogue = -1;
	}

	/// <summary>
	/// Makes two passes over the player's fleets. The first brings lost fleets back after their
	/// countdown, and for fleets on the map it charges upkeep, updates supply shortage and
	/// resupplies units. The second sends fleets with a grudge (hateFleet) after their target and
	/// fights the battle automatically.
	/// </summary>
	IEnumerator IPlayerFleetInit()
	{
		Faction faction = Informations.Instance.GetFaction (Controller.playFaction);
		for (int j = 0; j < faction.fleets.Count; j++) {
			Fleet fleet = faction.fleets [j];
			Commander commander = Informations.Instance.GetCommander (fleet.commander);
			// Lost fleets count down only while the faction has status 1 or 3 and still owns a
			// planet. At 0 or below, the fleet is restored to full power and energy and placed
			// back on the map.
			if (fleet.lost != 0) {
				if (faction.factionStatus == 1 || faction.factionStatus == 3) {
					if (faction.planets.Count > 0) {
						fleet.lost--;
						if (fleet.lost <= 0) {
							for (int k = 0; k < fleet.units.Count; k++) {
								Unit unit = fleet.units [k];
								unit.power = unit.PowerMax;
								unit.energy = unit.EnergyMax;
							}
							fleet.moveBackPoint = new BiasPoint (-1, -1);
							fleet.actOver = false;
							fleet.breedingUsed = 0;
							fleet.strategyPoint = 0;

							// Placement starts at the capital's point. If that is taken, rings of
							// radius 1, 2, 3 and so on are searched, and the first free point in
							// GetCircle order is used. The ring loop has no upper limit and stops
							// only when a free point is found.
							BiasPoint checkPoint = Informations.Instance.GetPlanet (owner.GetCapital (Controller.playFaction)).point;
							if (owner.GetStrategyPoint (checkPoint).fleet != null) {
								bool setOver = false;
								int l = 1;
								while (!setOver) {
									foreach (BiasPoint point in owner.GetCircle (checkPoint, l, false)) {
										if (owner.GetStrategyPoint (point).fleet == null) {
											checkPoint = point;
											setOver = true;
											break;
										}
									}
									l++;
								}
							}

							// The map object and the fleet are linked both ways (controller.fleet
							// and fleet.controller), and the strategy point records the fleet so
							// later searches treat it as occupied.
							GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
							ins.transform.SetParent (this.owner.fleetList, false);

							ins.GetComponent<MapFleetController> ().fleet = fleet;
							fleet.controller = ins.GetComponent<MapFleetController> ();
							fleet.point = checkPoint;

							ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
							owner.GetStrategyPoint (fleet.point).fleet = fleet;

							ins.GetComponent<MapFleetController> ().Show ();

							// The leader's own fleet speaks text 160; other commanders speak text
							// 433 with the leader title.
							string speak = "";
							if (fleet.commander == faction.leader) {
								speak = LanguageCollect.Instance.GetMenuName (160);
							} else {
								speak = LanguageCollect.Instance.GetMenuName (433, LanguageCollect.Instance.GetMenuName (faction.leaderTitle));
							}
							yield return StartCoroutine (owner.dialogueCtrl.TalkShort (fleet.commander, speak, true));

							yield return StartCoroutine (owner.MoveCam (owner.PointtoPos (fleet.point)));
							yield return new WaitForSeconds (0.1f);
						}
					}
				}
			} else {
				// Fleets on the map reset their return point and acting flag, then pay TotalUpKeep
				// from lifeGene for status 2 or from supply for statuses 1 and 3. The cost is also
				// booked as a negative report figure.
				fleet.moveBackPoint = new BiasPoint (-1, -1);
				fleet.actOver = false;
				if (faction.factionStatus == 2) {
					faction.lifeGene -= fleet.TotalUpKeep;
					Informations.Instance.upkeepGene -= fleet.TotalUpKeep;
				} else if (faction.factionStatus == 1 || faction.factionStatus == 3) {
					faction.supply -= fleet.TotalUpKeep;
					Informations.Instance.upkeepSupply -= fleet.TotalUpKeep;
				}
				bool dead = false;
				// Shortage is tracked with status values 1 and 2. A short month with neither value
				// adds 1, a second short month replaces 1 with 2, and a third strips every
				// non-flagship unit and destroys the fleet. For example, supply 500 with upkeep
				// 800 leaves -300, which is clamped to 0 and adds status 1.
				if ((faction.factionStatus == 1 || faction.factionStatus == 3) && faction.supply <= 0) {
					// Because supply stays at 0 after this clamp, every later fleet in the loop
					// also takes this branch in the same month.
					faction.supply = 0;
					if (fleet.status.Contains (1)) {
						fleet.status.Remove (1);
						fleet.status.Add (2);
					} else if (fleet.status.Contains (2)) {
						// Units are removed from the end of the list, so removal does not skip
						// entries.
						for (int l = fleet.units.Count - 1; l >= 0; l--) {
							Unit unit = fleet.units [l];
							if (!unit.flagShip) {
								fleet.units.Remove (unit);
							}
						}
						yield return StartCoroutine (owner.dialogueCtrl.TalkShort (fleet.commander, LanguageCollect.Instance.GetMenuName (3406), false));
						yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (3407, LanguageCollect.Instance.GetMenuName (commander.name)), true));
						owner.SetCam (owner.PointtoPos (fleet.point));
						SoundController.Instance.PlaySound("Effect/UI/trick");
						yield return new WaitForSeconds (0.2f);
						// dead keeps the survivor bookkeeping below from running on a destroyed
						// fleet.
						dead = true;
						yield return StartCoroutine (owner.IFleetDestory (fleet, new List<int> (), false));
					} else {
						fleet.status.Add (1);
					}
				} else if (faction.factionStatus == 2 && faction.lifeGene <= 0) {
					faction.lifeGene = 0;
					if (fleet.status.Contains (1)) {
						fleet.status.Remove (1);
						fleet.status.Add (2);
					} else if (fleet.status.Contains (2)) {
						for (int l = fleet.units.Count - 1; l >= 0; l--) {
							Unit unit = fleet.units [l];
							if (!unit.flagShip) {
								fleet.units.Remove (unit);
							}
						}
						dead = true;
						yield return StartCoroutine (owner.dialogueCtrl.TalkShort (fleet.commander, LanguageCollect.Instance.GetMenuName (3406), false));
						yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (3407, LanguageCollect.Instance.GetMenuName (commander.name)), true));
						owner.SetCam (owner.PointtoPos (fleet.point));
						SoundController.Instance.PlaySound("Effect/UI/trick");
						yield return new WaitForSeconds (0.2f);
						yield return StartCoroutine (owner.IFleetDestory (fleet, new List<int> (), false));
					} else {
						fleet.status.Add (1);
					}
				} else {
					// With enough stock, the shortage steps back one level: 1 is removed, and 2
					// becomes 1. Each unit then regains SupplyRate percent of its maximum power
					// and energy, clamped to the range 0 to max; PowerMax 1000 with SupplyRate 30
					// adds 300.
					if (fleet.status.Contains (1)) {
						fleet.status.Remove (1);
					} else if (fleet.status.Contains (2)) {
						fleet.status.Remove (2);
						fleet.status.Add (1);
					}
					foreach (Unit unit in fleet.units) {
						unit.power += (int)(unit.PowerMax * fleet.SupplyRate * 0.01);
						unit.energy += (int)(unit.EnergyMax * fleet.SupplyRate * 0.01);
						unit.power = Mathf.Clamp (unit.power, 0, unit.PowerMax);
						unit.energy = Mathf.Clamp (unit.energy, 0, unit.EnergyMax);
					}
				}

				// Survivors reset breeding use and gain MonthlyStrategyPoint. Status 3 or 10 keeps
				// the fleet from acting this month, and statuses 7, 8 and 9 are cleared.
				if (!dead) {
					fleet.breedingUsed = 0;
					fleet.strategyPoint += fleet.MonthlyStrategyPoint ();

					if (fleet.status.Contains (3)) {
						fleet.actOver = true;
					}
					if (fleet.status.Contains (10)) {
						fleet.actOver = true;
					}
					if (fleet.status.Contains (7)) {
						fleet.status.Remove (7);
					}
					if (fleet.status.Contains (8)) {
						fleet.status.Remove (8);
					}
					if (fleet.status.Contains (9)) {
						fleet.status.Remove (9);
					}

					fleet.controller.Show ();
				}
			}
		}

		// Second pass, from the last fleet down. Only fleets with a grudge (hateFleet holds a
		// commander id) that are on the map and have not yet acted go after their target; all
		// others lose the grudge and status 6.
		for (int j = faction.fleets.Count - 1; j >= 0; j--) {
			Fleet fleet = faction.fleets [j];
			Commander commander = Informations.Instance.GetCommander (fleet.commander);
			if (fleet.hateFleet > 0 && fleet.lost == 0 && !fleet.actOver) {
				Fleet enemyFleet = null;
				// The target is looked up by commander id among the fleets of the factions the
				// player may attack. If none is found, nothing happens and hateFleet is kept for a
				// later month.
				for (int k = faction.AttackAbleFactions.Count - 1; k >= 0; k--) {
					Faction checkFaction = Informations.Instance.GetFaction (faction.AttackAbleFactions [k]);
					if (checkFaction.fleets.Count > 0) {
						for (int l = checkFaction.fleets.Count - 1; l >= 0; l--) {
							if (checkFaction.fleets [l].commander == fleet.hateFleet) {
								enemyFleet = checkFaction.fleets [l];
								break;
							}
						}
					}
				}
				if (enemyFleet != null) {
					Commander enemy = Informations.Instance.GetCommander (fleet.hateFleet);
					Faction enemyFaction = Informations.Instance.GetFaction (enemyFleet.faction);
					yield return StartCoroutine (owner.dialogueCtrl.TalkShort (fleet.commander, LanguageCollect.Instance.GetMenuName (3414, LanguageCollect.Instance.GetMenuName (enemy.name)), false));
					yield return StartCoroutine (owner.dialogueCtrl.TalkShort (faction.GetCounsellor (), LanguageCollect.Instance.GetMenuName (3415, LanguageCollect.Instance.GetMenuName (commander.name), LanguageCollect.Instance.GetMenuName (enemy.name)), true));

					// The fleet moves toward the target with AIMoveTo. A battle follows only if it
					// ends next to the target; otherwise the commander speaks text 3418, drops the
					// grudge and ends its turn.
					yield return StartCoroutine (owner.AIMoveTo (fleet, enemyFleet.point));
					if (enemyFleet.point.IsNeighbour (fleet.point)) {
						// Battle inputs are passed through BattleController's static fields.
						// planetId is the planet at the defender's point, or 0 in open space; no
						// attacking aid is set.
						BattleController.attackFleet = fleet;
						BattleController.defenceFleet = enemyFleet;

						StrategyPoint bp = owner.GetStrategyPoint (enemyFleet.point);
						if (bp.planet != null) {
							BattleController.planetId = bp.planet.id;
						} else {
							BattleController.planetId = 0;
						}

						BattleController.attackAidFleet = null;
						BattleController.defenceAidFleet = null;

						// Defensive aid: among fleets within radius 4 of the defender, excluding
						// the attacker's point, a helper qualifies if it belongs to the defender's
						// faction, is a friend of the defender but not of the player, or makes
						// CheckFromFleet(enemyFleet) true. The helper with the highest TotalPower
						// is kept, arriving after its distance minus 1 turns.
						List<BiasPoint> points4 = owner.GetCircle (enemyFleet.point, 4, false);
						points4.Remove (fleet.point);
						for (int k = points4.Count - 1; k >= 0; k--) {
							if (owner.GetStrategyPoint (points4 [k]).fleet != null) {
								Fleet helpFleet = owner.GetStrategyPoint (points4 [k]).fleet;
								if (helpFleet.faction == enemyFleet.faction || (enemyFaction.CheckFriend (helpFleet.faction) && !faction.CheckFriend (helpFleet.faction)) || helpFleet.CheckFromFleet (enemyFleet)) {
									if (BattleController.defenceAidFleet != null && helpFleet.TotalPower > BattleController.defenceAidFleet.TotalPower) {
										BattleController.defenceAidFleet = helpFleet;
										BattleController.defenceAidFleetArriveTurn = owner.GetDistance (helpFleet.point, enemyFleet.point, 4) - 1;
									} else if (BattleController.defenceAidFleet == null) {
										BattleController.defenceAidFleet = helpFleet;
										BattleController.defenceAidFleetArriveTurn = owner.GetDistance (helpFleet.point, enemyFleet.point, 4) - 1;
									}
								}
							}
						}

						// The grudge is cleared before the battle, so it is not repeated whatever
						// the outcome.
						if (fleet.status.Contains (6)) {
							fleet.status.Remove (6);
						}
						fleet.hateFleet = 0;

						yield return StartCoroutine (AutoBattle ());
					} else {
						yield return StartCoroutine (owner.dialogueCtrl.TalkShort (fleet.commander, LanguageCollect.Instance.GetMenuName (3418), true));
						if (fleet.status.Contains (6)) {
							fleet.status.Remove (6);
						}
						fleet.hateFleet = 0;
						fleet.actOver = true;
						fleet.moveBackPoint = new BiasPoint (-1, -1);
						fleet.controller.CheckActOver();
					}
				}
				enemyFleet = null;
			} else {
				if (fleet.status.Contains (6)) {
					fleet.status.Remove (6);
				}
				fleet.hateFleet = 0;
			}
		}
	}

	/// <summary>
	/// Runs a battle without the battle scene. owner.autoCtrl.AutoBattle returns result[0] as the
	/// outcome (0, 1 or 2, handled in AutoBattleCheckBattleReport) and result[1] to result[4] as
	/// kill power figures. The attacker's marker slides onto the defender, a short line is spoken,
	/// and the results are stored as Informations.Instance.battleReport for the follow-up.
	/// </summary>
	IEnumerator AutoBattle()
	{
		SoundController.Instance.PlaySound("Effect/UI/buttonH");
		yield return new WaitForSeconds (0.2f);

		owner.dialogueCtrl.talkUI.SetActive (false);

		Vector3 pos1 = BattleController.attackFleet.controller.transform.localPosition;
		Vector3 pos2 = new Vector2 (-1f, -1f);
		Planet planet = null;

		pos2 = BattleController.defenceFleet.controller.transform.localPosition;

		// The attacker is turned to face the defender before the move animation.
		BattleController.attackFleet.dir = BattleController.attackFleet.point.GetDirections (BattleController.defenceFleet.point);
		BattleController.attackFleet.controller.Show ();

		if (BattleController.defenceFleet != null) {
			BattleController.noPlanetFleetType = 0;
		} else {
			BattleController.noPlanetFleetType = 1;
		}

		// Battle counters: planetWarCount is indexed by planetId - 1 for planet battles, and
		// spaceWarCount by systemId - 1 otherwise.
		if (BattleController.planetId > 0) {
			Informations.Instance.planetWarCount [BattleController.planetId - 1]++;
		} else {
			Informations.Instance.spaceWarCount [BattleController.systemId - 1]++;
		}

		int[] result = owner.autoCtrl.AutoBattle (BattleController.attackFleet, BattleController.defenceFleet, BattleController.attackAidFleet, BattleController.defenceAidFleet, planet);

		TransformAnimationExtensions.MoveToLocal (BattleController.attackFleet.controller.transform, pos2, 0.2f);
		yield return new WaitForSeconds (0.3f);

		// The attacker slides back only for results above 0; with result 0 it stays at the
		// defender's position.
		if (result [0] > 0) {
			TransformAnimationExtensions.MoveToLocal (BattleController.attackFleet.controller.transform, pos1, 0.2f);
			yield return new WaitForSeconds (0.2f);
		}

		Faction player = Informations.Instance.GetFaction (Controller.playFaction);
		string leaderTitle = LanguageCollect.Instance.GetMenuName (player.leaderTitle);
		// Result 0 has the attacker speak text 3416; results 1 and 2 have the defender speak text
		// 3417.
		if (result [0] == 0) {
			yield return StartCoroutine (owner.dialogueCtrl.TalkShort (BattleController.attackFleet.commander, LanguageCollect.Instance.GetMenuName (3416), true));
		} else if (result [0] == 2) {
			yield return StartCoroutine (owner.dialogueCtrl.TalkShort (BattleController.defenceFleet.commander, LanguageCollect.Instance.GetMenuName (3417), true));
		} else if (result [0] == 1) {
			yield return StartCoroutine (owner.dialogueCtrl.TalkShort (BattleController.defenceFleet.commander, LanguageCollect.Instance.GetMenuName (3417), true));
		}

		// fleetKillPower keeps result[1] to result[4] in order; the follow-up adds all four to
		// decide orbital damage.
		Informations.Instance.battleReport = new BattleReport () {
			attackFleet = BattleController.attackFleet,
			defenceFleet = BattleController.defenceFleet,
			attackAidFleet = BattleController.attackAidFleet,
			defenceAidFleet = BattleController.defenceAidFleet,
			planetId = BattleController.planetId,
			result = result [0],
			noPlanetFleetType = BattleController.noPlanetFleetType,
			fleetKillPower = new int[] { result [1], result [2], result [3], result [4] }
		};

		yield return StartCoroutine (AutoBattleCheckBattleReport ());
	}

	/// <summary>
	/// Applies the stored battle report, then clears it and every BattleController field. Each
	/// side's faction list holds the main fleet's faction plus the aid fleet's faction if it
	/// differs, and the losers are destroyed with the winners' list passed to IFleetDestory. In
	/// this state the attack fleet is always one of the player's fleets, because AutoBattle is only
	/// started from IPlayerFleetInit.
	/// </summary>
	IEnumerator AutoBattleCheckBattleReport()
	{
		if (Informations.Instance.battleReport != null) {
			BattleReport report = Informations.Instance.battleReport;
			Faction player = Informations.Instance.GetFaction (Controller.playFaction);
			// The defender's point is read before any fleet is destroyed, so IWinerMatch still has
			// it after the defender is gone.
			BiasPoint warPoint = report.defenceFleet.point;
			int defenceFaction = report.defenceFleet.faction;
			int defenceCommander = report.defenceFleet.commander;
			Commander defenceCo = Informations.Instance.GetCommander (report.defenceFleet.commander);
			List<int> attackFactions = new List<int> ();
			List<int> defenceFactions = new List<int> ();
			attackFactions.Add (report.attackFleet.faction);
			if (report.attackAidFleet != null) {
				if (!attackFactions.Contains (report.attackAidFleet.faction)) {
					attackFactions.Add (report.attackAidFleet.faction);
				}
			}
			defenceFactions.Add (defenceFaction);
			if (report.defenceAidFleet != null) {
				if (!defenceFactions.Contains (report.defenceAidFleet.faction)) {
					defenceFactions.Add (report.defenceAidFleet.faction);
				}
			}

			switch (report.result) {
			case 0://防御侧撤退
				Faction wafaction = Informations.Instance.GetFaction (report.defenceFleet.faction);
				// A defeated fleet tied to a rebel planet, whose faction has status Rebel, first
				// has that rebellion calmed and is then destroyed; its aid fleet is handled the
				// same way.
				if (report.defenceFleet.rebelPlanet > 0) {
					if (wafaction.factionStatus == FactionStatus.Rebel) {
						yield return StartCoroutine (owner.ICalmRebel (report.defenceFleet.rebelPlanet));
					}
				}
				yield return StartCoroutine (owner.IFleetDestory (report.defenceFleet, attackFactions, false));
				if (report.defenceAidFleet != null) {
					Faction wafaction2 = Informations.Instance.GetFaction (report.defenceAidFleet.faction);
					if (report.defenceAidFleet.rebelPlanet > 0) {
						if (wafaction2.factionStatus == FactionStatus.Rebel) {
							yield return StartCoroutine (owner.ICalmRebel (report.defenceAidFleet.rebelPlanet));
						}
					}
					yield return StartCoroutine (owner.IFleetDestory (report.defenceAidFleet, attackFactions, false));
				}
				Commander attackCommander = Informations.Instance.GetCommander (report.attackFleet.commander);
				// After a won planet battle, every positive orbital defense and mine value in the
				// 6 slots is set to 0.
				if (report.planetId > 0) {
					Planet p = Informations.Instance.GetPlanet (report.planetId);
					for (int i = 0; i < 6; i++) {
						if (p.orbitalDefense [i] > 0) {
							p.orbitalDefense [i] = 0;
						}
						if (p.orbitalMine [i] > 0) {
							p.orbitalMine [i] = 0;
						}
					}
					p.controller.Show ();
				}
				yield return StartCoroutine (owner.IWinerMatch (report.attackFleet, warPoint));
				// Prestige lines are shown unless the player's faction id is 12.
				// BattleModifyPrestige gets true for the winning side's faction and false for the
				// losing one either way.
				if (Controller.playFaction != 12) {
					yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (3340, player.GetBattlePrestige (true).ToString ()), true));
				}
				Informations.Instance.GetFaction (report.attackFleet.faction).BattleModifyPrestige (true);
				Informations.Instance.GetFaction (defenceFaction).BattleModifyPrestige (false);
				// The attacker's grudge and status 6 are cleared, it ends its turn, and the
				// interactive level-up runs for its commander.
				if (report.attackFleet.status.Contains (6)) {
					report.attackFleet.status.Remove (6);
				}
				report.attackFleet.hateFleet = 0;
				report.attackFleet.actOver = true;
				report.attackFleet.moveBackPoint = new BiasPoint (-1, -1);
				report.attackFleet.controller.Show ();
				yield return StartCoroutine (CheckCommanderLevelUp(report.attackFleet.commander));
				break;
			case 1://攻击侧撤退
				Informations.Instance.GetCommander (report.attackFleet.commander);
				// The defending commander and any aid commander each get one AIGetLevelUp if they
				// have fewer than 10 stars and enough experience for the next one.
				if (defenceCo.star < 10 && defenceCo.exp >= Informations.commanderStarTable [defenceCo.star]) {
					defenceCo.AIGetLevelUp ();
				}
				report.defenceFleet.controller.Show ();
				if (report.defenceAidFleet != null) {
					Commander commander = Informations.Instance.GetCommander (report.defenceAidFleet.commander);
					if (commander.star < 10 && commander.exp >= Informations.commanderStarTable [commander.star]) {
						commander.AIGetLevelUp ();
					}
					report.defenceAidFleet.controller.Show ();
				}
				// Orbital damage: in a planet battle where the four kill power figures add up to
				// 10000 or more, OrbitDestory runs, and a returned building id above 0 is named in
				// an event line. For example, 4000 + 3000 + 2000 + 1500 = 10500 triggers it.
				if (report.planetId > 0 && report.fleetKillPower [0] + report.fleetKillPower [1] + report.fleetKillPower [2] + report.fleetKillPower [3] >= 10000) {
					Planet p = Informations.Instance.GetPlanet (report.planetId);
					int orbitBuilding = p.OrbitDestory ();
					if (orbitBuilding > 0) {
						string speak = LanguageCollect.Instance.GetMenuName (3933, LanguageCollect.Instance.GetMenuName (p.name), LanguageCollect.Instance.GetMenuName (Informations.Instance.GetBuilding (orbitBuilding).name));
						yield return StartCoroutine (owner.dialogueCtrl.EventShort (speak, false));
					}
				}
				if (Controller.playFaction != 12) {
					yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (3341, player.GetBattlePrestige (false).ToString ()), true));
				}
				Informations.Instance.GetFaction (report.attackFleet.faction).BattleModifyPrestige (false);
				Informations.Instance.GetFaction (defenceFaction).BattleModifyPrestige (true);
				report.attackFleet.hateFleet = 0;
				report.attackFleet.actOver = true;
				report.attackFleet.moveBackPoint = new BiasPoint (-1, -1);
				report.attackFleet.controller.Show ();
				yield return StartCoroutine (CheckCommanderLevelUp(report.attackFleet.commander));
				break;
			case 2://物理消灭
				// The attacker and any attacking aid are destroyed with the defenders' list, after
				// their rebellions are calmed as in case 0. The defenders level up and orbital
				// damage is checked as in case 1. No CheckCommanderLevelUp runs, since the
				// attacking fleet is gone.
				Faction faction = Informations.Instance.GetFaction (report.attackFleet.faction);
				if (report.attackFleet.rebelPlanet > 0) {
					if (faction.factionStatus == FactionStatus.Rebel) {
						yield return StartCoroutine (owner.ICalmRebel (report.attackFleet.rebelPlanet));
					}
				}
				yield return StartCoroutine (owner.IFleetDestory (report.attackFleet, defenceFactions, false));
				if (report.attackAidFleet != null) {
					Faction faction2 = Informations.Instance.GetFaction (report.attackAidFleet.faction);
					if (report.attackAidFleet.rebelPlanet > 0) {
						if (faction2.factionStatus == FactionStatus.Rebel) {
							yield return StartCoroutine (owner.ICalmRebel (report.attackAidFleet.rebelPlanet));
						}
					}
					yield return StartCoroutine (owner.IFleetDestory (report.attackAidFleet, defenceFactions, false));
				}
				report.defenceFleet.controller.Show ();
				if (defenceCo.star < 10 && defenceCo.exp >= Informations.commanderStarTable [defenceCo.star]) {
					defenceCo.AIGetLevelUp ();
				}
				if (report.defenceAidFleet != null) {
					report.defenceAidFleet.controller.Show ();
					Commander commander = Informations.Instance.GetCommander (report.defenceAidFleet.commander);
					if (commander.star < 10 && commander.exp >= Informations.commanderStarTable [commander.star]) {
						commander.AIGetLevelUp ();
					}
				}
				if (report.planetId > 0 && report.fleetKillPower [0] + report.fleetKillPower [1] + report.fleetKillPower [2] + report.fleetKillPower [3] >= 10000) {
					Planet p = Informations.Instance.GetPlanet (report.planetId);
					int orbitBuilding = p.OrbitDestory ();
					if (orbitBuilding > 0) {
						string speak = LanguageCollect.Instance.GetMenuName (3933, LanguageCollect.Instance.GetMenuName (p.name), LanguageCollect.Instance.GetMenuName (Informations.Instance.GetBuilding (orbitBuilding).name));
						yield return StartCoroutine (owner.dialogueCtrl.EventShort (speak, false));
					}
				}
				if (Controller.playFaction != 12) {
					yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (3341, player.GetBattlePrestige (false).ToString ()), true));
				}
				Informations.Instance.GetFaction (report.attackFleet.faction).BattleModifyPrestige (false);
				Informations.Instance.GetFaction (defenceFaction).BattleModifyPrestige (true);
				break;
			}
			// CheckWinBonus sees the full report before it is cleared. Afterwards all battle
			// fields are reset and the fleets rebuilt, so a later battle starts from empty state.
			yield return StartCoroutine (owner.CheckWinBonus (report));

			Informations.Instance.battleReport = null;
			BattleController.attackFleet = null;
			BattleController.defenceFleet = null;
			BattleController.attackAidFleet = null;
			BattleController.defenceAidFleet = null;
			BattleController.attackFleetArriveTurn = 0;
			BattleController.defenceFleetArriveTurn = 0;
			BattleController.attackAidFleetArriveTurn = 0;
			BattleController.defenceAidFleetArriveTurn = 0;

			owner.CreateFleets ();
		}
	}

	/// <summary>
	/// Levels up commander co with a panel while it has fewer than 10 stars and NextExp is 0, then
	/// calls itself again; enough experience for two stars shows two panels in a row.
	/// </summary>
	IEnumerator CheckCommanderLevelUp(int co)
	{
		Commander commander = Informations.Instance.GetCommander (co);
		Faction player = Informations.Instance.GetFaction (Controller.playFaction);
		if (commander.star < 10 && commander.NextExp == 0) {
			CommanderLevelUpReport report = commander.CommanderLevelUp();
			string speak = LanguageCollect.Instance.GetMenuName (3342, LanguageCollect.Instance.GetMenuName (commander.name));
			yield return StartCoroutine (owner.dialogueCtrl.TalkShort (player.GetCounsellor (), speak, true));
			yield return StartCoroutine (ILevelUpUI (report));
			yield return StartCoroutine (CheckCommanderLevelUp (co));
		}
	}

	/// <summary>
	/// Shows the level-up report and waits on isCheck the same way IReportShow waits on isReport.
	/// </summary>
	IEnumerator ILevelUpUI(CommanderLevelUpReport report)
	{
		owner.commanderLevelUpCtrl.gameObject.SetActive (true);
		owner.commanderLevelUpCtrl.Show (report);
		owner.commanderLevelUpCtrl.okButton.onClick.RemoveAllListeners ();
		owner.commanderLevelUpCtrl.okButton.onClick.AddListener (() => {
			isCheck = false;
			return;
		});
		isCheck = true;
		while (isCheck) {
			yield return 0;
		}
		// The listener is removed after the wait, so the next panel starts with a single handler.
		owner.commanderLevelUpCtrl.okButton.onClick.RemoveAllListeners ();
		SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
		yield return new WaitForSeconds (0.2f);
		owner.commanderLevelUpCtrl.gameObject.SetActive (false);
	}

	/// <summary>
	/// Rebellion chance: a non-wasteland planet with resistance above 50 rebels if the 0 to 99 roll
	/// is below (resistance - 40) / 10, using integer division. Resistance 51 gives 1 percent, 75
	/// gives 3, and 140 gives 10.
	/// </summary>
	IEnumerator ICheckPlanetRebel(int planetId)
	{
		Planet planet = Informations.Instance.GetPlanet (planetId);
		if (!planet.isWasteland) {
			if (planet.resistance > 50) {
				if (UnityEngine.Random.Range (0, 100) < (planet.resistance-40) / 10) {
					//叛军降临
					int rebelFaction = 30;
					int speakId = 3986;
					// The planet's culture selects the rebel faction and its opening text;
					// cultures not listed keep the defaults, faction 30 with text 3986.
					switch (planet.culture) {
					case 1:
						rebelFaction = 30;
						speakId = 3986;
						break;
					case 2:
						rebelFaction = 31;
						speakId = 3988;
						break;
					case 3:
						rebelFaction = 32;
						speakId = 3990;
						break;
					case 4:
						rebelFaction = 33;
						speakId = 3992;
						break;
					case 6:
						rebelFaction = 34;
						speakId = 3996;
						break;
					case 8:
						rebelFaction = 36;
						speakId = 3994;
						break;
					case 9:
						rebelFaction = 37;
						speakId = 4000;
						break;
					}
					Faction f = Informations.Instance.GetFaction (rebelFaction);
					// No new rebellion starts if the rebel faction already has a fleet tied to
					// this planet, or if faction 34 would rise on a planet owned by faction 10.
					bool rebelCheck = false;
					for (int i = f.fleets.Count - 1; i >= 0; i--) {
						if (f.fleets [i].rebelPlanet == planetId) {
							rebelCheck = true;
							break;
						}
					}
					if (rebelFaction == 34) {
						if (planet.faction == 10) {
							rebelCheck = true;
						}
					}
					if (!rebelCheck) {
						// After owner.Rebel, the fleets are rebuilt so the rebels appear before
						// the dialogue. The player's treasurer comments in every case: text 4003
						// if planet.faction is the player's at that point, 4002 otherwise.
						owner.Rebel (planetId);
						owner.CreateFleets ();
						yield return StartCoroutine (owner.dialogueCtrl.TalkShort (f.officer, LanguageCollect.Instance.GetMenuName (speakId), false));
						int leaderTreasurer = Informations.Instance.GetFaction (Controller.playFaction).GetTreasurer ();
						string planetName = LanguageCollect.Instance.GetMenuName (planet.name);
						if (planet.faction == Controller.playFaction) {
							string leaderName = LanguageCollect.Instance.GetMenuName (Informations.Instance.GetFaction (Controller.playFaction).leaderTitle);
							yield return StartCoroutine (owner.dialogueCtrl.TalkShort (leaderTreasurer, LanguageCollect.Instance.GetMenuName (4003, leaderName, planetName, planetName), true));
						} else {
							yield return StartCoroutine (owner.dialogueCtrl.TalkShort (leaderTreasurer, LanguageCollect.Instance.GetMenuName (4002, planetName), true));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Space worms: skipped if faction 29 already has a fleet tied to this planet. Otherwise a 2
	/// percent roll spawns one with owner.WormBorn and rebuilds the fleets. The dialogue plays only
	/// if the player owns any culture 8 planet.
	/// </summary>
	IEnumerator ICheckSpaceWorms(int planetId)
	{
		Faction f = Informations.Instance.GetFaction (29);
		bool rebelCheck = false;

		for (int i = f.fleets.Count - 1; i >= 0; i--) {
			if (f.fleets [i].rebelPlanet == planetId) {
				rebelCheck = true;
				break;
			}
		}
		if (!rebelCheck) {
			if (UnityEngine.Random.Range (0, 100) < 2) {
				owner.WormBorn (planetId);
				owner.CreateFleets ();

				Faction playFaction = Informations.Instance.GetFaction (Controller.playFaction);
				bool hasMemory = false;
				for (int i = playFaction.planets.Count - 1; i >= 0; i--) {
					Planet p = Informations.Instance.GetPlanet (playFaction.planets [i]);
					if (p.culture == 8) {
						hasMemory = true;
					}
				}
				if (hasMemory) {
					int leaderTreasurer = Informations.Instance.GetFaction (Controller.playFaction).GetTreasurer ();
					string leaderName = LanguageCollect.Instance.GetMenuName (Informations.Instance.GetFaction (Controller.playFaction).leaderTitle);
					yield return StartCoroutine (owner.dialogueCtrl.TalkShort (f.officer, LanguageCollect.Instance.GetMenuName (4013), false));
					yield return StartCoroutine (owner.dialogueCtrl.TalkShort (leaderTreasurer, LanguageCollect.Instance.GetMenuName (4014, leaderName), true));
				}
			}
		}
	}

	/// <summary>
	/// Clears the listeners and tooltips of the three dialogue buttons. Every two-button event
	/// calls it after its choice, so the next TalkTwoButton starts without old handlers.
	/// </summary>
	void RemoveTalkListeners()
	{
		owner.dialogueCtrl.checkButton.onClick.RemoveAllListeners ();
		owner.dialogueCtrl.okButton.onClick.RemoveAllListeners ();
		owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners ();

		owner.dialogueCtrl.checkButton.GetComponent<HoverTipController> ().SetData (TipType.None);
		owner.dialogueCtrl.okButton.GetComponent<HoverTipController> ().SetData (TipType.None);
		owner.dialogueCtrl.cancelButton.GetComponent<HoverTipController> ().SetData (TipType.None);
	}

	/// <summary>
	/// Checks story events for status 1 faction factionId. Events keyed by a historyEvents flag
	/// test it first, then set it and record the collection entry when they fire. The player
	/// answers choices through TalkTwoButton and the answer field, while AI factions pick 0 or 1 at
	/// random.
	/// </summary>
	IEnumerator ICheckRandomEvents(int factionId)
	{
		Faction faction = Informations.Instance.GetFaction (factionId);
		Faction playFaction = Informations.Instance.GetFaction (Controller.playFaction);

		// The four court members are fetched once and passed to eventShow.Show, which draws the
		// event scene.
		int leader = faction.leader;
		int counsellor = faction.GetCounsellor ();
		int marshal = faction.GetMarshal ();
		int treasurer = faction.GetTreasurer ();

		string leaderTitle = LanguageCollect.Instance.GetMenuName (faction.leaderTitle);
		string factionName = LanguageCollect.Instance.GetMenuName (faction.name);

		// Event 49 is recorded without any dialogue when the player's fleets include commanders 5,
		// 12, 15 and 20 at the same time.
		if (!Controller.historyEvents [49]) {
			if (Controller.playFaction == factionId) {
				List<int> haveCommander = new List<int> ();
				for (int i = 0, count = faction.fleets.Count; i < count; i++) {
					haveCommander.Add (faction.fleets [i].commander);
				}

				if (haveCommander.Contains (5) && haveCommander.Contains (12) && haveCommander.Contains (15) && haveCommander.Contains (20)) {
					Controller.historyEvents [49] = true;
					RecordController.GainEventCollection (49);
				}
			}
		}

		// Event 37: a faction owning planet 65, where CheckSeige returns -1, has a 5 percent
		// chance to play the scene and gain 3000 learning points.
		if (!Controller.historyEvents [37]) {
			if (faction.planets.Contains (65) && owner.CheckSeige (Informations.Instance.GetPlanet (65)) == -1 && UnityEngine.Random.Range (0, 100) < 5) {
				owner.eventShow.gameObject.SetActive (true);
				yield return StartCoroutine (owner.dialogueCtrl.eventShow.Show (factionId, leader, counsellor, marshal, treasurer, 0));
				yield return new WaitForSeconds (0.1f);
				yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (counsellor, LanguageCollect.Instance.GetMenuName (5388, leaderTitle), false));
				yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5389), false));
				yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (counsellor, LanguageCollect.Instance.GetMenuName (5390), false));
				yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5391), false));
				if (Controller.playFaction == factionId) {
					yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5393), false));
				} else {
					yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5392, factionName), false));
				}
				yield return new WaitForSeconds (0.2f);
				owner.eventShow.gameObject.SetActive (false);
				owner.dialogueCtrl.talkUI.SetActive (false);
				faction.learningPoint += 3000;
				Controller.historyEvents [37] = true;
				RecordController.GainEventCollection (37);
			}
		}

		// Events 38 and 39 share their conditions: faction 9 at status -1, 10000 gold, planet 54
		// held with CheckSeige -1, and a 3 percent roll. They differ in the unit checked, 97 or
		// 98. Event 39 is the else branch, so it is tried only when the whole condition of 38,
		// roll included, fails; at most one of them fires per faction per month.
		if (!Controller.historyEvents [38] && Informations.Instance.GetFaction (9).factionStatus == -1 && faction.gold >= 10000 && faction.planets.Contains (54) && owner.CheckSeige (Informations.Instance.GetPlanet (54)) == -1 && !faction.buildableUnits.Contains (97) && UnityEngine.Random.Range (0, 100) < 3) {
			owner.eventShow.gameObject.SetActive (true);
			yield return StartCoroutine (owner.dialogueCtrl.eventShow.Show (factionId, leader, counsellor, marshal, treasurer, 0));
			yield return new WaitForSeconds (0.1f);
			yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (counsellor, LanguageCollect.Instance.GetMenuName (5394, leaderTitle), false));
			if (Controller.playFaction == factionId) {
				// Listeners are added after TalkTwoButton returns, and answer is set to -1 last.
				// The loop then polls each frame until OK writes 1 or cancel (or a right click in
				// Update) writes 0.
				yield return StartCoroutine (owner.dialogueCtrl.TalkTwoButton (leader, LanguageCollect.Instance.GetMenuName (5395), 5398, 5399));
				owner.dialogueCtrl.okButton.onClick.AddListener (() => {
					answer = 1;
					return;
				});
				owner.dialogueCtrl.cancelButton.onClick.AddListener (() => {
					answer = 0;
					return;
				});
				owner.dialogueCtrl.okButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5396));
				owner.dialogueCtrl.cancelButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5397));
				answer = -1;
				while (answer == -1) {
					yield return 0;
				}
				RemoveTalkListeners ();
				if (answer == 1) {
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds (0.2f);
				} else {
					SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
					yield return new WaitForSeconds (0.2f);
				}
			} else {
				// AI factions choose at random: Range(0, 2) gives 0 or 1 with equal chance.
				answer = UnityEngine.Random.Range (0, 2);
			}
			// Accepting costs 10000 gold, which the entry condition already guaranteed, and adds
			// unit 97; the player's cost is also booked in eventGold.
			if (answer == 1) {//研发
				yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5400), false));
				faction.gold -= 10000;
				faction.AddBuildableUnits (97);
				if (Controller.playFaction == factionId) {
					yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5401), false));
					Informations.Instance.eventGold -= 10000;
				}
			} else {
				yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5402), false));
				if (Controller.playFaction == factionId) {
					yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5403), false));
				}
			}
			yield return new WaitForSeconds (0.2f);
			owner.eventShow.gameObject.SetActive (false);
			owner.dialogueCtrl.talkUI.SetActive (false);
			Controller.historyEvents [38] = true;
			RecordController.GainEventCollection (38);
		} 
		else if (!Controller.historyEvents [39] && Informations.Instance.GetFaction (9).factionStatus == -1 && faction.gold >= 10000 && faction.planets.Contains (54) && owner.CheckSeige (Informations.Instance.GetPlanet (54)) == -1 && !faction.buildableUnits.Contains (98) && UnityEngine.Random.Range (0, 100) < 3) {
			owner.eventShow.gameObject.SetActive (true);
			yield return StartCoroutine (owner.dialogueCtrl.eventShow.Show (factionId, leader, counsellor, marshal, treasurer, 0));
			yield return new WaitForSeconds (0.1f);
			yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (counsellor, LanguageCollect.Instance.GetMenuName (5404, leaderTitle), false));
			if (Controller.playFaction == factionId) {
				yield return StartCoroutine (owner.dialogueCtrl.TalkTwoButton (leader, LanguageCollect.Instance.GetMenuName (5405), 5398, 5399));
				owner.dialogueCtrl.okButton.onClick.AddListener (() => {
					answer = 1;
					return;
				});
				owner.dialogueCtrl.cancelButton.onClick.AddListener (() => {
					answer = 0;
					return;
				});
				owner.dialogueCtrl.okButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5406));
				owner.dialogueCtrl.cancelButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5407));
				answer = -1;
				while (answer == -1) {
					yield return 0;
				}
				RemoveTalkListeners ();
				if (answer == 1) {
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					yield return new WaitForSeconds (0.2f);
				} else {
					SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
					yield return new WaitForSeconds (0.2f);
				}
			} else {
				answer = UnityEngine.Random.Range (0, 2);
			}
			// Same outcome for event 39, with unit 98 and texts 5408 to 5411.
			if (answer == 1) {
				yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5408), false));
				faction.gold -= 10000;
				faction.AddBuildableUnits (98);
				if (Controller.playFaction == factionId) {
					yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5409), false));
					Informations.Instance.eventGold -= 10000;
				}
			} else {
				yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5410), false));
				if (Controller.playFaction == factionId) {
					yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5411), false));
				}
			}
			yield return new WaitForSeconds (0.2f);
			owner.eventShow.gameObject.SetActive (false);
			owner.dialogueCtrl.talkUI.SetActive (false);
			Controller.historyEvents [39] = true;
			RecordController.GainEventCollection (39);
		}
		// Event 40 needs faction 19 at status -1, at least 10000 supply, planet 59 held with
		// CheckSeige -1, unit 102 not yet buildable, and a 5 percent roll. Accepting costs 10000
		// supply. Once the event is recorded, MonthInit stops rolling for space worms.
		if (!Controller.historyEvents [40]) {
			if (Informations.Instance.GetFaction (19).factionStatus == -1) {
				if (faction.supply >= 10000) {
					if (faction.planets.Contains (59) && owner.CheckSeige (Informations.Instance.GetPlanet (59)) == -1 && !faction.buildableUnits.Contains (102) && UnityEngine.Random.Range (0, 100) < 5) {
						owner.eventShow.gameObject.SetActive (true);
						yield return StartCoroutine (owner.dialogueCtrl.eventShow.Show (factionId, leader, counsellor, marshal, treasurer, 0));
						yield return new WaitForSeconds (0.1f);
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (counsellor, LanguageCollect.Instance.GetMenuName (5412, leaderTitle), false));
						if (Controller.playFaction == factionId) {
							yield return StartCoroutine (owner.dialogueCtrl.TalkTwoButton (leader, LanguageCollect.Instance.GetMenuName (5413), 5416, 5399));
							owner.dialogueCtrl.okButton.onClick.AddListener (() => {
								answer = 1;
								return;
							});
							owner.dialogueCtrl.cancelButton.onClick.AddListener (() => {
								answer = 0;
								return;
							});
							owner.dialogueCtrl.okButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5414));
							owner.dialogueCtrl.cancelButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5415));
							answer = -1;
							while (answer == -1) {
								yield return 0;
							}
							RemoveTalkListeners ();
							if (answer == 1) {
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								yield return new WaitForSeconds (0.2f);
							} else {
								SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
								yield return new WaitForSeconds (0.2f);
							}
						} else {
							answer = UnityEngine.Random.Range (0, 2);
						}
						if (answer == 1) {
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5417), false));
							faction.supply -= 10000;
							faction.AddBuildableUnits (102);
							if (Controller.playFaction == factionId) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5418), false));
								Informations.Instance.eventSupply -= 10000;
							}
						} else {
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5419), false));
							if (Controller.playFaction == factionId) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5420), false));
							}
						}
						yield return new WaitForSeconds (0.2f);
						owner.eventShow.gameObject.SetActive (false);
						owner.dialogueCtrl.talkUI.SetActive (false);
						Controller.historyEvents [40] = true;
						RecordController.GainEventCollection (40);
					}
				}
			}
		}

		// Event 41 has no roll: it fires in the first month faction 6 is checked with
		// alienUnlocked set. After dialogue 269, a fleet for commander 84 is placed at the
		// faction's greatest planet. If that point is taken, it goes to a random free point in the
		// first ring of radius 1 to 4 that has one.
		if (!Controller.historyEvents [41]) {
			if (faction.id == 6) {
				if (faction.alienUnlocked) {
					yield return StartCoroutine (owner.dialogueCtrl.Dialogue(269));
					BiasPoint checkPoint = Informations.Instance.GetPlanet (faction.GetGreatestPlanet ()).point;
					if (owner.GetStrategyPoint (checkPoint).fleet == null) {
						Fleet fleet = new Fleet (faction.id, 84, checkPoint, 0, false);
						faction.AddSortFleet (fleet);
						GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
						ins.transform.SetParent (owner.fleetList, false);

						ins.GetComponent<MapFleetController> ().fleet = fleet;
						fleet.controller = ins.GetComponent<MapFleetController> ();

						ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
						owner.GetStrategyPoint (fleet.point).fleet = fleet;

						ins.GetComponent<MapFleetController> ().Show ();
					} else {
						for (int l = 1; l <= 4; l++) {
							List<BiasPoint> points = owner.GetCircle (checkPoint, l, false);
							List<BiasPoint> vacants = new List<BiasPoint> ();

							foreach (BiasPoint point in points) {
								if (owner.GetStrategyPoint (point).fleet == null) {
									vacants.Add (point);
								}
							}

							// If every ring up to radius 4 is full, no fleet is created, but the
							// event is still recorded.
							if (vacants.Count > 0) {
								BiasPoint insV = vacants [UnityEngine.Random.Range (0, vacants.Count)];

								Fleet fleet = new Fleet (faction.id, 84, insV, 0, false);
								faction.AddSortFleet (fleet);
								GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
								ins.transform.SetParent (owner.fleetList, false);

								ins.GetComponent<MapFleetController> ().fleet = fleet;
								fleet.controller = ins.GetComponent<MapFleetController> ();

								ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
								owner.GetStrategyPoint (fleet.point).fleet = fleet;

								ins.GetComponent<MapFleetController> ().Show ();
								break;
							}
						}
					}

					// Fleets and planets are rebuilt after the new fleet has been registered on
					// its strategy point.
					owner.CreateFleets ();
					owner.CreatePlanets ();

					yield return new WaitForSeconds (0.2f);
					owner.eventShow.gameObject.SetActive (false);
					owner.dialogueCtrl.talkUI.SetActive (false);

					// The player also unlocks the commander collection entry for commander 84 when
					// its need is 0.
					if (faction.id == Controller.playFaction) {
						for (int j = 0; j < Informations.commanderCollectionCount; j++) {
							CollectionCommander d = Informations.Instance.GetCollectionCommander (j);
							if (!Controller.commanderCollections [j]) {
								if (d.commander == 84) {
									if (d.need == 0) {
										RecordController.GainCommanderCollection (j);
										break;
									}
								}
							}
						}
					}

					Controller.historyEvents [41] = true;
					RecordController.GainEventCollection (41);
				}
			}
		}


		// Wandering princess: while Controller.isPrincessWandering is set, a factionSide 1 faction
		// without a suzerain (0 or less) has a 3 percent chance per month if its id is 3, 4, 7,
		// 13, 14 or 38 to 40. Each id has its own texts but the same flow.
		if (Controller.isPrincessWandering && faction.factionSide == 1) {
			if (faction.suzerain <= 0) {
				if (UnityEngine.Random.Range (0, 100) < 3) {
					if (faction.id == 3) {
						owner.eventShow.gameObject.SetActive (true);
						yield return StartCoroutine (owner.dialogueCtrl.eventShow.Show (faction.id, leader, counsellor, marshal, treasurer, 2));
						yield return new WaitForSeconds (0.1f);

						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (marshal, LanguageCollect.Instance.GetMenuName (5195, leaderTitle), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5196), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5197), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5198), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5199), false));

						// Event 27 is recorded when the scene plays, before the choice is made.
						Controller.historyEvents [27] = true;
						RecordController.GainEventCollection (27);
						if (Controller.playFaction == faction.id) {
							yield return StartCoroutine (owner.dialogueCtrl.TalkTwoButton (leader, LanguageCollect.Instance.GetMenuName (5200), 5134, 5439));
							owner.dialogueCtrl.okButton.onClick.AddListener (() => {
								answer = 1;
								return;
							});
							owner.dialogueCtrl.cancelButton.onClick.AddListener (() => {
								answer = 0;
								return;
							});
							owner.dialogueCtrl.okButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5201));
							owner.dialogueCtrl.cancelButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5202));
							answer = -1;
							while (answer == -1) {
								yield return 0;
							}
							RemoveTalkListeners ();
							if (answer == 1) {
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								yield return new WaitForSeconds (0.2f);
							} else {
								// Both choices play the buttonH sound here, unlike the other
								// events.
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								yield return new WaitForSeconds (0.2f);
							}
						} else {
							answer = UnityEngine.Random.Range (0, 2);
						}
						// Accepting makes commander 2 the faction leader. Commander 2 is removed
						// from the highest rank slot holding it and written into slot 0, replacing
						// that slot's value. isPrincessWandering is cleared so no faction gets
						// this event again, prestige rises by 50, and the faction's name, title,
						// flag, colours and room style are set to fixed values.
						if (answer == 1) {
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5203), false));
							faction.leader = 2;
							for (int i = Informations.rankNum - 1; i >= 0; i--) {
								if (Informations.Instance.imperialRanks [i] == 2) {
									Informations.Instance.imperialRanks [i] = 0;
									break;
								}
							}
							Informations.Instance.imperialRanks [0] = 2;
							Controller.isPrincessWandering = false;
							faction.ModifyPrestige (50);
							faction.name = 726;
							faction.leaderTitle = 745;
							faction.factionFlag = 16;
							faction.colorStyle = 15;
							faction.roomStyle = 8;

							// Commander 2's fleet is placed like the event 41 fleet: on the
							// greatest planet's point if free, else on a random free point in the
							// nearest ring up to radius 4.
							BiasPoint checkPoint = Informations.Instance.GetPlanet (faction.GetGreatestPlanet ()).point;
							if (owner.GetStrategyPoint (checkPoint).fleet == null) {
								Fleet fleet = new Fleet (faction.id, 2, checkPoint, 0, false);
								faction.AddSortFleet (fleet);
								GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
								ins.transform.SetParent (owner.fleetList, false);

								ins.GetComponent<MapFleetController> ().fleet = fleet;
								fleet.controller = ins.GetComponent<MapFleetController> ();

								ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
								owner.GetStrategyPoint (fleet.point).fleet = fleet;

								ins.GetComponent<MapFleetController> ().Show ();
							} else {
								for (int k = 1; k <= 4; k++) {
									List<BiasPoint> points = owner.GetCircle (checkPoint, k, false);
									List<BiasPoint> vacants = new List<BiasPoint> ();
									foreach (BiasPoint point in points) {
										if (owner.GetStrategyPoint (point).fleet == null) {
											vacants.Add (point);
										}
									}
									if (vacants.Count > 0) {
										BiasPoint insV = vacants [UnityEngine.Random.Range (0, vacants.Count)];
										Fleet fleet = new Fleet (faction.id, 2, insV, 0, false);
										faction.AddSortFleet (fleet);
										GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
										ins.transform.SetParent (owner.fleetList, false);

										ins.GetComponent<MapFleetController> ().fleet = fleet;
										fleet.controller = ins.GetComponent<MapFleetController> ();

										ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
										owner.GetStrategyPoint (fleet.point).fleet = fleet;

										ins.GetComponent<MapFleetController> ().Show ();
										break;
									}
								}
							}
							owner.CreateFleets ();
							owner.CreatePlanets ();

							if (Controller.playFaction == faction.id) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5205), false));
							} else {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5204, factionName, factionName), false));
							}
							yield return new WaitForSeconds (0.2f);
							owner.eventShow.gameObject.SetActive (false);
							owner.dialogueCtrl.talkUI.SetActive (false);
							// Acceptance records event 23.
							Controller.historyEvents [23] = true;
							RecordController.GainEventCollection (23);
						} else {
							// Refusal costs 10 prestige and records event 26; isPrincessWandering
							// stays set, so the event can come again in later months.
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5206), false));
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5207), false));
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5208), false));
							faction.ModifyPrestige (-10);
							if (Controller.playFaction == faction.id) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5210), false));
							} else {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5209, factionName), false));
							}
							yield return new WaitForSeconds (0.2f);
							owner.eventShow.gameObject.SetActive (false);
							owner.dialogueCtrl.talkUI.SetActive (false);
							Controller.historyEvents [26] = true;
							RecordController.GainEventCollection (26);
						}
					} else if (faction.id == 4) {
						// Faction 4 version: the same flow with texts 5211 to 5226.
						owner.eventShow.gameObject.SetActive (true);
						yield return StartCoroutine (owner.dialogueCtrl.eventShow.Show (faction.id, leader, counsellor, marshal, treasurer, 2));
						yield return new WaitForSeconds (0.1f);

						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (marshal, LanguageCollect.Instance.GetMenuName (5211, leaderTitle), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5212), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5213), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5214), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5215), false));

						Controller.historyEvents [27] = true;
						RecordController.GainEventCollection (27);
						if (Controller.playFaction == faction.id) {
							yield return StartCoroutine (owner.dialogueCtrl.TalkTwoButton (leader, LanguageCollect.Instance.GetMenuName (5216), 5134, 5439));
							owner.dialogueCtrl.okButton.onClick.AddListener (() => {
								answer = 1;
								return;
							});
							owner.dialogueCtrl.cancelButton.onClick.AddListener (() => {
								answer = 0;
								return;
							});
							owner.dialogueCtrl.okButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5217));
							owner.dialogueCtrl.cancelButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5218));
							answer = -1;
							while (answer == -1) {
								yield return 0;
							}
							RemoveTalkListeners ();
							if (answer == 1) {
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								yield return new WaitForSeconds (0.2f);
							} else {
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								yield return new WaitForSeconds (0.2f);
							}
						} else {
							answer = UnityEngine.Random.Range (0, 2);
						}
						if (answer == 1) {
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5219), false));
							// Same leadership change, fleet placement and event 23 as for faction
							// 3.
							faction.leader = 2;
							for (int i = Informations.rankNum - 1; i >= 0; i--) {
								if (Informations.Instance.imperialRanks [i] == 2) {
									Informations.Instance.imperialRanks [i] = 0;
									break;
								}
							}
							Informations.Instance.imperialRanks [0] = 2;
							Controller.isPrincessWandering = false;
							faction.ModifyPrestige (50);
							faction.name = 726;
							faction.leaderTitle = 745;
							faction.factionFlag = 16;
							faction.colorStyle = 15;
							faction.roomStyle = 8;

							BiasPoint checkPoint = Informations.Instance.GetPlanet (faction.GetGreatestPlanet ()).point;
							if (owner.GetStrategyPoint (checkPoint).fleet == null) {
								Fleet fleet = new Fleet (faction.id, 2, checkPoint, 0, false);
								faction.AddSortFleet (fleet);
								GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
								ins.transform.SetParent (owner.fleetList, false);

								ins.GetComponent<MapFleetController> ().fleet = fleet;
								fleet.controller = ins.GetComponent<MapFleetController> ();

								ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
								owner.GetStrategyPoint (fleet.point).fleet = fleet;

								ins.GetComponent<MapFleetController> ().Show ();
							} else {
								for (int k = 1; k <= 4; k++) {
									List<BiasPoint> points = owner.GetCircle (checkPoint, k, false);
									List<BiasPoint> vacants = new List<BiasPoint> ();
									foreach (BiasPoint point in points) {
										if (owner.GetStrategyPoint (point).fleet == null) {
											vacants.Add (point);
										}
									}
									if (vacants.Count > 0) {
										BiasPoint insV = vacants [UnityEngine.Random.Range (0, vacants.Count)];
										Fleet fleet = new Fleet (faction.id, 2, insV, 0, false);
										faction.AddSortFleet (fleet);
										GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
										ins.transform.SetParent (owner.fleetList, false);

										ins.GetComponent<MapFleetController> ().fleet = fleet;
										fleet.controller = ins.GetComponent<MapFleetController> ();

										ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
										owner.GetStrategyPoint (fleet.point).fleet = fleet;

										ins.GetComponent<MapFleetController> ().Show ();
										break;
									}
								}
							}
							owner.CreateFleets ();
							owner.CreatePlanets ();

							if (Controller.playFaction == faction.id) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5221), false));
							} else {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5220, factionName, factionName), false));
							}
							yield return new WaitForSeconds (0.2f);
							owner.eventShow.gameObject.SetActive (false);
							owner.dialogueCtrl.talkUI.SetActive (false);
							Controller.historyEvents [23] = true;
							RecordController.GainEventCollection (23);
						} else {
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5222), false));
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5223), false));
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5224), false));
							faction.ModifyPrestige (-10);
							if (Controller.playFaction == faction.id) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5226), false));
							} else {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5225, factionName), false));
							}
							yield return new WaitForSeconds (0.2f);
							owner.eventShow.gameObject.SetActive (false);
							owner.dialogueCtrl.talkUI.SetActive (false);
							Controller.historyEvents [26] = true;
							RecordController.GainEventCollection (26);
						}
					} else if (faction.id == 7) {
						// Faction 7 version: texts 5227 to 5242; here the princess's lines also
						// receive the leader title.
						owner.eventShow.gameObject.SetActive (true);
						yield return StartCoroutine (owner.dialogueCtrl.eventShow.Show (faction.id, leader, counsellor, marshal, treasurer, 2));
						yield return new WaitForSeconds (0.1f);

						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (marshal, LanguageCollect.Instance.GetMenuName (5227, leaderTitle), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5228), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5229, leaderTitle), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5230), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5231, leaderTitle), false));

						Controller.historyEvents [27] = true;
						RecordController.GainEventCollection (27);
						if (Controller.playFaction == faction.id) {
							yield return StartCoroutine (owner.dialogueCtrl.TalkTwoButton (leader, LanguageCollect.Instance.GetMenuName (5232), 5134, 5439));
							owner.dialogueCtrl.okButton.onClick.AddListener (() => {
								answer = 1;
								return;
							});
							owner.dialogueCtrl.cancelButton.onClick.AddListener (() => {
								answer = 0;
								return;
							});
							owner.dialogueCtrl.okButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5233));
							owner.dialogueCtrl.cancelButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5234));
							answer = -1;
							while (answer == -1) {
								yield return 0;
							}
							RemoveTalkListeners ();
							if (answer == 1) {
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								yield return new WaitForSeconds (0.2f);
							} else {
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								yield return new WaitForSeconds (0.2f);
							}
						} else {
							answer = UnityEngine.Random.Range (0, 2);
						}
						if (answer == 1) {
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5235), false));
							// Same leadership change, fleet placement and event 23 as for faction
							// 3.
							faction.leader = 2;
							for (int i = Informations.rankNum - 1; i >= 0; i--) {
								if (Informations.Instance.imperialRanks [i] == 2) {
									Informations.Instance.imperialRanks [i] = 0;
									break;
								}
							}
							Informations.Instance.imperialRanks [0] = 2;
							Controller.isPrincessWandering = false;
							faction.ModifyPrestige (50);
							faction.name = 726;
							faction.leaderTitle = 745;
							faction.factionFlag = 16;
							faction.colorStyle = 15;
							faction.roomStyle = 8;

							BiasPoint checkPoint = Informations.Instance.GetPlanet (faction.GetGreatestPlanet ()).point;
							if (owner.GetStrategyPoint (checkPoint).fleet == null) {
								Fleet fleet = new Fleet (faction.id, 2, checkPoint, 0, false);
								faction.AddSortFleet (fleet);
								GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
								ins.transform.SetParent (owner.fleetList, false);

								ins.GetComponent<MapFleetController> ().fleet = fleet;
								fleet.controller = ins.GetComponent<MapFleetController> ();

								ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
								owner.GetStrategyPoint (fleet.point).fleet = fleet;

								ins.GetComponent<MapFleetController> ().Show ();
							} else {
								for (int k = 1; k <= 4; k++) {
									List<BiasPoint> points = owner.GetCircle (checkPoint, k, false);
									List<BiasPoint> vacants = new List<BiasPoint> ();
									foreach (BiasPoint point in points) {
										if (owner.GetStrategyPoint (point).fleet == null) {
											vacants.Add (point);
										}
									}
									if (vacants.Count > 0) {
										BiasPoint insV = vacants [UnityEngine.Random.Range (0, vacants.Count)];
										Fleet fleet = new Fleet (faction.id, 2, insV, 0, false);
										faction.AddSortFleet (fleet);
										GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
										ins.transform.SetParent (owner.fleetList, false);

										ins.GetComponent<MapFleetController> ().fleet = fleet;
										fleet.controller = ins.GetComponent<MapFleetController> ();

										ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
										owner.GetStrategyPoint (fleet.point).fleet = fleet;

										ins.GetComponent<MapFleetController> ().Show ();
										break;
									}
								}
							}
							owner.CreateFleets ();
							owner.CreatePlanets ();

							if (Controller.playFaction == faction.id) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5237), false));
							} else {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5236, factionName, factionName), false));
							}
							yield return new WaitForSeconds (0.2f);
							owner.eventShow.gameObject.SetActive (false);
							owner.dialogueCtrl.talkUI.SetActive (false);
							Controller.historyEvents [23] = true;
							RecordController.GainEventCollection (23);
						} else {
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5238), false));
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5239), false));
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5240), false));
							faction.ModifyPrestige (-10);
							if (Controller.playFaction == faction.id) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5242), false));
							} else {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5241, factionName), false));
							}
							yield return new WaitForSeconds (0.2f);
							owner.eventShow.gameObject.SetActive (false);
							owner.dialogueCtrl.talkUI.SetActive (false);
							Controller.historyEvents [26] = true;
							RecordController.GainEventCollection (26);
						}
					} else if (faction.id == 13) {
						// Faction 13 version: texts 5243 to 5258.
						owner.eventShow.gameObject.SetActive (true);
						yield return StartCoroutine (owner.dialogueCtrl.eventShow.Show (faction.id, leader, counsellor, marshal, treasurer, 2));
						yield return new WaitForSeconds (0.1f);

						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (marshal, LanguageCollect.Instance.GetMenuName (5243, leaderTitle), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5244), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5245), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5246), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5247), false));

						Controller.historyEvents [27] = true;
						RecordController.GainEventCollection (27);
						if (Controller.playFaction == faction.id) {
							yield return StartCoroutine (owner.dialogueCtrl.TalkTwoButton (leader, LanguageCollect.Instance.GetMenuName (5248), 5134, 5439));
							owner.dialogueCtrl.okButton.onClick.AddListener (() => {
								answer = 1;
								return;
							});
							owner.dialogueCtrl.cancelButton.onClick.AddListener (() => {
								answer = 0;
								return;
							});
							owner.dialogueCtrl.okButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5249));
							owner.dialogueCtrl.cancelButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5250));
							answer = -1;
							while (answer == -1) {
								yield return 0;
							}
							RemoveTalkListeners ();
							if (answer == 1) {
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								yield return new WaitForSeconds (0.2f);
							} else {
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								yield return new WaitForSeconds (0.2f);
							}
						} else {
							answer = UnityEngine.Random.Range (0, 2);
						}
						if (answer == 1) {
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5251), false));
							// Same leadership change, fleet placement and event 23 as for faction
							// 3.
							faction.leader = 2;
							for (int i = Informations.rankNum - 1; i >= 0; i--) {
								if (Informations.Instance.imperialRanks [i] == 2) {
									Informations.Instance.imperialRanks [i] = 0;
									break;
								}
							}
							Informations.Instance.imperialRanks [0] = 2;
							Controller.isPrincessWandering = false;
							faction.ModifyPrestige (50);
							faction.name = 726;
							faction.leaderTitle = 745;
							faction.factionFlag = 16;
							faction.colorStyle = 15;
							faction.roomStyle = 8;

							BiasPoint checkPoint = Informations.Instance.GetPlanet (faction.GetGreatestPlanet ()).point;
							if (owner.GetStrategyPoint (checkPoint).fleet == null) {
								Fleet fleet = new Fleet (faction.id, 2, checkPoint, 0, false);
								faction.AddSortFleet (fleet);
								GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
								ins.transform.SetParent (owner.fleetList, false);

								ins.GetComponent<MapFleetController> ().fleet = fleet;
								fleet.controller = ins.GetComponent<MapFleetController> ();

								ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
								owner.GetStrategyPoint (fleet.point).fleet = fleet;

								ins.GetComponent<MapFleetController> ().Show ();
							} else {
								for (int k = 1; k <= 4; k++) {
									List<BiasPoint> points = owner.GetCircle (checkPoint, k, false);
									List<BiasPoint> vacants = new List<BiasPoint> ();
									foreach (BiasPoint point in points) {
										if (owner.GetStrategyPoint (point).fleet == null) {
											vacants.Add (point);
										}
									}
									if (vacants.Count > 0) {
										BiasPoint insV = vacants [UnityEngine.Random.Range (0, vacants.Count)];
										Fleet fleet = new Fleet (faction.id, 2, insV, 0, false);
										faction.AddSortFleet (fleet);
										GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
										ins.transform.SetParent (owner.fleetList, false);

										ins.GetComponent<MapFleetController> ().fleet = fleet;
										fleet.controller = ins.GetComponent<MapFleetController> ();

										ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
										owner.GetStrategyPoint (fleet.point).fleet = fleet;

										ins.GetComponent<MapFleetController> ().Show ();
										break;
									}
								}
							}
							owner.CreateFleets ();
							owner.CreatePlanets ();

							if (Controller.playFaction == faction.id) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5253), false));
							} else {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5252, factionName, factionName), false));
							}
							yield return new WaitForSeconds (0.2f);
							owner.eventShow.gameObject.SetActive (false);
							owner.dialogueCtrl.talkUI.SetActive (false);
							Controller.historyEvents [23] = true;
							RecordController.GainEventCollection (23);
						} else {
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5254), false));
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5255), false));
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5256), false));
							faction.ModifyPrestige (-10);
							if (Controller.playFaction == faction.id) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5258), false));
							} else {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5257, factionName), false));
							}
							yield return new WaitForSeconds (0.2f);
							owner.eventShow.gameObject.SetActive (false);
							owner.dialogueCtrl.talkUI.SetActive (false);
							Controller.historyEvents [26] = true;
							RecordController.GainEventCollection (26);
						}
					} else if (faction.id == 14) {
						// Faction 14 version: texts 5259 to 5274.
						owner.eventShow.gameObject.SetActive (true);
						yield return StartCoroutine (owner.dialogueCtrl.eventShow.Show (faction.id, leader, counsellor, marshal, treasurer, 2));
						yield return new WaitForSeconds (0.1f);

						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (marshal, LanguageCollect.Instance.GetMenuName (5259, leaderTitle), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5260), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5261), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5262), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5263), false));

						Controller.historyEvents [27] = true;
						RecordController.GainEventCollection (27);
						if (Controller.playFaction == faction.id) {
							yield return StartCoroutine (owner.dialogueCtrl.TalkTwoButton (leader, LanguageCollect.Instance.GetMenuName (5264), 5134, 5439));
							owner.dialogueCtrl.okButton.onClick.AddListener (() => {
								answer = 1;
								return;
							});
							owner.dialogueCtrl.cancelButton.onClick.AddListener (() => {
								answer = 0;
								return;
							});
							owner.dialogueCtrl.okButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5265));
							owner.dialogueCtrl.cancelButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (5266));
							answer = -1;
							while (answer == -1) {
								yield return 0;
							}
							RemoveTalkListeners ();
							if (answer == 1) {
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								yield return new WaitForSeconds (0.2f);
							} else {
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								yield return new WaitForSeconds (0.2f);
							}
						} else {
							answer = UnityEngine.Random.Range (0, 2);
						}
						if (answer == 1) {
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5267), false));
							// Same leadership change, fleet placement and event 23 as for faction
							// 3.
							faction.leader = 2;
							for (int i = Informations.rankNum - 1; i >= 0; i--) {
								if (Informations.Instance.imperialRanks [i] == 2) {
									Informations.Instance.imperialRanks [i] = 0;
									break;
								}
							}
							Informations.Instance.imperialRanks [0] = 2;
							Controller.isPrincessWandering = false;
							faction.ModifyPrestige (50);
							faction.name = 726;
							faction.leaderTitle = 745;
							faction.factionFlag = 16;
							faction.colorStyle = 15;
							faction.roomStyle = 8;

							BiasPoint checkPoint = Informations.Instance.GetPlanet (faction.GetGreatestPlanet ()).point;
							if (owner.GetStrategyPoint (checkPoint).fleet == null) {
								Fleet fleet = new Fleet (faction.id, 2, checkPoint, 0, false);
								faction.AddSortFleet (fleet);
								GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
								ins.transform.SetParent (owner.fleetList, false);

								ins.GetComponent<MapFleetController> ().fleet = fleet;
								fleet.controller = ins.GetComponent<MapFleetController> ();

								ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
								owner.GetStrategyPoint (fleet.point).fleet = fleet;

								ins.GetComponent<MapFleetController> ().Show ();
							} else {
								for (int k = 1; k <= 4; k++) {
									List<BiasPoint> points = owner.GetCircle (checkPoint, k, false);
									List<BiasPoint> vacants = new List<BiasPoint> ();
									foreach (BiasPoint point in points) {
										if (owner.GetStrategyPoint (point).fleet == null) {
											vacants.Add (point);
										}
									}
									if (vacants.Count > 0) {
										BiasPoint insV = vacants [UnityEngine.Random.Range (0, vacants.Count)];
										Fleet fleet = new Fleet (faction.id, 2, insV, 0, false);
										faction.AddSortFleet (fleet);
										GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
										ins.transform.SetParent (owner.fleetList, false);

										ins.GetComponent<MapFleetController> ().fleet = fleet;
										fleet.controller = ins.GetComponent<MapFleetController> ();

										ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
										owner.GetStrategyPoint (fleet.point).fleet = fleet;

										ins.GetComponent<MapFleetController> ().Show ();
										break;
									}
								}
							}
							owner.CreateFleets ();
							owner.CreatePlanets ();

							if (Controller.playFaction == faction.id) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5269), false));
							} else {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5268, factionName, factionName), false));
							}
							yield return new WaitForSeconds (0.2f);
							owner.eventShow.gameObject.SetActive (false);
							owner.dialogueCtrl.talkUI.SetActive (false);
							Controller.historyEvents [23] = true;
							RecordController.GainEventCollection (23);
						} else {
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5270), false));
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (5271), false));
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (5272), false));
							faction.ModifyPrestige (-10);
							if (Controller.playFaction == faction.id) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5274), false));
							} else {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5273, factionName), false));
							}
							yield return new WaitForSeconds (0.2f);
							owner.eventShow.gameObject.SetActive (false);
							owner.dialogueCtrl.talkUI.SetActive (false);
							Controller.historyEvents [26] = true;
							RecordController.GainEventCollection (26);
						}
					} else if (faction.id > 37 && faction.id < 41) {
						// Factions 38 to 40 share one version, with texts 6354 to 6369.
						owner.eventShow.gameObject.SetActive (true);
						yield return StartCoroutine (owner.dialogueCtrl.eventShow.Show (faction.id, leader, counsellor, marshal, treasurer, 2));
						yield return new WaitForSeconds (0.1f);

						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (marshal, LanguageCollect.Instance.GetMenuName (6354, leaderTitle), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (6355), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (6356, leaderTitle), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (6357), false));
						yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (6358, leaderTitle), false));

						Controller.historyEvents [27] = true;
						RecordController.GainEventCollection (27);
						if (Controller.playFaction == faction.id) {
							yield return StartCoroutine (owner.dialogueCtrl.TalkTwoButton (leader, LanguageCollect.Instance.GetMenuName (6359), 5134, 5439));
							owner.dialogueCtrl.okButton.onClick.AddListener (() => {
								answer = 1;
								return;
							});
							owner.dialogueCtrl.cancelButton.onClick.AddListener (() => {
								answer = 0;
								return;
							});
							owner.dialogueCtrl.okButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (6360));
							owner.dialogueCtrl.cancelButton.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (6361));
							answer = -1;
							while (answer == -1) {
								yield return 0;
							}
							RemoveTalkListeners ();
							if (answer == 1) {
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								yield return new WaitForSeconds (0.2f);
							} else {
								SoundController.Instance.PlaySound("Effect/UI/buttonH");
								yield return new WaitForSeconds (0.2f);
							}
						} else {
							answer = UnityEngine.Random.Range (0, 2);
						}
						if (answer == 1) {
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (6362), false));
							// Same leadership change, fleet placement and event 23 as for faction
							// 3; refusal likewise costs 10 prestige and records event 26.
							faction.leader = 2;
							for (int i = Informations.rankNum - 1; i >= 0; i--) {
								if (Informations.Instance.imperialRanks [i] == 2) {
									Informations.Instance.imperialRanks [i] = 0;
									break;
								}
							}
							Informations.Instance.imperialRanks [0] = 2;
							Controller.isPrincessWandering = false;
							faction.ModifyPrestige (50);
							faction.name = 726;
							faction.leaderTitle = 745;
							faction.factionFlag = 16;
							faction.colorStyle = 15;
							faction.roomStyle = 8;

							BiasPoint checkPoint = Informations.Instance.GetPlanet (faction.GetGreatestPlanet ()).point;
							if (owner.GetStrategyPoint (checkPoint).fleet == null) {
								Fleet fleet = new Fleet (faction.id, 2, checkPoint, 0, false);
								faction.AddSortFleet (fleet);
								GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
								ins.transform.SetParent (owner.fleetList, false);

								ins.GetComponent<MapFleetController> ().fleet = fleet;
								fleet.controller = ins.GetComponent<MapFleetController> ();

								ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
								owner.GetStrategyPoint (fleet.point).fleet = fleet;

								ins.GetComponent<MapFleetController> ().Show ();
							} else {
								for (int k = 1; k <= 4; k++) {
									List<BiasPoint> points = owner.GetCircle (checkPoint, k, false);
									List<BiasPoint> vacants = new List<BiasPoint> ();
									foreach (BiasPoint point in points) {
										if (owner.GetStrategyPoint (point).fleet == null) {
											vacants.Add (point);
										}
									}
									if (vacants.Count > 0) {
										BiasPoint insV = vacants [UnityEngine.Random.Range (0, vacants.Count)];
										Fleet fleet = new Fleet (faction.id, 2, insV, 0, false);
										faction.AddSortFleet (fleet);
										GameObject ins = (GameObject)Instantiate (Resources.Load ("Prefabs/Strategy/fleet"));
										ins.transform.SetParent (owner.fleetList, false);

										ins.GetComponent<MapFleetController> ().fleet = fleet;
										fleet.controller = ins.GetComponent<MapFleetController> ();

										ins.GetComponent<Transform> ().localPosition = owner.PointtoPos (fleet.point);
										owner.GetStrategyPoint (fleet.point).fleet = fleet;

										ins.GetComponent<MapFleetController> ().Show ();
										break;
									}
								}
							}
							owner.CreateFleets ();
							owner.CreatePlanets ();

							if (Controller.playFaction == faction.id) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6364), false));
							} else {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6363, factionName, factionName), false));
							}
							yield return new WaitForSeconds (0.2f);
							owner.eventShow.gameObject.SetActive (false);
							owner.dialogueCtrl.talkUI.SetActive (false);
							Controller.historyEvents [23] = true;
							RecordController.GainEventCollection (23);
						} else {
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (6365), false));
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (2, LanguageCollect.Instance.GetMenuName (6366), false));
							yield return StartCoroutine (owner.dialogueCtrl.RoomTalkShort (leader, LanguageCollect.Instance.GetMenuName (6367), false));
							faction.ModifyPrestige (-10);
							if (Controller.playFaction == faction.id) {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6369), false));
							} else {
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (6368, factionName), false));
							}
							yield return new WaitForSeconds (0.2f);
							owner.eventShow.gameObject.SetActive (false);
							owner.dialogueCtrl.talkUI.SetActive (false);
							Controller.historyEvents [26] = true;
							RecordController.GainEventCollection (26);
						}
					}
				}
			}
		}
	}
}
