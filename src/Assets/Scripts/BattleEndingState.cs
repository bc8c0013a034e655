/*
 * Runs the closing phase of a battle: it announces the outcome and shows the battle report. It
 * then waits for the player to leave or, after a loss or draw, to ask for a refight. Enter starts
 * ISpeak, which plays the result music and a short line from the player's commander, shows the
 * report panels, and only then wires the buttons and sets inState. Leaving runs TroopDeal, which
 * writes the combat results into the fleets, planet defences, commander experience, faction
 * decoding progress and captured units before the fade to "Strategy" is set. A confirmed refight
 * instead clears the battlefield lists, rolls unit experience back and restarts battle setup. The
 * fields inState and answer are shared by the button coroutines and Update, so a press is handled
 * once and a right-click can cancel the refight prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using Rewired;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class BattleEndingState : BattleState {

	/// <summary>
	/// Outcome from the player's point of view, as mapped in ISpeak: 0 win, 1 loss, 2 draw. Only 0
	/// gets the single exit button; any other value offers retreat and refight.
	/// </summary>
	int playerWin = 0;
	/// <summary>
	/// Refight prompt answer: -1 while the two-button dialogue waits, 1 for confirm, and 0 for
	/// cancel or when no prompt is open. Update acts only while it is -1.
	/// </summary>
	int answer = 0;
	/// <summary>
	/// True only while the end panel's buttons are live. Each button coroutine clears it before
	/// yielding, so a second click does nothing.
	/// </summary>
	bool inState = false;
	/// <summary>
	/// Retreated units of each fleet side, filled by TroopDeal and then rolled for capture by the
	/// winning side. A unit listed here is still in its fleet until a successful roll removes it.
	/// </summary>
	List<CapturedUnit> playerEscapeTroops = new List<CapturedUnit>();
	List<CapturedUnit> playerAidEscapeTroops = new List<CapturedUnit>();
	List<CapturedUnit> enemyEscapeTroops = new List<CapturedUnit>();
	List<CapturedUnit> enemyAidEscapeTroops = new List<CapturedUnit>();

	public override void Enter () {
		base.Enter ();
		// Camera control and the tip panel stay off while the result sequence plays.
		owner.isCamControll = false;
		owner.tipBack.SetActive (false);
		StartCoroutine (ISpeak ());
	}

	IEnumerator ISpeak () {
		string words = "";
		// When the player attacked, the report result maps straight onto playerWin: 0 win, 1 loss,
		// 2 draw.
		if (owner.playerAttack) {
			playerWin = Informations.Instance.battleReport.result;
			switch (playerWin) {
			case 0://赢了
				SoundController.Instance.PlayBackgroundMusic ("Music/8Win");
				SoundController.Instance.PlaySound ("Effect/UI/battleWin");
				words = LanguageCollect.Instance.GetMenuName (182);
				break;
			case 1://输了
				SoundController.Instance.PlayBackgroundMusic ("Music/Fail");
				SoundController.Instance.PlaySound ("Effect/UI/battleFail");
				words = LanguageCollect.Instance.GetMenuName (185);
				break;
			case 2://和局
				SoundController.Instance.PlayBackgroundMusic ("Music/Fail");
				SoundController.Instance.PlaySound ("Effect/UI/battleFail");
				words = LanguageCollect.Instance.GetMenuName (186);
				break;
			}
		} else {
			// When the player defended, result 0 counts as a draw and results 1 and 2 as a win.
			// Any other result leaves playerWin at its current value and words empty.
			switch (Informations.Instance.battleReport.result) {
			case 0://和局
				SoundController.Instance.PlayBackgroundMusic ("Music/Fail");
				SoundController.Instance.PlaySound ("Effect/UI/battleFail");
				playerWin = 2;
				words = LanguageCollect.Instance.GetMenuName (186);
				break;
			case 1:
			case 2:
				SoundController.Instance.PlayBackgroundMusic ("Music/Win");
				SoundController.Instance.PlaySound ("Effect/UI/battleWin");
				playerWin = 0;
				words = LanguageCollect.Instance.GetMenuName (182);
				break;
			}
		}

		// The line is spoken by the player's fleet commander, or by the officer of the player's
		// faction when the player has no fleet in this battle.
		int speaker = 0;
		if (owner.playerFleet != null) {
			speaker = owner.playerFleet.commander;
		} else {
			speaker = Informations.Instance.GetFaction (Controller.playFaction).officer;
		}
		yield return StartCoroutine (owner.dialogueCtrl.TalkShort (speaker, words, true));

		// The panel is activated first. The report and then the destroyed-troop check run one
		// after the other, each awaited, with a 0.1 second gap between them.
		owner.battleEndCtrl.gameObject.SetActive (true);
		yield return StartCoroutine (owner.battleEndCtrl.Show (Informations.Instance.battleReport));
		yield return new WaitForSeconds (0.1f);
		yield return StartCoroutine (owner.battleEndCtrl.TroopDestroyCheckShow ());

		// Buttons are wired and inState is set only after the whole display has finished, so
		// nothing can end or restart the battle part way through.
		SetListeners ();
		inState = true;
	}

	public override void Exit () {
		// Clearing inState makes any button coroutine started afterwards skip its work.
		inState = false;
		base.Exit ();
	}

	void SetListeners () {
		// Old handlers are removed first because this also runs after a cancelled refight prompt.
		// Without the removal, each cancel would add one more handler per button.
		RemoveListeners ();
		// A win offers only the exit button. A loss or draw offers retreat, which leaves exactly
		// like exit, and refight.
		if (playerWin == 0) {
			owner.battleEndCtrl.exitButton.onClick.AddListener (delegate {
				StartCoroutine (IExitBattle ());
			});
		} else {
			owner.battleEndCtrl.retreatButton.onClick.AddListener (delegate {
				StartCoroutine (IExitBattle ());
			});
			owner.battleEndCtrl.refightButton.onClick.AddListener (delegate {
				StartCoroutine (IRefight ());
			});
		}
	}

	protected override void RemoveListeners () {
		// All three end-panel buttons are cleared, whichever set SetListeners wired.
		owner.battleEndCtrl.exitButton.onClick.RemoveAllListeners ();
		owner.battleEndCtrl.refightButton.onClick.RemoveAllListeners ();
		owner.battleEndCtrl.retreatButton.onClick.RemoveAllListeners ();
	}

	void Update () {
		// While the refight prompt waits, a right-click from Rewired player 0 clicks the
		// dialogue's cancel button through CommonButton. answer is also set to 0 here, so the wait
		// loop in IRefight ends and this cannot fire twice.
		if (answer == -1 && ReInput.players.GetPlayer (0).GetButtonDown ("MouseRightButton")) {
			owner.dialogueCtrl.cancelButton.GetComponent<CommonButton> ().Click ();
			answer = 0;
		}
	}

	IEnumerator IRefight () {
		// The guard is cleared and the buttons are unhooked before the first yield, so repeated
		// clicks start the prompt only once.
		if (inState) {
			inState = false;
			RemoveListeners ();

			SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");
			yield return new WaitForSeconds (0.2f);

			// The end panel is hidden while the question is asked and shown again if the player
			// declines.
			owner.battleEndCtrl.gameObject.SetActive (false);

			int speaker = 0;
			if (owner.playerFleet != null) {
				speaker = owner.playerFleet.commander;
			} else {
				speaker = Informations.Instance.GetFaction (Controller.playFaction).officer;
			}
			string word = LanguageCollect.Instance.GetMenuName (181);
			// answer becomes -1 only after TalkTwoButton has returned, so Update's right-click
			// handling stays off until the prompt is up. The ok and cancel listeners then write
			// the choice.
			yield return StartCoroutine (owner.dialogueCtrl.TalkTwoButton (speaker, word, 10, 12));
			answer = -1;
			owner.dialogueCtrl.okButton.onClick.AddListener (delegate {
				answer = 1;
			});
			owner.dialogueCtrl.cancelButton.onClick.AddListener (delegate {
				answer = 0;
			});
			// Polls once per frame until a listener or Update changes answer.
			while (answer == -1) {
				yield return 0;
			}
			// The dialogue listeners are removed so that a later prompt does not inherit stale
			// handlers that write answer.
			owner.dialogueCtrl.okButton.onClick.RemoveAllListeners ();
			owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners ();

			// On confirm, the dialogue is hidden and the battle is rebuilt. On cancel, the end
			// panel returns with its buttons rewired and inState reopened, which is the state
			// ISpeak ends in.
			if (answer == 1) {
				SoundController.Instance.PlaySound ("Effect/UI/buttonH");
				yield return new WaitForSeconds (0.2f);
				owner.dialogueCtrl.talkUI.SetActive (false);
				Refight ();
			} else {
				SoundController.Instance.PlaySound ("Effect/UI/buttonCancel");
				yield return new WaitForSeconds (0.2f);
				owner.dialogueCtrl.talkUI.SetActive (false);
				owner.battleEndCtrl.gameObject.SetActive (true);
				SetListeners ();
				inState = true;
			}
		}
	}

	IEnumerator IExitBattle () {
		// Same one-shot guard as in IRefight.
		if (inState) {
			inState = false;
			RemoveListeners ();

			SoundController.Instance.PlaySound ("Effect/UI/buttonH");
			yield return new WaitForSeconds (0.2f);
			// TroopDeal, including any capture messages it waits on, finishes before
			// EndCheckAidFleet runs and before the Strategy level is set on the fade.
			yield return StartCoroutine (TroopDeal ());
			owner.EndCheckAidFleet ();
			owner.fadeOut.SetLevelName ("Strategy");
		}
	}

	/// <summary>
	/// Writes the battle results into persistent data in a fixed order: kill power per fleet slot,
	/// fort losses, per-fleet experience and survivor bookkeeping, decoding progress, winner
	/// experience, and finally captures. A fleet takes part in each fleet step only when it is
	/// non-null and its arrive value is 0.
	/// </summary>
	IEnumerator TroopDeal () {
		// sideChange holds a 1-based index into sideDamage for each of the four slots, with 0
		// meaning none. For example, sideChange[2] = 1 copies sideDamage[0] into
		// fleetKillPower[2].
		for (int i = 0; i < 4; i++) {
			if (owner.sideChange [i] > 0) {
				int clampI = owner.sideChange [i] - 1;
				BattleController.fleetKillPower [i] = owner.sideDamage [clampI];
			} else {
				BattleController.fleetKillPower [i] = 0;
			}
		}
		Faction playerFaction = Informations.Instance.GetFaction (Controller.playFaction);

		// Runs only for a battle at a planet (planetId above 0). Each destroyed fort clears one
		// orbital defence slot whose building produces the fort's unit type. The search goes from
		// slot 5 down, and the break stops one fort from clearing two identical slots.
		if (BattleController.planetId > 0) {
			Planet planet = Informations.Instance.GetPlanet (BattleController.planetId);
			foreach (Troop fort in owner.forts) {
				if (fort.isDestory) {
					for (int i = 5; i >= 0; i--) {
						if (planet.orbitalDefense [i] > 0 && Informations.Instance.GetBuilding (planet.orbitalDefense [i]).unit == fort.unit.Mold) {
							planet.orbitalDefense [i] = 0;
							break;
						}
					}
				}
			}
		}

		// The loop runs backwards because RemoveAt uses the troop index. playerTroops[i] and
		// playerFleet.units[i] must describe the same unit, and going backwards keeps the lower
		// indices valid after a removal.
		if (owner.playerFleet != null && owner.playerArrive == 0) {
			Commander captain = Informations.Instance.GetCommander (owner.playerFleet.commander);
			for (int i = owner.playerTroops.Count - 1; i >= 0; i--) {
				Troop troop = owner.playerTroops [i];
				// The captain gains DestoryExp / 500 for each own troop lost and DestoryExp / 200
				// for each enemy it killed, using integer division. For example, a value of 900
				// gives 1 for a loss and 4 for a kill.
				if (troop.isDestory) {
					captain.GetCommanderExp (troop.unit.DestoryExp / 500);
				}
				if (troop.killTroops.Count > 0) {
					List<Troop> temp = troop.killTroops;
					for (int j = temp.Count - 1; j >= 0; j--) {
						captain.GetCommanderExp (temp [j].unit.DestoryExp / 200);
					}
				}
				// A retreated unit that is not the flagship, has Organism other than 1 and Type
				// below 8 becomes an escape candidate and stays in the fleet for now. A destroyed
				// non-flagship leaves the fleet. Every other unit, including a destroyed flagship,
				// keeps its slot with power clamped to 1..PowerMax and energy to 0..EnergyMax.
				if (troop.isRetreat && !troop.unit.flagShip && troop.unit.Organism != 1 && troop.unit.Type < 8) {
					playerEscapeTroops.Add (new CapturedUnit (troop.unit.Mold, troop.unit.Exp));
				} else if (troop.isDestory && !troop.unit.flagShip) {
					int index = i;
					owner.playerFleet.units.RemoveAt (index);
				} else {
					owner.playerFleet.units [i].power = Mathf.Clamp (troop.currentPower, 1, owner.playerFleet.units [i].PowerMax);
					owner.playerFleet.units [i].energy = Mathf.Clamp (troop.currentEnergy, 0, owner.playerFleet.units [i].EnergyMax);
				}
			}
		}
		// Enemy fleet: the same bookkeeping as the player fleet, plus the unit collection check
		// below.
		if (owner.enemyFleet != null && owner.enemyArrive == 0) {
			Commander captain = Informations.Instance.GetCommander (owner.enemyFleet.commander);
			for (int i = owner.enemyTroops.Count - 1; i >= 0; i--) {
				Troop troop = owner.enemyTroops [i];
				if (troop.isDestory) {
					captain.GetCommanderExp (troop.unit.DestoryExp / 500);
				}
				if (troop.killTroops.Count > 0) {
					List<Troop> temp = troop.killTroops;
					for (int j = temp.Count - 1; j >= 0; j--) {
						captain.GetCommanderExp (temp [j].unit.DestoryExp / 200);
					}
				}
				if (troop.isRetreat && !troop.unit.flagShip && troop.unit.Organism != 1 && troop.unit.Type < 8) {
					enemyEscapeTroops.Add (new CapturedUnit (troop.unit.Mold, troop.unit.Exp));
				} else if (troop.isDestory && !troop.unit.flagShip) {
					int index = i;
					owner.enemyFleet.units.RemoveAt (index);
				} else {
					owner.enemyFleet.units [i].power = Mathf.Clamp (troop.currentPower, 1, owner.enemyFleet.units [i].PowerMax);
					owner.enemyFleet.units [i].energy = Mathf.Clamp (troop.currentEnergy, 0, owner.enemyFleet.units [i].EnergyMax);
				}

				// When an enemy flagship retreated or was destroyed, the first collection entry
				// that is still locked, matches its unit type and has need 2 is unlocked. At most
				// one entry is unlocked per flagship.
				if (troop.unit.flagShip) {
					if (troop.isRetreat || troop.isDestory) {
						for (int j = 0; j < Informations.unitCollectionCount; j++) {
							CollectionUnit cu = Informations.Instance.GetCollectionUnit (j);
							if (!Controller.unitCollections [j] && troop.unit.Mold == cu.unit && cu.need == 2) {
								RecordController.GainUnitCollection (j);
								break;
							}
						}
					}
				}
			}
		}
		// Player aid fleet: the same bookkeeping, without the collection check.
		if (owner.playerAidFleet != null && owner.playerAidArrive == 0) {
			Commander captain = Informations.Instance.GetCommander (owner.playerAidFleet.commander);
			for (int i = owner.playerAidTroops.Count - 1; i >= 0; i--) {
				Troop troop = owner.playerAidTroops [i];
				if (troop.isDestory) {
					captain.GetCommanderExp (troop.unit.DestoryExp / 500);
				}
				if (troop.killTroops.Count > 0) {
					List<Troop> temp = troop.killTroops;
					for (int j = temp.Count - 1; j >= 0; j--) {
						captain.GetCommanderExp (temp [j].unit.DestoryExp / 200);
					}
				}
				if (troop.isRetreat && !troop.unit.flagShip && troop.unit.Organism != 1 && troop.unit.Type < 8) {
					playerAidEscapeTroops.Add (new CapturedUnit (troop.unit.Mold, troop.unit.Exp));
				} else if (troop.isDestory && !troop.unit.flagShip) {
					int index = i;
					owner.playerAidFleet.units.RemoveAt (index);
				} else {
					owner.playerAidFleet.units [i].power = Mathf.Clamp (troop.currentPower, 1, owner.playerAidFleet.units [i].PowerMax);
					owner.playerAidFleet.units [i].energy = Mathf.Clamp (troop.currentEnergy, 0, owner.playerAidFleet.units [i].EnergyMax);
				}
			}
		}
		// Enemy aid fleet: the same as the enemy fleet, including the collection check.
		if (owner.enemyAidFleet != null && owner.enemyAidArrive == 0) {
			Commander captain = Informations.Instance.GetCommander (owner.enemyAidFleet.commander);
			for (int i = owner.enemyAidTroops.Count - 1; i >= 0; i--) {
				Troop troop = owner.enemyAidTroops [i];
				if (troop.isDestory) {
					captain.GetCommanderExp (troop.unit.DestoryExp / 500);
				}
				if (troop.killTroops.Count > 0) {
					List<Troop> temp = troop.killTroops;
					for (int j = temp.Count - 1; j >= 0; j--) {
						captain.GetCommanderExp (temp [j].unit.DestoryExp / 200);
					}
				}
				if (troop.isRetreat && !troop.unit.flagShip && troop.unit.Organism != 1 && troop.unit.Type < 8) {
					enemyAidEscapeTroops.Add (new CapturedUnit (troop.unit.Mold, troop.unit.Exp));
				} else if (troop.isDestory && !troop.unit.flagShip) {
					int index = i;
					owner.enemyAidFleet.units.RemoveAt (index);
				} else {
					owner.enemyAidFleet.units [i].power = Mathf.Clamp (troop.currentPower, 1, owner.enemyAidFleet.units [i].PowerMax);
					owner.enemyAidFleet.units [i].energy = Mathf.Clamp (troop.currentEnergy, 0, owner.enemyAidFleet.units [i].EnergyMax);
				}

				if (troop.unit.flagShip) {
					if (troop.isRetreat || troop.isDestory) {
						for (int j = 0; j < Informations.unitCollectionCount; j++) {
							CollectionUnit cu = Informations.Instance.GetCollectionUnit (j);
							if (!Controller.unitCollections [j] && troop.unit.Mold == cu.unit && cu.need == 2) {
								RecordController.GainUnitCollection (j);
								break;
							}
						}
					}
				}
			}
		}
			
		// Decoding progress is kept only for fleets whose faction has factionSide 6. A kill counts
		// only if the victim had Rank above 1, is not a flagship, is a Machine with Type below 9,
		// and its type is not already buildable by the faction as a fort or a unit.
		if (owner.playerFleet != null && owner.playerArrive == 0 && Informations.Instance.GetFaction (owner.playerFleet.faction).factionSide == 6) {
			Faction faction = Informations.Instance.GetFaction (owner.playerFleet.faction);
			for (int j = owner.playerTroops.Count - 1; j >= 0; j--) {
				if (owner.playerTroops [j].killTroops.Count > 0) {
					foreach (Troop killUnit in owner.playerTroops[j].killTroops) {
						int killUnitId = killUnit.unit.Mold;
						if (killUnit.Rank > 1 && !killUnit.unit.flagShip && killUnit.unit.Organism == Organism.Machine && killUnit.unit.Type < 9 && !faction.buildableForts.Contains (killUnitId) && !faction.buildableUnits.Contains (killUnitId)) {
							// Progress per kill is DestroyExp * 100 / (type value * 10). For
							// example, value 50 and DestroyExp 250 give 250 * 100 / 500 = 50. An
							// existing entry is raised and capped at 100; a new entry is stored as
							// computed.
							int ge = Informations.Instance.GetUnitTypeData(killUnitId).value * 10;
							if (faction.decodingUnits.ContainsKey(killUnitId)) {
								faction.decodingUnits [killUnitId] = faction.decodingUnits [killUnitId] + killUnit.DestroyExp * 100 / ge;
								if (faction.decodingUnits [killUnitId] > 100) {
									faction.decodingUnits [killUnitId]  = 100;
								}
							} else {
								faction.decodingUnits.Add (killUnitId, killUnit.DestroyExp * 100 / ge);
							}
						}
					}
				}
			}
		}
		// The same decoding rules apply to the player aid fleet's kills.
		if (owner.playerAidFleet != null && owner.playerAidArrive == 0 && Informations.Instance.GetFaction (owner.playerAidFleet.faction).factionSide == 6) {
			Faction faction = Informations.Instance.GetFaction (owner.playerAidFleet.faction);
			for (int j = owner.playerAidTroops.Count - 1; j >= 0; j--) {
				if (owner.playerAidTroops [j].killTroops.Count > 0) {
					foreach (Troop killUnit in owner.playerAidTroops[j].killTroops) {
						int killUnitId = killUnit.unit.Mold;
						if (killUnit.Rank > 1 && !killUnit.unit.flagShip && killUnit.unit.Organism == Organism.Machine && killUnit.unit.Type < 9 && !faction.buildableForts.Contains (killUnitId) && !faction.buildableUnits.Contains (killUnitId)) {
							int ge = Informations.Instance.GetUnitTypeData(killUnitId).value * 10;
							if (faction.decodingUnits.ContainsKey(killUnitId)) {
								faction.decodingUnits [killUnitId] = faction.decodingUnits [killUnitId] + killUnit.DestroyExp * 100 / ge;
								if (faction.decodingUnits [killUnitId] > 100) {
									faction.decodingUnits [killUnitId]  = 100;
								}
							} else {
								faction.decodingUnits.Add (killUnitId, killUnit.DestroyExp * 100 / ge);
							}
						}
					}
				}
			}
		}
		// The same decoding rules apply to the enemy fleet's kills.
		if (owner.enemyFleet != null && owner.enemyArrive == 0 && Informations.Instance.GetFaction (owner.enemyFleet.faction).factionSide == 6) {
			Faction faction = Informations.Instance.GetFaction (owner.enemyFleet.faction);
			for (int j = owner.enemyTroops.Count - 1; j >= 0; j--) {
				if (owner.enemyTroops [j].killTroops.Count > 0) {
					foreach (Troop killUnit in owner.enemyTroops[j].killTroops) {
						int killUnitId = killUnit.unit.Mold;
						if (killUnit.Rank > 1 && !killUnit.unit.flagShip && killUnit.unit.Organism == Organism.Machine && killUnit.unit.Type < 9 && !faction.buildableForts.Contains (killUnitId) && !faction.buildableUnits.Contains (killUnitId)) {
							int ge = Informations.Instance.GetUnitTypeData(killUnitId).value * 10;
							if (faction.decodingUnits.ContainsKey(killUnitId)) {
								faction.decodingUnits [killUnitId] = faction.decodingUnits [killUnitId] + killUnit.DestroyExp * 100 / ge;
								if (faction.decodingUnits [killUnitId] > 100) {
									faction.decodingUnits [killUnitId]  = 100;
								}
							} else {
								faction.decodingUnits.Add (killUnitId, killUnit.DestroyExp * 100 / ge);
							}
						}
					}
				}
			}
		}
		// The same decoding rules apply to the enemy aid fleet's kills.
		if (owner.enemyAidFleet != null && owner.enemyAidArrive == 0 && Informations.Instance.GetFaction (owner.enemyAidFleet.faction).factionSide == 6) {
			Faction faction = Informations.Instance.GetFaction (owner.enemyAidFleet.faction);
			for (int j = owner.enemyAidTroops.Count - 1; j >= 0; j--) {
				if (owner.enemyAidTroops [j].killTroops.Count > 0) {
					foreach (Troop killUnit in owner.enemyAidTroops[j].killTroops) {
						int killUnitId = killUnit.unit.Mold;
						if (killUnit.Rank > 1 && !killUnit.unit.flagShip && killUnit.unit.Organism == Organism.Machine && killUnit.unit.Type < 9 && !faction.buildableForts.Contains (killUnitId) && !faction.buildableUnits.Contains (killUnitId)) {
							int ge = Informations.Instance.GetUnitTypeData(killUnitId).value * 10;
							if (faction.decodingUnits.ContainsKey(killUnitId)) {
								faction.decodingUnits [killUnitId] = faction.decodingUnits [killUnitId] + killUnit.DestroyExp * 100 / ge;
								if (faction.decodingUnits [killUnitId] > 100) {
									faction.decodingUnits [killUnitId]  = 100;
								}
							} else {
								faction.decodingUnits.Add (killUnitId, killUnit.DestroyExp * 100 / ge);
							}
						}
					}
				}
			}
		}

		// These flags mark which fleets on the credited side belong to a faction with factionSide
		// 3. Only those fleets capture retreated units below.
		bool playerGain = false;
		bool playerAidGain = false;
		bool enemyGain = false;
		bool enemyAidGain = false;
		// The credited side comes from playerAttack and the result. When attacking, result 0
		// credits the player's fleets and any other result credits the enemy's. When defending,
		// result 0 credits the enemy's fleets and any other result the player's. Each credited
		// fleet that took part gives its commander 20 experience.
		if (owner.playerAttack) {
			if (Informations.Instance.battleReport.result == 0) {
				if (owner.playerFleet != null && owner.playerArrive == 0) {
					Informations.Instance.GetCommander (owner.playerFleet.commander).GetCommanderExp (20);
					if (Informations.Instance.GetFaction (owner.playerFleet.faction).factionSide == 3) {
						playerGain = true;
					}
				}
				if (owner.playerAidFleet != null && owner.playerAidArrive == 0) {
					Informations.Instance.GetCommander (owner.playerAidFleet.commander).GetCommanderExp (20);
					if (Informations.Instance.GetFaction (owner.playerAidFleet.faction).factionSide == 3) {
						playerAidGain = true;
					}
				}
			} else {
				if (owner.enemyFleet != null && owner.enemyArrive == 0) {
					Informations.Instance.GetCommander (owner.enemyFleet.commander).GetCommanderExp (20);
					if (Informations.Instance.GetFaction (owner.enemyFleet.faction).factionSide == 3) {
						enemyGain = true;
					}
				}
				if (owner.enemyAidFleet != null && owner.enemyAidArrive == 0) {
					Informations.Instance.GetCommander (owner.enemyAidFleet.commander).GetCommanderExp (20);
					if (Informations.Instance.GetFaction (owner.enemyAidFleet.faction).factionSide == 3) {
						enemyAidGain = true;
					}
				}
			}
		} else {
			if (Informations.Instance.battleReport.result == 0) {
				if (owner.enemyFleet != null && owner.enemyArrive == 0) {
					Informations.Instance.GetCommander (owner.enemyFleet.commander).GetCommanderExp (20);
					if (Informations.Instance.GetFaction (owner.enemyFleet.faction).factionSide == 3) {
						enemyGain = true;
					}
				}
				if (owner.enemyAidFleet != null && owner.enemyAidArrive == 0) {
					Informations.Instance.GetCommander (owner.enemyAidFleet.commander).GetCommanderExp (20);
					if (Informations.Instance.GetFaction (owner.enemyAidFleet.faction).factionSide == 3) {
						enemyAidGain = true;
					}
				}
			} else {
				if (owner.playerFleet != null && owner.playerArrive == 0) {
					Informations.Instance.GetCommander (owner.playerFleet.commander).GetCommanderExp (20);
					if (Informations.Instance.GetFaction (owner.playerFleet.faction).factionSide == 3) {
						playerGain = true;
					}
				}
				if (owner.playerAidFleet != null && owner.playerAidArrive == 0) {
					Informations.Instance.GetCommander (owner.playerAidFleet.commander).GetCommanderExp (20);
					if (Informations.Instance.GetFaction (owner.playerAidFleet.faction).factionSide == 3) {
						playerAidGain = true;
					}
				}
			}
		}
			
		// The player side rolls for the enemy's escape candidates. attackFactionId falls back to
		// the aid faction when only the aid fleet qualified. defencerFactionId is zeroed when both
		// fleets share a faction, so a single faction then takes every roll.
		if (playerGain || playerAidGain) {
			int attackFactionId = 0;
			int defencerFactionId = 0;
			if (playerGain) {
				attackFactionId = owner.playerFleet.faction;
			}
			if (playerAidGain) {
				defencerFactionId = owner.playerAidFleet.faction;
			}
			if (attackFactionId == 0) {
				attackFactionId = defencerFactionId;
			}
			if (defencerFactionId == attackFactionId) {
				defencerFactionId = 0;
			}

			// firstCap alternates the rolls between the two factions, starting with
			// attackFactionId and carrying over from the enemy list into the enemy aid list. For
			// example, three candidates go to attacker, defencer, attacker.
			bool firstCap = true;
			for (int i = enemyEscapeTroops.Count - 1; i >= 0; i--) {
				CapturedUnit cu = enemyEscapeTroops [i];

				if (firstCap || defencerFactionId == 0) {
					firstCap = false;

					// Random.Range with int bounds returns 0..99, so baseCaptureRate is a
					// percentage. On success the unit is queued in capturedUnitsTemp and the last
					// fleet unit matching both its type and its experience is removed, after
					// message 5525.
					if (Random.Range (0, 100) < Informations.baseCaptureRate) {
						
						Informations.Instance.GetFaction (attackFactionId).capturedUnitsTemp.Add (cu);
						for (int j = owner.enemyFleet.units.Count - 1; j >= 0; j--) {
							int index = j;
							if (owner.enemyFleet.units [j].Mold == cu.id && owner.enemyFleet.units [j].Exp == cu.exp) {
								string aa = LanguageCollect.Instance.GetMenuName (Informations.Instance.GetUnitTypeData (cu.id).name);
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5525, aa), false));
								owner.enemyFleet.units.RemoveAt (index);
								break;
							}
						}
					}
				} else {
					firstCap = true;
					// Captures by the second faction remove the unit without a message.
					if (defencerFactionId > 0 && Random.Range (0, 100) < Informations.baseCaptureRate) {
						Informations.Instance.GetFaction (defencerFactionId).capturedUnitsTemp.Add (cu);
						for (int j = owner.enemyFleet.units.Count - 1; j >= 0; j--) {
							int index = j;
							if (owner.enemyFleet.units [j].Mold == cu.id && owner.enemyFleet.units [j].Exp == cu.exp) {
								owner.enemyFleet.units.RemoveAt (index);
								break;
							}
						}
					}
				}
			}

			for (int i = enemyAidEscapeTroops.Count - 1; i >= 0; i--) {
				CapturedUnit cu = enemyAidEscapeTroops [i];

				if (firstCap || defencerFactionId == 0) {
					firstCap = false;

					if (Random.Range (0, 100) < Informations.baseCaptureRate) {
						
						Informations.Instance.GetFaction (attackFactionId).capturedUnitsTemp.Add (cu);
						for (int j = owner.enemyAidFleet.units.Count - 1; j >= 0; j--) {
							int index = j;
							if (owner.enemyAidFleet.units [j].Mold == cu.id && owner.enemyAidFleet.units [j].Exp == cu.exp) {
								string aa = LanguageCollect.Instance.GetMenuName (Informations.Instance.GetUnitTypeData (cu.id).name);
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5525, aa), false));
								owner.enemyAidFleet.units.RemoveAt (index);
								break;
							}
						}
					}
				} else {
					firstCap = true;
					if (defencerFactionId > 0 && Random.Range (0, 100) < Informations.baseCaptureRate) {
						Informations.Instance.GetFaction (defencerFactionId).capturedUnitsTemp.Add (cu);
						for (int j = owner.enemyAidFleet.units.Count - 1; j >= 0; j--) {
							int index = j;
							if (owner.enemyAidFleet.units [j].Mold == cu.id && owner.enemyAidFleet.units [j].Exp == cu.exp) {
								owner.enemyAidFleet.units.RemoveAt (index);
								break;
							}
						}
					}
				}
			}
		} else if (enemyGain || enemyAidGain) {
			int attackFactionId = 0;
			int defencerFactionId = 0;
			if (enemyGain) {
				attackFactionId = owner.enemyFleet.faction;
			}
			if (enemyAidGain) {
				defencerFactionId = owner.enemyAidFleet.faction;
			}
			if (attackFactionId == 0) {
				attackFactionId = defencerFactionId;
			}
			if (defencerFactionId == attackFactionId) {
				defencerFactionId = 0;
			}

			bool firstCap = true;
			for (int i = playerEscapeTroops.Count - 1; i >= 0; i--) {
				CapturedUnit cu = playerEscapeTroops [i];

				if (firstCap || defencerFactionId == 0) {
					firstCap = false;

					if (Random.Range (0, 100) < Informations.baseCaptureRate) {
						Informations.Instance.GetFaction (attackFactionId).capturedUnitsTemp.Add (cu);
						for (int j = owner.playerFleet.units.Count - 1; j >= 0; j--) {
							int index = j;
							if (owner.playerFleet.units [j].Mold == cu.id && owner.playerFleet.units [j].Exp == cu.exp) {
								string aa = LanguageCollect.Instance.GetMenuName (Informations.Instance.GetUnitTypeData (cu.id).name);
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5524, aa), false));
								owner.playerFleet.units.RemoveAt (index);
								break;
							}
						}
					}
				} else {
					firstCap = true;
					if (defencerFactionId > 0 && Random.Range (0, 100) < Informations.baseCaptureRate) {
						Informations.Instance.GetFaction (defencerFactionId).capturedUnitsTemp.Add (cu);
						for (int j = owner.playerFleet.units.Count - 1; j >= 0; j--) {
							int index = j;
							if (owner.playerFleet.units [j].Mold == cu.id && owner.playerFleet.units [j].Exp == cu.exp) {
								string aa = LanguageCollect.Instance.GetMenuName (Informations.Instance.GetUnitTypeData (cu.id).name);
								yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5524, aa), false));
								owner.playerFleet.units.RemoveAt (index);
								break;
							}
						}
					}
				}
			}

			for (int i = playerAidEscapeTroops.Count - 1; i >= 0; i--) {
				CapturedUnit cu = playerAidEscapeTroops [i];

				if (firstCap || defencerFactionId == 0) {
					firstCap = false;

					if (Random.Range (0, 100) < Informations.baseCaptureRate) {
						Informations.Instance.GetFaction (attackFactionId).capturedUnitsTemp.Add (cu);
						for (int j = owner.playerAidFleet.units.Count - 1; j >= 0; j--) {
							int index = j;
							if (owner.playerAidFleet.units [j].Mold == cu.id && owner.playerAidFleet.units [j].Exp == cu.exp) {
								// Losses from the player aid fleet are announced only when that
								// fleet belongs to the player's faction.
								if (owner.playerAidFleet.faction == Controller.playFaction) {
									string aa = LanguageCollect.Instance.GetMenuName (Informations.Instance.GetUnitTypeData (cu.id).name);
									yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5524, aa), false));
								}
								owner.playerAidFleet.units.RemoveAt (index);
								break;
							}
						}
					}
				} else {
					firstCap = true;
					if (defencerFactionId > 0 && Random.Range (0, 100) < Informations.baseCaptureRate) {
						Informations.Instance.GetFaction (defencerFactionId).capturedUnitsTemp.Add (cu);
						for (int j = owner.playerAidFleet.units.Count - 1; j >= 0; j--) {
							int index = j;
							if (owner.playerAidFleet.units [j].Mold == cu.id && owner.playerAidFleet.units [j].Exp == cu.exp) {
								if (owner.playerAidFleet.faction == Controller.playFaction) {
									string aa = LanguageCollect.Instance.GetMenuName (Informations.Instance.GetUnitTypeData (cu.id).name);
									yield return StartCoroutine (owner.dialogueCtrl.EventShort (LanguageCollect.Instance.GetMenuName (5524, aa), false));
								}
								owner.playerAidFleet.units.RemoveAt (index);
								break;
							}
						}
					}
				}
			}
		}
		// Closes the dialogue panel before TroopDeal returns.
		owner.dialogueCtrl.talkUI.SetActive (false);
	}

	/// <summary>
	/// Tears down every per-battle list and UI element, rolls unit experience back, zeroes the
	/// damage totals and runs InitBattleData again. It is reached only from a confirmed refight, so
	/// TroopDeal has not changed the fleets.
	/// </summary>
	void Refight () {
		owner.fadeIn.gameObject.SetActive (false);
		owner.battleName.gameObject.SetActive (true);
		owner.battleEndCtrl.gameObject.SetActive (false);
		owner.mainUICtrl.gameObject.SetActive (false);
		owner.ClearActionRange ();
		owner.ClearMoveRange ();
		owner.playerTroops.Clear ();
		owner.playerAidTroops.Clear ();
		owner.enemyTroops.Clear ();
		owner.enemyAidTroops.Clear ();
		owner.forts.Clear ();
		owner.mines.Clear ();
		owner.torpedos.Clear ();
		owner.tiles.Clear ();
		owner.SetSideTurn ();
		owner.currentSide = -1;
		// Each fleet's saved experience array is read by unit index, so it needs an entry for
		// every unit. The attack fleet is used without a null check; the other three fleets are
		// checked.
		for (int i = 0; i < BattleController.attackFleet.units.Count; i++) {
			BattleController.attackFleet.units [i].SetExp (owner.attackUnitExps [i]);
		}
		if (BattleController.defenceFleet != null) {
			for (int i = 0; i < BattleController.defenceFleet.units.Count; i++) {
				BattleController.defenceFleet.units [i].SetExp (owner.defenceUnitExps [i]);
			}
		}
		if (BattleController.attackAidFleet != null) {
			for (int i = 0; i < BattleController.attackAidFleet.units.Count; i++) {
				BattleController.attackAidFleet.units [i].SetExp (owner.attackAidUnitExps [i]);
			}
		}
		if (BattleController.defenceAidFleet != null) {
			for (int i = 0; i < BattleController.defenceAidFleet.units.Count; i++) {
				BattleController.defenceAidFleet.units [i].SetExp (owner.defenceAidUnitExps [i]);
			}
		}
		// The damage totals for all four slots are reset before setup runs again.
		for (int i = 0; i < 4; i++) {
			owner.sideDamage [i] = 0;
		}
		// fadeIn was switched off at the start and is switched back on here, just before setup
		// restarts.
		owner.fadeIn.gameObject.SetActive (true);
		StartCoroutine (owner.InitBattleData ());
	}
}
