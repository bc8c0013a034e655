/*
 * Runs the monthly decisions of a computer-controlled faction: claiming or handing out imperial
 * ranks, trading supplies and taking proposals, upgrading the garage, buying mercenary and
 * assassin bonuses and missions, decoding blueprints, and acting against neighbouring planets.
 * Every step reads and changes shared game state held in Informations.Instance, such as faction
 * records, the imperialRanks array, planets and commanders. Outcomes that concern the player are
 * shown as a short line from the player faction's counsellor through owner.dialogueCtrl.TalkShort.
 * The coroutine methods yield on that dialogue, so whoever runs them waits until each message has
 * finished before continuing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class StrategyEnemyMonthState : StrategyState
{
	/// <summary>
	/// Sorts every rank slot in one pass: a slot held by the faction leader sets
	/// currentFactionRankType, and an empty slot (value 0) goes into the list for its rankType. If
	/// the leader appears in more than one slot, the last one found decides the type.
	/// </summary>
	private IEnumerator ICheckRank(int factionId)
	{
		// -1 means the leader holds no rank, which sends the else branch below to the type 0 list.
		int currentFactionRankType = -1;
		Faction faction = Informations.Instance.GetFaction(factionId);
		List<int> freeRanksType0 = new List<int>();
		List<int> freeRanksType1 = new List<int>();
		List<int> freeRanksType2 = new List<int>();
		for (int i = 0; i < Informations.rankNum; i++)
		{
			int index = i;
			if (Informations.Instance.imperialRanks[i] == faction.leader)
			{
				currentFactionRankType = Informations.Instance.GetRank(index).rankType;
			}
			else if (Informations.Instance.imperialRanks[i] == 0)
			{
				if (Informations.Instance.GetRank(index).rankType == 2)
				{
					freeRanksType2.Add(index);
				}
				else if (Informations.Instance.GetRank(index).rankType == 1)
				{
					freeRanksType1.Add(index);
				}
				else if (Informations.Instance.GetRank(index).rankType == 0)
				{
					freeRanksType0.Add(index);
				}
			}
		}
		int targetRank = -1;
		// A leader already in a type 2 rank does not climb further. Instead it tries to fill a
		// free type 0 rank, or failing that a type 1 rank, with one of its own fleet commanders.
		if (currentFactionRankType == 2)
		{
			if (freeRanksType0.Count > 0)
			{
				targetRank = freeRanksType0[Random.Range(0, freeRanksType0.Count)];
			}
			else if (freeRanksType1.Count > 0)
			{
				targetRank = freeRanksType1[Random.Range(0, freeRanksType1.Count)];
			}
			int fleetCount = faction.fleets.Count;
			int bestCommanderId = -1;
			int bestScore = 0;
			for (int j = 0; j < fleetCount; j++)
			{
				Commander fleetCommander = Informations.Instance.GetCommander(faction.fleets[j].commander);
				bool hasRank = false;
				// The check starts at slot 1, so a commander who holds only slot 0 still counts as
				// having no rank.
				for (int k = 1; k < Informations.rankNum; k++)
				{
					if (Informations.Instance.imperialRanks[k] == fleetCommander.id)
					{
						hasRank = true;
						break;
					}
				}
				// Military counts double. For example, military 80, intellect 60 and admin 50 give
				// 270. bestScore starts at 0, so a commander scoring 0 is never chosen, and on a
				// tie the earlier fleet keeps the pick.
				int score = fleetCommander.military * 2 + fleetCommander.intellect + fleetCommander.admin;
				if (!hasRank && score > bestScore)
				{
					bestScore = score;
					bestCommanderId = fleetCommander.id;
				}
			}
			// Indexes 0 and 1 are never appointed even if drawn from a list, and nothing happens
			// if no commander without a rank was found.
			if (targetRank > 1 && bestCommanderId > 0)
			{
				Rank rank = Informations.Instance.GetRank(targetRank);
				// The appointment is paid from influence using the rank's appointCost, not its
				// claimCost.
				if (faction.influence >= rank.appointCost)
				{
					faction.influence -= rank.appointCost;
					Informations.Instance.imperialRanks[targetRank] = bestCommanderId;
					Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
					Commander appointed = Informations.Instance.GetCommander(bestCommanderId);
					string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
					string commanderName = LanguageCollect.Instance.GetMenuName(appointed.name);
					string message = LanguageCollect.Instance.GetMenuName(5629, LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle), factionName, commanderName, LanguageCollect.Instance.GetMenuName(rank.name));
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), message, true));
				}
			}
		}
		else
		{
			// Claims climb one step at a time: a type 1 holder aims at a free type 2 rank, a type
			// 0 holder at type 1, and a leader with no rank at type 0. If the matching list is
			// empty, targetRank stays -1 and nothing is claimed.
			if (currentFactionRankType == 1 && freeRanksType2.Count > 0)
			{
				targetRank = freeRanksType2[Random.Range(0, freeRanksType2.Count)];
			}
			else if (currentFactionRankType == 0 && freeRanksType1.Count > 0)
			{
				targetRank = freeRanksType1[Random.Range(0, freeRanksType1.Count)];
			}
			else if (currentFactionRankType == -1 && freeRanksType0.Count > 0)
			{
				targetRank = freeRanksType0[Random.Range(0, freeRanksType0.Count)];
			}
			if (targetRank > 1)
			{
				Rank claimRank = Informations.Instance.GetRank(targetRank);
				if (faction.influence >= claimRank.claimCost)
				{
					faction.influence -= claimRank.claimCost;
					// Only slots from index 5 upward are searched, and only the first match is
					// cleared. This vacates at most one earlier rank before the leader takes the
					// new slot.
					for (int l = 5; l < Informations.rankNum; l++)
					{
						if (Informations.Instance.imperialRanks[l] == faction.leader)
						{
							Informations.Instance.imperialRanks[l] = 0;
							break;
						}
					}
					Informations.Instance.imperialRanks[targetRank] = faction.leader;
					Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
					Commander leader = Informations.Instance.GetCommander(faction.leader);
					string leaderName = LanguageCollect.Instance.GetMenuName(leader.name);
					string message = LanguageCollect.Instance.GetMenuName(491, LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle), leaderName, LanguageCollect.Instance.GetMenuName(claimRank.name));
					yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), message, true));
				}
			}
		}
	}

	/// <summary>
	/// A proposal with commanderId 0 counts as no active proposal, and only then is the proposal
	/// list rebuilt.
	/// </summary>
	private void CheckTrading(int factionId)
	{
		Faction faction = Informations.Instance.GetFaction(factionId);
		if (faction.currentProposal.commanderId == 0)
		{
			faction.proposals = faction.GetProposalList();
		}
		// Buys when half the gold is more than the supply, and sells when the supply is more than
		// double the gold. For example, gold 10000 and supply 4000 give 5000 > 4000, so it buys,
		// provided trades remain and 5000 is more than the trading amount. The two conditions
		// cannot both hold, so at most one trade happens.
		if (faction.gold * 0.5 > faction.supply && faction.GetMaxTradingTimes() > 0 && faction.gold * 0.5 > faction.GetTradingAmount())
		{
			faction.BuySupplies();
		}
		else if (faction.gold * 2 < faction.supply && faction.GetMaxTradingTimes() > 0 && faction.supply * 0.5 > faction.GetTradingAmount())
		{
			faction.SellSupplies();
		}
		if (faction.currentProposal.commanderId == 0 && faction.proposals.Count > 0)
		{
			// A random proposal is taken only if it costs less than half the gold, and its amount
			// is deducted at once.
			Proposal proposal = faction.proposals[Random.Range(0, faction.proposals.Count)];
			if (faction.gold * 0.5 > proposal.amount)
			{
				faction.currentProposal = proposal;
				faction.gold -= proposal.amount;
			}
		}
	}

	private void CheckGarage(int factionId)
	{
		Faction faction = Informations.Instance.GetFaction(factionId);
		// Free garage space is the level's unit capacity minus the units already captured. The
		// garage is upgraded when fewer than 3 places are free and the level is below 8.
		if (Informations.garageUnitCountTable[faction.garageLevel] - faction.capturedUnits.Count < 3 && faction.garageLevel < 8)
		{
			int cost = Informations.garageLevelUpTable[faction.garageLevel + 1];
			// The faction must keep a margin. For a cost of 2000, supply must be above 7000, which
			// leaves more than 5000 after paying.
			if (faction.supply > 2 * cost + 3000)
			{
				faction.supply -= cost;
				faction.garageLevel++;
			}
		}
	}

	private IEnumerator ICheckMercenary(int factionId)
	{
		Faction faction = Informations.Instance.GetFaction(factionId);
		// Each of the three bonus slots is capped at 10, and its price grows as 100 + 50 × bonus,
		// so bonus 4 costs 300. Slots are paid in order, so slot 0 gets reputation first, and each
		// slot gains at most one level per call.
		for (int i = 0; i < 3; i++)
		{
			if (faction.mercenaryBonus[i] < 10 && faction.mercenaryReputation >= 100 + faction.mercenaryBonus[i] * 50)
			{
				faction.mercenaryReputation -= 100 + faction.mercenaryBonus[i] * 50;
				faction.mercenaryBonus[i]++;
			}
		}
		// After month 26, if no mission is active (planetId 0), there is a 40% chance to take a
		// random offered mission. The player is told only when the mission's planet belongs to the
		// player.
		if (Controller.month > 26 && faction.currentMercenaryMission.planetId == 0 && faction.mercenaryMissions.Count > 0 && Random.Range(0, 100) < 40)
		{
			int count = faction.mercenaryMissions.Count;
			faction.currentMercenaryMission = faction.mercenaryMissions[Random.Range(0, count)];
			Planet planet = Informations.Instance.GetPlanet(faction.currentMercenaryMission.planetId);
			if (planet.faction == Controller.playFaction)
			{
				Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
				string leaderTitle = LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle);
				string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
				Faction fromFaction = Informations.Instance.GetFaction(faction.currentMercenaryMission.fromFaction);
				string fromFactionName = LanguageCollect.Instance.GetMenuName(fromFaction.name);
				string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
				string message = LanguageCollect.Instance.GetMenuName(5815, leaderTitle, factionName, fromFactionName, planetName, factionName);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), message, true));
			}
		}
	}

	private IEnumerator ICheckAssassin(int factionId)
	{
		Faction faction = Informations.Instance.GetFaction(factionId);
		for (int i = 0; i < 3; i++)
		{
			if (faction.assassinBonus[i] < 10 && faction.assassinReputation >= 100 + faction.assassinBonus[i] * 50)
			{
				faction.assassinReputation -= 100 + faction.assassinBonus[i] * 50;
				faction.assassinBonus[i]++;
			}
		}
		// Works the same way as the mercenary check, with targetFa 0 meaning no active mission.
		// The player is told when the player's faction is the target.
		if (Controller.month > 26 && faction.currentAssassinMission.targetFa == 0 && faction.assassinMissions.Count > 0 && Random.Range(0, 100) < 40)
		{
			int count = faction.assassinMissions.Count;
			faction.currentAssassinMission = faction.assassinMissions[Random.Range(0, count)];
			if (faction.currentAssassinMission.targetFa == Controller.playFaction)
			{
				Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
				string leaderTitle = LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle);
				string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
				Faction fromFaction = Informations.Instance.GetFaction(faction.currentAssassinMission.fromFaction);
				string fromFactionName = LanguageCollect.Instance.GetMenuName(fromFaction.name);
				Commander target = Informations.Instance.GetCommander(faction.currentAssassinMission.targetCo);
				string targetName = LanguageCollect.Instance.GetMenuName(target.name);
				string message = LanguageCollect.Instance.GetMenuName(5816, leaderTitle, factionName, fromFactionName, targetName, factionName);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), message, true));
			}
		}
	}

	private IEnumerator ICheckBlueprint(int factionId)
	{
		Faction faction = Informations.Instance.GetFaction(factionId);
		if (faction.decodingUnits.Count > 0)
		{
			int unitType = 0;
			// Takes the first key, in dictionary order, whose learning-point cost is less than a
			// third of the stored points. For example, 900 points allow a cost of at most 299.
			// unitType 0 means nothing qualified, so a key of 0 can never be chosen.
			foreach (int key in faction.decodingUnits.Keys)
			{
				int lpNeeded = faction.GetLPneedForDecoding(key);
				if (faction.learningPoint > lpNeeded * 3)
				{
					unitType = key;
					break;
				}
			}
			if (unitType > 0)
			{
				// Only one cost is charged, even though three times that cost had to be available.
				faction.learningPoint -= faction.GetLPneedForDecoding(unitType);
				faction.AddBuildableUnits(unitType);
				faction.decodingUnits.Remove(unitType);
				Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
				string leaderTitle = LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle);
				string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
				string unitName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(unitType).name);
				string message = LanguageCollect.Instance.GetMenuName(5622, leaderTitle, factionName, unitName);
				yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), message, true));
			}
		}
	}

	private IEnumerator ICheckRevolution(int factionId)
	{
		Faction faction = Informations.Instance.GetFaction(factionId);
		// Only after month 30, and only while at least 3000 gold is held.
		if (Controller.month > 30 && faction.gold >= 3000)
		{
			List<int> neighborPlanets = owner.GetNeighborPlanets(factionId);
			List<int> targets = new List<int>();
			if (neighborPlanets.Count > 0)
			{
				for (int i = neighborPlanets.Count - 1; i >= 0; i--)
				{
					Planet planet = Informations.Instance.GetPlanet(neighborPlanets[i]);
					Faction owningFaction = Informations.Instance.GetFaction(planet.faction);
					// A planet is a target when its owner has factionStatus 1, lists this faction
					// among its enemies, and has not already been acted on by this faction.
					// Per-planet arrays are indexed by planet.id - 1, which assumes planet ids
					// start at 1.
					if (owningFaction.factionStatus == 1 && owningFaction.Enemies.Contains(factionId) && !faction.revolutionActionsOver[planet.id - 1])
					{
						targets.Add(planet.id);
					}
				}
			}
			if (targets.Count > 0)
			{
				for (int i = targets.Count - 1; i >= 0; i--)
				{
					Planet planet = Informations.Instance.GetPlanet(targets[i]);
					bool hasRebelFleet = false;
					// Looks for a fleet of faction 35 tied to this planet through rebelPlanet. If
					// one exists, no revolt is incited here.
					Faction rebelFaction = Informations.Instance.GetFaction(35);
					int rebelFleetCount = rebelFaction.fleets.Count;
					if (rebelFleetCount > 0)
					{
						for (int j = rebelFleetCount - 1; j >= 0; j--)
						{
							if (rebelFaction.fleets[j].rebelPlanet == planet.id)
							{
								hasRebelFleet = true;
								break;
							}
						}
					}
					// Possible actions: 0 places an agent if none is there yet, 1 damages defences
					// of at least 100, and 2 incites a revolt when resistance is at least 60 and
					// no rebel fleet exists. One of these is drawn at random.
					List<int> actions = new List<int>();
					if (!faction.planetAgents[planet.id - 1])
					{
						actions.Add(0);
					}
					if (planet.defense >= 100)
					{
						actions.Add(1);
					}
					if (planet.resistance >= 60 && !hasRebelFleet)
					{
						actions.Add(2);
					}
					if (actions.Count > 0)
					{
						int action = actions[Random.Range(0, actions.Count)];
						Commander counsellor = Informations.Instance.GetCommander(faction.GetCounsellor());
						Faction playerFaction = Informations.Instance.GetFaction(Controller.playFaction);
						string leaderTitle = LanguageCollect.Instance.GetMenuName(playerFaction.leaderTitle);
						string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
						string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
						string message;
						switch (action)
						{
						case 0:
						{
							// Success percent example: Value 30000 and Intellect 60 give 50 - 10 +
							// 10 = 50. Integer division truncates, and the cost is paid whether or
							// not the action succeeds.
							int chance = 50 - (planet.Value - 10000) / 2000 + (counsellor.Intellect - 10) / 5;
							faction.gold -= planet.GetSabotageCost();
							if (Random.Range(0, 100) < chance)
							{
								faction.planetAgents[planet.id - 1] = true;
								faction.revolutionActionsOver[planet.id - 1] = true;
								if (planet.faction == Controller.playFaction)
								{
									message = LanguageCollect.Instance.GetMenuName(5623, leaderTitle, planetName);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), message, true));
								}
							}
							else if (planet.faction == Controller.playFaction)
							{
								message = LanguageCollect.Instance.GetMenuName(5624, leaderTitle, planetName, factionName);
								yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), message, true));
							}
							break;
						}
						case 1:
						{
							int chance = 50 - (planet.Value - 10000) / 2000 + (counsellor.Intellect - 10) / 5;
							faction.gold -= planet.GetSabotageCost();
							if (Random.Range(0, 100) < chance)
							{
								// Damage example: Intellect 60 deals 110, and defence is clamped
								// at 0.
								int damage = 50 + counsellor.Intellect;
								planet.defense -= damage;
								if (planet.defense < 0)
								{
									planet.defense = 0;
								}
								planet.controller.Show();
								faction.revolutionActionsOver[planet.id - 1] = true;
								if (planet.faction == Controller.playFaction)
								{
									message = LanguageCollect.Instance.GetMenuName(5625, leaderTitle, planetName);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), message, true));
								}
							}
							else if (planet.faction == Controller.playFaction)
							{
								message = LanguageCollect.Instance.GetMenuName(5626, leaderTitle, factionName, planetName);
								yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), message, true));
							}
							break;
						}
						case 2:
						{
							int chance = 50 - (planet.Value - 10000) / 2000 + (counsellor.Intellect - 10) / 5;
							faction.gold -= planet.GetRevoltCost();
							if (Random.Range(0, 100) < chance)
							{
								// The revolt frees the planet for this faction, then CreateFleets
								// is called.
								owner.FreedomRebel(planet.id, faction.id);
								owner.CreateFleets();
								faction.revolutionActionsOver[planet.id - 1] = true;
								if (planet.faction == Controller.playFaction)
								{
									message = LanguageCollect.Instance.GetMenuName(5627, leaderTitle, planetName);
									yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), message, true));
								}
							}
							else if (planet.faction == Controller.playFaction)
							{
								message = LanguageCollect.Instance.GetMenuName(5628, leaderTitle, factionName, planetName);
								yield return StartCoroutine(owner.dialogueCtrl.TalkShort(playerFaction.GetCounsellor(), message, true));
							}
							break;
						}
						}
					}
					// Stops going through the remaining targets once gold falls below 3000, the
					// same limit needed to start, so spending within one call is bounded.
					if (faction.gold < 3000)
					{
						break;
					}
				}
			}
		}
	}

	private List<Fleet> aidFleets = new List<Fleet>();

	private List<int> aidDistance = new List<int>();
}
