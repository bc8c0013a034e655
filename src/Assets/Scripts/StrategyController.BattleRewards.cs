/*
 * Applies the rewards that follow a battle, based on a BattleReport with up to four fleets:
 * attack, attack aid, defence and defence aid. CheckWinBonus runs as a coroutine in a fixed order:
 * kill-point resources, mission and commander-talent bonuses for the winning side, captured-unit
 * handling, a one-time unlock cutscene, then essence for faction 12. Every player-facing message
 * waits on a dialogueCtrl coroutine. The captured-unit panel is driven by four button coroutines
 * that share the onCapturedUnitDeal flag with CheckWinBonus, which waits until IDealCaptureUnits
 * clears it. GetDistance is a separate ring-search helper.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class StrategyController : StateMachine
{
	/// <summary>
	/// Must be started with StartCoroutine, since it yields on dialogues and on the captured-unit
	/// panel. Throughout, fleetKillPower indices 0, 1, 2 and 3 go with attackFleet, attackAidFleet,
	/// defenceFleet and defenceAidFleet.
	/// </summary>
	public System.Collections.IEnumerator CheckWinBonus(BattleReport report)
	{
		//战后奖励
		bool flag = false;
		// Kill-point rewards are granted only when at least one fleet present belongs to a faction
		// whose factionSide is 10. attackFleet is read here without a null check, so a report
		// passed in needs it set.
		if (Informations.Instance.GetFaction(report.attackFleet.faction).factionSide == 10)
		{
			flag = true;
		}
		else if (report.attackAidFleet != null && Informations.Instance.GetFaction(report.attackAidFleet.faction).factionSide == 10)
		{
			flag = true;
		}
		else if (report.defenceFleet != null && Informations.Instance.GetFaction(report.defenceFleet.faction).factionSide == 10)
		{
			flag = true;
		}
		else if (report.defenceAidFleet != null && Informations.Instance.GetFaction(report.defenceAidFleet.faction).factionSide == 10)
		{
			flag = true;
		}

		// Set only when the player's faction gains alienUnlocked for the first time; the cutscene
		// itself plays later, after captured units are settled.
		bool unlockEvent = false;
		if (flag)
		{
			// Collects only the shares earned by fleets owned by the player faction, so a single
			// total can be announced after all four fleets are processed.
			int conceptAdd = 0;
			// Unlike indices 1 to 3, the attack fleet is not null-checked before use.
			if (report.fleetKillPower[0] > 0)
			{
				Faction faction = Informations.Instance.GetFaction(report.attackFleet.faction);
				// Statuses 1 and 3 convert kill points to alienKnowledge and status 2 converts
				// them to lifeGene; any other status earns nothing from its kill points.
				if (faction.factionStatus == 1 || faction.factionStatus == 3)
				{
					//异星知识获取量=过剩击杀点数/50
					int add = report.fleetKillPower[0] / 50;
					// Each available policy with effectType 8 adds a full 1 to the ratio. Each
					// fleet of the whole faction, not only the fleet in this battle, whose
					// commander has talent 91 adds 0.15. Example: 260 points gives 260/50 = 5 with
					// integer division; one such policy and two such fleets give a ratio of 2.3,
					// and (int)(5*2.3) gives 11.
					double ratio = 1f;
					List<Policy> playerPolicys = faction.GetAvailablePolicys();
					if (playerPolicys.Count > 0)
					{
						for (int i = playerPolicys.Count - 1; i >= 0; i--)
						{
							if (playerPolicys[i].effectType == 8)
							{
								ratio++;
							}
						}
					}
					foreach (Fleet fleet in faction.fleets)
					{
						if (Informations.Instance.GetCommander(fleet.commander).talent == 91)
						{
							ratio += 0.15;
						}
					}
					// The cast truncates, so fractional gains are dropped, and kill points under
					// 50 give 0.
					add = (int)(add * ratio);
					faction.alienKnowledge += add;
					if (report.attackFleet.faction == Controller.playFaction)
					{
						conceptAdd += add;
					}
					// alienUnlocked is set even when add is 0, so any positive kill points unlock
					// it. The flag flips once per faction, which keeps the unlock event from
					// repeating.
					if (!faction.alienUnlocked)
					{
						if (faction.id == Controller.playFaction)
						{
							unlockEvent = true;
						}
						faction.alienUnlocked = true;
					}
				}
				else if (faction.factionStatus == 2)
				{
					{
						//基因获取量=过剩击杀点数/10
						int add = report.fleetKillPower[0] / 10;
						// Here each effectType 142 policy adds parameter1 percent, and only this
						// fleet's own commander is checked for skill 78 (+0.2). Example: 95 points
						// gives 9; one policy with parameter1 30 plus the skill gives a ratio of
						// 1.5, and (int)(9*1.5) gives 13.
						double ratio = 1f;
						List<Policy> playerPolicys = faction.GetAvailablePolicys();
						if (playerPolicys.Count > 0)
						{
							for (int i = playerPolicys.Count - 1; i >= 0; i--)
							{
								if (playerPolicys[i].effectType == 142)
								{
									ratio += 0.01 * playerPolicys[i].parameter1;
								}
							}
						}
						if (Informations.Instance.GetCommander(report.attackFleet.commander).SkillsContain(78))
						{
							ratio += 0.2;
						}
						add = (int)(add * ratio);
						faction.lifeGene += add;
						if (report.attackFleet.faction == Controller.playFaction)
						{
							conceptAdd += add;
						}
					}
				}
			}
			// Same conversion as above for the attack aid fleet's index 1 points; skipped when
			// there is no aid fleet.
			if (report.fleetKillPower[1] > 0 && report.attackAidFleet != null)
			{
				Faction faction = Informations.Instance.GetFaction(report.attackAidFleet.faction);
				if (faction.factionStatus == 1 || faction.factionStatus == 3)
				{
					//异星知识获取量=过剩击杀点数/50
					int add = report.fleetKillPower[1] / 50;
					double ratio = 1f;
					List<Policy> playerPolicys = faction.GetAvailablePolicys();
					if (playerPolicys.Count > 0)
					{
						for (int i = playerPolicys.Count - 1; i >= 0; i--)
						{
							if (playerPolicys[i].effectType == 8)
							{
								ratio++;
							}
						}
					}
					foreach (Fleet fleet in faction.fleets)
					{
						if (Informations.Instance.GetCommander(fleet.commander).talent == 91)
						{
							ratio += 0.15;
						}
					}
					add = (int)(add * ratio);
					faction.alienKnowledge += add;
					if (report.attackAidFleet.faction == Controller.playFaction)
					{
						conceptAdd += add;
					}
					if (!faction.alienUnlocked)
					{
						if (faction.id == Controller.playFaction)
						{
							unlockEvent = true;
						}
						faction.alienUnlocked = true;
					}
				}
				else if (faction.factionStatus == 2)
				{
					{
						//基因获取量=过剩击杀点数/10
						int add = report.fleetKillPower[1] / 10;
						double ratio = 1f;
						List<Policy> playerPolicys = faction.GetAvailablePolicys();
						if (playerPolicys.Count > 0)
						{
							for (int i = playerPolicys.Count - 1; i >= 0; i--)
							{
								if (playerPolicys[i].effectType == 142)
								{
									ratio += 0.01 * playerPolicys[i].parameter1;
								}
							}
						}
						if (Informations.Instance.GetCommander(report.attackAidFleet.commander).SkillsContain(78))
						{
							ratio += 0.2;
						}
						add = (int)(add * ratio);
						faction.lifeGene += add;
						if (report.attackAidFleet.faction == Controller.playFaction)
						{
							conceptAdd += add;
						}
					}
				}
			}
			// Same conversion for the defence fleet's index 2 points.
			if (report.fleetKillPower[2] > 0 && report.defenceFleet != null)
			{
				Faction faction = Informations.Instance.GetFaction(report.defenceFleet.faction);
				if (faction.factionStatus == 1 || faction.factionStatus == 3)
				{
					//异星知识获取量=过剩击杀点数/50
					int add = report.fleetKillPower[2] / 50;
					double ratio = 1f;
					List<Policy> playerPolicys = faction.GetAvailablePolicys();
					if (playerPolicys.Count > 0)
					{
						for (int i = playerPolicys.Count - 1; i >= 0; i--)
						{
							if (playerPolicys[i].effectType == 8)
							{
								ratio++;
							}
						}
					}
					foreach (Fleet fleet in faction.fleets)
					{
						if (Informations.Instance.GetCommander(fleet.commander).talent == 91)
						{
							ratio += 0.15;
						}
					}
					add = (int)(add * ratio);
					faction.alienKnowledge += add;
					if (report.defenceFleet.faction == Controller.playFaction)
					{
						conceptAdd += add;
					}
					if (!faction.alienUnlocked)
					{
						if (faction.id == Controller.playFaction)
						{
							unlockEvent = true;
						}
						faction.alienUnlocked = true;
					}
				}
				else if (faction.factionStatus == 2)
				{
					{
						//基因获取量=过剩击杀点数/10
						int add = report.fleetKillPower[2] / 10;
						double ratio = 1f;
						List<Policy> playerPolicys = faction.GetAvailablePolicys();
						if (playerPolicys.Count > 0)
						{
							for (int i = playerPolicys.Count - 1; i >= 0; i--)
							{
								if (playerPolicys[i].effectType == 142)
								{
									ratio += 0.01 * playerPolicys[i].parameter1;
								}
							}
						}
						if (Informations.Instance.GetCommander(report.defenceFleet.commander).SkillsContain(78))
						{
							ratio += 0.2;
						}
						add = (int)(add * ratio);
						faction.lifeGene += add;
						if (report.defenceFleet.faction == Controller.playFaction)
						{
							conceptAdd += add;
						}
					}
				}
			}
			// Same conversion for the defence aid fleet's index 3 points.
			if (report.fleetKillPower[3] > 0 && report.defenceAidFleet != null)
			{
				Faction faction = Informations.Instance.GetFaction(report.defenceAidFleet.faction);
				if (faction.factionStatus == 1 || faction.factionStatus == 3)
				{
					//异星知识获取量=过剩击杀点数/50
					int add = report.fleetKillPower[3] / 50;
					double ratio = 1f;
					List<Policy> playerPolicys = faction.GetAvailablePolicys();
					if (playerPolicys.Count > 0)
					{
						for (int i = playerPolicys.Count - 1; i >= 0; i--)
						{
							if (playerPolicys[i].effectType == 8)
							{
								ratio++;
							}
						}
					}
					foreach (Fleet fleet in faction.fleets)
					{
						if (Informations.Instance.GetCommander(fleet.commander).talent == 91)
						{
							ratio += 0.15;
						}
					}
					add = (int)(add * ratio);
					faction.alienKnowledge += add;
					if (report.defenceAidFleet.faction == Controller.playFaction)
					{
						conceptAdd += add;
					}
					if (!faction.alienUnlocked)
					{
						if (faction.id == Controller.playFaction)
						{
							unlockEvent = true;
						}
						faction.alienUnlocked = true;
					}
				}
				else if (faction.factionStatus == 2)
				{
					{
						//基因获取量=过剩击杀点数/10
						int add = report.fleetKillPower[3] / 10;
						double ratio = 1f;
						List<Policy> playerPolicys = faction.GetAvailablePolicys();
						if (playerPolicys.Count > 0)
						{
							for (int i = playerPolicys.Count - 1; i >= 0; i--)
							{
								if (playerPolicys[i].effectType == 142)
								{
									ratio += 0.01 * playerPolicys[i].parameter1;
								}
							}
						}
						if (Informations.Instance.GetCommander(report.defenceAidFleet.commander).SkillsContain(78))
						{
							ratio += 0.2;
						}
						add = (int)(add * ratio);
						faction.lifeGene += add;
						if (report.defenceAidFleet.faction == Controller.playFaction)
						{
							conceptAdd += add;
						}
					}
				}
			}
			// The announcement text follows the player faction's own status, not the status of the
			// fleet that earned the points. Only the lifeGene path also adds the total to
			// Informations.Instance.battleGene.
			if (conceptAdd > 0)
			{
				Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
				if (playerFaction.factionStatus == 1 || playerFaction.factionStatus == 3)
				{
					string dialogue = LanguageCollect.Instance.GetMenuName(3426, conceptAdd.ToString());
					yield return StartCoroutine(dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), dialogue, true));
				}
				else if (playerFaction.factionStatus == 2)
				{
					Informations.Instance.battleGene += conceptAdd;
					string dialogue = LanguageCollect.Instance.GetMenuName(3425, conceptAdd.ToString());
					yield return StartCoroutine(dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), dialogue, true));
					mainCtrl.ShowResource();
				}
			}
		}

		// essence counts the fleets present on the losing side, 1 or 2, and is paid out only if
		// alienWin is set.
		bool alienWin = false;
		int essence = 0;
		int result = report.result;
		// result 0 gives the bonuses to the attacking fleets, and result 2 gives them to the
		// defending fleets; any other result skips this whole section.
		if (result == 0)
		{
			// Missions are checked only when the player owns a winning fleet. Target 1 matches a
			// losing fleet's commander against targetCount, and target 2 matches its rebelPlanet.
			// Either losing fleet can satisfy it, and a success is never reset here.
			if (report.attackFleet.faction == Controller.playFaction || (report.attackAidFleet != null && report.attackAidFleet.faction == Controller.playFaction))
			{
				if (report.defenceFleet != null && Informations.Instance.strategyMission != null)
				{
					if (Informations.Instance.strategyMission.target == 1 && report.defenceFleet.commander == Informations.Instance.strategyMission.targetCount)
					{
						Controller.missionSuccess = true;
					}
					if (Informations.Instance.strategyMission.target == 2 && report.defenceFleet.rebelPlanet == Informations.Instance.strategyMission.targetCount)
					{
						Controller.missionSuccess = true;
					}
				}
				if (report.defenceAidFleet != null && Informations.Instance.strategyMission != null)
				{
					if (Informations.Instance.strategyMission.target == 1 && report.defenceAidFleet.commander == Informations.Instance.strategyMission.targetCount)
					{
						Controller.missionSuccess = true;
					}
					if (Informations.Instance.strategyMission.target == 2 && report.defenceAidFleet.rebelPlanet == Informations.Instance.strategyMission.targetCount)
					{
						Controller.missionSuccess = true;
					}
				}
			}
			// Talents are tested in an else-if chain, so one winning fleet gets at most one
			// effect.
			if (report.attackFleet != null)
			{
				Faction faction = Informations.Instance.GetFaction(report.attackFleet.faction);
				Commander commander = Informations.Instance.GetCommander(report.attackFleet.commander);
				// Any winning fleet whose faction has status 2 marks the battle for the essence
				// step at the end.
				if (faction.factionStatus == 2)
				{
					alienWin = true;
				}
				if (commander.talent == 28)
				{
					// The int overload of UnityEngine Random.Range excludes the maximum, so the
					// gain is 500 to 1999. Any faction receives it, but only the player sees the
					// amount.
					int supplyAdd = Random.Range(500, 2000);
					faction.supply += supplyAdd;
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.attackFleet.commander, LanguageCollect.Instance.GetMenuName(3468), true));
					if (faction.id == Controller.playFaction)
					{
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(30, supplyAdd.ToString()), true));
						mainCtrl.ShowResource();
					}
				}
				else if (commander.talent == 66)
				{
					// Refills energy, not power, on every unit of the winning fleet.
					foreach (Unit unit in report.attackFleet.units)
					{
						unit.energy = unit.EnergyMax;
					}
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.attackFleet.commander, LanguageCollect.Instance.GetMenuName(3467), true));
				}
				else if (commander.talent == 105)
				{
					// Talents 105 and 87 both refill power and differ only in the line spoken.
					foreach (Unit unit in report.attackFleet.units)
					{
						unit.power = unit.PowerMax;
					}
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.attackFleet.commander, LanguageCollect.Instance.GetMenuName(3470), true));
				}
				else if (commander.talent == 87)
				{
					foreach (Unit unit in report.attackFleet.units)
					{
						unit.power = unit.PowerMax;
					}
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.attackFleet.commander, LanguageCollect.Instance.GetMenuName(3471), true));
				}
			}
			// Mirrors the attack fleet bonuses for the attack aid fleet.
			if (report.attackAidFleet != null)
			{
				Faction faction = Informations.Instance.GetFaction(report.attackAidFleet.faction);
				Commander commander = Informations.Instance.GetCommander(report.attackAidFleet.commander);
				if (faction.factionStatus == 2)
				{
					alienWin = true;
				}
				if (commander.talent == 28)
				{
					int supplyAdd = Random.Range(500, 2000);
					faction.supply += supplyAdd;
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.attackAidFleet.commander, LanguageCollect.Instance.GetMenuName(3468), true));
					if (faction.id == Controller.playFaction)
					{
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(30, supplyAdd.ToString()), true));
						mainCtrl.ShowResource();
					}
				}
				else if (commander.talent == 66)
				{
					foreach (Unit unit in report.attackAidFleet.units)
					{
						unit.energy = unit.EnergyMax;
					}
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.attackAidFleet.commander, LanguageCollect.Instance.GetMenuName(3467), true));
				}
				else if (commander.talent == 105)
				{
					foreach (Unit unit in report.attackAidFleet.units)
					{
						unit.power = unit.PowerMax;
					}
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.attackAidFleet.commander, LanguageCollect.Instance.GetMenuName(3470), true));
				}
				else if (commander.talent == 87)
				{
					foreach (Unit unit in report.attackAidFleet.units)
					{
						unit.power = unit.PowerMax;
					}
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.attackAidFleet.commander, LanguageCollect.Instance.GetMenuName(3471), true));
				}
			}
			// The loser count comes from the defence fleets that exist.
			if (report.defenceFleet != null)
			{
				essence++;
			}
			if (report.defenceAidFleet != null)
			{
				essence++;
			}
		}
		else if (result == 2)
		{
			// Mirror of the result 0 branch with the sides swapped.
			if (report.defenceFleet != null && report.defenceFleet.faction == Controller.playFaction || (report.defenceAidFleet != null && report.defenceAidFleet.faction == Controller.playFaction))
			{
				if (report.attackFleet != null && Informations.Instance.strategyMission != null)
				{
					if (Informations.Instance.strategyMission.target == 1 && report.attackFleet.commander == Informations.Instance.strategyMission.targetCount)
					{
						Controller.missionSuccess = true;
					}
					if (Informations.Instance.strategyMission.target == 2 && report.attackFleet.rebelPlanet == Informations.Instance.strategyMission.targetCount)
					{
						Controller.missionSuccess = true;
					}
				}
				if (report.attackAidFleet != null && Informations.Instance.strategyMission != null)
				{
					if (Informations.Instance.strategyMission.target == 1 && report.attackAidFleet.commander == Informations.Instance.strategyMission.targetCount)
					{
						Controller.missionSuccess = true;
					}
					if (Informations.Instance.strategyMission.target == 2 && report.attackAidFleet.rebelPlanet == Informations.Instance.strategyMission.targetCount)
					{
						Controller.missionSuccess = true;
					}
				}
			}
			// The defence fleet is null-checked here, because a report may have no defence fleet.
			if (report.defenceFleet != null)
			{
				Faction faction = Informations.Instance.GetFaction(report.defenceFleet.faction);
				Commander commander = Informations.Instance.GetCommander(report.defenceFleet.commander);
				if (faction.factionStatus == 2)
				{
					alienWin = true;
				}
				if (commander.talent == 28)
				{
					int supplyAdd = Random.Range(500, 2000);
					faction.supply += supplyAdd;
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.defenceFleet.commander, LanguageCollect.Instance.GetMenuName(3468), true));
					if (faction.id == Controller.playFaction)
					{
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(30, supplyAdd.ToString()), true));
						mainCtrl.ShowResource();
					}
				}
				else if (commander.talent == 66)
				{
					foreach (Unit unit in report.defenceFleet.units)
					{
						unit.energy = unit.EnergyMax;
					}
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.defenceFleet.commander, LanguageCollect.Instance.GetMenuName(3467), true));
				}
				else if (commander.talent == 105)
				{
					foreach (Unit unit in report.defenceFleet.units)
					{
						unit.power = unit.PowerMax;
					}
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.defenceFleet.commander, LanguageCollect.Instance.GetMenuName(3470), true));
				}
				else if (commander.talent == 87)
				{
					foreach (Unit unit in report.defenceFleet.units)
					{
						unit.power = unit.PowerMax;
					}
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.defenceFleet.commander, LanguageCollect.Instance.GetMenuName(3471), true));
				}
			}
			if (report.defenceAidFleet != null)
			{
				Faction faction = Informations.Instance.GetFaction(report.defenceAidFleet.faction);
				Commander commander = Informations.Instance.GetCommander(report.defenceAidFleet.commander);
				if (faction.factionStatus == 2)
				{
					alienWin = true;
				}
				if (commander.talent == 28)
				{
					int supplyAdd = Random.Range(500, 2000);
					faction.supply += supplyAdd;
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.defenceAidFleet.commander, LanguageCollect.Instance.GetMenuName(3468), true));
					if (faction.id == Controller.playFaction)
					{
						yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(30, supplyAdd.ToString()), true));
						mainCtrl.ShowResource();
					}
				}
				else if (commander.talent == 66)
				{
					foreach (Unit unit in report.defenceAidFleet.units)
					{
						unit.energy = unit.EnergyMax;
					}
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.defenceAidFleet.commander, LanguageCollect.Instance.GetMenuName(3467), true));
				}
				else if (commander.talent == 105)
				{
					foreach (Unit unit in report.defenceAidFleet.units)
					{
						unit.power = unit.PowerMax;
					}
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.defenceAidFleet.commander, LanguageCollect.Instance.GetMenuName(3470), true));
				}
				else if (commander.talent == 87)
				{
					foreach (Unit unit in report.defenceAidFleet.units)
					{
						unit.power = unit.PowerMax;
					}
					yield return StartCoroutine(dialogueCtrl.TalkShort(report.defenceAidFleet.commander, LanguageCollect.Instance.GetMenuName(3471), true));
				}
			}
			// With result 2 the losers are the attacking fleets.
			if (report.attackFleet != null)
			{
				essence++;
			}
			if (report.attackAidFleet != null)
			{
				essence++;
			}
		}

		//处理捕获的单位
		bool allowTransfer = false;
		// Only the first faction in the order attack, attack aid, defence, defence aid with
		// pending capturedUnitsTemp is handled; the else-if chain leaves any later ones untouched.
		// A player faction is sent to the panel, and any other faction is settled automatically.
		if (Informations.Instance.GetFaction(report.attackFleet.faction).capturedUnitsTemp.Count > 0)
		{
			//检查攻击方舰队
			if (report.attackFleet.faction == Controller.playFaction)
			{
				allowTransfer = true;
			}
			else
			{
				Faction faction = Informations.Instance.GetFaction(report.attackFleet.faction);
				// Free slots are the capacity for the faction's garageLevel minus the units it
				// already holds. Example: capacity 10 with 7 held leaves 3; with 5 pending,
				// entries 4 and 3 are sold for supply and entries 0 to 2 are stored. If more than
				// capacity is already held, the value is negative and every pending unit is sold.
				int storeRemain = Informations.garageUnitCountTable[faction.garageLevel] - faction.capturedUnits.Count;
				if (faction.capturedUnitsTemp.Count > storeRemain)
				{
					// Walking from the end keeps the remaining indices valid while Remove shrinks
					// the list.
					for (int i = faction.capturedUnitsTemp.Count - 1; i >= storeRemain; i--)
					{
						CapturedUnit capturedUnit = faction.capturedUnitsTemp[i];
						faction.supply += capturedUnit.GetSupply();
						faction.capturedUnitsTemp.Remove(capturedUnit);
					}
				}
				for (int i = faction.capturedUnitsTemp.Count - 1; i >= 0; i--)
				{
					CapturedUnit capturedUnit = faction.capturedUnitsTemp[i];
					faction.capturedUnits.Add(capturedUnit);
					faction.capturedUnitsTemp.Remove(capturedUnit);
				}
				faction.capturedUnitsTemp.Clear();
			}
		}
		else if (report.attackAidFleet != null && Informations.Instance.GetFaction(report.attackAidFleet.faction).capturedUnitsTemp.Count > 0)
		{
			//检查攻击方援助舰队
			if (report.attackAidFleet.faction == Controller.playFaction)
			{
				allowTransfer = true;
			}
			else
			{
				Faction faction = Informations.Instance.GetFaction(report.attackAidFleet.faction);
				int storeRemain = Informations.garageUnitCountTable[faction.garageLevel] - faction.capturedUnits.Count;
				if (faction.capturedUnitsTemp.Count > storeRemain)
				{
					for (int i = faction.capturedUnitsTemp.Count - 1; i >= storeRemain; i--)
					{
						CapturedUnit capturedUnit = faction.capturedUnitsTemp[i];
						faction.supply += capturedUnit.GetSupply();
						faction.capturedUnitsTemp.Remove(capturedUnit);
					}
				}
				for (int i = faction.capturedUnitsTemp.Count - 1; i >= 0; i--)
				{
					CapturedUnit capturedUnit = faction.capturedUnitsTemp[i];
					faction.capturedUnits.Add(capturedUnit);
					faction.capturedUnitsTemp.Remove(capturedUnit);
				}
				faction.capturedUnitsTemp.Clear();
			}
		}
		else if (report.defenceFleet != null && Informations.Instance.GetFaction(report.defenceFleet.faction).capturedUnitsTemp.Count > 0)
		{
			//检查防守方舰队
			if (report.defenceFleet.faction == Controller.playFaction)
			{
				allowTransfer = true;
			}
			else
			{
				Faction faction = Informations.Instance.GetFaction(report.defenceFleet.faction);
				int storeRemain = Informations.garageUnitCountTable[faction.garageLevel] - faction.capturedUnits.Count;
				if (faction.capturedUnitsTemp.Count > storeRemain)
				{
					for (int i = faction.capturedUnitsTemp.Count - 1; i >= storeRemain; i--)
					{
						CapturedUnit capturedUnit = faction.capturedUnitsTemp[i];
						faction.supply += capturedUnit.GetSupply();
						faction.capturedUnitsTemp.Remove(capturedUnit);
					}
				}
				for (int i = faction.capturedUnitsTemp.Count - 1; i >= 0; i--)
				{
					CapturedUnit capturedUnit = faction.capturedUnitsTemp[i];
					faction.capturedUnits.Add(capturedUnit);
					faction.capturedUnitsTemp.Remove(capturedUnit);
				}
				faction.capturedUnitsTemp.Clear();
			}
		}
		else if (report.defenceAidFleet != null && Informations.Instance.GetFaction(report.defenceAidFleet.faction).capturedUnitsTemp.Count > 0)
		{
			//检查防守方援助舰队
			if (report.defenceAidFleet.faction == Controller.playFaction)
			{
				allowTransfer = true;
			}
			else
			{
				Faction faction = Informations.Instance.GetFaction(report.defenceAidFleet.faction);
				int storeRemain = Informations.garageUnitCountTable[faction.garageLevel] - faction.capturedUnits.Count;
				if (faction.capturedUnitsTemp.Count > storeRemain)
				{
					for (int i = faction.capturedUnitsTemp.Count - 1; i >= storeRemain; i--)
					{
						CapturedUnit capturedUnit = faction.capturedUnitsTemp[i];
						faction.supply += capturedUnit.GetSupply();
						faction.capturedUnitsTemp.Remove(capturedUnit);
					}
				}
				for (int i = faction.capturedUnitsTemp.Count - 1; i >= 0; i--)
				{
					CapturedUnit capturedUnit = faction.capturedUnitsTemp[i];
					faction.capturedUnits.Add(capturedUnit);
					faction.capturedUnitsTemp.Remove(capturedUnit);
				}
				faction.capturedUnitsTemp.Clear();
			}
		}

		// The marshal announces the capture, the panel is opened and its four buttons are wired,
		// and then the coroutine polls once per frame until IDealCaptureUnits clears
		// onCapturedUnitDeal.
		if (allowTransfer)
		{
			Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
			string dialogue = LanguageCollect.Instance.GetMenuName(5514);
			yield return StartCoroutine(dialogueCtrl.TalkShort(faction.GetMarshal(),dialogue, true));

			capturedUnitDealCtrl.gameObject.SetActive(true);
			capturedUnitDealCtrl.InitShow();
			ShowTip(5520);
			yield return new WaitForSeconds(0.1f);
			capturedUnitDealCtrl.actButton.GetComponent<Button>().onClick.AddListener(() =>
			{
				StartCoroutine(IDealCaptureUnits());
			});
			capturedUnitDealCtrl.transferButtonLeftRight.GetComponent<Button>().onClick.AddListener(() =>
			{
				StartCoroutine(ISwapUnits());
			});
			capturedUnitDealCtrl.transferButtonToLeft.GetComponent<Button>().onClick.AddListener(() =>
			{
				StartCoroutine(IMoveUnitLeft());
			});
			capturedUnitDealCtrl.transferButtonToRight.GetComponent<Button>().onClick.AddListener(() =>
			{
				StartCoroutine(IMoveUnitRight());
			});
			// Raised after wiring so the handlers, which all check it, act only while the panel is
			// open; it also holds the loop below.
			onCapturedUnitDeal = true;
			while (onCapturedUnitDeal)
			{
				yield return 0;
			}
		}
		// Runs after the capture panel closes, so the cutscene never overlaps it.
		if (unlockEvent)
		{
			yield return StartCoroutine(IPlayerUnlockAlien());
		}
		// Losing fleets feed faction 12's essence. If the player is faction 12, a positive gain is
		// announced. Otherwise, at 10 or more essence and before StartBlackDragon has happened,
		// the event runs once. Example: 9 stored plus 2 reaches 11, so the event spends 10 and
		// leaves 1.
		if (alienWin)
		{
			Faction faction = Informations.Instance.GetFaction(12);
			faction.essence += essence;
			if (Controller.playFaction == 12)
			{
				if (essence > 0)
				{
					Informations.Instance.essenceGet += essence;
					string dialogue = LanguageCollect.Instance.GetMenuName(5430, essence.ToString());
					yield return StartCoroutine(dialogueCtrl.TalkShort(faction.GetCounsellor(), dialogue, true));
					mainCtrl.ShowResource();
				}
			}
			else if (!Controller.historyEvents[HistoryEvents.StartBlackDragon] && faction.essence >= 10)
			{
				SoundController.Instance.PlayBackgroundMusic("Music/Event");
				yield return StartCoroutine(dialogueCtrl.Dialogue(256));
				faction.essence -= 10;
				PlaceDragon();
				// Setting the history flag is what keeps later wins from placing another dragon.
				Controller.historyEvents[HistoryEvents.StartBlackDragon] = true;
				RecordController.GainEventCollection(16);
			}
		}
	}

	/// <summary>
	/// Each button handler ignores clicks once onCapturedUnitDeal is false. It plays a click sound
	/// and waits 0.2 seconds before asking the panel to move units.
	/// </summary>
	IEnumerator IMoveUnitRight()
	{
		if (onCapturedUnitDeal)
		{
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			capturedUnitDealCtrl.ToRight();
		}
	}

	IEnumerator IMoveUnitLeft()
	{
		if (onCapturedUnitDeal)
		{
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			capturedUnitDealCtrl.ToLeft();
		}
	}

	IEnumerator ISwapUnits()
	{
		if (onCapturedUnitDeal)
		{
			SoundController.Instance.PlaySound("Effect/UI/buttonL");
			yield return new WaitForSeconds(0.2f);
			capturedUnitDealCtrl.LeftRight();
		}
	}

	/// <summary>
	/// Confirms the deal. The message chosen depends on whether capturedUnitsTemp still holds units
	/// before DoTransfer runs. Clearing onCapturedUnitDeal at the end releases the waiting loop in
	/// CheckWinBonus.
	/// </summary>
	IEnumerator IDealCaptureUnits()
	{
		if (onCapturedUnitDeal)
		{
			SoundController.Instance.PlaySound("Effect/UI/buttonH");
			yield return new WaitForSeconds(0.2f);
			Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
			string dialogue = LanguageCollect.Instance.GetMenuName(5522);
			if (playerFaction.capturedUnitsTemp.Count > 0)
			{
				dialogue = LanguageCollect.Instance.GetMenuName(5523);
			}
			yield return StartCoroutine(dialogueCtrl.TalkShort(playerFaction.GetMarshal(), dialogue, true));
			capturedUnitDealCtrl.DoTransfer();
			mainCtrl.ShowResource();
			capturedUnitDealCtrl.gameObject.SetActive(false);
			// The tip panel opened by ShowTip is hidden together with the deal panel.
			tipBack.SetActive(false);
			onCapturedUnitDeal = false;
		}
	}

	/// <summary>
	/// Plays the player's alien-unlock cutscene with the leader, counsellor, marshal and treasurer,
	/// then hides eventShow and the talk UI.
	/// </summary>
	IEnumerator IPlayerUnlockAlien()
	{
		Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
		int leader = faction.leader;
		int counsellor = faction.GetCounsellor();
		int marshal = faction.GetMarshal();
		int treasurer = faction.GetTreasurer();
		string leaderTitle = LanguageCollect.Instance.GetMenuName(faction.leaderTitle);
		string leaderName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommander(leader).name);
		string factionName = LanguageCollect.Instance.GetMenuName(faction.name);

		eventShow.gameObject.SetActive(true);
		SoundController.Instance.PlayBackgroundMusic("Music/Event");
		yield return StartCoroutine(eventShow.Show(Controller.playFaction, leader, counsellor, marshal, treasurer, 0));
		yield return new WaitForSeconds(0.1f);
		
		yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(3227), false));
		yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3228), false));
		yield return StartCoroutine(dialogueCtrl.RoomTalkShort(marshal, LanguageCollect.Instance.GetMenuName(3229), false));
		yield return StartCoroutine(dialogueCtrl.RoomTalkShort(leader, LanguageCollect.Instance.GetMenuName(3230), false));

		yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3231), false));
		yield return StartCoroutine(dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3232), false));

		yield return new WaitForSeconds(0.1f);
		eventShow.gameObject.SetActive(false);
		dialogueCtrl.talkUI.SetActive(false);
		// Guarding on the history flag records collection 31 only once, even if this cutscene
		// plays again.
		if (!Controller.historyEvents[31])
		{
			Controller.historyEvents[31] = true;
			RecordController.GainEventCollection(31);
		}
	}

	/// <summary>
	/// Tests rings of growing radius from start and returns the first radius whose GetCircle result
	/// contains target. Example: a target on ring 3 is found after rings 1 and 2 miss, so the
	/// result is 3.
	/// </summary>
	public int GetDistance(BiasPoint start, BiasPoint target, int MaxRange)
	{
		// 999 is returned when target is not found within MaxRange, or when MaxRange is below 1.
		int result = 999;
		for (int i = 1; i <= MaxRange; i++)
		{
			int num = i;
			if (GetCircle(start, num, false).Contains(target))
			{
				result = num;
				break;
			}
		}
		return result;
	}
}
