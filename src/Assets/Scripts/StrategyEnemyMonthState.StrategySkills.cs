/*
 * Runs one enemy commander's strategy skill for a fleet during the enemy's month turn, as a single
 * coroutine that the state steps through with StartCoroutine. It first checks that the fleet may
 * act. It then switches on the commander's strategy number. Each case collects fleets or planets
 * in the skill's range, picks one target by a priority rule, rolls a success chance from commander
 * stats and faction bonuses, and applies the effect. When the target belongs to the player, the
 * camera pans to it and a short dialogue explains the outcome before any state changes. Most cases
 * end the same way: they spend the fleet's strategy points, rest the fleet through AIRestFleet,
 * grant experience and check for a level-up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class StrategyEnemyMonthState : StrategyState
{
	/// <summary>
	/// Works on the shared Informations tables and on the owner's map. The fleet and planet objects
	/// it mutates are live game state, so every change here is visible at once to the rest of the
	/// turn.
	/// </summary>
	private IEnumerator ICheckStrategy(Fleet fleet)
	{
		Commander co = Informations.Instance.GetCommander(fleet.commander);
		// Strategy numbers outside 1..21 have no case and exit here, as does a fleet with fewer
		// than 100 strategy points or a nonzero lost value. The last clause is an exclusive-or:
		// the fleet goes on only when actOver equals (strategy == 18). So strategy 18 runs only
		// after the fleet has acted, and every other strategy runs only before it has.
		if (fleet.lost != 0 || fleet.strategyPoint < 100 || co.strategy <= 0 || co.strategy >= 22 || ((fleet.actOver || co.strategy == 18) && (!fleet.actOver || co.strategy != 18)))
		{
			yield break;
		}
		Faction faction = Informations.Instance.GetFaction(fleet.faction);
		CommanderStrategy cs = Informations.Instance.GetCommanderStrategy(co.strategy);
		int Type = cs.targetType;
		int range = cs.range;
		// The third argument is true for targetType 0 or 1. Elsewhere in this method that argument
		// is passed as hasCenter, so for those types the fleet's own cell is part of the circle.
		List<BiasPoint> Points = owner.GetCircle(fleet.point, range, Type < 2);
		Faction Player = Informations.Instance.GetFaction(Controller.playFaction);
		// The names are resolved once, before the switch, so that every case's dialogue can format
		// them in. The target names start empty and are filled only after a target is chosen.
		string playerTitle = LanguageCollect.Instance.GetMenuName(Player.leaderTitle);
		string coName = LanguageCollect.Instance.GetMenuName(co.name);
		string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
		string targetCommanderName = "";
		string targetPlanetName = "";
		int strategy = co.strategy;
		// Success is decided the same way in every case that rolls: Random.Range(0, 100) gives
		// 0..99, and the skill lands when the roll is below the computed chance. A chance of 70
		// therefore succeeds 70% of the time, and a chance of 0 never succeeds.
		switch (strategy)
		{
		case 1:
		{
			// Fleets with status 3 are skipped because this skill's effect is to add status 3.
			// Fleets whose faction has factionSide 10 are also skipped; case 11 targets only
			// those.
			List<Fleet> targets17 = new List<Fleet>();
			foreach (BiasPoint bPoint7 in Points)
			{
				StrategyPoint tSp7 = owner.GetStrategyPoint(bPoint7);
				if (tSp7.fleet != null && fleet.CheckEnemyFleet(tSp7.fleet) && Informations.Instance.GetFaction(tSp7.fleet.faction).factionSide != 10 && !tSp7.fleet.status.Contains(3))
				{
					targets17.Add(tSp7.fleet);
				}
			}
			// The same target rule is repeated in most fleet cases. A single candidate is taken
			// without scoring. With several, the faction's current assassin-mission target wins
			// outright. Otherwise the highest score wins, where the score is TotalPower plus 50000
			// for a focus fleet. Example: fleets of power 30000 and 20000, with the second one
			// focused, score 30000 and 70000, so the second is chosen.
			int count = targets17.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				// best starts at 0 and comparisons are strict. If every candidate has TotalPower 0
				// and none is focused, order stays -1 and the coroutine exits below.
				int best = 0;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Fleet candidate = targets17[i];
					// A fleet matches the mission only if faction, commander and rebelPlanet all
					// equal the mission's fields. The break stops scoring, so a stronger fleet
					// later in the list cannot override it.
					if (candidate.faction == faction.currentAssassinMission.targetFa && candidate.commander == faction.currentAssassinMission.targetCo && candidate.rebelPlanet == faction.currentAssassinMission.targetRebel)
					{
						order = index;
						break;
					}
					if (faction.IsFocusFleet(candidate))
					{
						int value = candidate.TotalPower + 50000;
						if (value > best)
						{
							best = value;
							order = index;
						}
					}
					else if (candidate.TotalPower > best)
					{
						best = candidate.TotalPower;
						order = index;
					}
				}
			}
			// Reached when no fleet qualified. The coroutine ends without spending strategy points
			// or resting the fleet, so the skill can be tried again on a later check.
			if (order < 0)
			{
				yield break;
			}
			Commander co4 = Informations.Instance.GetCommander(targets17[order].commander);
			targetCommanderName = LanguageCollect.Instance.GetMenuName(co4.name);
			// The chance is 15 + own Intellect − half the target's Intellect + the faction's first
			// assassin bonus, clamped to 0..100. Example: Intellect 80 against 60 with a bonus of
			// 5 gives 15 + 80 − 30 + 5 = 70.
			int rate = Mathf.Clamp(15 + co.Intellect - (int)(co4.Intellect * 0.5f) + faction.assassinBonus[0], 0, 100);
			// These two status checks appear in every rolled fleet case. Status 7 halves the
			// chance (70 becomes 35). Status 8 sets it to 0, and since it is checked second it
			// overrides the halving. Case 19 hands out status 7 and case 20 hands out status 8.
			if (targets17[order].status.Contains(7))
			{
				rate /= 2;
			}
			if (targets17[order].status.Contains(8))
			{
				rate = 0;
			}
			// The roll is made before the dialogue, so the message shown to the player matches the
			// outcome applied afterwards.
			int result17 = Random.Range(0, 100);
			// Only attacks on the player's own fleets are shown. Enemy-versus-enemy skills resolve
			// silently.
			if (targets17[order].faction == Controller.playFaction)
			{
				yield return StartCoroutine(owner.MoveCam(targets17[order].controller.transform.position));
				string speeking2 = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking2, eventText: true));
				// The sounds are from the player's side. When the enemy skill lands, the "fail"
				// sound plays with the case's own counsellor text. When it misses, the "success"
				// sound plays with message 3385, which every fleet case uses for a missed attempt.
				if (result17 < rate)
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					int textId = 3388;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, targetCommanderName, coName), eventText: true));
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/success");
					int textId = 3385;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName), eventText: true));
				}
			}
			// A landed skill gives strategySkillSuccessExp; a missed one still gives the smaller
			// strategySkillExp.
			if (result17 < rate)
			{
				co.GetCommanderExp(Informations.strategySkillSuccessExp);
				if (!targets17[order].status.Contains(3))
				{
					targets17[order].status.Add(3);
				}
			}
			else
			{
				co.GetCommanderExp(Informations.strategySkillExp);
			}
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			// Promotion stops at star 10, and that check runs before the table lookup. A level-up
			// happens only when the commander's exp has reached the entry for their current star.
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 2:
			{
				// Unlike case 1, a fleet that already carries the status is still a valid target,
				// because this skill escalates from status 1 to status 2 and then destroys the
				// fleet.
				List<Fleet> targets9 = new List<Fleet>();
				foreach (BiasPoint bPoint3 in Points)
				{
					StrategyPoint tSp3 = owner.GetStrategyPoint(bPoint3);
					if (tSp3.fleet != null && fleet.CheckEnemyFleet(tSp3.fleet) && Informations.Instance.GetFaction(tSp3.fleet.faction).factionSide != 10)
					{
						targets9.Add(tSp3.fleet);
					}
				}
				int count = targets9.Count;
				int order = -1;
				if (count == 1)
				{
					order = 0;
				}
				else if (count > 1)
				{
					int best = 0;
					for (int i = 0; i < count; i++)
					{
						int index = i;
						Fleet candidate = targets9[i];
						if (candidate.faction == faction.currentAssassinMission.targetFa && candidate.commander == faction.currentAssassinMission.targetCo && candidate.rebelPlanet == faction.currentAssassinMission.targetRebel)
						{
							order = index;
							break;
						}
						if (faction.IsFocusFleet(candidate))
						{
							int value = candidate.TotalPower + 50000;
							if (value > best)
							{
								best = value;
								order = index;
							}
						}
						else if (candidate.TotalPower > best)
						{
							best = candidate.TotalPower;
							order = index;
						}
					}
				}
				if (order < 0)
				{
					yield break;
				}
				Commander co2 = Informations.Instance.GetCommander(targets9[order].commander);
				targetCommanderName = LanguageCollect.Instance.GetMenuName(co2.name);
				// The base here is 20 instead of case 1's 15. With the same example stats (80
				// against 60, bonus 5) the chance is 75.
				int result2 = Mathf.Clamp(20 + co.Intellect - (int)(co2.Intellect * 0.5f) + faction.assassinBonus[0], 0, 100);
				if (targets9[order].status.Contains(7))
				{
					result2 /= 2;
				}
				if (targets9[order].status.Contains(8))
				{
					result2 = 0;
				}
				int rate2 = Random.Range(0, 100);
				if (targets9[order].faction == Controller.playFaction)
				{
					yield return StartCoroutine(owner.MoveCam(targets9[order].controller.transform.position));
					string speeking3 = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking3, eventText: false));
					if (rate2 < result2)
					{
						SoundController.Instance.PlaySound("Effect/UI/fail");
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(3389, playerTitle, targetCommanderName, coName), eventText: true));
						// The extra event line appears only when the target already had status 2,
						// which is the case that destroys the fleet below.
						if (targets9[order].status.Contains(2))
						{
							yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(3407, targetCommanderName), eventText: true));
						}
					}
					else
					{
						SoundController.Instance.PlaySound("Effect/UI/success");
						int textId = 3385;
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName), eventText: true));
					}
				}
				if (rate2 < result2)
				{
					co.GetCommanderExp(Informations.strategySkillSuccessExp);
					// Escalation ladder: a fleet with status 2 is destroyed, a fleet with status 1
					// moves to status 2, and a fleet with neither gains status 1. So it takes
					// three landed uses to destroy a fleet that starts clean.
					if (targets9[order].status.Contains(2))
					{
						Informations.Instance.GetFaction(targets9[order].faction);
						// All non-flagship units are stripped first, walking backwards so removals
						// do not shift the units still to be visited. IFleetDestory then receives
						// a fleet that holds only its flagship.
						for (int n = targets9[order].units.Count - 1; n >= 0; n--)
						{
							Unit unit = targets9[order].units[n];
							if (!unit.flagShip)
							{
								targets9[order].units.Remove(unit);
							}
						}
						// The destruction is credited to the acting faction's id. isAssassin is
						// false here, unlike the landed kill in case 3.
						yield return StartCoroutine(owner.IFleetDestory(targets9[order], new List<int>
						{
							faction.id
						}, isAssassin: false));
					}
					else if (targets9[order].status.Contains(1))
					{
						// Status 2 replaces status 1 rather than joining it, so a fleet holds at
						// most one of the two rungs.
						targets9[order].status.Add(2);
						targets9[order].status.Remove(1);
					}
					else
					{
						targets9[order].status.Add(1);
					}
				}
				else
				{
					co.GetCommanderExp(Informations.strategySkillExp);
				}
				fleet.strategyPoint = 0;
				AIRestFleet(fleet);
				if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
				{
					co.AIGetLevelUp();
				}
				break;
			}
		case 3:
		{
			// Only commanders with species below 3 can be targeted. Commander ids 48, 61 and 87
			// are excluded regardless of species.
			List<Fleet> targets10 = new List<Fleet>();
			foreach (BiasPoint bPoint5 in Points)
			{
				StrategyPoint tSp5 = owner.GetStrategyPoint(bPoint5);
				if (tSp5.fleet != null && fleet.CheckEnemyFleet(tSp5.fleet))
				{
					Commander co3 = Informations.Instance.GetCommander(tSp5.fleet.commander);
					if (co3.species < 3 && co3.id != 48 && co3.id != 61 && co3.id != 87)
					{
						targets10.Add(tSp5.fleet);
					}
				}
			}
			int count = targets10.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				int best = 0;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Fleet candidate = targets10[i];
					if (candidate.faction == faction.currentAssassinMission.targetFa && candidate.commander == faction.currentAssassinMission.targetCo && candidate.rebelPlanet == faction.currentAssassinMission.targetRebel)
					{
						order = index;
						break;
					}
					if (faction.IsFocusFleet(candidate))
					{
						int value = candidate.TotalPower + 50000;
						if (value > best)
						{
							best = value;
							order = index;
						}
					}
					else if (candidate.TotalPower > best)
					{
						best = candidate.TotalPower;
						order = index;
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			Commander co5 = Informations.Instance.GetCommander(targets10[order].commander);
			targetCommanderName = LanguageCollect.Instance.GetMenuName(co5.name);
			// Military counts here too: 10 + Int − Int_t/2 + Mil/2 − Mil_t/4 + bonus. Example: Int
			// 80 and Mil 60 against Int 60 and Mil 40 with bonus 0 gives 10 + 80 − 30 + 30 − 10 =
			// 80.
			int result3 = Mathf.Clamp(10 + co.Intellect - (int)(co5.Intellect * 0.5f) + (int)(co.Military * 0.5f) - (int)(co5.Military * 0.25f) + faction.assassinBonus[0], 0, 100);
			// Each available policy with effectType 38 adds its parameter1. This happens after the
			// clamp, so the total can go above 100. The status 7 and 8 checks still apply
			// afterwards.
			List<Policy> pList = faction.GetAvailablePolicys();
			if (pList.Count > 0)
			{
				for (int k2 = pList.Count - 1; k2 >= 0; k2--)
				{
					if (pList[k2].effectType == 38)
					{
						result3 += pList[k2].parameter1;
					}
				}
			}
			if (targets10[order].status.Contains(7))
			{
				result3 /= 2;
			}
			if (targets10[order].status.Contains(8))
			{
				result3 = 0;
			}
			int rate3 = Random.Range(0, 100);
			// This second, independent roll is used only on a miss. Below 30, so 30% of misses,
			// the acting fleet is itself destroyed.
			int failResult = Random.Range(0, 100);
			if (targets10[order].faction == Controller.playFaction)
			{
				yield return StartCoroutine(owner.MoveCam(targets10[order].controller.transform.position));
				string speeking4 = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking4, eventText: false));
				if (rate3 < result3)
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					int textId = 3390;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, targetCommanderName, coName, targetCommanderName), eventText: true));
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/success");
					// The same failResult picks the message, so the player is told about the
					// backlash exactly when it happens below.
					if (failResult < 30)
					{
						int textId = 3387;
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName, coName), eventText: true));
					}
					else
					{
						int textId = 3385;
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName), eventText: true));
					}
				}
			}
			// Points are zeroed before the branch because the backlash path below ends the case
			// early and never reaches a shared tail.
			fleet.strategyPoint = 0;
			if (rate3 < result3)
			{
				co.GetCommanderExp(Informations.strategySkillSuccessExp);
				// A landed use destroys the target outright, credited to the acting faction with
				// isAssassin set to true.
				yield return StartCoroutine(owner.IFleetDestory(targets10[order], new List<int>
				{
					faction.id
				}, isAssassin: true));
				Faction targetFaction = Informations.Instance.GetFaction(targets10[order].faction);
				// After destruction, the fleet is also removed from its faction's list when that
				// faction's factionStatus is 7 or higher.
				if (targetFaction.factionStatus >= 7)
				{
					targetFaction.fleets.Remove(targets10[order]);
				}
				AIRestFleet(fleet);
				if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
				{
					co.AIGetLevelUp();
				}
				break;
			}
			co.GetCommanderExp(Informations.strategySkillExp);
			// Backlash: the acting fleet is destroyed and the kill is credited to the target's
			// faction. The break skips AIRestFleet and the level-up check. The experience from the
			// line above has already been granted.
			if (failResult < 30)
			{
				yield return StartCoroutine(owner.IFleetDestory(fleet, new List<int>
				{
					targets10[order].faction
				}, isAssassin: false));
				break;
			}
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 4:
		{
			// Any enemy fleet in range qualifies. There is no factionSide or status filter here.
			List<Fleet> targets4 = new List<Fleet>();
			foreach (BiasPoint bPoint2 in Points)
			{
				StrategyPoint tSp2 = owner.GetStrategyPoint(bPoint2);
				if (tSp2.fleet != null && fleet.CheckEnemyFleet(tSp2.fleet))
				{
					targets4.Add(tSp2.fleet);
				}
			}
			int count = targets4.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				int best = 0;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Fleet candidate = targets4[i];
					if (candidate.faction == faction.currentAssassinMission.targetFa && candidate.commander == faction.currentAssassinMission.targetCo && candidate.rebelPlanet == faction.currentAssassinMission.targetRebel)
					{
						order = index;
						break;
					}
					if (faction.IsFocusFleet(candidate))
					{
						int value = candidate.TotalPower + 50000;
						if (value > best)
						{
							best = value;
							order = index;
						}
					}
					else if (candidate.TotalPower > best)
					{
						best = candidate.TotalPower;
						order = index;
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			Commander co6 = Informations.Instance.GetCommander(targets4[order].commander);
			targetCommanderName = LanguageCollect.Instance.GetMenuName(co6.name);
			// Same stat mix as case 3 but with a base of 20. The example stats there give 90 here.
			int result4 = Mathf.Clamp(20 + co.Intellect - (int)(co6.Intellect * 0.5f) + (int)(co.Military * 0.5f) - (int)(co6.Military * 0.25f) + faction.assassinBonus[0], 0, 100);
			if (targets4[order].status.Contains(7))
			{
				result4 /= 2;
			}
			if (targets4[order].status.Contains(8))
			{
				result4 = 0;
			}
			int rate4 = Random.Range(0, 100);
			if (targets4[order].faction == Controller.playFaction)
			{
				yield return StartCoroutine(owner.MoveCam(targets4[order].controller.transform.position));
				string speeking5 = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking5, eventText: true));
				if (rate4 < result4)
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					int textId = 3391;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, targetCommanderName, coName), eventText: true));
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/success");
					int textId = 3385;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName), eventText: true));
				}
			}
			if (rate4 < result4)
			{
				co.GetCommanderExp(Informations.strategySkillSuccessExp);
				// Damage per hit is 5 × (20 + Military + Intellect). Military 50 and Intellect 60
				// give 5 × 130 = 650.
				int damage = 5 * (20 + co.Military + co.Intellect);
				// Ten hits, each on a unit picked at random, so one unit can be hit several times.
				// Because units can be removed, the pick is always taken from the current count.
				for (int l = 0; l < 10; l++)
				{
					int unitIndex = Random.Range(0, targets4[order].units.Count);
					targets4[order].units[unitIndex].power -= damage;
					// A flagship cannot be killed this way; it is left with 1 power. Any other
					// unit at 0 or below is removed from the fleet.
					if (targets4[order].units[unitIndex].power <= 0)
					{
						if (targets4[order].units[unitIndex].flagShip)
						{
							targets4[order].units[unitIndex].power = 1;
						}
						else
						{
							targets4[order].units.RemoveAt(unitIndex);
						}
					}
				}
				// Show is called after the hits so the fleet's map display reflects its lost units
				// and power.
				targets4[order].controller.Show();
			}
			else
			{
				co.GetCommanderExp(Informations.strategySkillExp);
			}
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 5:
		{
			// Targets fleets without status 4, and scores them by missing power (TotalPowerMax −
			// TotalPower), so the most damaged fleet is preferred. Focus fleets get only 3000
			// extra here.
			List<Fleet> targets16 = new List<Fleet>();
			foreach (BiasPoint bPoint6 in Points)
			{
				StrategyPoint tSp6 = owner.GetStrategyPoint(bPoint6);
				if (tSp6.fleet != null && fleet.CheckEnemyFleet(tSp6.fleet) && Informations.Instance.GetFaction(tSp6.fleet.faction).factionSide != 10 && !tSp6.fleet.status.Contains(4))
				{
					targets16.Add(tSp6.fleet);
				}
			}
			int count = targets16.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				int best = 0;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Fleet candidate = targets16[i];
					if (candidate.faction == faction.currentAssassinMission.targetFa && candidate.commander == faction.currentAssassinMission.targetCo && candidate.rebelPlanet == faction.currentAssassinMission.targetRebel)
					{
						order = index;
						break;
					}
					if (faction.IsFocusFleet(candidate))
					{
						// Example: a focused fleet missing 1000 power scores 4000, which beats an
						// unfocused fleet missing 3500.
						int value = candidate.TotalPowerMax - candidate.TotalPower + 3000;
						if (value > best)
						{
							best = value;
							order = index;
						}
					}
					else if (candidate.TotalPowerMax - candidate.TotalPower > best)
					{
						best = candidate.TotalPowerMax - candidate.TotalPower;
						order = index;
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			Commander co11 = Informations.Instance.GetCommander(targets16[order].commander);
			targetCommanderName = LanguageCollect.Instance.GetMenuName(co11.name);
			// Same formula as case 2, with base 20.
			int result16 = Mathf.Clamp(20 + co.Intellect - (int)(co11.Intellect * 0.5f) + faction.assassinBonus[0], 0, 100);
			if (targets16[order].status.Contains(7))
			{
				result16 /= 2;
			}
			if (targets16[order].status.Contains(8))
			{
				result16 = 0;
			}
			int failResult = Random.Range(0, 100);
			if (targets16[order].faction == Controller.playFaction)
			{
				yield return StartCoroutine(owner.MoveCam(targets16[order].controller.transform.position));
				string speeking = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking, eventText: true));
				if (failResult < result16)
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					int textId = 3392;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, targetCommanderName, coName), eventText: true));
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/success");
					int textId = 3385;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName), eventText: true));
				}
			}
			if (failResult < result16)
			{
				// Adding status 4 is the whole effect. The Contains guard prevents duplicates,
				// even though the candidate filter already excluded fleets that have it.
				co.GetCommanderExp(Informations.strategySkillSuccessExp);
				if (!targets16[order].status.Contains(4))
				{
					targets16[order].status.Add(4);
				}
			}
			else
			{
				co.GetCommanderExp(Informations.strategySkillExp);
			}
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 6:
		{
			// Any enemy fleet in range qualifies as long as its faction's factionSide is not 10.
			// The status of the fleet does not matter.
			List<Fleet> targets14 = new List<Fleet>();
			foreach (BiasPoint bPoint4 in Points)
			{
				StrategyPoint tSp4 = owner.GetStrategyPoint(bPoint4);
				if (tSp4.fleet != null && fleet.CheckEnemyFleet(tSp4.fleet) && Informations.Instance.GetFaction(tSp4.fleet.faction).factionSide != 10)
				{
					targets14.Add(tSp4.fleet);
				}
			}
			int count = targets14.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				int best = 0;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Fleet candidate = targets14[i];
					if (candidate.faction == faction.currentAssassinMission.targetFa && candidate.commander == faction.currentAssassinMission.targetCo && candidate.rebelPlanet == faction.currentAssassinMission.targetRebel)
					{
						order = index;
						break;
					}
					if (faction.IsFocusFleet(candidate))
					{
						int value = candidate.TotalPower + 50000;
						if (value > best)
						{
							best = value;
							order = index;
						}
					}
					else if (candidate.TotalPower > best)
					{
						best = candidate.TotalPower;
						order = index;
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			Commander co8 = Informations.Instance.GetCommander(targets14[order].commander);
			targetCommanderName = LanguageCollect.Instance.GetMenuName(co8.name);
			// The variable name says fail, but it is the success threshold: the skill lands when
			// result14 is below it. The formula matches case 1.
			int failResult2 = Mathf.Clamp(15 + co.Intellect - (int)(co8.Intellect * 0.5f) + faction.assassinBonus[0], 0, 100);
			if (targets14[order].status.Contains(7))
			{
				failResult2 /= 2;
			}
			if (targets14[order].status.Contains(8))
			{
				failResult2 = 0;
			}
			int result14 = Random.Range(0, 100);
			if (targets14[order].faction == Controller.playFaction)
			{
				yield return StartCoroutine(owner.MoveCam(targets14[order].controller.transform.position));
				string speeking = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking, eventText: true));
				if (result14 < failResult2)
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					int textId = 3393;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, targetCommanderName, coName), eventText: true));
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/success");
					int textId = 3385;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName), eventText: true));
				}
			}
			if (result14 < failResult2)
			{
				co.GetCommanderExp(Informations.strategySkillSuccessExp);
				// Energy moved per step is 4 × (30 + Intellect); Intellect 70 gives 400.
				int drain = 4 * (30 + co.Intellect);
				for (int n2 = 0; n2 < 10; n2++)
				{
					int targetUnit = Random.Range(0, targets14[order].units.Count);
					// The target unit loses the full amount, floored at 0.
					targets14[order].units[targetUnit].energy -= drain;
					if (targets14[order].units[targetUnit].energy < 0)
					{
						targets14[order].units[targetUnit].energy = 0;
					}
					// A random own unit gains the full amount, capped at its EnergyMax. The gain
					// does not depend on how much energy the target actually had left.
					int ownUnit = Random.Range(0, fleet.units.Count);
					fleet.units[ownUnit].energy += drain;
					if (fleet.units[ownUnit].energy > fleet.units[ownUnit].EnergyMax)
					{
						fleet.units[ownUnit].energy = fleet.units[ownUnit].EnergyMax;
					}
				}
			}
			else
			{
				co.GetCommanderExp(Informations.strategySkillExp);
			}
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 7:
		{
			// Chooses a target with the standard power rule; on success it is pulled toward the
			// acting fleet.
			List<Fleet> targets11 = new List<Fleet>();
			foreach (BiasPoint bPoint8 in Points)
			{
				StrategyPoint tSp8 = owner.GetStrategyPoint(bPoint8);
				if (tSp8.fleet != null && fleet.CheckEnemyFleet(tSp8.fleet) && Informations.Instance.GetFaction(tSp8.fleet.faction).factionSide != 10)
				{
					targets11.Add(tSp8.fleet);
				}
			}
			int count = targets11.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				int best = 0;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Fleet candidate = targets11[i];
					if (candidate.faction == faction.currentAssassinMission.targetFa && candidate.commander == faction.currentAssassinMission.targetCo && candidate.rebelPlanet == faction.currentAssassinMission.targetRebel)
					{
						order = index;
						break;
					}
					if (faction.IsFocusFleet(candidate))
					{
						int value = candidate.TotalPower + 50000;
						if (value > best)
						{
							best = value;
							order = index;
						}
					}
					else if (candidate.TotalPower > best)
					{
						best = candidate.TotalPower;
						order = index;
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			Commander co9 = Informations.Instance.GetCommander(targets11[order].commander);
			targetCommanderName = LanguageCollect.Instance.GetMenuName(co9.name);
			int result15 = Mathf.Clamp(20 + co.Intellect - (int)(co9.Intellect * 0.5f) + faction.assassinBonus[0], 0, 100);
			if (targets11[order].status.Contains(7))
			{
				result15 /= 2;
			}
			if (targets11[order].status.Contains(8))
			{
				result15 = 0;
			}
			int failResult3 = Random.Range(0, 100);
			if (targets11[order].faction == Controller.playFaction)
			{
				yield return StartCoroutine(owner.MoveCam(targets11[order].controller.transform.position));
				string speeking = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking, eventText: true));
				if (failResult3 < result15)
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					int textId = 3394;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, targetCommanderName, coName), eventText: true));
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/success");
					int textId = 3385;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName), eventText: true));
				}
			}
			if (failResult3 < result15)
			{
				co.GetCommanderExp(Informations.strategySkillSuccessExp);
				// On success the target is moved with RunPath toward the acting fleet's point. The
				// coroutine waits for the move to finish before resting the fleet.
				yield return StartCoroutine(owner.RunPath(targets11[order], fleet.point));
			}
			else
			{
				co.GetCommanderExp(Informations.strategySkillExp);
			}
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 8:
		{
			// Targets fleets that do not already have status 5; a landed use adds it.
			List<Fleet> targets8 = new List<Fleet>();
			foreach (BiasPoint bPoint1 in Points)
			{
				StrategyPoint tSp1 = owner.GetStrategyPoint(bPoint1);
				if (tSp1.fleet != null && fleet.CheckEnemyFleet(tSp1.fleet) && Informations.Instance.GetFaction(tSp1.fleet.faction).factionSide != 10 && !tSp1.fleet.status.Contains(5))
				{
					targets8.Add(tSp1.fleet);
				}
			}
			int count = targets8.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				int best = 0;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Fleet candidate = targets8[i];
					if (candidate.faction == faction.currentAssassinMission.targetFa && candidate.commander == faction.currentAssassinMission.targetCo && candidate.rebelPlanet == faction.currentAssassinMission.targetRebel)
					{
						order = index;
						break;
					}
					if (faction.IsFocusFleet(candidate))
					{
						int value = candidate.TotalPower + 50000;
						if (value > best)
						{
							best = value;
							order = index;
						}
					}
					else if (candidate.TotalPower > best)
					{
						best = candidate.TotalPower;
						order = index;
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			Commander co10 = Informations.Instance.GetCommander(targets8[order].commander);
			targetCommanderName = LanguageCollect.Instance.GetMenuName(co10.name);
			int failResult4 = Mathf.Clamp(15 + co.Intellect - (int)(co10.Intellect * 0.5f) + faction.assassinBonus[0], 0, 100);
			if (targets8[order].status.Contains(7))
			{
				failResult4 /= 2;
			}
			if (targets8[order].status.Contains(8))
			{
				failResult4 = 0;
			}
			int result8 = Random.Range(0, 100);
			if (targets8[order].faction == Controller.playFaction)
			{
				yield return StartCoroutine(owner.MoveCam(targets8[order].controller.transform.position));
				string speeking = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking, eventText: true));
				if (result8 < failResult4)
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					int textId = 3395;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, targetCommanderName, coName), eventText: true));
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/success");
					int textId = 3385;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName), eventText: true));
				}
			}
			if (result8 < failResult4)
			{
				co.GetCommanderExp(Informations.strategySkillSuccessExp);
				if (!targets8[order].status.Contains(5))
				{
					// The guard keeps status 5 from being added twice.
					targets8[order].status.Add(5);
				}
			}
			else
			{
				co.GetCommanderExp(Informations.strategySkillExp);
			}
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 9:
		{
			// A candidate must have at least one fleet hostile to the acting fleet on an adjacent
			// cell, found with a radius-1 circle without its center. The break adds each candidate
			// only once, however many hostile neighbours it has.
			List<Fleet> targets22 = new List<Fleet>();
			foreach (BiasPoint bPoint10 in Points)
			{
				StrategyPoint tSp10 = owner.GetStrategyPoint(bPoint10);
				if (tSp10.fleet != null && fleet.CheckEnemyFleet(tSp10.fleet) && Informations.Instance.GetFaction(tSp10.fleet.faction).factionSide != 10)
				{
					// A new radius-1 circle is built for every enemy fleet in range, so the cost
					// grows with the number of fleets found.
					List<BiasPoint> tPoint = owner.GetCircle(tSp10.fleet.point, 1, hasCenter: false);
					if (tPoint.Count <= 0)
					{
						continue;
					}
					for (int i2 = tPoint.Count - 1; i2 >= 0; i2--)
					{
						StrategyPoint sp = owner.GetStrategyPoint(tPoint[i2]);
						if (sp.fleet != null && fleet.CheckEnemyFleet(sp.fleet))
						{
							targets22.Add(tSp10.fleet);
							break;
						}
					}
				}
			}
			int count = targets22.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				// Picks the lowest Intellect. best starts at 100, so a commander with Intellect
				// 100 or more is never picked from a group unless a focus bonus lowers it. A focus
				// fleet counts 10 lower, so a focused Intellect 55 beats an unfocused 50.
				int best = 100;
				for (int n3 = 0; n3 < count; n3++)
				{
					int index = n3;
					Fleet candidate = targets22[n3];
					if (candidate.faction == faction.currentAssassinMission.targetFa && candidate.commander == faction.currentAssassinMission.targetCo && candidate.rebelPlanet == faction.currentAssassinMission.targetRebel)
					{
						order = index;
						break;
					}
					if (faction.IsFocusFleet(candidate))
					{
						int value = Informations.Instance.GetCommander(candidate.commander).Intellect - 10;
						if (value < best)
						{
							best = value;
							order = index;
						}
					}
					else
					{
						int value = Informations.Instance.GetCommander(candidate.commander).Intellect;
						if (value < best)
						{
							best = value;
							order = index;
						}
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			List<Fleet> temp = new List<Fleet>();
			// Gathers the chosen fleet's hostile neighbours again. The candidate filter guaranteed
			// at least one, so the random pick below has a fleet to choose from.
			List<BiasPoint> pPoint2 = owner.GetCircle(targets22[order].point, 1, hasCenter: false);
			if (pPoint2.Count > 0)
			{
				for (int i = pPoint2.Count - 1; i >= 0; i--)
				{
					StrategyPoint sp2 = owner.GetStrategyPoint(pPoint2[i]);
					if (sp2.fleet != null && fleet.CheckEnemyFleet(sp2.fleet))
					{
						temp.Add(sp2.fleet);
					}
				}
			}
			// The second fleet is a random neighbour, not the strongest one.
			Fleet target2 = temp[Random.Range(0, temp.Count)];
			Commander co12 = Informations.Instance.GetCommander(targets22[order].commander);
			Commander co13 = Informations.Instance.GetCommander(target2.commander);
			targetCommanderName = LanguageCollect.Instance.GetMenuName(co12.name);
			string target2CommanderName = LanguageCollect.Instance.GetMenuName(co13.name);
			// 30 + own Int − chosen Int/2 − neighbour Int/4 + bonus. Example: Int 80 against 60
			// and 40 with bonus 0 gives 30 + 80 − 30 − 10 = 70. Status 7 and 8 are read from the
			// chosen fleet only.
			int result = Mathf.Clamp(30 + co.Intellect - (int)(co12.Intellect * 0.5f) - (int)(co13.Intellect * 0.25f) + faction.assassinBonus[0], 0, 100);
			if (targets22[order].status.Contains(7))
			{
				result /= 2;
			}
			if (targets22[order].status.Contains(8))
			{
				result = 0;
			}
			int rate5 = Random.Range(0, 100);
			if (targets22[order].faction == Controller.playFaction)
			{
				yield return StartCoroutine(owner.MoveCam(targets22[order].controller.transform.position));
				string speeking6 = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking6, eventText: true));
				if (rate5 < result)
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					int textId4 = 3396;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId4, playerTitle, targetCommanderName, coName, target2CommanderName), eventText: true));
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/success");
					int textId = 3385;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName), eventText: true));
				}
			}
			if (rate5 < result)
			{
				co.GetCommanderExp(Informations.strategySkillSuccessExp);
				// On success the two fleets strike each other. Each unit of the chosen fleet whose
				// first weapon exists and has a positive id deals weapon damage × WeaponCounts[0]
				// to a random unit of the second fleet.
				for (int unit3 = targets22[order].units.Count - 1; unit3 >= 0; unit3--)
				{
					if (targets22[order].units[unit3].Weapons[0] != null && targets22[order].units[unit3].Weapons[0].id > 0)
					{
						int damage = targets22[order].units[unit3].Weapons[0].damage * targets22[order].units[unit3].WeaponCounts[0];
						int unitIndex = Random.Range(0, target2.units.Count);
						target2.units[unitIndex].power -= damage;
						if (target2.units[unitIndex].power <= 0)
						{
							if (target2.units[unitIndex].flagShip)
							{
								target2.units[unitIndex].power = 1;
							}
							else
							{
								target2.units.RemoveAt(unitIndex);
							}
						}
					}
				}
				// The return strike runs after the first, so units the second fleet lost in the
				// first volley do not fire back.
				for (int unit4 = target2.units.Count - 1; unit4 >= 0; unit4--)
				{
					if (target2.units[unit4].Weapons[0] != null && target2.units[unit4].Weapons[0].id > 0)
					{
						int damage = target2.units[unit4].Weapons[0].damage * target2.units[unit4].WeaponCounts[0];
						int unitIndex = Random.Range(0, targets22[order].units.Count);
						targets22[order].units[unitIndex].power -= damage;
						if (targets22[order].units[unitIndex].power <= 0)
						{
							if (targets22[order].units[unitIndex].flagShip)
							{
								targets22[order].units[unitIndex].power = 1;
							}
							else
							{
								targets22[order].units.RemoveAt(unitIndex);
							}
						}
					}
					// Both fleets receive status 3, the same status case 1 applies. The Contains
					// checks keep it single even though this block runs once per unit.
					if (!targets22[order].status.Contains(3))
					{
						targets22[order].status.Add(3);
					}
					if (!target2.status.Contains(3))
					{
						target2.status.Add(3);
					}
					targets22[order].controller.Show();
					target2.controller.Show();
				}
			}
			else
			{
				co.GetCommanderExp(Informations.strategySkillExp);
			}
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 10:
		{
			List<Fleet> targets5 = new List<Fleet>();
			foreach (BiasPoint bPoint9 in Points)
			{
				StrategyPoint tSp9 = owner.GetStrategyPoint(bPoint9);
				// Targets fleets without status 6. The rule is inverted here: the weakest fleet is
				// chosen.
				if (tSp9.fleet != null && fleet.CheckEnemyFleet(tSp9.fleet) && !tSp9.fleet.status.Contains(6))
				{
					targets5.Add(tSp9.fleet);
				}
			}
			int count = targets5.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				// best starts at 500000, so a fleet with TotalPower of 500000 or more is never
				// chosen from a group unless a focus bonus lowers its score.
				int best = 500000;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Fleet candidate = targets5[i];
					if (candidate.faction == faction.currentAssassinMission.targetFa && candidate.commander == faction.currentAssassinMission.targetCo && candidate.rebelPlanet == faction.currentAssassinMission.targetRebel)
					{
						order = index;
						break;
					}
					if (faction.IsFocusFleet(candidate))
					{
						// A focus fleet counts 10000 lower. A focused fleet of 25000 therefore
						// scores 15000 and beats an unfocused fleet of 20000.
						int value = candidate.TotalPower - 10000;
						if (value < best)
						{
							best = value;
							order = index;
						}
					}
					else if (candidate.TotalPower < best)
					{
						best = candidate.TotalPower;
						order = index;
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			Commander co14 = Informations.Instance.GetCommander(targets5[order].commander);
			targetCommanderName = LanguageCollect.Instance.GetMenuName(co14.name);
			int result17 = Mathf.Clamp(25 + co.Intellect - (int)(co14.Intellect * 0.5f) + faction.assassinBonus[0], 0, 100);
			if (targets5[order].status.Contains(7))
			{
				result17 /= 2;
			}
			if (targets5[order].status.Contains(8))
			{
				result17 = 0;
			}
			int rate6 = Random.Range(0, 100);
			if (targets5[order].faction == Controller.playFaction)
			{
				yield return StartCoroutine(owner.MoveCam(targets5[order].controller.transform.position));
				string speeking7 = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking7, eventText: true));
				if (rate6 < result17)
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					int textId = 3397;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, targetCommanderName, coName, coName), eventText: true));
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/success");
					int textId = 3385;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName), eventText: true));
				}
			}
			if (rate6 < result17)
			{
				co.GetCommanderExp(Informations.strategySkillSuccessExp);
				if (!targets5[order].status.Contains(6))
				{
					targets5[order].status.Add(6);
				}
				// Along with status 6, the target records the acting commander's id in hateFleet.
				targets5[order].hateFleet = fleet.commander;
			}
			else
			{
				co.GetCommanderExp(Informations.strategySkillExp);
			}
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 11:
		{
			List<Fleet> targets3 = new List<Fleet>();
			foreach (BiasPoint bPoint3 in Points)
			{
				StrategyPoint tSp3 = owner.GetStrategyPoint(bPoint3);
				// Targets only fleets whose faction's factionSide is 10, the opposite of the
				// filter in most other cases.
				if (tSp3.fleet != null && fleet.CheckEnemyFleet(tSp3.fleet) && Informations.Instance.GetFaction(tSp3.fleet.faction).factionSide == 10)
				{
					targets3.Add(tSp3.fleet);
				}
			}
			int count = targets3.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				int best = 0;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Fleet candidate = targets3[i];
					if (candidate.faction == faction.currentAssassinMission.targetFa && candidate.commander == faction.currentAssassinMission.targetCo && candidate.rebelPlanet == faction.currentAssassinMission.targetRebel)
					{
						order = index;
						break;
					}
					if (faction.IsFocusFleet(candidate))
					{
						int value = candidate.TotalPower + 50000;
						if (value > best)
						{
							best = value;
							order = index;
						}
					}
					else if (candidate.TotalPower > best)
					{
						best = candidate.TotalPower;
						order = index;
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			Commander co15 = Informations.Instance.GetCommander(targets3[order].commander);
			targetCommanderName = LanguageCollect.Instance.GetMenuName(co15.name);
			int result5 = Mathf.Clamp(25 + co.Intellect - (int)(co15.Intellect * 0.5f) + faction.assassinBonus[0], 0, 100);
			if (targets3[order].status.Contains(7))
			{
				result5 /= 2;
			}
			if (targets3[order].status.Contains(8))
			{
				result5 = 0;
			}
			int resluat = Random.Range(0, 100);
			if (targets3[order].faction == Controller.playFaction)
			{
				yield return StartCoroutine(owner.MoveCam(targets3[order].controller.transform.position));
				string speeking2 = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking2, eventText: true));
				if (resluat < result5)
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					int textId = 3398;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName), eventText: true));
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/success");
					int textId = 3385;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName), eventText: true));
				}
			}
			if (resluat < result5)
			{
				co.GetCommanderExp(Informations.strategySkillSuccessExp);
				// The faction gains alienKnowledge equal to 1% of the target's TotalPower plus 5 ×
				// Intellect. Power 40000 and Intellect 60 give 400 + 300 = 700.
				int result6 = (int)(targets3[order].TotalPower * 0.01) + co.Intellect * 5;
				faction.alienKnowledge += result6;
			}
			else
			{
				co.GetCommanderExp(Informations.strategySkillExp);
			}
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 12:
		{
			// Planet cases start here. They target enemy planets that are not wasteland, and
			// target selection uses the faction's current mercenary mission planet instead of the
			// assassin mission.
			List<Planet> targets18 = new List<Planet>();
			foreach (BiasPoint bPoint in Points)
			{
				StrategyPoint sp7 = owner.GetStrategyPoint(bPoint);
				if (sp7.planet != null && fleet.CheckEnemyPlanet(sp7.planet) && !sp7.planet.isWasteland)
				{
					targets18.Add(sp7.planet);
				}
			}
			int count = targets18.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				// Otherwise the planet with the highest defense wins. Since best starts at 0,
				// planets whose defense is all 0 leave order at -1 and the coroutine exits.
				int best = 0;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Planet candidate = targets18[i];
					// A planet matching the mercenary mission's planetId is taken immediately and
					// ends the scan.
					if (candidate.id == faction.currentMercenaryMission.planetId)
					{
						order = index;
						break;
					}
					if (candidate.defense > best)
					{
						best = candidate.defense;
						order = index;
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			targetPlanetName = LanguageCollect.Instance.GetMenuName(targets18[order].name);
			// No target stat enters this chance: (30 + Int) / 2 + bonus, using integer division.
			// Intellect 70 with bonus 0 gives 50. Status 7 and 8 do not apply to planets.
			int failResult5 = Mathf.Clamp((30 + co.Intellect) / 2 + faction.assassinBonus[0], 0, 100);
			int result18 = Random.Range(0, 100);
			// The defense loss is 4 × (20 + Intellect), so Intellect 70 gives 360. It is computed
			// before the dialogue so the player's message can state it.
			int ChangeDefense = 4 * (20 + co.Intellect);
			if (targets18[order].faction == Controller.playFaction)
			{
				yield return StartCoroutine(owner.MoveCam(targets18[order].controller.transform.position));
				string speeking8 = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking8, eventText: true));
				if (result18 < failResult5)
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					int textId = 3399;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, coName, targetPlanetName, targetPlanetName, ChangeDefense.ToString()), eventText: true));
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/success");
					int textId = 3386;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetPlanetName), eventText: true));
				}
			}
			if (result18 < failResult5)
			{
				co.GetCommanderExp(Informations.strategySkillSuccessExp);
				targets18[order].defense -= ChangeDefense;
				// Defense never drops below 1, so a planet at 200 hit for 360 ends at 1.
				if (targets18[order].defense < 1)
				{
					targets18[order].defense = 1;
				}
				targets18[order].controller.Show();
			}
			else
			{
				co.GetCommanderExp(Informations.strategySkillExp);
			}
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 13:
		{
			List<Planet> targets19 = new List<Planet>();
			foreach (BiasPoint bPoint2 in Points)
			{
				StrategyPoint sp6 = owner.GetStrategyPoint(bPoint2);
				// Only planets where HasFort is true qualify. The selection below counts the
				// filled orbitalDefense slots among the six.
				if (sp6.planet != null && fleet.CheckEnemyPlanet(sp6.planet) && !sp6.planet.isWasteland && sp6.planet.HasFort())
				{
					targets19.Add(sp6.planet);
				}
			}
			int count = targets19.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				int best = 0;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Planet candidate = targets19[i];
					if (candidate.id == faction.currentMercenaryMission.planetId)
					{
						order = index;
						break;
					}
					// Planets are scored by the number of the six slots holding a nonzero
					// building. The one with the most forts wins, ties going to the earlier
					// planet.
					int fortCount = 0;
					for (int n2 = 0; n2 < 6; n2++)
					{
						if (candidate.orbitalDefense[n2] > 0)
						{
							fortCount++;
						}
					}
					if (fortCount > best)
					{
						best = fortCount;
						order = index;
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			targetPlanetName = LanguageCollect.Instance.GetMenuName(targets19[order].name);
			int result23 = Mathf.Clamp((30 + co.Intellect) / 2 + faction.assassinBonus[0], 0, 100);
			int result24 = Random.Range(0, 100);
			// Forts removed = Intellect / 20 + 1, using integer division; Intellect 70 gives 4. It
			// is capped to the number of occupied slots, so a planet with 2 forts loses 2.
			int destroyCount = co.Intellect / 20 + 1;
			List<int> fortList2 = new List<int>();
			for (int n3 = 0; n3 < 6; n3++)
			{
				int fortIndex = n3;
				if (targets19[order].orbitalDefense[n3] > 0)
				{
					fortList2.Add(fortIndex);
				}
			}
			if (destroyCount > fortList2.Count)
			{
				destroyCount = fortList2.Count;
			}
			if (targets19[order].faction == Controller.playFaction)
			{
				yield return StartCoroutine(owner.MoveCam(targets19[order].controller.transform.position));
				string speeking10 = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking10, eventText: true));
				if (result24 < result23)
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					// With exactly one fort to remove, the message names that building, which is
					// the first occupied slot. Otherwise it gives the count.
					if (destroyCount == 1)
					{
						Building building = Informations.Instance.GetBuilding(targets19[order].orbitalDefense[fortList2[0]]);
						int textId = 3400;
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, coName, targetPlanetName, targetPlanetName, LanguageCollect.Instance.GetMenuName(building.name)), eventText: true));
					}
					else
					{
						int textId = 3401;
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, coName, targetPlanetName, targetPlanetName, destroyCount.ToString()), eventText: true));
					}
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/success");
					int textId = 3386;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetPlanetName), eventText: true));
				}
			}
			if (result24 < result23)
			{
				co.GetCommanderExp(Informations.strategySkillSuccessExp);
				// Each pass clears one random occupied slot and drops it from fortList2, so the
				// same fort is never picked twice.
				for (int n4 = 0; n4 < destroyCount; n4++)
				{
					int pick = Random.Range(0, fortList2.Count);
					targets19[order].orbitalDefense[fortList2[pick]] = 0;
					fortList2.RemoveAt(pick);
				}
				targets19[order].controller.Show();
			}
			else
			{
				co.GetCommanderExp(Informations.strategySkillExp);
			}
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 14:
		{
			List<Planet> targets20 = new List<Planet>();
			foreach (BiasPoint bPoint in Points)
			{
				StrategyPoint sp5 = owner.GetStrategyPoint(bPoint);
				// Only planets with resistance below 90 are candidates, and the one with the
				// highest resistance is preferred.
				if (sp5.planet != null && fleet.CheckEnemyPlanet(sp5.planet) && !sp5.planet.isWasteland && sp5.planet.resistance < 90)
				{
					targets20.Add(sp5.planet);
				}
			}
			int count = targets20.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				int best = 0;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Planet candidate = targets20[i];
					if (candidate.id == faction.currentMercenaryMission.planetId)
					{
						order = index;
						break;
					}
					if (candidate.resistance > best)
					{
						best = candidate.resistance;
						order = index;
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			targetPlanetName = LanguageCollect.Instance.GetMenuName(targets20[order].name);
			int failResult6 = Mathf.Clamp((25 + co.Intellect) / 2 + faction.assassinBonus[0], 0, 100);
			// Commanders with talent 54 get +20, added after the clamp, so the chance can go above
			// 100.
			if (co.talent == 54)
			{
				failResult6 += 20;
			}
			int result19 = Random.Range(0, 100);
			// Resistance rise = (int)(0.5 × (20 + Intellect)). Intellect 60 gives 40.
			int ChangeResistance = (int)(0.5 * (20 + co.Intellect));
			// The rise is capped so resistance ends at no more than 100. Example: a planet at 85
			// with a rise of 40 gets only 15.
			if (targets20[order].resistance + ChangeResistance > 100)
			{
				ChangeResistance = 100 - targets20[order].resistance;
			}
			if (targets20[order].faction == Controller.playFaction)
			{
				yield return StartCoroutine(owner.MoveCam(targets20[order].controller.transform.position));
				string speeking9 = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking9, eventText: true));
				if (result19 < failResult6)
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					int textId = 3402;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, coName, targetPlanetName, targetPlanetName, ChangeResistance.ToString()), eventText: true));
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/success");
					int textId = 3386;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetPlanetName), eventText: true));
				}
			}
			if (result19 < failResult6)
			{
				co.GetCommanderExp(Informations.strategySkillSuccessExp);
				targets20[order].resistance += ChangeResistance;
			}
			else
			{
				co.GetCommanderExp(Informations.strategySkillExp);
			}
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 15:
		{
			List<Planet> targets21 = new List<Planet>();
			foreach (BiasPoint bPoint in Points)
			{
				StrategyPoint sp4 = owner.GetStrategyPoint(bPoint);
				// The owning faction must hold more than one planet, so a faction's last planet is
				// never a target.
				if (sp4.planet != null && fleet.CheckEnemyPlanet(sp4.planet) && !sp4.planet.isWasteland && Informations.Instance.GetFaction(sp4.planet.faction).planets.Count > 1)
				{
					targets21.Add(sp4.planet);
				}
			}
			int count = targets21.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				int best = 0;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Planet candidate = targets21[i];
					if (candidate.id == faction.currentMercenaryMission.planetId)
					{
						order = index;
						break;
					}
					if (candidate.resistance > best)
					{
						best = candidate.resistance;
						order = index;
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			targetPlanetName = LanguageCollect.Instance.GetMenuName(targets21[order].name);
			// The chance is (30 + Int) / 3 + bonus. Intellect 60 with bonus 0 gives 30.
			int result20 = Mathf.Clamp((30 + co.Intellect) / 3 + faction.assassinBonus[0], 0, 100);
			int result21 = Random.Range(0, 100);
			int ChangeResistance2 = (int)(0.15 * (20 + co.Intellect));
			// A separate roll decides a consolation effect on a miss. When it is 50 or more (half
			// of misses), resistance still rises by (int)(0.15 × (20 + Int)), which is 12 for
			// Intellect 60, capped at 100.
			int result22 = Random.Range(0, 100);
			if (targets21[order].resistance + ChangeResistance2 > 100)
			{
				ChangeResistance2 = 100 - targets21[order].resistance;
			}
			if (targets21[order].faction == Controller.playFaction)
			{
				yield return StartCoroutine(owner.MoveCam(targets21[order].controller.transform.position));
				string speeking11 = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking11, eventText: true));
				// Three messages are possible: the planet is lost, the attempt was foiled, or the
				// attempt missed but resistance rose. The choice follows the same rolls as the
				// state change below.
				if (result21 < result20)
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					int textId = 3403;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, coName, targetPlanetName, targetPlanetName, factionName), eventText: true));
				}
				else if (result22 < 50)
				{
					SoundController.Instance.PlaySound("Effect/UI/success");
					int textId = 3386;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetPlanetName), eventText: true));
				}
				else
				{
					SoundController.Instance.PlaySound("Effect/UI/fail");
					int textId = 3404;
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, coName, targetPlanetName, targetPlanetName, ChangeResistance2.ToString()), eventText: true));
				}
			}
			if (result21 < result20)
			{
				co.GetCommanderExp(Informations.strategySkillSuccessExp);
				Faction targetFaction = Informations.Instance.GetFaction(targets21[order].faction);
				// Ownership changes in both faction lists and on the planet itself before
				// CaptureDiscontent and the planet mission check run.
				targetFaction.planets.Remove(targets21[order].id);
				faction.planets.Add(targets21[order].id);
				targets21[order].faction = fleet.faction;
				targets21[order].CaptureDiscontent(fleet);
				yield return StartCoroutine(owner.ICheckPlanetMission(targets21[order].id));
				// After a capture, fleets are released for the acting faction and planets and
				// fleets are rebuilt. The minimap is then shown again so that it reflects the new
				// owner.
				owner.FactionFleetOut(fleet.faction);
				owner.CreatePlanets();
				owner.CreateFleets();
				owner.mainCtrl.ShowMinmap();
			}
			else
			{
				co.GetCommanderExp(Informations.strategySkillExp);
				// On a miss, resistance rises only on the high half of the second roll, which
				// matches the third message branch.
				if (result22 >= 50)
				{
					targets21[order].resistance += ChangeResistance2;
				}
			}
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 16:
		{
			List<Planet> targets15 = new List<Planet>();
			foreach (BiasPoint bPoint11 in Points)
			{
				StrategyPoint tSp11 = owner.GetStrategyPoint(bPoint11);
				// Helps the acting faction's own or friendly planets that are not wasteland and
				// have resistance above 20. The planet with the highest resistance is chosen. No
				// mission priority applies.
				if (tSp11.planet != null && (tSp11.planet.faction == fleet.faction || faction.CheckFriend(tSp11.planet.faction)) && !tSp11.planet.isWasteland && tSp11.planet.resistance > 20)
				{
					targets15.Add(tSp11.planet);
				}
			}
			int count = targets15.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				int best = 0;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Planet candidate = targets15[i];
					if (candidate.resistance > best)
					{
						best = candidate.resistance;
						order = index;
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			targetPlanetName = LanguageCollect.Instance.GetMenuName(targets15[order].name);
			// The roll's value is discarded. No chance decides this skill, so the resistance drop
			// always applies and only the smaller exp is given.
			Random.Range(0, 100);
			// The drop is (int)(0.5 × (20 + Intellect)), capped at the current resistance so the
			// result never goes below 0. Intellect 60 and resistance 30 give a drop of 30, ending
			// at 0.
			int CalmDown = (int)(0.5 * (20 + co.Intellect));
			if (targets15[order].resistance < CalmDown)
			{
				CalmDown = targets15[order].resistance;
			}
			co.GetCommanderExp(Informations.strategySkillExp);
			targets15[order].resistance -= CalmDown;
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 17:
		{
			List<Planet> targets13 = new List<Planet>();
			foreach (BiasPoint bPoint14 in Points)
			{
				StrategyPoint tSp14 = owner.GetStrategyPoint(bPoint14);
				// Own or friendly planets qualify when more than 50 defense is missing. The one
				// missing the most is chosen.
				if (tSp14.planet != null && (tSp14.planet.faction == fleet.faction || faction.CheckFriend(tSp14.planet.faction)) && !tSp14.planet.isWasteland && tSp14.planet.DefenseMax - tSp14.planet.defense > 50)
				{
					targets13.Add(tSp14.planet);
				}
			}
			int count = targets13.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				int best = 0;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Planet candidate = targets13[i];
					if (candidate.DefenseMax - candidate.defense > best)
					{
						best = candidate.DefenseMax - candidate.defense;
						order = index;
					}
				}
			}
			if (order < 0)
			{
				yield break;
			}
			targetPlanetName = LanguageCollect.Instance.GetMenuName(targets13[order].name);
			Random.Range(0, 100);
			// The repair is (int)(2.5 × (20 + Intellect)), capped at the missing amount so defense
			// never exceeds DefenseMax. Intellect 40 gives 150.
			int Defense = (int)(2.5 * (20 + co.Intellect));
			if (targets13[order].DefenseMax - targets13[order].defense < Defense)
			{
				Defense = targets13[order].DefenseMax - targets13[order].defense;
			}
			co.GetCommanderExp(Informations.strategySkillExp);
			targets13[order].defense += Defense;
			targets13[order].controller.Show();
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 18:
			if (!fleet.actOver || fleet.status.Contains(1) || fleet.status.Contains(2) || fleet.status.Contains(9))
			{
				break;
			}
			// The fleet gives itself statuses 1 and 9. Because status 9 blocks this case, the
			// skill cannot be stacked.
			fleet.status.Add(1);
			fleet.status.Add(9);
			// moveBackPoint is reset to (-1, -1) and actOver is cleared. Unlike the other cases,
			// AIRestFleet is not called.
			fleet.moveBackPoint = new BiasPoint(-1, -1);
			fleet.strategyPoint = 0;
			fleet.actOver = false;
			co.GetCommanderExp(Informations.strategySkillExp);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			fleet.controller.Show();
			break;
		case 19:
		{
			List<Fleet> tFleets = new List<Fleet>();
			foreach (BiasPoint bPoint13 in Points)
			{
				StrategyPoint sp8 = owner.GetStrategyPoint(bPoint13);
				// Buffs own or friendly fleets that lack status 7. A candidate must have a hostile
				// fleet with more than 90 strategy points within radius 8.
				if (sp8.fleet != null && (fleet.faction == sp8.fleet.faction || faction.CheckFriend(sp8.fleet.faction)) && !sp8.fleet.status.Contains(7))
				{
					Informations.Instance.GetFaction(sp8.fleet.faction);
					// Radius 8 is much wider than the skill's own range. It is measured from each
					// candidate, not from the acting fleet.
					List<BiasPoint> tPoint3 = owner.GetCircle(sp8.fleet.point, 8, hasCenter: false);
					if (tPoint3.Count <= 0)
					{
						continue;
					}
					for (int i5 = tPoint3.Count - 1; i5 >= 0; i5--)
					{
						StrategyPoint sp9 = owner.GetStrategyPoint(tPoint3[i5]);
						if (sp9.fleet != null && fleet.CheckEnemyFleet(sp9.fleet) && sp9.fleet.strategyPoint > 90)
						{
							tFleets.Add(sp8.fleet);
							break;
						}
					}
				}
			}
			int count = tFleets.Count;
			int order = -1;
			if (count == 1)
			{
				order = 0;
			}
			else if (count > 1)
			{
				// The ally with the lowest Intellect is helped. best starts at 100, so with
				// several candidates an ally at Intellect 100 or more is never chosen. There is no
				// focus or mission rule here.
				int best = 100;
				for (int i = 0; i < count; i++)
				{
					int index = i;
					Fleet candidate = tFleets[i];
					int value = Informations.Instance.GetCommander(candidate.commander).Intellect;
					if (value < best)
					{
						best = value;
						order = index;
					}
				}
			}
			if (order >= 0)
			{
				Commander co16 = Informations.Instance.GetCommander(tFleets[order].commander);
				targetCommanderName = LanguageCollect.Instance.GetMenuName(co16.name);
				if (tFleets[order].faction == Controller.playFaction)
				{
					yield return StartCoroutine(owner.MoveCam(tFleets[order].controller.transform.position));
					string speeking = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking, eventText: true));
					SoundController.Instance.PlaySound("Effect/UI/success");
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(co16.id, LanguageCollect.Instance.GetMenuName(4707, playerTitle, coName), eventText: true));
				}
				// Status 7 halves the chance of every rolled fleet skill in this method that
				// targets this fleet. There is no roll, so it always applies when a candidate
				// exists.
				if (!tFleets[order].status.Contains(7))
				{
					tFleets[order].status.Add(7);
				}
				fleet.strategyPoint = 0;
				AIRestFleet(fleet);
				co.GetCommanderExp(Informations.strategySkillExp);
				if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
				{
					co.AIGetLevelUp();
				}
			}
			break;
		}
		case 20:
		{
			// A fleet already holding status 8 exits without spending points.
			if (fleet.status.Contains(8))
			{
				break;
			}
			bool check = false;
			// The skill is used only when a hostile fleet within radius 8 of the acting fleet has
			// more than 90 strategy points. Otherwise the break keeps the points for later.
			List<BiasPoint> tPoint2 = owner.GetCircle(fleet.point, 8, hasCenter: false);
			if (tPoint2.Count > 0)
			{
				for (int j4 = tPoint2.Count - 1; j4 >= 0; j4--)
				{
					StrategyPoint sp10 = owner.GetStrategyPoint(tPoint2[j4]);
					if (sp10.fleet != null && fleet.CheckEnemyFleet(sp10.fleet) && sp10.fleet.strategyPoint > 90)
					{
						check = true;
						break;
					}
				}
			}
			if (!check)
			{
				break;
			}
			// Status 8 sets to 0 the chance of every rolled fleet skill in this method that
			// targets this fleet.
			if (!fleet.status.Contains(8))
			{
				fleet.status.Add(8);
			}
			fleet.strategyPoint = 0;
			AIRestFleet(fleet);
			co.GetCommanderExp(Informations.strategySkillExp);
			if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
			{
				co.AIGetLevelUp();
			}
			break;
		}
		case 21:
			{
				List<Fleet> tFleets2 = new List<Fleet>();
				foreach (BiasPoint bPoint13 in Points)
				{
					StrategyPoint sp11 = owner.GetStrategyPoint(bPoint13);
					// Like case 11, this targets only fleets whose faction's factionSide is 10,
					// and it skips fleets that already have status 10.
					if (sp11.fleet != null && fleet.CheckEnemyFleet(sp11.fleet) && Informations.Instance.GetFaction(sp11.fleet.faction).factionSide == 10 && !sp11.fleet.status.Contains(10))
					{
						tFleets2.Add(sp11.fleet);
					}
				}
				int count = tFleets2.Count;
				int order = -1;
				if (count == 1)
				{
					order = 0;
				}
				else if (count > 1)
				{
					int best = 0;
					for (int i = 0; i < count; i++)
					{
						int index = i;
						Fleet candidate = tFleets2[i];
						if (candidate.faction == faction.currentAssassinMission.targetFa && candidate.commander == faction.currentAssassinMission.targetCo && candidate.rebelPlanet == faction.currentAssassinMission.targetRebel)
						{
							order = index;
							break;
						}
						if (faction.IsFocusFleet(candidate))
						{
							int value = candidate.TotalPower + 50000;
							if (value > best)
							{
								best = value;
								order = index;
							}
						}
						else if (candidate.TotalPower > best)
						{
							best = candidate.TotalPower;
							order = index;
						}
					}
				}
				if (order < 0)
				{
					break;
				}
				Commander co17 = Informations.Instance.GetCommander(tFleets2[order].commander);
				targetCommanderName = LanguageCollect.Instance.GetMenuName(co17.name);
				int result10 = Mathf.Clamp(15 + co.Intellect - (int)(co17.Intellect * 0.5f) + faction.assassinBonus[0], 0, 100);
				if (tFleets2[order].status.Contains(7))
				{
					result10 /= 2;
				}
				if (tFleets2[order].status.Contains(8))
				{
					result10 = 0;
				}
				int failResult7 = Random.Range(0, 100);
				if (tFleets2[order].faction == Controller.playFaction)
				{
					yield return StartCoroutine(owner.MoveCam(tFleets2[order].controller.transform.position));
					string speeking12 = LanguageCollect.Instance.GetMenuName(co.strategySpeeking);
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speeking12, eventText: true));
					if (failResult7 < result10)
					{
						SoundController.Instance.PlaySound("Effect/UI/fail");
						int textId = 3405;
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName, targetCommanderName), eventText: true));
					}
					else
					{
						SoundController.Instance.PlaySound("Effect/UI/success");
						int textId = 3385;
						yield return StartCoroutine(owner.dialogueCtrl.TalkShort(Player.GetCounsellor(), LanguageCollect.Instance.GetMenuName(textId, playerTitle, factionName, coName, targetCommanderName), eventText: true));
					}
				}
				if (failResult7 < result10)
				{
					co.GetCommanderExp(Informations.strategySkillSuccessExp);
					if (!tFleets2[order].status.Contains(10))
					{
						// A landed use adds status 10, which also removes the fleet from later
						// candidate lists for this case.
						tFleets2[order].status.Add(10);
					}
				}
				else
				{
					co.GetCommanderExp(Informations.strategySkillExp);
				}
				fleet.strategyPoint = 0;
				AIRestFleet(fleet);
				if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
				{
					co.AIGetLevelUp();
				}
			}
			break;
		}
	}
}
