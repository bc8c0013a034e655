/*
 * Runs an enemy attack on a map point during the enemy month phase and settles how the defence
 * answers it. When the player owns the defending side, IAIAttackNoHelp gathers nearby fleets that
 * could reinforce, totals both sides' power for the dialog and polls the shared answer field each
 * frame. That choice leads to a manual battle, an auto battle or a retreat, and declining a
 * follow-up confirmation hands control back to IAIAttack. When another faction defends, it picks
 * the strongest eligible nearby fleet as helper and asks the player only if that helper is the
 * player's; otherwise AutoBattle(false) runs. GoBattle and GoBattleWithAid finish the
 * BattleController statics, bump the war counters and load the Battle scene, and GoBattleWithAid
 * first decides whether the chosen reinforcement comes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class StrategyEnemyMonthState : StrategyState
{
	/// <summary>
	/// Coroutine driven by an attacking fleet about to hit defencePoint. It writes
	/// BattleController.planetId, attackFleet and defenceFleet before branching, and GoBattle,
	/// GoBattleWithAid and the other battle coroutines read the fight from those statics.
	/// </summary>
	public IEnumerator IAIAttackNoHelp(Fleet attack, BiasPoint defencePoint)
	{
		StrategyPoint data = owner.GetStrategyPoint(defencePoint);
		// With neither a fleet nor a planet on the point, defenceFa and defenceCoId stay 0, and
		// faction 0 and commander 0 are then looked up.
		Fleet defenceFleet = null;
		int defenceFa = 0;
		int defenceCoId = 0;
		string defenceName = "";
		if (data.fleet != null)
		{
			defenceFleet = data.fleet;
			defenceFa = data.fleet.faction;
			defenceCoId = data.fleet.commander;
		}
		else if (data.planet != null)
		{
			defenceFa = data.planet.faction;
			// A planet with no fleet has no commander, so its owning faction's officer speaks for
			// the defence.
			defenceCoId = Informations.Instance.GetFaction(defenceFa).officer;
		}
		defenceName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(defenceCoId).name);
		// planetId 0 marks a fight in open space; GoBattle and GoBattleWithAid test it to choose
		// between the planet and space war counters.
		if (data.planet != null)
		{
			BattleController.planetId = data.planet.id;
		}
		else
		{
			BattleController.planetId = 0;
		}
		BattleController.attackFleet = attack;
		BattleController.defenceFleet = defenceFleet;
		Faction attackFaction = Informations.Instance.GetFaction(attack.faction);
		Faction defenceFaction = Informations.Instance.GetFaction(defenceFa);
		Commander attackCo = Informations.Instance.GetCommander(attack.commander);
		string playerTitle = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(Controller.playFaction).leaderTitle);
		// The player is defending, so every outcome below waits for the player's choice in the
		// dialog.
		if (defenceFa == Controller.playFaction)
		{
			// Free camera control stays off for the whole branch and is turned back on only after
			// the chosen coroutine has finished.
			owner.isCamControll = false;
			yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
			BattleController.attackAidFleet = null;
			BattleController.defenceAidFleet = null;
			// aidFleets and aidDistance are parallel lists, so entry i of one always belongs to
			// entry i of the other; clearing both drops the previous attack's candidates.
			aidFleets.Clear();
			aidDistance.Clear();
			// Candidates come from a radius-4 circle around the defence point, with the attacker's
			// own point removed so the attacker is never offered as help.
			List<BiasPoint> neighbours = owner.GetCircle(defencePoint, 4);
			neighbours.Remove(attack.point);
			// The walk runs backwards, so aidFleets holds fleets in reverse GetCircle order, and
			// that is the order the reinforcement buttons map to.
			for (int n = neighbours.Count - 1; n >= 0; n--)
			{
				// Fleets whose status list contains 5 are never offered.
				if (owner.GetStrategyPoint(neighbours[n]).fleet != null && !owner.GetStrategyPoint(neighbours[n]).fleet.status.Contains(5))
				{
					Fleet fleet = owner.GetStrategyPoint(neighbours[n]).fleet;
					// A fleet qualifies if it shares the defender's faction, is a friend of that
					// faction, or passes CheckFromFleet against the defending fleet. Friends of
					// the attacker are not filtered out here; GoBattleWithAid turns such a fleet
					// away after it is picked.
					if (fleet.faction == defenceFa || defenceFaction.CheckFriend(fleet.faction) || (data.fleet != null && data.fleet.CheckFromFleet(fleet)))
					{
						aidFleets.Add(fleet);
						aidDistance.Add(owner.GetDistance(defencePoint, fleet.point, 4));
					}
				}
			}
			// ourPower adds the defending fleet's power and the unit power of each filled slot
			// among the six orbital defences. Example: a fleet of 500 on its own fortified planet
			// with slots holding units of power 100 and 150 shows 750.
			owner.dialogueCtrl.enemyPower = BattleController.attackFleet.TotalPower;
			owner.dialogueCtrl.ourPower = 0;
			if (BattleController.defenceFleet != null)
			{
				owner.dialogueCtrl.ourPower += BattleController.defenceFleet.TotalPower;
				// Forts count only when the planet belongs to the defending fleet's faction, so a
				// fleet parked at someone else's planet gets no fort bonus.
				if (data.planet != null && data.planet.faction == BattleController.defenceFleet.faction && data.planet.HasFort())
				{
					for (int i = 0; i < 6; i++)
					{
						if (data.planet.orbitalDefense[i] > 0)
						{
							owner.dialogueCtrl.ourPower += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(data.planet.orbitalDefense[i]).unit).power;
						}
					}
				}
			}
			else if (data.planet != null && data.planet.HasFort())
			{
				// With no fleet, the planet's own fortifications are the whole defending power.
				for (int j = 0; j < 6; j++)
				{
					if (data.planet.orbitalDefense[j] > 0)
					{
						owner.dialogueCtrl.ourPower += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(data.planet.orbitalDefense[j]).unit).power;
					}
				}
			}
			// Message 145 is for a defending fleet and 143 for a bare planet, which also names the
			// planet; 146 and 144 replace them when reinforcements exist.
			string speak2 = LanguageCollect.Instance.GetMenuName(145, LanguageCollect.Instance.GetMenuName(defenceFaction.leaderTitle), LanguageCollect.Instance.GetMenuName(attackFaction.name), LanguageCollect.Instance.GetMenuName(attackCo.name));
			if (data.fleet == null)
			{
				speak2 = LanguageCollect.Instance.GetMenuName(143, LanguageCollect.Instance.GetMenuName(defenceFaction.leaderTitle), LanguageCollect.Instance.GetMenuName(attackFaction.name), LanguageCollect.Instance.GetMenuName(attackCo.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(BattleController.planetId).name));
			}
			if (aidFleets.Count > 0)
			{
				speak2 = LanguageCollect.Instance.GetMenuName(146, LanguageCollect.Instance.GetMenuName(defenceFaction.leaderTitle), LanguageCollect.Instance.GetMenuName(attackFaction.name), LanguageCollect.Instance.GetMenuName(attackCo.name));
				if (data.fleet == null)
				{
					speak2 = LanguageCollect.Instance.GetMenuName(144, LanguageCollect.Instance.GetMenuName(defenceFaction.leaderTitle), LanguageCollect.Instance.GetMenuName(attackFaction.name), LanguageCollect.Instance.GetMenuName(attackCo.name), LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(BattleController.planetId).name));
				}
				// The reinforcement list receives aidFleets and aidDistance in the same order, so
				// button positions line up with list indices.
				yield return StartCoroutine(owner.dialogueCtrl.SelectReinforcement(defenceCoId, speak2, 133, 137, 138, aidFleets, aidDistance));
				// k runs to aidFleets.Count inclusive: button 0 is the defence point itself and
				// button k maps to aidFleets[k - 1], so reinforceButtons needs Count + 1 entries.
				for (int k = 0; k <= aidFleets.Count; k++)
				{
					// Copying k gives each delegate its own value; capturing k directly would
					// leave every button with the value k has after the loop.
					int index = k;
					owner.dialogueCtrl.reinforceButtons[index].onClick.AddListener(delegate
					{
						owner.dialogueCtrl.SelectReinforce(index);
						// Choosing a reinforcement moves the selection grid and camera to that
						// fleet; choosing button 0 moves them back to the defence point.
						if (index > 0)
						{
							owner.SelectFleetShow(false);
							owner.selectPoint = aidFleets[index - 1].point;
							owner.SelectFleetShow(true);
							owner.CreateSelectGrid(owner.selectPoint);
							owner.SetCam(owner.PointtoPos(aidFleets[index - 1].point));
						}
						else
						{
							owner.SelectFleetShow(false);
							owner.selectPoint = defencePoint;
							owner.SelectFleetShow(true);
							owner.CreateSelectGrid(owner.selectPoint);
							owner.SetCam(owner.PointtoPos(defencePoint));
						}
					});
				}
				// answer -1 means no reply yet. The OK button writes 2 for a manual battle, the
				// check button writes 1 for an auto battle and cancel writes 0, and the loop below
				// yields one frame per pass until one of them fires.
				answer = -1;
				owner.dialogueCtrl.okButton.onClick.AddListener(delegate
				{
					answer = 2;
				});
				owner.dialogueCtrl.checkButton.onClick.AddListener(delegate
				{
					answer = 1;
				});
				owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
				{
					answer = 0;
				});
				while (answer < 0)
				{
					yield return 0;
				}
				// Handlers are cleared as soon as an answer arrives, before any later dialog adds
				// new ones to the same buttons.
				RemoveListeners();
				if (answer == 2)
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					RemoveTalkListeners();
					yield return new WaitForSeconds(0.2f);
					owner.dialogueCtrl.talkUI.SetActive(false);
					yield return StartCoroutine(GoBattleWithAid());
				}
				else if (answer == 1)
				{
					// The chosen reinforcement index is read before the confirmation dialog and
					// passed to AutoBattleWithAid.
					int num = owner.dialogueCtrl.selectOrder;
					SoundController.Instance.PlaySound("Effect/UI/buttonL");
					speak2 = LanguageCollect.Instance.GetMenuName(188, playerTitle);
					// The confirmation dialog reuses the OK and cancel buttons: OK starts the auto
					// battle and cancel restarts IAIAttack with the same fleet and point.
					yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(defenceCoId, speak2, 10, 12));
					owner.dialogueCtrl.okButton.onClick.AddListener(delegate
					{
						answer = 1;
					});
					owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
					{
						answer = 0;
					});
					// answer is reset only after the handlers are attached; a click cannot arrive
					// between the two steps because they run in the same frame.
					answer = -1;
					while (answer < 0)
					{
						yield return 0;
					}
					RemoveListeners();
					if (answer == 1)
					{
						SoundController.Instance.PlaySound("Effect/UI/buttonH");
						RemoveTalkListeners();
						yield return new WaitForSeconds(0.2f);
						owner.dialogueCtrl.talkUI.SetActive(false);
						yield return StartCoroutine(AutoBattleWithAid(num));
					}
					else
					{
						SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
						RemoveTalkListeners();
						yield return new WaitForSeconds(0.2f);
						owner.dialogueCtrl.talkUI.SetActive(false);
						yield return StartCoroutine(IAIAttack(attack, defencePoint));
					}
				}
				else
				{
					// Cancel from the first dialog asks whether to retreat. The text is 5948 when
					// the defending fleet's faction is 12, 189 for any other defending fleet and
					// 195 for a bare planet.
					SoundController.Instance.PlaySound("Effect/UI/buttonL");
					if (data.fleet != null)
					{
						if (data.fleet.faction == 12)
						{
							speak2 = LanguageCollect.Instance.GetMenuName(5948);
						}
						else
						{
							speak2 = LanguageCollect.Instance.GetMenuName(189);
						}
					}
					else
					{
						speak2 = LanguageCollect.Instance.GetMenuName(195);
					}
					yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(defenceCoId, speak2, 10, 12));
					owner.dialogueCtrl.okButton.onClick.AddListener(delegate
					{
						answer = 1;
					});
					owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
					{
						answer = 0;
					});
					answer = -1;
					while (answer < 0)
					{
						yield return 0;
					}
					RemoveListeners();
					if (answer == 1)
					{
						SoundController.Instance.PlaySound("Effect/UI/buttonH");
						RemoveTalkListeners();
						yield return new WaitForSeconds(0.2f);
						owner.dialogueCtrl.talkUI.SetActive(false);
						yield return StartCoroutine(Retreat());
					}
					else
					{
						SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
						RemoveTalkListeners();
						yield return new WaitForSeconds(0.2f);
						owner.dialogueCtrl.talkUI.SetActive(false);
						yield return StartCoroutine(IAIAttack(attack, defencePoint));
					}
				}
			}
			else
			{
				// With no candidates the same three-way dialog appears with null lists: OK leads
				// to GoBattle without aid and check leads to AutoBattle(true).
				yield return StartCoroutine(owner.dialogueCtrl.SelectReinforcement(defenceCoId, speak2, 133, 137, 138, null, null));
				owner.dialogueCtrl.okButton.onClick.AddListener(delegate
				{
					answer = 2;
				});
				owner.dialogueCtrl.checkButton.onClick.AddListener(delegate
				{
					answer = 1;
				});
				owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
				{
					answer = 0;
				});
				answer = -1;
				while (answer < 0)
				{
					yield return 0;
				}
				RemoveListeners();
				if (answer == 2)
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					RemoveTalkListeners();
					yield return new WaitForSeconds(0.2f);
					owner.dialogueCtrl.talkUI.SetActive(false);
					yield return StartCoroutine(GoBattle());
				}
				else if (answer == 1)
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonL");
					speak2 = LanguageCollect.Instance.GetMenuName(188, playerTitle);
					yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(defenceCoId, speak2, 10, 12));
					owner.dialogueCtrl.okButton.onClick.AddListener(delegate
					{
						answer = 1;
					});
					owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
					{
						answer = 0;
					});
					answer = -1;
					while (answer < 0)
					{
						yield return 0;
					}
					RemoveListeners();
					if (answer == 1)
					{
						SoundController.Instance.PlaySound("Effect/UI/buttonH");
						RemoveTalkListeners();
						yield return new WaitForSeconds(0.2f);
						owner.dialogueCtrl.talkUI.SetActive(false);
						yield return StartCoroutine(AutoBattle(true));
					}
					else
					{
						SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
						RemoveTalkListeners();
						yield return new WaitForSeconds(0.2f);
						owner.dialogueCtrl.talkUI.SetActive(false);
						yield return StartCoroutine(IAIAttack(attack, defencePoint));
					}
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonL");
					if (data.fleet != null)
					{
						if (data.fleet.faction == 12)
						{
							speak2 = LanguageCollect.Instance.GetMenuName(5948);
						}
						else
						{
							speak2 = LanguageCollect.Instance.GetMenuName(189);
						}
					}
					else
					{
						speak2 = LanguageCollect.Instance.GetMenuName(195);
					}
					yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(defenceCoId, speak2, 10, 12));
					owner.dialogueCtrl.okButton.onClick.AddListener(delegate
					{
						answer = 1;
					});
					owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
					{
						answer = 0;
					});
					answer = -1;
					while (answer < 0)
					{
						yield return 0;
					}
					RemoveListeners();
					if (answer == 1)
					{
						SoundController.Instance.PlaySound("Effect/UI/buttonH");
						RemoveTalkListeners();
						yield return new WaitForSeconds(0.2f);
						owner.dialogueCtrl.talkUI.SetActive(false);
						yield return StartCoroutine(Retreat());
					}
					else
					{
						SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
						RemoveTalkListeners();
						yield return new WaitForSeconds(0.2f);
						owner.dialogueCtrl.talkUI.SetActive(false);
						yield return StartCoroutine(IAIAttack(attack, defencePoint));
					}
				}
			}
			// Reached after any of the branches above has finished, so camera control returns
			// whichever way the player chose.
			owner.isCamControll = true;
		}
		else
		{
			// Another faction defends; the player takes part only if the chosen helper turns out
			// to be a player fleet.
			BattleController.attackAidFleet = null;
			BattleController.defenceAidFleet = null;
			List<BiasPoint> neighbours = owner.GetCircle(defencePoint, 4);
			neighbours.Remove(attack.point);
			bool playerHelp = false;
			for (int n = neighbours.Count - 1; n >= 0; n--)
			{
				if (owner.GetStrategyPoint(neighbours[n]).fleet != null && !owner.GetStrategyPoint(neighbours[n]).fleet.status.Contains(5))
				{
					Fleet fleet = owner.GetStrategyPoint(neighbours[n]).fleet;
					// This rule is stricter than the player branch: a friend of the defender is
					// skipped if it is also a friend of the attacker.
					if (fleet.faction == defenceFa || (defenceFaction.CheckFriend(fleet.faction) && !attackFaction.CheckFriend(fleet.faction)) || (data.fleet != null && data.fleet.CheckFromFleet(fleet)))
					{
						// The strongest fleet wins, and it is replaced only on strictly greater
						// power, so on a tie the fleet met first in the backward walk stays.
						// Arrival turn is distance minus 1; for example, a fleet 3 steps away
						// arrives on turn 2.
						if (BattleController.defenceAidFleet != null && fleet.TotalPower > BattleController.defenceAidFleet.TotalPower)
						{
							BattleController.defenceAidFleet = fleet;
							BattleController.defenceAidFleetArriveTurn = owner.GetDistance(fleet.point, defencePoint, 4) - 1;
						}
						else if (BattleController.defenceAidFleet == null)
						{
							BattleController.defenceAidFleet = fleet;
							BattleController.defenceAidFleetArriveTurn = owner.GetDistance(fleet.point, defencePoint, 4) - 1;
						}
					}
				}
			}
			// order becomes the helper's commander, who speaks in the confirmation dialog;
			// isAttack stays false on every path, so the help coroutines always receive false
			// here.
			int order = 0;
			bool isAttack = false;
			// The player is consulted only when the single strongest helper belongs to the player;
			// a weaker player fleet nearby is not offered.
			if (BattleController.defenceAidFleet != null && BattleController.defenceAidFleet.faction == Controller.playFaction)
			{
				owner.dialogueCtrl.enemyPower = BattleController.attackFleet.TotalPower;
				owner.dialogueCtrl.ourPower = 0;
				if (BattleController.defenceFleet != null)
				{
					owner.dialogueCtrl.ourPower += BattleController.defenceFleet.TotalPower;
					if (data.planet != null && data.planet.faction == BattleController.defenceFleet.faction && data.planet.HasFort())
					{
						for (int i = 0; i < 6; i++)
						{
							if (data.planet.orbitalDefense[i] > 0)
							{
								owner.dialogueCtrl.ourPower += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(data.planet.orbitalDefense[i]).unit).power;
							}
						}
					}
				}
				else if (data.planet != null && data.planet.HasFort())
				{
					for (int j = 0; j < 6; j++)
					{
						if (data.planet.orbitalDefense[j] > 0)
						{
							owner.dialogueCtrl.ourPower += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(data.planet.orbitalDefense[j]).unit).power;
						}
					}
				}
				// ourPower here also includes the helper, so the dialog compares the attacker
				// against defender, forts and player fleet together.
				if (BattleController.defenceAidFleet != null)
				{
					owner.dialogueCtrl.ourPower += BattleController.defenceAidFleet.TotalPower;
				}
				owner.isCamControll = false;
				yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(defencePoint)));
				playerHelp = true;
				isAttack = false;
				order = BattleController.defenceAidFleet.commander;
				// Message 140 names the attacking faction and commander, the defending faction,
				// the defender's speaker and the helper's commander.
				string speak2 = LanguageCollect.Instance.GetMenuName(140, LanguageCollect.Instance.GetMenuName(attackFaction.name), LanguageCollect.Instance.GetMenuName(attackCo.name), LanguageCollect.Instance.GetMenuName(defenceFaction.name), defenceName, LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(BattleController.defenceAidFleet.commander).name));
				yield return StartCoroutine(owner.dialogueCtrl.SelectReinforcement(BattleController.defenceAidFleet.commander, speak2, 134, 137, 17, null, null));
			}
			// playerHelp is true only when the dialog above was shown, so this block is skipped
			// for AI-only helpers.
			if (playerHelp)
			{
				owner.dialogueCtrl.okButton.onClick.AddListener(delegate
				{
					answer = 2;
				});
				owner.dialogueCtrl.checkButton.onClick.AddListener(delegate
				{
					answer = 1;
				});
				owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
				{
					answer = 0;
				});
				answer = -1;
				while (answer < 0)
				{
					yield return 0;
				}
				RemoveListeners();
				if (answer == 2)
				{
					playerHelp = true;
					SoundController.Instance.PlaySound("Effect/UI/buttonH");
					RemoveTalkListeners();
					yield return new WaitForSeconds(0.2f);
					owner.dialogueCtrl.talkUI.SetActive(false);
					yield return StartCoroutine(GoHelpBattle(isAttack));
				}
				else if (answer == 1)
				{
					SoundController.Instance.PlaySound("Effect/UI/buttonL");
					string speak2 = LanguageCollect.Instance.GetMenuName(188, playerTitle);
					yield return StartCoroutine(owner.dialogueCtrl.TalkTwoButton(order, speak2, 10, 12));
					owner.dialogueCtrl.okButton.onClick.AddListener(delegate
					{
						answer = 1;
					});
					owner.dialogueCtrl.cancelButton.onClick.AddListener(delegate
					{
						answer = 0;
					});
					answer = -1;
					while (answer < 0)
					{
						yield return 0;
					}
					RemoveListeners();
					if (answer == 1)
					{
						playerHelp = true;
						SoundController.Instance.PlaySound("Effect/UI/buttonH");
						RemoveTalkListeners();
						yield return new WaitForSeconds(0.2f);
						owner.dialogueCtrl.talkUI.SetActive(false);
						yield return StartCoroutine(GoHelpBattleAuto(isAttack));
					}
					else
					{
						playerHelp = true;
						SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
						RemoveTalkListeners();
						yield return new WaitForSeconds(0.2f);
						owner.dialogueCtrl.talkUI.SetActive(false);
						yield return StartCoroutine(IAIAttack(attack, defencePoint));
					}
				}
				else
				{
					// Declining runs NoHelpBattle and leaves playerHelp false, so after it returns
					// the block below also re-picks a helper and runs AutoBattle(false).
					playerHelp = false;
					SoundController.Instance.PlaySound("Effect/UI/buttonL");
					RemoveTalkListeners();
					yield return new WaitForSeconds(0.2f);
					owner.dialogueCtrl.talkUI.SetActive(false);
					yield return StartCoroutine(NoHelpBattle(isAttack));
				}
				owner.isCamControll = true;
			}
			// The helper is chosen again with player fleets excluded, so an AI defence is never
			// joined by a player fleet that was not agreed to.
			if (!playerHelp)
			{
				BattleController.attackAidFleet = null;
				BattleController.defenceAidFleet = null;
				for (int n = neighbours.Count - 1; n >= 0; n--)
				{
					if (owner.GetStrategyPoint(neighbours[n]).fleet != null && owner.GetStrategyPoint(neighbours[n]).fleet.faction != Controller.playFaction && !owner.GetStrategyPoint(neighbours[n]).fleet.status.Contains(5))
					{
						Fleet fleet = owner.GetStrategyPoint(neighbours[n]).fleet;
						if (fleet.faction == defenceFa || (defenceFaction.CheckFriend(fleet.faction) && !attackFaction.CheckFriend(fleet.faction)) || (data.fleet != null && data.fleet.CheckFromFleet(fleet)))
						{
							if (BattleController.defenceAidFleet != null && fleet.TotalPower > BattleController.defenceAidFleet.TotalPower)
							{
								BattleController.defenceAidFleet = fleet;
								BattleController.defenceAidFleetArriveTurn = owner.GetDistance(fleet.point, defencePoint, 4) - 1;
							}
							else if (BattleController.defenceAidFleet == null)
							{
								BattleController.defenceAidFleet = fleet;
								BattleController.defenceAidFleetArriveTurn = owner.GetDistance(fleet.point, defencePoint, 4) - 1;
							}
						}
					}
				}
				yield return StartCoroutine(AutoBattle(false));
			}
		}
		yield break;
	}

	/// <summary>
	/// Starts the manual battle without reinforcements: picks the speaker and battle point from the
	/// defending fleet or, failing that, from the planet, fills systemId, counts the war and
	/// switches to the Battle scene.
	/// </summary>
	private IEnumerator GoBattle()
	{
		string conversation = LanguageCollect.Instance.GetMenuName(167);
		int speak = 0;
		BiasPoint battlePoint = BattleController.attackFleet.point;
		if (BattleController.defenceFleet != null)
		{
			speak = BattleController.defenceFleet.commander;
			// noPlanetFleetType is 0 when a fleet defends and 2 when only the planet does; the
			// camera then centres on that fleet or planet.
			BattleController.noPlanetFleetType = 0;
			battlePoint = BattleController.defenceFleet.point;
		}
		else
		{
			speak = Informations.Instance.GetFaction(Informations.Instance.GetPlanet(BattleController.planetId).faction).officer;
			BattleController.noPlanetFleetType = 2;
			battlePoint = Informations.Instance.GetPlanet(BattleController.planetId).point;
		}
		yield return StartCoroutine(owner.dialogueCtrl.TalkShort(speak, conversation, true));
		if (BattleController.defenceFleet != null)
		{
			BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
		}
		else
		{
			BattleController.systemId = BattleController.planetId;
		}
		// The counters are indexed from 1: planet id 3 increments planetWarCount[2], while a space
		// fight increments spaceWarCount for the defending fleet's system.
		if (BattleController.planetId > 0)
		{
			Informations.Instance.planetWarCount[BattleController.planetId - 1]++;
		}
		else
		{
			Informations.Instance.spaceWarCount[BattleController.systemId - 1]++;
		}
		owner.SetCam(owner.PointtoPos(battlePoint));
		yield return StartCoroutine(owner.CheckBattleConversation());
		// The attacker is marked as having acted and isBreak is set before the scene change.
		BattleController.attackFleet.actOver = true;
		isBreak = true;
		yield return new WaitForSeconds(0.2f);
		// ICameraGoToWar is started without being awaited, so the scene name is handed to fadeOut
		// in the same frame the camera move begins.
		StartCoroutine(owner.ICameraGoToWar());
		owner.fadeOut.SetLevelName("Battle");
	}

	/// <summary>
	/// Same start as GoBattle, preceded by settling whether the reinforcement picked in the dialog
	/// actually joins. The checks run in a fixed order and the first match decides; only accepting
	/// branches set defenceAidFleet and its arrival turn.
	/// </summary>
	private IEnumerator GoBattleWithAid()
	{
		// selectOrder 0 is the defence point's own button, so no reinforcement is asked and
		// defenceAidFleet stays null from the start of IAIAttackNoHelp.
		if (owner.dialogueCtrl.selectOrder > 0)
		{
			Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
			string speak = "";
			string aidSpeak2 = "";
			Fleet fleet = aidFleets[owner.dialogueCtrl.selectOrder - 1];
			Faction faction2 = Informations.Instance.GetFaction(fleet.faction);
			// aidDistance minus 1 gives the arrival turn and picks the message: 0 gets the
			// immediate text, 1 and anything larger get texts that carry the number. For example,
			// a stored distance of 2 gives turn 1 and message 292.
			int distance = aidDistance[owner.dialogueCtrl.selectOrder - 1] - 1;
			// The player's own fleets always join and leave relations unchanged.
			if (fleet.faction == Controller.playFaction)
			{
				if (distance == 0)
				{
					speak = LanguageCollect.Instance.GetMenuName(166);
				}
				else if (distance == 1)
				{
					speak = LanguageCollect.Instance.GetMenuName(292, distance.ToString());
				}
				else
				{
					speak = LanguageCollect.Instance.GetMenuName(293, distance.ToString());
				}
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speak, speakAuto: false));
				BattleController.defenceAidFleet = fleet;
				BattleController.defenceAidFleetArriveTurn = distance;
			}
			else if (faction2.CheckFriend(BattleController.attackFleet.faction) || fleet.CheckFromFleet(BattleController.attackFleet))
			{
				speak = LanguageCollect.Instance.GetMenuName(161);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speak, speakAuto: false));
			}
			else if (faction.suzerain == fleet.faction)
			{
				if (distance == 0)
				{
					speak = LanguageCollect.Instance.GetMenuName(162);
				}
				else if (distance == 1)
				{
					speak = LanguageCollect.Instance.GetMenuName(294, distance.ToString());
				}
				else
				{
					speak = LanguageCollect.Instance.GetMenuName(295, distance.ToString());
				}
				aidSpeak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(faction2.name), "5");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speak, speakAuto: false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, speakAuto: false));
				BattleController.defenceAidFleet = fleet;
				BattleController.defenceAidFleetArriveTurn = distance;
				faction.ModifyRelation(fleet.faction, 5);
			}
			else if (faction2.suzerain == Controller.playFaction)
			{
				if (distance == 0)
				{
					speak = LanguageCollect.Instance.GetMenuName(163, LanguageCollect.Instance.GetMenuName(faction.leaderTitle));
				}
				else if (distance == 1)
				{
					speak = LanguageCollect.Instance.GetMenuName(296, LanguageCollect.Instance.GetMenuName(faction.leaderTitle), distance.ToString());
				}
				else
				{
					speak = LanguageCollect.Instance.GetMenuName(297, LanguageCollect.Instance.GetMenuName(faction.leaderTitle), distance.ToString());
				}
				aidSpeak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(faction2.name), "5");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speak, speakAuto: false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, speakAuto: false));
				BattleController.defenceAidFleet = fleet;
				BattleController.defenceAidFleetArriveTurn = distance;
				faction.ModifyRelation(fleet.faction, 5);
			}
			else if (faction2.factionStatus == 1 && faction.prestige * 0.1f + faction.relationTable[fleet.faction] >= 100f)
			{
				if (distance == 0)
				{
					speak = LanguageCollect.Instance.GetMenuName(164);
				}
				else if (distance == 1)
				{
					speak = LanguageCollect.Instance.GetMenuName(3358, distance.ToString());
				}
				else
				{
					speak = LanguageCollect.Instance.GetMenuName(3359, distance.ToString());
				}
				aidSpeak2 = LanguageCollect.Instance.GetMenuName(3356, LanguageCollect.Instance.GetMenuName(faction2.name), "5");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speak, speakAuto: false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, speakAuto: false));
				BattleController.defenceAidFleet = fleet;
				BattleController.defenceAidFleetArriveTurn = distance;
				faction.ModifyRelation(fleet.faction, 5);
			}
			else if (fleet.fromFaction == Controller.playFaction)
			{
				if (distance == 0)
				{
					speak = LanguageCollect.Instance.GetMenuName(166);
				}
				else if (distance == 1)
				{
					speak = LanguageCollect.Instance.GetMenuName(292, distance.ToString());
				}
				else
				{
					speak = LanguageCollect.Instance.GetMenuName(293, distance.ToString());
				}
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speak, speakAuto: false));
				BattleController.defenceAidFleet = fleet;
				BattleController.defenceAidFleetArriveTurn = distance;
			}
			else
			{
				// Every remaining case refuses, clears defenceAidFleet and lowers the player
				// faction's relation with that faction by 5, as message 3357 reports.
				speak = LanguageCollect.Instance.GetMenuName(165, LanguageCollect.Instance.GetMenuName(faction.leaderTitle));
				aidSpeak2 = LanguageCollect.Instance.GetMenuName(3357, LanguageCollect.Instance.GetMenuName(faction2.name), "5");
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speak, speakAuto: false));
				yield return StartCoroutine(owner.dialogueCtrl.EventShort(aidSpeak2, speakAuto: false));
				BattleController.defenceAidFleet = null;
				faction.ModifyRelation(fleet.faction, -5);
			}
		}
		// From here the battle starts as in GoBattle, except that systemId is filled before the
		// opening line is spoken rather than after it.
		string conversation = LanguageCollect.Instance.GetMenuName(167);
		int speak2 = 0;
		BiasPoint battlePoint = BattleController.attackFleet.point;
		if (BattleController.defenceFleet != null)
		{
			speak2 = BattleController.defenceFleet.commander;
			BattleController.systemId = owner.GetSystem(BattleController.defenceFleet.point);
			BattleController.noPlanetFleetType = 0;
			battlePoint = BattleController.defenceFleet.point;
		}
		else
		{
			speak2 = Informations.Instance.GetFaction(Informations.Instance.GetPlanet(BattleController.planetId).faction).officer;
			BattleController.systemId = BattleController.planetId;
			BattleController.noPlanetFleetType = 2;
			battlePoint = Informations.Instance.GetPlanet(BattleController.planetId).point;
		}
		yield return StartCoroutine(owner.dialogueCtrl.TalkShort(speak2, conversation, true));
		if (BattleController.planetId > 0)
		{
			Informations.Instance.planetWarCount[BattleController.planetId - 1]++;
		}
		else
		{
			Informations.Instance.spaceWarCount[BattleController.systemId - 1]++;
		}
		owner.SetCam(owner.PointtoPos(battlePoint));
		yield return StartCoroutine(owner.CheckBattleConversation());
		BattleController.attackFleet.actOver = true;
		isBreak = true;
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(owner.ICameraGoToWar());
		owner.fadeOut.SetLevelName("Battle");
	}
}
