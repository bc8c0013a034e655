/*
 * Runs one computer-controlled faction's month as a Unity coroutine, calling back into the owning
 * strategy controller for map queries, movement, dialogue and fleet destruction. IAIMonth first
 * settles each fleet (returning lost fleets to the map, experience, upkeep, supply status,
 * resupply), then runs faction-wide checks. Next it sends fleets that hold a hateFleet grudge
 * after their target and lets every other fleet act through a switch on factionStatus. It ends
 * with research picks, building on unsieged planets in the order PlanetTypeSort gives, Ark
 * purchases, skill chips through CheckSkillChip and commander level-ups. The battleBack flag makes
 * one call skip the settling phase, and isBreak or owner.gameOver end the turn early where they
 * are tested.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class StrategyEnemyMonthState : StrategyState
{
 private IEnumerator IAIMonth(int factionId)
 {
  Faction faction = Informations.Instance.GetFaction(factionId);
  SoundController.Instance.PlayBackgroundMusic("Music/MonthPassing");
  // The reborn check runs before any fleet is settled, only for faction id 12 while
  // Controller.blackDragonDead is set.
  if (factionId == 12 && Controller.blackDragonDead)
  {
   yield return base.StartCoroutine(this.owner.IBlackDragonRebornCheck());
  }
  // With battleBack set, the whole settling phase and the faction checks are skipped; the flag is
  // cleared further down, so the skip lasts for one call.
  if (!this.battleBack)
  {
   int j = 0;
   while (j < faction.fleets.Count)
   {
    Fleet fleet = faction.fleets[j];
    Commander commander = Informations.Instance.GetCommander(fleet.commander);
    // A nonzero lost value is a countdown. It only moves while the faction has status 1 or 3 and
    // owns at least one planet, so a faction without planets never gets such a fleet back.
    if (fleet.lost != 0)
    {
     if ((faction.factionStatus == 1 || faction.factionStatus == 3) && faction.planets.Count > 0)
     {
      fleet.lost--;
      if (fleet.lost <= 0)
      {
       // A returning fleet comes back at full power and energy, with its monthly counters cleared
       // like a freshly settled fleet.
       for (int i = 0; i < fleet.units.Count; i++)
       {
        Unit unit = fleet.units[i];
        unit.power = unit.PowerMax;
        unit.energy = unit.EnergyMax;
       }
       fleet.moveBackPoint = new BiasPoint(-1, -1);
       fleet.actOver = false;
       fleet.breedingUsed = 0;
       fleet.strategyPoint = 0;
       BiasPoint point = Informations.Instance.GetPlanet(this.owner.GetCapital(factionId)).point;
       // If the capital cell is occupied, rings of growing radius k = 1, 2, ... around it are
       // searched, and the first empty cell in the first ring that has one is taken.
       if (this.owner.GetStrategyPoint(point).fleet != null)
       {
        bool flag = false;
        int k = 1;
        while (!flag)
        {
         foreach (BiasPoint key in this.owner.GetCircle(point, k, false))
         {
          if (this.owner.GetStrategyPoint(key).fleet == null)
          {
           point = key;
           flag = true;
           break;
          }
         }
         k++;
        }
       }
       // Builds a new map marker from the fleet prefab. SetParent with false keeps the prefab's
       // local transform, and the real position is set just below from PointtoPos.
       GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Strategy/fleet"));
       gameObject.transform.SetParent(this.owner.fleetList, false);
       gameObject.GetComponent<MapFleetController>().fleet = fleet;
       fleet.controller = gameObject.GetComponent<MapFleetController>();
       gameObject.GetComponent<MapFleetController>().Show();
       fleet.point = point;
       gameObject.GetComponent<Transform>().localPosition = this.owner.PointtoPos(fleet.point);
       // Registers the fleet on its map cell so later occupancy checks, including the ring search
       // for the next returning fleet, see it.
       this.owner.GetStrategyPoint(fleet.point).fleet = fleet;
       // At most one level-up per call here. commanderStarTable is indexed by the current star, so
       // only stars 0 to 9 are checked.
       if (commander.star < 10 && commander.exp >= Informations.commanderStarTable[commander.star])
       {
        commander.AIGetLevelUp();
       }
       gameObject.GetComponent<MapFleetController>().SortingOrder();
       // A short pause between fleets as they reappear.
       yield return new WaitForSeconds(0.1f);
      }
     }
    }
    else
    {
     using (List<Unit>.Enumerator enumerator2 = fleet.units.GetEnumerator())
     {
      while (enumerator2.MoveNext())
      {
       Unit unit2 = enumerator2.Current;
       // Experience grows with elapsed years. Example: DestoryExp 100, 5 years since beginYear and
       // AIAutoUnitExp 0.5 give 100 × (0.1 + 0.5) = 60, and the random factor below turns it into
       // about 30 to 90.
       int num = (int)(unit2.DestoryExp * ((Controller.Year - Informations.beginYear) * 0.02 + Informations.AIAutoUnitExp));
       unit2.AddExp((int)(num * UnityEngine.Random.Range(0.5f, 1.5f)));
      }
     }
     if (commander.star < 10 && commander.exp >= Informations.commanderStarTable[commander.star])
     {
      commander.AIGetLevelUp();
     }
     fleet.moveBackPoint = new BiasPoint(-1, -1);
     fleet.actOver = false;
     // Status 2 factions pay upkeep in lifeGene, status 1 and 3 in supply. Any other status pays
     // nothing and always falls into the recovery branch below.
     if (faction.factionStatus == 2)
     {
      faction.lifeGene -= fleet.TotalUpKeep;
     }
     else if (faction.factionStatus == 1 || faction.factionStatus == 3)
     {
      faction.supply -= fleet.TotalUpKeep;
     }
     bool dead = false;
     // The test follows this fleet's own deduction. Fleets settled after the stock reaches zero
     // take the penalty, while fleets settled earlier in the list this month do not.
     if ((faction.factionStatus == 1 || faction.factionStatus == 3) && faction.supply <= 0)
     {
      // Clamped so a deficit never carries into the next month as a negative stock.
      faction.supply = 0;
      // Shortage escalates one step per month: no flag adds status 1, status 1 becomes 2, and a
      // fleet already at 2 is destroyed. Three short months in a row thus destroy a fleet.
      if (fleet.status.Contains(1))
      {
       fleet.status.Remove(1);
       fleet.status.Add(2);
      }
      else if (fleet.status.Contains(2))
      {
       // Walks from the end so removals don't shift unvisited indices. Only the flagship stays for
       // IFleetDestory.
       for (int l = fleet.units.Count - 1; l >= 0; l--)
       {
        Unit item = fleet.units[l];
        if (!item.flagShip)
        {
         fleet.units.Remove(item);
        }
       }
       dead = true;
       yield return base.StartCoroutine(this.owner.IFleetDestory(fleet, new List<int>(), false));
       // Losing the fleet this way can complete a mission: target 1 compares the commander id with
       // targetCount, target 2 compares rebelPlanet.
       if (Informations.Instance.strategyMission != null)
       {
        if (Informations.Instance.strategyMission.target == 1 && fleet.commander == Informations.Instance.strategyMission.targetCount)
        {
         Controller.missionSuccess = true;
        }
        if (Informations.Instance.strategyMission.target == 2 && fleet.rebelPlanet == Informations.Instance.strategyMission.targetCount)
        {
         Controller.missionSuccess = true;
        }
       }
      }
      else
      {
       fleet.status.Add(1);
      }
     }
     else if (faction.factionStatus == 2 && faction.lifeGene <= 0)
     {
      faction.lifeGene = 0;
      if (fleet.status.Contains(1))
      {
       fleet.status.Remove(1);
       fleet.status.Add(2);
      }
      else if (fleet.status.Contains(2))
      {
       for (int m = fleet.units.Count - 1; m >= 0; m--)
       {
        Unit item2 = fleet.units[m];
        if (!item2.flagShip)
        {
         fleet.units.Remove(item2);
        }
       }
       dead = true;
       yield return base.StartCoroutine(this.owner.IFleetDestory(fleet, new List<int>(), false));
       if (Informations.Instance.strategyMission != null)
       {
        if (Informations.Instance.strategyMission.target == 1 && fleet.commander == Informations.Instance.strategyMission.targetCount)
        {
         Controller.missionSuccess = true;
        }
        if (Informations.Instance.strategyMission.target == 2 && fleet.rebelPlanet == Informations.Instance.strategyMission.targetCount)
        {
         Controller.missionSuccess = true;
        }
       }
      }
      else
      {
       fleet.status.Add(1);
      }
     }
     else
     {
      // With enough stock the shortage eases one step per month (1 is cleared, 2 drops to 1), and
      // units are then resupplied.
      if (fleet.status.Contains(1))
      {
       fleet.status.Remove(1);
      }
      else if (fleet.status.Contains(2))
      {
       fleet.status.Remove(2);
       fleet.status.Add(1);
      }
      using (List<Unit>.Enumerator enumerator2 = fleet.units.GetEnumerator())
      {
       while (enumerator2.MoveNext())
       {
        Unit unit3 = enumerator2.Current;
        // SupplyRate works as a percentage of the maximum. Example: PowerMax 1000 and SupplyRate
        // 20 add 200, and the clamp keeps the result within 0 to PowerMax.
        unit3.power += (int)(unit3.PowerMax * fleet.SupplyRate * 0.01);
        unit3.energy += (int)(unit3.EnergyMax * fleet.SupplyRate * 0.01);
        unit3.power = Mathf.Clamp(unit3.power, 0, unit3.PowerMax);
        unit3.energy = Mathf.Clamp(unit3.energy, 0, unit3.EnergyMax);
       }
      }
     }
     // Skipped for a destroyed fleet, whose controller and counters are no longer used.
     if (!dead)
     {
      fleet.breedingUsed = 0;
      fleet.strategyPoint += fleet.MonthlyStrategyPoint();
      // Status 3 or 10 marks the fleet as done before the act phase, so it does not move this
      // month.
      if (fleet.status.Contains(3))
      {
       fleet.actOver = true;
      }
      if (fleet.status.Contains(10))
      {
       fleet.actOver = true;
      }
      // Statuses 7, 8 and 9 are removed at every settling pass, so they last at most until the
      // next month.
      if (fleet.status.Contains(7))
      {
       fleet.status.Remove(7);
      }
      if (fleet.status.Contains(8))
      {
       fleet.status.Remove(8);
      }
      if (fleet.status.Contains(9))
      {
       fleet.status.Remove(9);
      }
      fleet.controller.Show();
     }
    }
    j++;
   }
   // Faction-wide checks run once after all fleets are settled. Only status 1 factions get
   // missions, one side-specific check for factionSide 1 to 7 and diplomacy.
   if (faction.factionStatus == 2)
   {
    yield return base.StartCoroutine(this.owner.IApostleRebornCheck());
   }
   else if (faction.factionStatus == 1)
   {
    this.owner.CheckMissions(faction);
    if (faction.factionSide == 1)
    {
     yield return base.StartCoroutine(this.ICheckRank(factionId));
    }
    else if (faction.factionSide == 2)
    {
     this.CheckTrading(factionId);
    }
    else if (faction.factionSide == 3)
    {
     this.CheckGarage(factionId);
    }
    else if (faction.factionSide == 4)
    {
     yield return base.StartCoroutine(this.ICheckMercenary(factionId));
    }
    else if (faction.factionSide == 5)
    {
     yield return base.StartCoroutine(this.ICheckAssassin(factionId));
    }
    else if (faction.factionSide == 6)
    {
     yield return base.StartCoroutine(this.ICheckBlueprint(factionId));
    }
    else if (faction.factionSide == 7)
    {
     yield return base.StartCoroutine(this.ICheckRevolution(factionId));
    }
    yield return base.StartCoroutine(this.ICheckAIDiplomacy(factionId));
    yield return base.StartCoroutine(this.owner.ICheckMissionDiplomacy(factionId));
   }
   // Returns from the coroutine before any fleet acts if the checks above ended the game.
   if (this.owner.gameOver)
   {
    yield break;
   }
  }
  if (this.battleBack)
  {
   this.battleBack = false;
  }
  // Fleets that hold a hateFleet grudge and are neither lost nor done act on it before normal
  // orders.
  for (int j = faction.fleets.Count - 1; j >= 0; j--)
  {
   Fleet fleet2 = faction.fleets[j];
   Informations.Instance.GetCommander(fleet2.commander);
   if (fleet2.hateFleet > 0 && fleet2.lost == 0 && !fleet2.actOver)
   {
    Fleet enemyFleet = null;
    // break leaves only the inner loop. If several attackable factions hold a fleet with that
    // commander, the one at the lowest index wins.
    for (int n = faction.AttackAbleFactions.Count - 1; n >= 0; n--)
    {
     Faction faction2 = Informations.Instance.GetFaction(faction.AttackAbleFactions[n]);
     if (faction2.fleets.Count > 0)
     {
      for (int num2 = faction2.fleets.Count - 1; num2 >= 0; num2--)
      {
       if (faction2.fleets[num2].commander == fleet2.hateFleet)
       {
        enemyFleet = faction2.fleets[num2];
        break;
       }
      }
     }
    }
    if (enemyFleet != null)
    {
     Commander commander2 = Informations.Instance.GetCommander(fleet2.hateFleet);
     Faction faction3 = Informations.Instance.GetFaction(enemyFleet.faction);
     // Menu text 3414 is filled with the target commander's name and spoken by the pursuing
     // commander before it moves.
     yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(fleet2.commander, LanguageCollect.Instance.GetMenuName(3414, LanguageCollect.Instance.GetMenuName(commander2.name)), false));
     yield return base.StartCoroutine(this.owner.AIMoveTo(fleet2, enemyFleet.point));
     // The attack happens only if the move ends next to the target. The grudge and status 6 are
     // cleared either way, so a pursuit lasts one month.
     if (enemyFleet.point.IsNeighbour(fleet2.point))
     {
      if (fleet2.status.Contains(6))
      {
       fleet2.status.Remove(6);
      }
      fleet2.hateFleet = 0;
      // Yielding the enumerator directly runs the attack as a nested coroutine, and the month
      // waits until it finishes.
      yield return this.IAIAttackNoHelp(fleet2, enemyFleet.point);
      if (this.isBreak)
      {
       yield break;
      }
     }
     else
     {
      // Failed pursuit: text 3418 is shown and the fleet gives up its turn, which makes it
      // ineligible for the act loop.
      yield return base.StartCoroutine(this.owner.dialogueCtrl.TalkShort(fleet2.commander, LanguageCollect.Instance.GetMenuName(3418), true));
      if (fleet2.status.Contains(6))
      {
       fleet2.status.Remove(6);
      }
      fleet2.hateFleet = 0;
      fleet2.actOver = true;
      fleet2.moveBackPoint = new BiasPoint(-1, -1);
      fleet2.controller.CheckActOver();
     }
    }
   }
   else
   {
    // A grudge is dropped whenever the fleet can't pursue this month (lost, done, or no grudge),
    // so it never carries over.
    if (fleet2.status.Contains(6))
    {
     fleet2.status.Remove(6);
    }
    fleet2.hateFleet = 0;
   }
  }
  if (this.isBreak)
  {
   yield break;
  }
  // Fleets are ordered once, then GetActFleet hands out the next one until it returns null, which
  // is the only way the loop ends.
  faction.SortFleet();
  bool flag2 = true;
  while (flag2)
  {
   Fleet fleet3 = faction.GetActFleet();
   if (fleet3 == null)
   {
    this.owner.mapRoad.Clear();
    flag2 = false;
    break;
   }
   Commander commander3 = Informations.Instance.GetCommander(fleet3.commander);
   this.owner.mapRoad.Clear();
   // The reachable area is rebuilt for each fleet, since GetMoveRangeWholeMap takes that fleet,
   // before any target search or move uses it.
   this.owner.mapRoad = this.owner.GetMoveRangeWholeMap(fleet3);
   yield return new WaitForSeconds(0.1f);
   switch (faction.factionStatus)
   {
   case 1:
    // Status 1 fleets on a non-wasteland enemy planet stay and fight when they carry nuclear or
    // plague weapons or either bombing or assault scores 30 or more. Otherwise they pick a
    // destination below.
    if (this.owner.CheckPoint(fleet3.point) && this.owner.GetStrategyPoint(fleet3.point).planet != null && !this.owner.GetStrategyPoint(fleet3.point).planet.isWasteland)
    {
     bool isEnemy = fleet3.CheckEnemyPlanet(this.owner.GetStrategyPoint(fleet3.point).planet);
     if (isEnemy && !this.owner.GetStrategyPoint(fleet3.point).planet.isWasteland && (fleet3.Nuclear || fleet3.Plague || this.owner.GetStrategyPoint(fleet3.point).planet.GetBombingResult(fleet3) >= 30 || this.owner.GetStrategyPoint(fleet3.point).planet.GetAssaultResult(fleet3) >= 30))
     {
      yield return base.StartCoroutine(this.ICheckCapture(fleet3));
      yield return base.StartCoroutine(this.ICheckRecruit(fleet3));
      yield return base.StartCoroutine(this.ICheckAttack(fleet3));
      yield return base.StartCoroutine(this.ICheckStrategy(fleet3));
      if (this.isBreak)
      {
       yield break;
      }
      // Leaves the switch, so none of the movement branches run for this fleet.
      break;
     }
    }
    // Retreat when below half strength. Example: TotalPower 2000 of TotalPowerMax 5000 gives 4000
    // < 5000, so the fleet heads to the nearest friendly planet and recruits first.
    if (fleet3.TotalPower * 2 < fleet3.TotalPowerMax)
    {
     BiasPoint point2 = this.NearestFriendPlanet(fleet3, false);
     if (this.owner.CheckPoint(point2))
     {
      yield return base.StartCoroutine(this.owner.AIMoveTo(fleet3, point2));
     }
     yield return base.StartCoroutine(this.ICheckRecruit(fleet3));
     yield return base.StartCoroutine(this.ICheckCapture(fleet3));
     yield return base.StartCoroutine(this.ICheckAttack(fleet3));
     yield return base.StartCoroutine(this.ICheckStrategy(fleet3));
     if (this.isBreak)
     {
      yield break;
     }
    }
    else if (fleet3.TotalPower >= 6000 && this.owner.CheckPoint(this.PoorestEnemyInRange(fleet3)))
    {
     yield return base.StartCoroutine(this.owner.AIMoveTo(fleet3, this.PoorestEnemyInRange(fleet3)));
     yield return base.StartCoroutine(this.ICheckCapture(fleet3));
     yield return base.StartCoroutine(this.ICheckAttack(fleet3));
     yield return base.StartCoroutine(this.ICheckRecruit(fleet3));
     yield return base.StartCoroutine(this.ICheckStrategy(fleet3));
     if (this.isBreak)
     {
      yield break;
     }
    }
    else if (fleet3.TotalPower < 6000 && this.CheckGold(faction.id) && this.CheckSupply(faction.id) && fleet3.units.Count < commander3.FleetLimit && commander3.Military - fleet3.TotalCost > 3)
    {
     BiasPoint point3 = this.NearestFriendPlanet(fleet3, true);
     if (this.owner.CheckPoint(point3))
     {
      yield return base.StartCoroutine(this.owner.AIMoveTo(fleet3, point3));
     }
     yield return base.StartCoroutine(this.ICheckRecruit(fleet3));
     yield return base.StartCoroutine(this.ICheckCapture(fleet3));
     yield return base.StartCoroutine(this.ICheckAttack(fleet3));
     yield return base.StartCoroutine(this.ICheckStrategy(fleet3));
     if (this.isBreak)
     {
      yield break;
     }
    }
    else
    {
     // Fallback order: poorest enemy in range, then nearest enemy, then nearest friendly planet. A
     // fleet with no valid point stays put but still runs the checks.
     BiasPoint point4 = this.PoorestEnemyInRange(fleet3);
     if (this.owner.CheckPoint(point4))
     {
      yield return base.StartCoroutine(this.owner.AIMoveTo(fleet3, point4));
     }
     else
     {
      point4 = this.NearestEnemy(fleet3);
      if (this.owner.CheckPoint(point4))
      {
       yield return base.StartCoroutine(this.owner.AIMoveTo(fleet3, point4));
      }
      else
      {
       point4 = this.NearestFriendPlanet(fleet3, true);
       if (this.owner.CheckPoint(point4))
       {
        yield return base.StartCoroutine(this.owner.AIMoveTo(fleet3, point4));
       }
      }
     }
     yield return base.StartCoroutine(this.ICheckCapture(fleet3));
     yield return base.StartCoroutine(this.ICheckAttack(fleet3));
     yield return base.StartCoroutine(this.ICheckRecruit(fleet3));
     yield return base.StartCoroutine(this.ICheckStrategy(fleet3));
     if (this.isBreak)
     {
      yield break;
     }
    }
    break;
   case 2:
    if (this.owner.CheckPoint(fleet3.point) && this.owner.GetStrategyPoint(fleet3.point).planet != null && !this.owner.GetStrategyPoint(fleet3.point).planet.isWasteland && fleet3.CheckEnemyPlanet(this.owner.GetStrategyPoint(fleet3.point).planet))
    {
     // Status 2 fleets recruit on an enemy planet only while they have room and both bombing and
     // assault scores are under 40, then capture and attack.
     if (commander3.Military - fleet3.TotalCost > 3 && fleet3.units.Count < commander3.FleetLimit && this.owner.GetStrategyPoint(fleet3.point).planet.GetBombingResult(fleet3) < 40 && this.owner.GetStrategyPoint(fleet3.point).planet.GetAssaultResult(fleet3) < 40)
     {
      yield return base.StartCoroutine(this.ICheckRecruit(fleet3));
     }
     yield return base.StartCoroutine(this.ICheckCapture(fleet3));
     yield return base.StartCoroutine(this.ICheckAttack(fleet3));
     if (this.isBreak)
     {
      yield break;
     }
    }
    else
    {
     BiasPoint point5 = this.PoorestEnemyInRange(fleet3);
     if (this.owner.CheckPoint(point5))
     {
      yield return base.StartCoroutine(this.owner.AIMoveTo(fleet3, point5));
     }
     else
     {
      point5 = this.NearestEnemy(fleet3);
      if (this.owner.CheckPoint(point5))
      {
       yield return base.StartCoroutine(this.owner.AIMoveTo(fleet3, point5));
      }
     }
     yield return base.StartCoroutine(this.ICheckCapture(fleet3));
     yield return base.StartCoroutine(this.ICheckAttack(fleet3));
     yield return base.StartCoroutine(this.ICheckRecruit(fleet3));
     if (this.isBreak)
     {
      yield break;
     }
    }
    break;
   case 3:
   {
    // Status 3 fleets head to the nearest friendly planet unless already on it, and never run a
    // capture check here.
    BiasPoint point6 = this.NearestFriendPlanet(fleet3, true);
    if (fleet3.point != point6 && this.owner.CheckPoint(point6))
    {
     yield return base.StartCoroutine(this.owner.AIMoveTo(fleet3, point6));
    }
    yield return base.StartCoroutine(this.ICheckRecruit(fleet3));
    yield return base.StartCoroutine(this.ICheckAttack(fleet3));
    yield return base.StartCoroutine(this.ICheckStrategy(fleet3));
    if (this.isBreak)
    {
     yield break;
    }
    break;
   }
   case 7:
   {
    BiasPoint biasPoint = this.PoorestEnemyInRange(fleet3);
    // Status 7 fleets move to the poorest enemy point only when that cell has no planet. Otherwise
    // they pick a random reachable point, and with none they skip the checks.
    if (this.owner.CheckPoint(biasPoint) && this.owner.GetStrategyPoint(biasPoint).planet == null)
    {
     yield return base.StartCoroutine(this.owner.AIMoveTo(fleet3, biasPoint));
     yield return base.StartCoroutine(this.ICheckAttack(fleet3));
     yield return base.StartCoroutine(this.ICheckRecruit(fleet3));
    }
    else
    {
     List<BiasPoint> movePoints = this.owner.GetMovePoints(fleet3, true);
     if (movePoints.Count > 0)
     {
      // Random.Range with int bounds excludes the maximum, so any index from 0 to Count − 1 can be
      // picked.
      BiasPoint point7 = movePoints[UnityEngine.Random.Range(0, movePoints.Count)];
      yield return base.StartCoroutine(this.owner.AIMoveTo(fleet3, point7));
      yield return base.StartCoroutine(this.ICheckAttack(fleet3));
      yield return base.StartCoroutine(this.ICheckRecruit(fleet3));
     }
    }
    if (this.isBreak)
    {
     yield break;
    }
    break;
   }
   case 8:
   {
    // Status 8 fleets always aim at the point of their rebelPlanet.
    BiasPoint point8 = Informations.Instance.GetPlanet(fleet3.rebelPlanet).point;
    if (this.owner.CheckPoint(point8))
    {
     yield return base.StartCoroutine(this.owner.AIMoveTo(fleet3, point8));
    }
    yield return base.StartCoroutine(this.ICheckCapture(fleet3));
    yield return base.StartCoroutine(this.ICheckAttack(fleet3));
    yield return base.StartCoroutine(this.ICheckRecruit(fleet3));
    if (this.isBreak)
    {
     yield break;
    }
    break;
   }
   }
   // Runs only for a fleet that survived and still has its turn after the switch, including
   // factions whose status has no case.
   if (!this.isBreak && fleet3.lost == 0 && !fleet3.actOver)
   {
    this.AIRestFleet(fleet3);
   }
   // Runs for every fleet handed out, whichever case handled it.
   yield return base.StartCoroutine(this.ICheckStrategy(fleet3));
  }
  if (this.isBreak)
  {
   yield break;
  }
  bool flag3 = false;
  bool flag4 = false;
  // flag3 is set if any of the 24 policies has learned equal to 1, and flag4 the same for alien
  // studies, which are only looked at once alienUnlocked is set.
  for (int num3 = 0; num3 < 24; num3++)
  {
   if (faction.policyStatus[num3].learned == 1)
   {
    flag3 = true;
    break;
   }
  }
  if (faction.alienUnlocked)
  {
   int num4 = 0;
   while (num4 < 24)
   {
    if (faction.alienStudyStatus[num4].learned == 1)
    {
     flag4 = true;
     break;
    }
    num4++;
   }
  }
  if (faction.factionStatus == 1)
  {
   if (!flag3)
   {
    // A new random policy or alien study is started only when no entry is at 1. Status 2 factions
    // only start policies.
    List<int> ablePolicy = faction.GetAblePolicy(true);
    if (ablePolicy.Count > 0)
    {
     int index = UnityEngine.Random.Range(0, ablePolicy.Count);
     faction.StartPolicy(false, ablePolicy[index]);
    }
   }
   if (!flag4)
   {
    List<int> ableAlienTech = faction.GetAbleAlienTech(true);
    if (ableAlienTech.Count > 0)
    {
     int index2 = UnityEngine.Random.Range(0, ableAlienTech.Count);
     faction.StartPolicy(true, ableAlienTech[index2]);
    }
   }
  }
  else if (faction.factionStatus == 2 && !flag3)
  {
   List<int> ablePolicy2 = faction.GetAblePolicy(true);
   if (ablePolicy2.Count > 0)
   {
    int index3 = UnityEngine.Random.Range(0, ablePolicy2.Count);
    faction.StartPolicy(false, ablePolicy2[index3]);
   }
  }
  if (faction.factionStatus == 1 || faction.factionStatus == 3)
  {
   // Planets are handled from highest Value down, so gold spent on earlier planets is gone before
   // later ones are reached.
   List<int> list = this.PlanetTypeSort(faction);
   int count = list.Count;
   if (count > 0)
   {
    for (int num5 = 0; num5 < count; num5++)
    {
     Planet p = Informations.Instance.GetPlanet(list[num5]);
     // Only planets for which CheckSeige returns -1 are touched.
     if (this.owner.CheckSeige(p) == -1)
     {
      for (int num6 = 0; num6 < 9; num6++)
      {
       if (p.surfaceBuilding[num6] > 0)
       {
        Building building = Informations.Instance.GetBuilding(p.surfaceBuilding[num6]);
        int buidingRemoveCost = p.GetBuidingRemoveCost(building.id);
        // Buildings from another faction side are removed only if the planet's labourPoint covers
        // the removal cost, which is then subtracted. Buildings with factionSide 0 are kept.
        if (building.factionSide > 0 && building.factionSide != faction.factionSide && p.labourPoint >= buidingRemoveCost)
        {
         p.labourPoint -= buidingRemoveCost;
         p.surfaceBuilding[num6] = 0;
         p.surfaceBuildingLevel[num6] = 0;
        }
       }
      }
      for (int num7 = 0; num7 < 6; num7++)
      {
       if (p.surfaceDefense[num7] > 0)
       {
        Building building2 = Informations.Instance.GetBuilding(p.surfaceDefense[num7]);
        int buidingRemoveCost2 = p.GetBuidingRemoveCost(building2.id);
        if (building2.factionSide > 0 && building2.factionSide != faction.factionSide && p.labourPoint >= buidingRemoveCost2)
        {
         p.labourPoint -= buidingRemoveCost2;
         p.surfaceDefense[num7] = 0;
         p.surfaceDefense[num7] = 0;
        }
       }
      }
      // At most one new building per planet per month: the first free slot of the building's type
      // gets it, and flag5 stops the search.
      int fitBuild = this.GetFitBuild(p);
      if (fitBuild > 0)
      {
       Building building3 = Informations.Instance.GetBuilding(fitBuild);
       bool flag5 = false;
       for (int num8 = 0; num8 < 9; num8++)
       {
        // Type 1 uses the 9 surface slots, types 2 to 5 only slots 0 to 5 of their arrays. Any
        // other type places nothing, and the cost is taken from faction gold when it is placed.
        switch (building3.buildingType)
        {
        case 1:
         if (p.surfaceBuilding[num8] == 0)
         {
          p.surfaceBuilding[num8] = fitBuild;
          p.surfaceBuildingLevel[num8] = 1;
          faction.gold -= p.GetBuildingNewCost(fitBuild);
          flag5 = true;
         }
         break;
        case 2:
         if (num8 < 6 && p.surfaceDefense[num8] == 0)
         {
          p.surfaceDefense[num8] = fitBuild;
          faction.gold -= p.GetBuildingNewCost(fitBuild);
          flag5 = true;
         }
         break;
        case 3:
         if (num8 < 6 && p.orbitalBuilding[num8] == 0)
         {
          p.orbitalBuilding[num8] = fitBuild;
          p.orbitalBuildingLevel[num8] = 1;
          faction.gold -= p.GetBuildingNewCost(fitBuild);
          flag5 = true;
         }
         break;
        case 4:
         if (num8 < 6 && p.orbitalDefense[num8] == 0)
         {
          p.orbitalDefense[num8] = fitBuild;
          faction.gold -= p.GetBuildingNewCost(fitBuild);
          flag5 = true;
         }
         break;
        case 5:
         if (num8 < 6 && p.orbitalMine[num8] == 0)
         {
          p.orbitalMine[num8] = fitBuild;
          faction.gold -= p.GetBuildingNewCost(fitBuild);
          flag5 = true;
         }
         break;
        }
        if (flag5)
        {
         break;
        }
       }
      }
      // Runs on every unsieged planet, whether or not anything was built.
      p.AutoUpgrade();
     }
    }
   }
  }
  // Ark purchases need an Ark planet owned by this faction while faction 15 has status 4.
  if (Controller.arkPlanet > 0 && faction.planets.Contains(Controller.arkPlanet) && Informations.Instance.GetFaction(15).factionStatus == 4)
  {
   this.CheckArk(faction);
  }
  this.CheckSkillChip(faction);
  // A final level-up pass for fleets that aren't lost, so experience gained while acting can still
  // raise a star this month.
  if (faction.factionStatus >= 1 && faction.factionStatus <= 3)
  {
   for (int num9 = faction.fleets.Count - 1; num9 >= 0; num9--)
   {
    if (faction.fleets[num9].lost == 0)
    {
     Commander commander4 = Informations.Instance.GetCommander(faction.fleets[num9].commander);
     if (commander4.star < 10 && commander4.exp >= Informations.commanderStarTable[commander4.star])
     {
      commander4.AIGetLevelUp();
     }
    }
   }
  }
  yield break;
 }

 /// <summary>
 /// Each purchase has its own guard, and all three can happen in one call. Knowledge is bought only
 /// below 1000 learningPoint and when supply exceeds total upkeep plus its price.
 /// </summary>
 private void CheckArk(Faction fa)
 {
  if (fa.learningPoint < 1000 && !Controller.isArkKnowledgeSellOut && fa.supply > fa.TotalUpkeep() + fa.GetArkKnowledgeCost())
  {
   fa.BuyArkKnowledge();
  }
  if (fa.gold > fa.GetArkBlueprintCost() && !Controller.isArkBlueprintSellOut)
  {
   // A blueprint is bought only if one is set and the faction can't already build it as a fort or
   // a unit.
   if (Controller.arkBlueprint > 0 && !fa.buildableForts.Contains(Controller.arkBlueprint) && !fa.buildableUnits.Contains(Controller.arkBlueprint))
   {
    fa.BuyArkBlueprint();
   }
  }
  // A skill chip is bought only while Controller.arkSkillchip is above 20.
  if (fa.gold > fa.GetArkSkillchipCost() && !Controller.isArkSkillchipSellOut && Controller.arkSkillchip > 20)
  {
   fa.BuyArkSkillchip();
  }
 }

 /// <summary>
 /// Turns research points into chips and then fits chips into empty commander slots. Only status 1
 /// and 3 factions take part.
 /// </summary>
 private void CheckSkillChip(Faction fa)
 {
  if (fa.factionStatus == 1 || fa.factionStatus == 3)
  {
   // The threshold grows 20 per month up to 2000. Example: month 30 gives 600, and month 150 is
   // capped at 2000.
   int num = Mathf.Clamp(Controller.month * 20, 0, 2000);
   bool flag = true;
   bool flag2 = true;
   for (int i = 0; i < 24; i++)
   {
    if (fa.policyStatus[i].learned != 2)
    {
     flag = false;
    }
    if (fa.alienStudyStatus[i].learned != 2)
    {
     flag2 = false;
    }
   }
   // A chip is made when all 24 entries have learned equal to 2, whatever the point total, or when
   // the points exceed the threshold.
   if (flag || fa.learningPoint > num)
   {
    fa.MakeSkillChip();
   }
   if (flag2 || fa.alienKnowledge > num)
   {
    fa.MakeBioChip();
   }
   int j = 0;
   int count = fa.fleets.Count;
   while (j < count)
   {
    Commander commander = Informations.Instance.GetCommander(fa.fleets[j].commander);
    // Slot k opens once the commander's star reaches commanderChipTable[k], and only empty slots
    // (value 0) are filled.
    for (int k = 0; k < 6; k++)
    {
     if (commander.star >= Informations.commanderChipTable[k] && commander.skills[k] == 0)
     {
      // Half the time the scan starts at index 59 rather than 79, so chips at 60 to 79 are out of
      // reach in that pass.
      int num2 = 59;
      if (UnityEngine.Random.Range(0, 100) < 50)
      {
       num2 = 79;
      }
      // Scans from the highest index down and equips the first owned chip the commander doesn't
      // already carry. The chip id is the index plus one, and one chip is used up.
      for (int l = num2; l >= 0; l--)
      {
       if (fa.chips[l] > 0)
       {
        int num3 = l + 1;
        if (!commander.GetSoltChips().Contains(num3))
        {
         commander.skills[k] = num3;
         fa.chips[l]--;
         break;
        }
       }
      }
     }
    }
    j++;
   }
  }
 }

 /// <summary>
 /// Returns the faction's planet ids in descending Value by insertion. Strict &gt; places a planet
 /// after any of equal Value, so ties keep their order. An empty faction gives an empty list.
 /// </summary>
 private List<int> PlanetTypeSort(Faction faction)
 {
  List<int> list = new List<int>(faction.planets);
  List<int> list2 = new List<int>();
  if (faction.planets.Count > 0)
  {
   // The first planet seeds the sorted list, and each later planet is inserted before the first
   // lower-valued entry or appended at the end.
   list2.Add(list[0]);
   for (int i = 1; i < list.Count; i++)
   {
    Planet planet = Informations.Instance.GetPlanet(list[i]);
    bool flag = false;
    for (int j = 0; j < list2.Count; j++)
    {
     Planet planet2 = Informations.Instance.GetPlanet(list2[j]);
     if (planet.Value > planet2.Value)
     {
      list2.Insert(j, planet.id);
      flag = true;
      break;
     }
    }
    if (!flag)
    {
     list2.Add(planet.id);
    }
   }
  }
  return list2;
 }
}
