/*
 * Enemy AI helpers for a monthly strategy turn: they pick a building to construct on a planet and
 * pick map points for fleets to move to or attack. GetFitBuild gathers affordable, permitted
 * buildings for the first empty slot in each of four slot groups, scores them and returns the best
 * id. The targeting methods read the shared world state in Informations.Instance, the owner's
 * strategy points and the per-point moveLeft values in owner.mapRoad. They keep the candidate with
 * the highest moveLeft-based score, or in PoorestEnemyInRange the lowest threat total, and return
 * BiasPoint(-1, -1) when nothing qualifies. CheckGold, CheckSupply and CheckGene are affordability
 * tests, and AIRestFleet ends a fleet's turn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class StrategyEnemyMonthState : StrategyState
{
	/// <summary>
	/// Returns 0 when the planet is under siege, when its faction has no planets, or when no
	/// candidate scores above zero. The planet count check also keeps the division at the end of
	/// scoring from dividing by zero.
	/// </summary>
	private int GetFitBuild(Planet planet)
	{
		int sb = 0;
		// A result of -1 from CheckSeige is the only case in which anything is built.
		if (owner.CheckSeige(planet) == -1)
		{
			Faction f = Informations.Instance.GetFaction(planet.faction);
			if (f.planets.Count > 0)
			{
				List<int> choices = new List<int>();
				// Only the first empty surface slot (value 0) is examined, and the break leaves
				// after it, so each slot group adds its candidates at most once no matter how many
				// slots are free.
				for (int i = 0;i < 9;i++)
				{
					if (planet.surfaceBuilding[i] == 0)
					{
						// Building ids start at 1 because 0 marks an empty slot.
						for (int j = 1;j < Informations.buildingNum;j++)
						{
							Building b = Informations.Instance.GetBuilding(j);
							if (b.buildingType == 1)
							{
								// A factionSide of 0 lets every faction build it; otherwise it
								// must match the owning faction's side.
								if (b.factionSide == 0 || b.factionSide == f.factionSide)
								{
									if (f.gold >= planet.GetBuildingNewCost(j))
									{
										// Building 12 is offered only after the faction has
										// alienUnlocked.
										if (b.id != 12 || f.alienUnlocked)
										{
											// A limit of 1 means one per planet, so the building
											// is skipped once the planet already has one.
											if (b.limit != 1 || planet.GetBuildingCount(j) <= 0)
											{
												choices.Add(b.id);
											}
										}
									}
								}
							}
						}
						break;
					}
				}
				// The three loops below repeat the surface pattern for surface defense (type 2),
				// orbital (type 3) and orbital defense (type 4), each with six slots.
				for (int i = 0;i < 6;i++)
				{
					if (planet.surfaceDefense[i] == 0)
					{
						for (int j = 1;j < Informations.buildingNum;j++)
						{
							Building b = Informations.Instance.GetBuilding(j);
							if (b.buildingType == 2)
							{
								if (b.factionSide == 0 || b.factionSide == f.factionSide)
								{
									if (f.gold >= planet.GetBuildingNewCost(j))
									{
										if (b.limit != 1 || planet.GetBuildingCount(j) <= 0)
										{
											choices.Add(b.id);
										}
									}
								}
							}
						}
						break;
					}
				}
				for (int i = 0;i < 6;i++)
				{
					if (planet.orbitalBuilding[i] == 0)
					{
						for (int j = 1;j < Informations.buildingNum;j++)
						{
							Building b = Informations.Instance.GetBuilding(j);
							if (b.buildingType == 3)
							{
								if (b.factionSide == 0 || b.factionSide == f.factionSide)
								{
									if (f.gold >= planet.GetBuildingNewCost(j))
									{
										if (b.limit != 1 || planet.GetBuildingCount(j) <= 0)
										{
											choices.Add(b.id);
										}
									}
								}
							}
						}
						break;
					}
				}
				for (int i = 0;i < 6;i++)
				{
					if (planet.orbitalDefense[i] == 0)
					{
						for (int j = 1;j < Informations.buildingNum;j++)
						{
							Building b = Informations.Instance.GetBuilding(j);
							if (b.buildingType == 4)
							{
								if (b.factionSide == 0 || b.factionSide == f.factionSide)
								{
									if (f.gold >= planet.GetBuildingNewCost(j))
									{
										// Orbital defenses also need their unit to be in the
										// faction's buildableForts.
										if (f.buildableForts.Contains(b.unit))
										{
											if (b.limit != 1 || planet.GetBuildingCount(j) <= 0)
											{
												choices.Add(b.id);
											}
										}
									}
								}
							}
						}
						break;
					}
				}
				int max = 0;
				// Choices are scored from last to first, and a strictly greater score is needed to
				// replace the current best. On a tie the candidate added later wins, so orbital
				// defense beats orbital, which beats surface defense, which beats surface.
				for (int i = choices.Count - 1;i >= 0;i--)
				{
					Building b = Informations.Instance.GetBuilding(choices[i]);
					int suggest = b.suggestWeight;
					if (b.id == 1)
					{
						// Each existing copy costs 5 points. For example, a suggestWeight of 30,
						// two copies already and feature 1 give 30 - 10 + 15 = 35.
						suggest -= planet.GetBuildingCount(1) * 5;
						if (planet.feature == 1)
						{
							suggest += 15;
						}
						if (planet.feature == 12)
						{
							suggest += 10;
						}
						if (planet.feature == 18)
						{
							suggest += 10;
						}
					}
					if (b.id == 2)
					{
						suggest -= planet.GetBuildingCount(2) * 5;
						if (planet.feature == 15 || planet.feature == 17 || planet.feature == 19
						    || planet.feature == 20)
						{
							suggest += 10;
						}
						if (planet.feature == 25)
						{
							suggest += 15;
						}
					}
					if (b.id == 3)
					{
						// Allows two buildings of ids 3, 9, 14 and 15 per planet, faction-wide.
						// With 4 planets and 5 such buildings, cc = 3 and the score rises by 45. A
						// surplus makes cc negative and lowers the score.
						int cc = f.planets.Count * 2 - f.GetBuildingCount(3) - f.GetBuildingCount(9)
									- f.GetBuildingCount(14) - f.GetBuildingCount(15);
						suggest += cc * 15;
						if (planet.feature == 3)
						{
							suggest += 15;
						}
						if (planet.feature == 10)
						{
							suggest += 20;
						}
						// A treasury above 20000 makes this building less attractive.
						if (f.gold > 20000)
						{
							suggest -= 20;
						}
					}
					if (b.id == 7)
					{
						// The cast truncates: 3 planets give (int)4.5 = 4 allowed buildings of ids
						// 7 and 8.
						int cc = (int)(f.planets.Count * 1.5) - f.GetBuildingCount(7) - f.GetBuildingCount(8);
						suggest += cc * 10;
						// CheckSupply returning false means projected supply does not cover
						// upkeep, which raises this building's priority.
						if (!CheckSupply(planet.faction))
						{
							suggest += 30;
						}
						if (planet.feature == 11)
						{
							suggest += 20;
						}
						if (planet.feature == 24)
						{
							suggest += 15;
						}
					}
					if (b.id == 8)
					{
						int cc = (int)(f.planets.Count * 1.5) - f.GetBuildingCount(7) - f.GetBuildingCount(8);
						suggest += cc * 10;
						if (!CheckSupply(planet.faction))
						{
							suggest += 20;
						}
						// Planets that already have at least 500 labourPoint are penalised for
						// this building.
						if (planet.labourPoint >= 500)
						{
							suggest -= 40;
						}
						if (planet.feature == 4)
						{
							suggest += 15;
						}
						if (planet.feature == 11)
						{
							suggest += 20;
						}
					}
					if (b.id == 9)
					{
						int cc = f.planets.Count * 2 - f.GetBuildingCount(3) - f.GetBuildingCount(9)
									- f.GetBuildingCount(14) - f.GetBuildingCount(15);
						suggest += cc * 15;
						if (planet.feature == 5)
						{
							suggest += 15;
						}
						if (planet.feature == 10)
						{
							suggest += 20;
						}
						if (f.gold > 20000)
						{
							suggest -= 20;
						}
					}
					if (b.id == 10)
					{
						// Integer halving of resistance, plus 10 per GetResistanceMonthlyCount.
						suggest += planet.resistance / 2;
						suggest += planet.GetResistanceMonthlyCount() * 10;
						if (planet.SurfaceBuildingCount > 3 && planet.GetBuildingCount(10) == 0)
						{
							suggest += 10;
						}
					}
					if (b.id == 11)
					{
						if (planet.feature == 7)
						{
							suggest += 10;
						}
						if (planet.feature == 9)
						{
							suggest += 15;
						}
						if (f.learningPoint > 2000)
						{
							suggest -= 20;
						}
					}
					if (b.id == 12)
					{
						if (planet.feature == 23)
						{
							suggest += 15;
						}
						if (f.alienKnowledge > 1000)
						{
							suggest -= 20;
						}
					}
					// The score is halved once the planet holds more than suggestNumber copies of
					// this building.
					if (planet.GetBuildingCount(b.id) > b.suggestNumber)
					{
						suggest = (int)(suggest * 0.5);
					}
					// Integer division: 5 copies over 3 planets gives 1, so the 0.7 factor applies
					// only when the floored per-planet average exceeds suggestNumber.
					if (f.GetBuildingCount(b.id) / f.planets.Count > b.suggestNumber)
					{
						suggest = (int)(suggest * 0.7);
					}
					// Because max starts at 0, a candidate whose score is zero or negative can
					// never be chosen.
					if (suggest > max)
					{
						max = suggest;
						sb = b.id;
					}
				}
			}
		}
		return sb;
	}
	/// <summary>
	/// With isMine the method considers only the fleet's own planets; otherwise it considers all
	/// planets owned by the fleet's faction or a friend of it. If the fleet already stands on such
	/// a planet, it returns that point.
	/// </summary>
	private BiasPoint NearestFriendPlanet(Fleet fleet, bool isMine)
	{
		Faction faction = Informations.Instance.GetFaction(fleet.faction);
		BiasPoint bp = new BiasPoint(-1, -1);
		StrategyPoint sp = owner.GetStrategyPoint(fleet.point);
		if (isMine)
		{
			if (sp.planet != null && sp.planet.faction == fleet.faction)
			{
				bp = fleet.point;
			}
			else
			{
				// rec starts at 0, so a planet qualifies only if its moveLeft is positive. If none
				// does, the result stays (-1, -1).
				double rec = 0;
				bool flag = false;
				// First pass: the own planet with the highest moveLeft that has no fleet on it.
				for (int i = 0;i < faction.planets.Count;i++)
				{
					Planet p = Informations.Instance.GetPlanet(faction.planets[i]);
					if (owner.GetStrategyPoint(p.point).fleet == null)
					{
						if (owner.mapRoad[p.point].moveLeft > rec)
						{
							rec = owner.mapRoad[p.point].moveLeft;
							bp = p.point;
							flag = true;
						}
					}
				}
				if (!flag)
				{
					// Second pass: the own planet with the highest moveLeft that is occupied by
					// the fleet's own faction, a friend, or a fleet accepted by CheckFromFleet.
					for (int i = 0;i < faction.planets.Count;i++)
					{
						Planet p = Informations.Instance.GetPlanet(faction.planets[i]);
						StrategyPoint s = owner.GetStrategyPoint(p.point);
						if (s.fleet != null)
						{
							if (s.fleet.faction == fleet.faction || faction.CheckFriend(s.fleet.faction) || fleet.CheckFromFleet(s.fleet))
							{
								if (owner.mapRoad[p.point].moveLeft > rec)
								{
									rec = owner.mapRoad[p.point].moveLeft;
									bp = p.point;
									flag = true;
								}
							}
						}
					}
				}
				if (!flag)
				{
					// Last pass: any own planet with the highest moveLeft, whoever occupies it.
					for (int i = 0;i < faction.planets.Count;i++)
					{
						Planet p = Informations.Instance.GetPlanet(faction.planets[i]);
						StrategyPoint s = owner.GetStrategyPoint(p.point);
						if (owner.mapRoad[p.point].moveLeft > rec)
						{
							rec = owner.mapRoad[p.point].moveLeft;
							bp = p.point;
						}
					}
				}
			}
		}
		else
		{
			if (sp.planet != null)
			{
				if (sp.planet.faction == fleet.faction || faction.CheckFriend(sp.planet.faction))
				{
					bp = fleet.point;
					return bp;
				}
			}
			double rec = 0;
			bool flag = false;
			for (int j = 1;j <= Informations.planetNum;j++)
			{
				Planet p = Informations.Instance.GetPlanet(j);
				StrategyPoint s = owner.GetStrategyPoint(p.point);
				// This pass accepts own or friendly planets whether or not a fleet stands on them.
				if (p.faction == fleet.faction || faction.CheckFriend(p.faction))
				{
					if (owner.mapRoad[p.point].moveLeft > rec)
					{
						rec = owner.mapRoad[p.point].moveLeft;
						bp = p.point;
						flag = true;
					}
				}
			}
			if (!flag)
			{
				for (int j = 1;j <= Informations.planetNum;j++)
				{
					Planet p = Informations.Instance.GetPlanet(j);
					StrategyPoint s = owner.GetStrategyPoint(p.point);
					if (p.faction == fleet.faction || faction.CheckFriend(p.faction))
					{
						if (s.fleet != null)
						{
							if (s.fleet.faction == fleet.faction || faction.CheckFriend(s.fleet.faction) || fleet.CheckFromFleet(s.fleet))
							{
								if (owner.mapRoad[p.point].moveLeft > rec)
								{
									rec = owner.mapRoad[p.point].moveLeft;
									bp = p.point;
									flag = true;
								}
							}
						}
					}
				}
			}
			if (!flag)
			{
				for (int j = 1;j <= Informations.planetNum;j++)
				{
					Planet p = Informations.Instance.GetPlanet(j);
					StrategyPoint s = owner.GetStrategyPoint(p.point);
					if (p.faction == fleet.faction || faction.CheckFriend(p.faction))
					{
						if (owner.mapRoad[p.point].moveLeft > rec)
						{
							rec = owner.mapRoad[p.point].moveLeft;
							bp = p.point;
						}
					}
				}
			}
		}
		return bp;
	}
	/// <summary>
	/// The fleet stays put if it is already on a wasteland planet that CheckEnemyPlanet accepts.
	/// Otherwise targets are searched only when CanEcologicalRestore is true.
	/// </summary>
	private BiasPoint NearestWasteland(Fleet fleet, bool inMoveRange)
	{
		Faction faction = Informations.Instance.GetFaction(fleet.faction);
		if (owner.GetStrategyPoint(fleet.point).planet != null)
		{
			Planet p = owner.GetStrategyPoint(fleet.point).planet;
			if (fleet.CheckEnemyPlanet(p) && p.isWasteland)
			{
				return fleet.point;
			}
		}
		BiasPoint bp = new BiasPoint(-1, -1);
		double rec = 0;
		if (faction.CanEcologicalRestore())
		{
			// Planets are scanned from the highest id downward with a strict comparison, so on
			// equal moveLeft the higher id wins.
			for (int i = Informations.planetNum;i > 0;i--)
			{
				Planet p = Informations.Instance.GetPlanet(i);
				if (p.isWasteland == true)
				{
					// Every wasteland planet is a candidate here, regardless of owner; its own
					// point is scored by moveLeft.
					if (owner.mapRoad[p.point].moveLeft > rec)
					{
						rec = owner.mapRoad[p.point].moveLeft;
						bp = p.point;
					}
				}
				else if (owner.GetStrategyPoint(p.point).fleet != null)
				{
					if (fleet.CheckEnemyFleet(owner.GetStrategyPoint(p.point).fleet))
					{
						// For a non-wasteland planet holding an enemy fleet, the points one step
						// around it are the candidates instead of the planet itself.
						List<BiasPoint> sp = owner.GetCircle(p.point, 1);
						if (sp.Count > 0)
						{
							for (int j = sp.Count - 1;j >= 0;j--)
							{
								if (owner.mapRoad[sp[j]].moveLeft > rec)
								{
									rec = owner.mapRoad[sp[j]].moveLeft;
									bp = sp[j];
								}
							}
						}
					}
				}
			}
		}
		return bp;
	}
	/// <summary>
	/// Picks, among points this fleet can move to, the neighbouring target with the smallest
	/// estimated opposing strength. Before month 27 it always returns the fleet's own point.
	/// </summary>
	private BiasPoint PoorestEnemyInRange(Fleet fleet)
	{
		if (Controller.month < 27)
		{
			return fleet.point;
		}
		Faction faction = Informations.Instance.GetFaction(fleet.faction);
		if (owner.GetStrategyPoint(fleet.point).planet != null)
		{
			Planet p = owner.GetStrategyPoint(fleet.point).planet;
			// The fleet stays where it is if the planet it stands on is an unfortified,
			// non-wasteland enemy planet that it can hit: it carries Nuclear or Plague, or the
			// bombing or assault result is at least 30.
			if (fleet.CheckEnemyPlanet(p) && !p.isWasteland && !p.HasFort())
			{
				if (fleet.Nuclear || fleet.Plague || p.GetBombingResult(fleet) >= 30 || p.GetAssaultResult(fleet) >= 30)
				{
					return fleet.point;
				}
			}
		}
		List<BiasPoint> sp = owner.GetMovePoints(fleet, true);
		BiasPoint bp = new BiasPoint(-1, -1);
		int min = 100000;
		if (sp.Count > 0)
		{
			for (int i = sp.Count - 1;i >= 0;i--)
			{
				BiasPoint att = sp[i];
				StrategyPoint s = owner.GetStrategyPoint(sp[i]);
				if (s.planet != null)
				{
					if (fleet.CheckEnemyPlanet(s.planet))
					{
						if (!s.planet.HasFort() && !s.planet.isWasteland)
						{
							if (fleet.Nuclear || fleet.Plague || s.planet.GetBombingResult(fleet) >= 30 || s.planet.GetAssaultResult(fleet) >= 30)
							{
								if (s.fleet == null)
								{
									// A reachable, unguarded, hittable enemy planet sets min to a
									// fixed 1000. A later threat total between 1 and 999 can still
									// replace it.
									min = 1000;
									bp = sp[i];
								}
							}
						}
					}
				}
				List<BiasPoint> dp = owner.GetCircle(att, 1);
				if (dp.Count > 0)
				{
					for (int j = dp.Count - 1;j >= 0;j--)
					{
						StrategyPoint ff = owner.GetStrategyPoint(dp[j]);
						int total = 0;
						int fa = 0;
						if (ff.fleet != null)
						{
							// A neighbouring fleet that is not an enemy makes that neighbour
							// unusable, so it is skipped entirely.
							if (!fleet.CheckEnemyFleet(ff.fleet))
							{
								continue;
							}
							total += ff.fleet.TotalPower;
							fa = ff.fleet.faction;
						}
						if (ff.planet != null && fleet.CheckEnemyPlanet(ff.planet) && ff.planet.HasFort() && !ff.planet.isWasteland)
						{
							for (int k = 0;k < 6;k++)
							{
								if (ff.planet.orbitalDefense[k] > 0)
								{
									// Each orbital defense slot on a fortified enemy planet adds
									// half of its unit's power to the threat.
									total += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(ff.planet.orbitalDefense[k]).unit).power / 2;
								}
							}
							fa = ff.planet.faction;
						}
						// If the faction has no focus fleet and this one is over 9000 (fleet plus
						// fort power), the enemy commander becomes the focus. This happens only
						// when the faction's status is 1 and the enemy faction's status is between
						// 1 and 3.
						if (faction.NoFocusFleet() && total > 9000 && ff.fleet != null && faction.factionStatus == 1 && Informations.Instance.GetFaction(ff.fleet.faction).factionStatus >= 1 && Informations.Instance.GetFaction(ff.fleet.faction).factionStatus <= 3)
						{
							faction.AddFocusFleet(ff.fleet.commander);
						}
						if (fa > 0)
						{
							Faction ffa = Informations.Instance.GetFaction(fa);
							int tp = 0;
							int rp = 0;
							// Looks at fleets within radius 4 of the target point, leaving out
							// this fleet's own point.
							List<BiasPoint> gp = owner.GetCircle(dp[j], 4);
							gp.Remove(fleet.point);
						    for (int k = gp.Count - 1;k >= 0;k--)
							{
								if (owner.GetStrategyPoint(gp[k]).fleet != null)
								{
									Fleet ny = owner.GetStrategyPoint(gp[k]).fleet;
									// tp sums the power of the fleet's own side: same faction,
									// friends of this faction that are not friends of the target's
									// faction, or fleets accepted by CheckFromFleet.
									if (ny.faction == fleet.faction || ((!ffa.CheckFriend(ny.faction) && faction.CheckFriend(ny.faction)) || fleet.CheckFromFleet(ny)))
									{
										int pw = ny.TotalPower;
										tp += pw;
									}
									// rp keeps only the single strongest fleet on the target's
									// side, not their sum.
									if (ny.faction == fa || ((ffa.CheckFriend(ny.faction) && !faction.CheckFriend(ny.faction)) || (ff.fleet != null && ff.fleet.CheckFromFleet(ny))))
									{
										int zd = ny.TotalPower;
										if (zd > rp)
										{
											rp = zd;
										}
									}
								}
							}
							// Example: an enemy fleet of 5000, a strongest nearby enemy of 3000
							// and 2000 of own nearby power give a total of 6000.
							total += rp;
							total -= tp;
						}
						// Only positive totals count, so a target already outweighed by nearby own
						// power is never chosen.
						if (total > 0 && total < min)
						{
							min = total;
							bp = dp[j];
						}
					}
				}
			}
		}
		// Abandons the target if the fleet has less than half of min. For example, a power of 400
		// against the fixed 1000 falls below 500 and gives (-1, -1).
		if (fleet.TotalPower < min * 0.5)
		{
			bp = new BiasPoint(-1, -1);
		}
		return bp;
	}
	/// <summary>
	/// Finds an attack point for a strong fleet across the whole map. It stays put before month 27
	/// or when it can hit the planet it stands on, and gives up with (-1, -1) below 6000 power.
	/// </summary>
	private BiasPoint NearestEnemy(Fleet fleet)
	{
		if (Controller.month < 27)
		{
			return fleet.point;
		}
		Faction faction = Informations.Instance.GetFaction(fleet.faction);
		if (owner.GetStrategyPoint(fleet.point).planet != null)
		{
			Planet p = owner.GetStrategyPoint(fleet.point).planet;
			if (fleet.CheckEnemyPlanet(p) && !p.isWasteland && !p.HasFort())
			{
				if (fleet.Nuclear || fleet.Plague || p.GetBombingResult(fleet) >= 30 || p.GetAssaultResult(fleet) >= 30)
				{
					return fleet.point;
				}
			}
		}
		if (fleet.TotalPower < 6000)
		{
			return new BiasPoint(-1, -1);
		}
		List<BiasPoint> sp = owner.GetCircle(fleet.point, 1);
		if (sp.Count > 0)
		{
			// The fleet holds its position when an adjacent enemy fleet has no more than twice its
			// power, or when an adjacent enemy fortified planet has no fleet on it.
			for (int i = sp.Count - 1;i >= 0;i--)
			{
				BiasPoint att = sp[i];
				StrategyPoint s = owner.GetStrategyPoint(sp[i]);
				if (s.fleet != null)
				{
					if (fleet.CheckEnemyFleet(s.fleet))
					{
						if (fleet.TotalPower >= s.fleet.TotalPower * 0.5)
						{
							return fleet.point;
						}
					}
				}
				if (s.planet != null)
				{
					if (fleet.CheckEnemyPlanet(s.planet))
					{
						if (!s.planet.isWasteland && s.planet.HasFort() && s.fleet == null)
						{
							return fleet.point;
						}
					}
				}
			}
		}
		BiasPoint bp = new BiasPoint(-1, -1);
		double ss = 0;
		for (int j = 0;j < Informations.factionNum;j++)
		{
			Faction ff = Informations.Instance.GetFaction(j);
			// Only fleets of factions listed in AttackAbleFactions are hunted, and only those
			// whose lost is 0 and whose point passes CheckPoint.
			if (faction.AttackAbleFactions.Contains(ff.id))
			{
				if (ff.fleets.Count > 0)
				{
					for (int i = ff.fleets.Count - 1;i >= 0;i--)
					{
						if (fleet.CheckEnemyFleet(ff.fleets[i]) && ff.fleets[i].lost == 0)
						{
							if (owner.CheckPoint(ff.fleets[i].point))
							{
								int pg = ff.fleets[i].TotalPower;
								StrategyPoint s = owner.GetStrategyPoint(ff.fleets[i].point);
								if (s.planet != null)
								{
									if (s.planet.HasFort())
									{
										for (int k = 0;k < 6;k++)
										{
											if (s.planet.orbitalDefense[k] > 0)
											{
												pg += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(s.planet.orbitalDefense[k]).unit).power / 2;
											}
										}
									}
								}
								// An enemy fleet is engaged only if this fleet has at least half
								// of that fleet's power plus half of any fort power on its planet.
								if (fleet.TotalPower >= pg * 0.5)
								{
									List<BiasPoint> ck = owner.GetCircle(ff.fleets[i].point, 1);
									if (ck.Count > 0)
									{
										for (int l = ck.Count - 1;l >= 0;l--)
										{
											// Each point next to the enemy fleet is scored by
											// moveLeft. The assassination target adds 8, otherwise
											// a focus fleet adds 6, and 10 more is added when the
											// enemy sits on one of this faction's planets. For
											// example, 5 + 8 + 10 = 23.
											double jj = owner.mapRoad[ck[l]].moveLeft; 	
											if (faction.currentAssassinMission.targetFa == ff.id && faction.currentAssassinMission.targetCo
											    == ff.fleets[i].commander && faction.currentAssassinMission.targetRebel == ff.fleets[i].rebelPlanet)
											{
												jj += 8;
											}
											else if (faction.IsFocusFleet(ff.fleets[i]))
											{
												jj += 6;
											}
											if (s.planet != null)
											{
												if (s.planet.faction == fleet.faction)
												{
													jj += 10;
												}
											}
											if (jj > ss)
											{
												ss = jj;
												bp = ck[l];
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		// ss carries over from the fleet scan, so planet targets must beat the best fleet score to
		// replace it.
		for (int i = 1;i <= Informations.planetNum;i++)
		{
			Planet p = Informations.Instance.GetPlanet(i);
			if (fleet.CheckEnemyPlanet(p))
			{
				StrategyPoint s = owner.GetStrategyPoint(p.point);
				if (s.fleet == null && !p.isWasteland)
				{
					if (fleet.Nuclear || fleet.Plague || p.GetBombingResult(fleet) >= 30 || p.GetAssaultResult(fleet) >= 30)
					{
						// A fortified planet is scored at its own point and only if the fleet has
						// at least half of the fort strength. An unfortified planet is scored at
						// the points around it.
						if (p.HasFort())
						{
							int pg = 0;
							for (int k = 0;k < 6;k++)
							{
								if (s.planet.orbitalDefense[k] > 0)
								{
									pg += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(s.planet.orbitalDefense[k]).unit).power / 2;
								}
							}
							if (fleet.TotalPower >= pg * 0.5)
							{
								double jj = owner.mapRoad[p.point].moveLeft; 	
								// The planet named by the current mercenary mission gets 10 extra
								// points.
								if (faction.currentMercenaryMission.planetId == p.id)
								{
									jj += 10;
								}
								if (jj > ss)
								{
									ss = jj;
									bp = p.point;
								}
							}
						}
						else
						{
							List<BiasPoint> ck = owner.GetCircle(p.point, 1);
							if (ck.Count > 0)
							{
								for (int l = ck.Count - 1;l >= 0;l--)
								{
									double jj = owner.mapRoad[ck[l]].moveLeft; 	
									if (faction.currentMercenaryMission.planetId == p.id)
									{
										jj += 10;
									}
									if (jj > ss)
									{
										ss = jj;
										bp = ck[l];
									}
								}
							}
						}
					}
				}
			}
		}
		return bp;
	}
	/// <summary>
	/// Reserves 800 gold for every planet where CanBuildNew is true. With 3 such planets the
	/// faction needs more than 2400 gold.
	/// </summary>
	private bool CheckGold(int fa)
	{
		Faction f = Informations.Instance.GetFaction(fa);
		int cost = 0;
		for (int i = f.planets.Count - 1;i >= 0; i--)
		{
			if (Informations.Instance.GetPlanet(f.planets[i]).CanBuildNew())
			{
				cost += 800;
			}
		}
		return f.gold > cost;
	}
	/// <summary>
	/// Projects supply over three months. The month is capped at 90 and gives month * 20 +
	/// baseSupply, doubled at AIEconomicsLevel 1 and quadrupled at level 2. Supply tax from every
	/// planet that is not under siege is added, and the sum is tripled.
	/// </summary>
	private bool CheckSupply(int fa)
	{
		Faction f = Informations.Instance.GetFaction(fa);
		int s = Controller.month;
		if (s > 90)
		{
			s = 90;
		}
		int zx = s * 20 + Informations.baseSupply;
		if (Controller.AIEconomicsLevel == 1)
		{
			zx = (s * 20 + Informations.baseSupply) * 2;
		}
		else if (Controller.AIEconomicsLevel == 2)
		{
			zx = (s * 20 + Informations.baseSupply) * 4;
		}
		for (int i = f.planets.Count - 1;i >= 0;i--)
		{
			Planet p = Informations.Instance.GetPlanet(f.planets[i]);
			if (owner.CheckSeige(p) == -1)
			{
				zx += p.GetSupplyTaxCount();
			}
		}
		zx *= 3;
		int zc = f.TotalUpkeep() * 3;
		// True only if current supply plus the projected income exceeds three times TotalUpkeep.
		return (f.supply + zx > zc);
	}
	/// <summary>
	/// True when the stored lifeGene exceeds three times the faction's TotalUpkeep.
	/// </summary>
	private bool CheckGene(int fa)
	{
		Faction f = Informations.Instance.GetFaction(fa);
		int zc = f.TotalUpkeep() * 3;
		return (f.lifeGene > zc);
	}
	/// <summary>
	/// Ends the fleet's turn: it clears the return point, marks actOver and calls Show on its
	/// controller.
	/// </summary>
	private void AIRestFleet(Fleet fleet)
	{
		fleet.moveBackPoint = new BiasPoint(-1, -1);
		fleet.actOver = true;
		fleet.controller.Show();
	}
}
