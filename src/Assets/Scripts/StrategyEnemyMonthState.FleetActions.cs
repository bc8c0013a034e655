/*
 * Runs an AI fleet's monthly actions as coroutines of the strategy state: refilling its roster,
 * picking an adjacent target to attack, and sieging the enemy planet it stands on. ICheckRecruit
 * fills gaps in the commander's 14-entry favourUnits list. The faction's status sets the source:
 * captured units, planet production, breeding, or recruitment without resource checks. Before
 * building, it calls CheckFactory to place production buildings. ICheckAttack scores adjacent
 * targets by defender power, adjusted for fleets nearby, and hands the lowest score to IAIAttack.
 * ICheckCapture picks an assault, bombing, nuclear or plague attack and sets fleet.actOver; at
 * zero defense it moves the planet to a new owner and then runs IFactionFallCheck on the old
 * owner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;
using UnityEngine.Events;

public partial class StrategyEnemyMonthState : StrategyState
{
    /// <summary>
    /// 检查AI舰队进行补充
    /// </summary>
    private IEnumerator ICheckRecruit(Fleet fleet)
    {
        // Runs one refill pass for an AI fleet. It yields a frame, after AIRestFleet, only when
        // something was recruited. factionStatus picks the source: statuses 1 and 3 use captured
        // units first and fall back to building at the planet the fleet stands on, status 2 builds
        // against the commander's breeding allowance, and statuses 7 and 8 recruit without
        // resource checks. Any other status value recruits nothing.
        Commander commander = Informations.Instance.GetCommander(fleet.commander);
        Faction faction = Informations.Instance.GetFaction(fleet.faction);
        bool editFlag = false;
        // A fleet that is lost, has already acted, or carries status 9 is skipped, so the
        // coroutine ends without yielding.
        if (fleet.lost == 0 && !fleet.actOver && !fleet.status.Contains(9))
        {
            switch (faction.factionStatus)
            {
                //主权国家根据拥有的发展条件和资源满足情况来补充
                case 1:
                case 3:
                    //看看捕获的兵
                    StrategyPoint recruitPoint = owner.GetStrategyPoint(fleet.point);
                    // Statuses 1 and 3 recruit only while the fleet sits on a planet owned by its
                    // own faction. Anywhere else this whole case does nothing, including the
                    // factory step.
                    if (recruitPoint.planet != null && recruitPoint.planet.faction == fleet.faction)
                    {

                        // Captured units are tried only when the commander's Military is at least
                        // 3 points above the fleet's TotalCost and the fleet is under FleetLimit.
                        // Example: Military 20 and TotalCost 18 leave 2, so this stage is skipped;
                        // production has the same threshold and will not run either.
                        if (faction.capturedUnits.Count > 0 && (commander.Military - fleet.TotalCost) >= 3 && fleet.units.Count < commander.FleetLimit)
                        {
                            //把自己身上的非旗舰兵种记录
                            List<Unit> units = new List<Unit>(fleet.units);
                            // Flagships are dropped from the working copy so they never satisfy a
                            // favoured type. The copy is used up during matching below, and
                            // fleet.units itself is left as it is.
                            for (int i = units.Count - 1; i >= 0; i--)
                            {
                                if (units[i].flagShip)
                                {
                                    units.RemoveAt(i);
                                }
                            }
                            //看看哪些优先兵种没有，依照顺序添加
                            List<int> favourableMold = new List<int>();
                            // Each of the 14 favourUnits entries is matched against one
                            // not-yet-matched unit of the same Type, so a repeated entry asks for
                            // a repeated unit. Example: fleet types [A, A, B] and favourites A, B,
                            // C, A, A give A matched, B matched, C missing, A matched, A missing,
                            // so favourableMold becomes [C, A] in favourUnits order.
                            for (int i = 0; i < 14; i++)
                            {
                                int favour = commander.favourUnits[i];
                                bool hasFavour = true;
                                for (int j = units.Count - 1; j >= 0; j--)
                                {
                                    if (units[j].Type == favour)
                                    {
                                        // Removing the matched unit stops it from also satisfying
                                        // a later entry of the same type.
                                        units.RemoveAt(j);
                                        hasFavour = false;
                                        break;
                                    }
                                }
                                if (hasFavour)
                                {
                                    favourableMold.Add(favour);
                                }
                            }
                            //遍历没有的兵种
                            if (favourableMold.Count > 0)
                            {
                                for (int i = 0; i < favourableMold.Count; i++)
                                {
                                    // Budget and size are rechecked before each missing type
                                    // because every recruit raises TotalCost and the unit count.
                                    // Once fewer than 3 points remain or FleetLimit is reached,
                                    // the rest of the list is dropped.
                                    if (commander.Military - fleet.TotalCost < 3 || fleet.units.Count >= commander.FleetLimit)
                                    {
                                        break;
                                    }
                                    // For one missing type, the captured stock is scanned from the
                                    // end and the index of the best fitting unit is kept. toNew
                                    // starts at 0 and the comparison is strict, so only positive
                                    // values are picked, and on equal values the first one found
                                    // (the higher index) stays. The only RemoveAt inside the scan
                                    // is followed by a break, so the saved index is still valid
                                    // when it is used.
                                    int toNew = 0;
                                    int toNewIndex = -1;
                                    //遍历捕获仓库看是否有好兵
                                    for (int capIndex = faction.capturedUnits.Count - 1; capIndex >= 0; capIndex--)
                                    {
                                        UnitTypeData moldData = Informations.Instance.GetUnitTypeData(faction.capturedUnits[capIndex].id);
                                        int theIndex = capIndex;
                                        // A captured unit fits when its type matches the missing
                                        // type and its cost still fits within Military. Gold and
                                        // supply are not checked for captured units.
                                        if (moldData.type == favourableMold[i] && fleet.TotalCost + moldData.cost <= commander.Military)
                                        {
                                            // 如果有数量限制，检查是否已到达限制
                                            bool canRecruit = true;
                                            // A limit above 0 caps how many units of this exact
                                            // mold the fleet may hold; a limit of 0 or less means
                                            // no cap. Example: limit 2 with two units of this mold
                                            // already aboard rejects a third.
                                            if (moldData.limit > 0)
                                            {
                                                int count = 0;
                                                foreach (Unit unit in fleet.units)
                                                {
                                                    if (unit.Mold == moldData.id)
                                                    {
                                                        count++;
                                                    }
                                                }
                                                if (count >= moldData.limit)
                                                {
                                                    canRecruit = false;
                                                }
                                            }
                                            if (canRecruit)
                                            {
                                                //如果有最爱，招募最爱，并且退出
                                                if (commander.mostFaveourUnit > 0 && moldData.id == commander.mostFaveourUnit)
                                                {
                                                    // The commander's mostFaveourUnit is taken at once,
                                                    // keeping the captured unit's exp, and the scan
                                                    // stops. toNewIndex is reset so the best-value add
                                                    // below does not also fire for this type.
                                                    fleet.units.Add(new Unit(moldData.id, faction.capturedUnits[theIndex].exp, fleet));
                                                    faction.capturedUnits.RemoveAt(theIndex);
                                                    editFlag = true;
                                                    toNewIndex = -1;
                                                    break;
                                                }
                                                else
                                                {
                                                    if (moldData.value > toNew)
                                                    {
                                                        toNew = moldData.value;
                                                        toNewIndex = theIndex;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    if (toNewIndex >= 0)
                                    {
                                        // The best-value captured unit for this type joins the
                                        // fleet with its exp and leaves the faction's stock, so it
                                        // cannot be picked again for a later type.
                                        fleet.units.Add(new Unit(faction.capturedUnits[toNewIndex].id, faction.capturedUnits[toNewIndex].exp, fleet));
                                        faction.capturedUnits.RemoveAt(toNewIndex);
                                        editFlag = true;
                                    }
                                }
                            }
                        }
                        //没有补充成功，看看生产兵
                        if (!editFlag)
                        {
                            // This runs only when no captured unit was added. CheckFactory is
                            // called before the capacity test, so the test reads the planet after
                            // any slot it filled. At least 3 points of spare ship or arm
                            // production capacity are needed to go on.
                            CheckFactory(recruitPoint.planet.id);
                            if (recruitPoint.planet.ShipProductionMax - recruitPoint.planet.shipProduced >= 3 || recruitPoint.planet.ArmProductionMax - recruitPoint.planet.armProduced >= 3)
                            {
                                // Building also needs the Military margin, room under FleetLimit,
                                // and CheckSupply and CheckGold to pass for the faction. All four
                                // are rechecked before each missing type below because every build
                                // spends resources.
                                if ((commander.Military - fleet.TotalCost) >= 3 && fleet.units.Count < commander.FleetLimit && CheckSupply(fleet.faction) && CheckGold(fleet.faction))
                                {
                                    //把自己身上的非旗舰兵种记录
                                    List<Unit> units = new List<Unit>(fleet.units);
                                    for (int i = units.Count - 1; i >= 0; i--)
                                    {
                                        if (units[i].flagShip)
                                        {
                                            units.RemoveAt(i);
                                        }
                                    }
                                    //看看哪些优先兵种没有，依照顺序添加
                                    List<int> favourableMold = new List<int>();
                                    for (int i = 0; i < 14; i++)
                                    {
                                        int favour = commander.favourUnits[i];
                                        bool hasFavour = true;
                                        for (int j = units.Count - 1; j >= 0; j--)
                                        {
                                            if (units[j].Type == favour)
                                            {
                                                units.RemoveAt(j);
                                                hasFavour = false;
                                                break;
                                            }
                                        }
                                        if (hasFavour)
                                        {
                                            favourableMold.Add(favour);
                                        }
                                    }
                                    //遍历没有的兵种
                                    if (favourableMold.Count > 0)
                                    {
                                        for (int i = 0; i < favourableMold.Count; i++)
                                        {
                                            if ((commander.Military - fleet.TotalCost < 3) || fleet.units.Count >= commander.FleetLimit || !CheckSupply(fleet.faction) || !CheckGold(fleet.faction))
                                            {
                                                break;
                                            }
                                            int toNew = 0;
                                            int toNewMold = 0;
                                            // Buildable molds are walked in list order, and the
                                            // highest-value one that fits is kept; ties keep the
                                            // earlier entry. A mold must match the missing type,
                                            // be affordable in faction gold and supply as priced
                                            // for this fleet by BuildGold and BuildSupply, and fit
                                            // within Military.
                                            for (int buildIndex = 0; buildIndex < faction.buildableUnits.Count; buildIndex++)
                                            {
                                                UnitTypeData moldData = Informations.Instance.GetUnitTypeData(faction.buildableUnits[buildIndex]);
                                                if (moldData.type == favourableMold[i] && faction.gold >= moldData.BuildGold(fleet)
                                                    && faction.supply >= moldData.BuildSupply(fleet) && fleet.TotalCost + moldData.cost <= commander.Military)
                                                {
                                                    // 如果有数量限制，检查是否已到达限制
                                                    bool canRecruit = true;
                                                    if (moldData.limit > 0)
                                                    {
                                                        int count = 0;
                                                        foreach (Unit unit in fleet.units)
                                                        {
                                                            if (unit.Mold == moldData.id)
                                                            {
                                                                count++;
                                                            }
                                                        }
                                                        if (count >= moldData.limit)
                                                        {
                                                            canRecruit = false;
                                                        }
                                                    }
                                                    // Kind 1 molds draw on the planet's remaining ship
                                                    // capacity and kind 2 on its arm capacity, and that
                                                    // remainder must cover the mold's cost. Example:
                                                    // ShipProductionMax 10 with shipProduced 8 leaves 2,
                                                    // so a kind 1 mold costing 4 is rejected even if the
                                                    // entry test passed on arm capacity.
                                                    if (moldData.kind == 1 && recruitPoint.planet.ShipProductionMax - recruitPoint.planet.shipProduced < moldData.cost)
                                                    {
                                                        canRecruit = false;
                                                    }
                                                    else if (moldData.kind == 2 && recruitPoint.planet.ArmProductionMax - recruitPoint.planet.armProduced < moldData.cost)
                                                    {
                                                        canRecruit = false;
                                                    }
                                                    if (canRecruit)
                                                    {
                                                        //如果有最爱，招募最爱，并且退出
                                                        if (commander.mostFaveourUnit > 0 && moldData.id == commander.mostFaveourUnit)
                                                        {
                                                            // RecruitUnit gets only the mold id. The planet's
                                                            // produced counter is raised here by the mold cost,
                                                            // so later recruits in this pass see less capacity.
                                                            fleet.RecruitUnit(commander.mostFaveourUnit);
                                                            editFlag = true;
                                                            if (moldData.kind == 1)
                                                            {
                                                                recruitPoint.planet.shipProduced += moldData.cost;
                                                            }
                                                            else if (moldData.kind == 2)
                                                            {
                                                                recruitPoint.planet.armProduced += moldData.cost;
                                                            }
                                                            toNewMold = 0;
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            if (moldData.value > toNew)
                                                            {
                                                                toNew = moldData.value;
                                                                toNewMold = moldData.id;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // toNewMold stays 0 when nothing fit or when the
                                            // favourite was already built, so at most one unit is
                                            // added per missing type.
                                            if (toNewMold > 0)
                                            {
                                                fleet.RecruitUnit(toNewMold);
                                                editFlag = true;
                                                // The cost charged against capacity comes from the
                                                // chosen mold's type data, which matches the
                                                // per-mold capacity test above.
                                                UnitTypeData toNewMoldData = Informations.Instance.GetUnitTypeData(toNewMold);
                                                if (toNewMoldData.kind == 1)
                                                {
                                                    recruitPoint.planet.shipProduced += toNewMoldData.cost;
                                                }
                                                else if (toNewMoldData.kind == 2)
                                                {
                                                    recruitPoint.planet.armProduced += toNewMoldData.cost;
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }

                    }
                    break;
                //领会国根据拥有的繁殖力来补充
                case 2:
                    // Status 2 recruits only with the Military margin, room under FleetLimit,
                    // CheckGene passing, and at least 3 points of the commander's breeding not yet
                    // used by this fleet. Each mold below still has to be affordable in faction
                    // gold and supply.
                    if ((commander.Military - fleet.TotalCost) >= 3 && fleet.units.Count < commander.FleetLimit && CheckGene(fleet.faction) && (commander.breeding - fleet.breedingUsed >= 3))
                    {
                        //把自己身上的非旗舰兵种记录
                        List<Unit> units = new List<Unit>(fleet.units);
                        for (int i = units.Count - 1; i >= 0; i--)
                        {
                            if (units[i].flagShip)
                            {
                                units.RemoveAt(i);
                            }
                        }
                        //看看哪些优先兵种没有，依照顺序添加
                        List<int> favourableMold = new List<int>();
                        for (int i = 0; i < 14; i++)
                        {
                            int favour = commander.favourUnits[i];
                            bool hasFavour = true;
                            for (int j = units.Count - 1; j >= 0; j--)
                            {
                                if (units[j].Type == favour)
                                {
                                    units.RemoveAt(j);
                                    hasFavour = false;
                                    break;
                                }
                            }
                            if (hasFavour)
                            {
                                favourableMold.Add(favour);
                            }
                        }
                        //遍历没有的兵种
                        if (favourableMold.Count > 0)
                        {
                            for (int i = 0; i < favourableMold.Count; i++)
                            {
                                // CheckGene is rechecked for each missing type; breeding is tested
                                // per mold instead of here.
                                if ((commander.Military - fleet.TotalCost < 3) || fleet.units.Count >= commander.FleetLimit || !CheckGene(fleet.faction))
                                {
                                    break;
                                }
                                int toNew = 0;
                                int toNewMold = 0;
                                for (int buildIndex = 0; buildIndex < faction.buildableUnits.Count; buildIndex++)
                                {
                                    UnitTypeData moldData = Informations.Instance.GetUnitTypeData(faction.buildableUnits[buildIndex]);
                                    if (moldData.type == favourableMold[i] && faction.gold >= moldData.BuildGold(fleet) && faction.supply >= moldData.BuildSupply(fleet)
                                        && fleet.TotalCost + moldData.cost <= commander.Military)
                                    {
                                        // 如果有数量限制，检查是否已到达限制
                                        bool canRecruit = true;
                                        if (moldData.limit > 0)
                                        {
                                            int count = 0;
                                            foreach (Unit unit in fleet.units)
                                            {
                                                if (unit.Mold == moldData.id)
                                                {
                                                    count++;
                                                }
                                            }
                                            if (count >= moldData.limit)
                                            {
                                                canRecruit = false;
                                            }
                                        }

                                        // Each mold's cost must fit in the breeding left, which is
                                        // commander.breeding minus fleet.breedingUsed. Example:
                                        // breeding 20 with breedingUsed 15 leaves 5, so a mold
                                        // costing 6 is rejected.
                                        if ((commander.breeding - fleet.breedingUsed < moldData.cost))
                                        {
                                            canRecruit = false;
                                        }
                                        if (canRecruit)
                                        {
                                            //如果有最爱，招募最爱，并且退出
                                            if (commander.mostFaveourUnit > 0 && moldData.id == commander.mostFaveourUnit)
                                            {
                                                fleet.RecruitUnit(commander.mostFaveourUnit);
                                                editFlag = true;
                                                toNewMold = 0;
                                                // breedingUsed grows by the recruited mold's cost in
                                                // both the favourite path and the best-value path.
                                                // Both the 3-point entry test and the per-mold test
                                                // read this value.
                                                fleet.breedingUsed += moldData.cost;
                                                break;
                                            }
                                            else
                                            {
                                                if (moldData.value > toNew)
                                                {
                                                    toNew = moldData.value;
                                                    toNewMold = moldData.id;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (toNewMold > 0)
                                {
                                    fleet.RecruitUnit(toNewMold);
                                    editFlag = true;
                                    fleet.breedingUsed += Informations.Instance.GetUnitTypeData(toNewMold).cost;
                                }
                            }
                        }

                    }
                    break;
                //星盗或者海盗，不管财产，直接补充
                case 7:
                case 8:
                    // Statuses 7 and 8 skip the gold, supply, production and breeding checks and
                    // need only the Military margin and room under FleetLimit.
                    if ((commander.Military - fleet.TotalCost) >= 3 && fleet.units.Count < commander.FleetLimit)
                    {
                        //把自己身上的非旗舰兵种记录
                        List<Unit> units = new List<Unit>(fleet.units);
                        for (int i = units.Count - 1; i >= 0; i--)
                        {
                            if (units[i].flagShip)
                            {
                                units.RemoveAt(i);
                            }
                        }
                        //看看哪些优先兵种没有，依照顺序添加
                        List<int> favourableMold = new List<int>();
                        for (int i = 0; i < 14; i++)
                        {
                            int favour = commander.favourUnits[i];
                            bool hasFavour = true;
                            for (int j = units.Count - 1; j >= 0; j--)
                            {
                                if (units[j].Type == favour)
                                {
                                    units.RemoveAt(j);
                                    hasFavour = false;
                                    break;
                                }
                            }
                            if (hasFavour)
                            {
                                favourableMold.Add(favour);
                            }
                        }
                        //遍历没有的兵种
                        if (favourableMold.Count > 0)
                        {
                            for (int i = 0; i < favourableMold.Count; i++)
                            {
                                // Testing editFlag here ends the loop after the first recruit, so
                                // these statuses add at most one unit per call even when several
                                // types are missing.
                                if (editFlag || (commander.Military - fleet.TotalCost < 3) || fleet.units.Count >= commander.FleetLimit)
                                {
                                    break;
                                }
                                int toNew = 0;
                                int toNewMold = 0;
                                for (int buildIndex = 0; buildIndex < faction.buildableUnits.Count; buildIndex++)
                                {
                                    UnitTypeData moldData = Informations.Instance.GetUnitTypeData(faction.buildableUnits[buildIndex]);
                                    if (moldData.type == favourableMold[i]
                                        && fleet.TotalCost + moldData.cost <= commander.Military)
                                    {
                                        // 如果有数量限制，检查是否已到达限制
                                        bool canRecruit = true;
                                        if (moldData.limit > 0)
                                        {
                                            int count = 0;
                                            foreach (Unit unit in fleet.units)
                                            {
                                                if (unit.Mold == moldData.id)
                                                {
                                                    count++;
                                                }
                                            }
                                            if (count >= moldData.limit)
                                            {
                                                canRecruit = false;
                                            }
                                        }
                                        if (canRecruit)
                                        {
                                            //如果有最爱，招募最爱，并且退出
                                            if (commander.mostFaveourUnit > 0 && moldData.id == commander.mostFaveourUnit)
                                            {
                                                fleet.RecruitUnit(commander.mostFaveourUnit,false);
                                                editFlag = true;
                                                toNewMold = 0;
                                                break;
                                            }
                                            else
                                            {
                                                if (moldData.value > toNew)
                                                {
                                                    toNew = moldData.value;
                                                    toNewMold = moldData.id;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (toNewMold > 0)
                                {
                                    fleet.RecruitUnit(toNewMold,false);
                                    editFlag = true;
                                }
                            }
                        }

                    }
                    break;
            }
            // A yield happens only after a change. A pass that recruited nothing finishes without
            // waiting a frame.
            if (editFlag)
            {
                AIRestFleet(fleet);
                yield return 0;
            }
        }
    }
    /// <summary>
    /// 检查补充的时候造船厂情况
    /// </summary>
    private void CheckFactory(int planetId)
    {
        // Makes sure the planet has at least one orbital slot holding 1 and one holding 2, the
        // values that set hasShip and hasArm. A missing one goes into the first empty slot (value
        // 0) at level 1, paid for with GetBuildingNewCost of that value in faction gold. If no
        // slot is empty, the first slot holding 3 is replaced, which also costs
        // GetBuidingRemoveCost(3) in labour points. Both routes require the gold and CheckGold for
        // the planet's faction.
        Planet planet = Informations.Instance.GetPlanet(planetId);
        Faction faction = Informations.Instance.GetFaction(planet.faction);
        bool hasShip = false;
        bool hasArm = false;
        // All 6 orbital slots are scanned; one matching slot anywhere is enough.
        for (int i = 0; i < 6; i++)
        {
            if (planet.orbitalBuilding[i] == 1)
            {
                hasShip = true;
            }
            else if (planet.orbitalBuilding[i] == 2)
            {
                hasArm = true;
            }
        }
        if (!hasShip)
        {
            // The value 1 building is handled first. When only one empty slot exists it takes that
            // slot, and the value 2 building must fall back to replacing a value 3 slot.
            if (faction.gold >= planet.GetBuildingNewCost(1) && CheckGold(planet.faction))
            {
                for (int i = 0; i < 6; i++)
                {
                    if (planet.orbitalBuilding[i] == 0)
                    {
                        planet.orbitalBuilding[i] = 1;
                        planet.orbitalBuildingLevel[i] = 1;
                        faction.gold -= planet.GetBuildingNewCost(1);
                        hasShip = true;
                        break;
                    }
                }
                if (!hasShip)
                {
                    // Replacing a slot needs enough labour points to cover the removal cost; gold
                    // was already checked above. Example: labourPoint 50 against a removal cost of
                    // 60 leaves the planet without this building this time.
                    if (planet.labourPoint >= planet.GetBuidingRemoveCost(3))
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            if (planet.orbitalBuilding[i] == 3)
                            {
                                planet.orbitalBuilding[i] = 1;
                                planet.orbitalBuildingLevel[i] = 1;
                                planet.labourPoint -= planet.GetBuidingRemoveCost(3);
                                faction.gold -= planet.GetBuildingNewCost(1);
                                hasShip = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        if (!hasArm)
        {
            // Gold is read again here, so money spent on the value 1 building above can leave too
            // little for this one.
            if (faction.gold >= planet.GetBuildingNewCost(2) && CheckGold(planet.faction))
            {
                for (int i = 0; i < 6; i++)
                {
                    if (planet.orbitalBuilding[i] == 0)
                    {
                        planet.orbitalBuilding[i] = 2;
                        planet.orbitalBuildingLevel[i] = 1;
                        faction.gold -= planet.GetBuildingNewCost(2);
                        hasArm = true;
                        break;
                    }
                }
                if (!hasArm)
                {
                    if (planet.labourPoint >= planet.GetBuidingRemoveCost(3))
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            if (planet.orbitalBuilding[i] == 3)
                            {
                                planet.orbitalBuilding[i] = 2;
                                planet.orbitalBuildingLevel[i] = 1;
                                planet.labourPoint -= planet.GetBuidingRemoveCost(3);
                                faction.gold -= planet.GetBuildingNewCost(2);
                                hasArm = true;
                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    private void RemoveTalkListeners()
    {
        // Every listener is removed from the dialogue's check, ok and cancel buttons and from each
        // reinforce button, so handlers added afterwards do not run alongside earlier ones. An
        // empty reinforceButtons list is skipped.
        owner.dialogueCtrl.checkButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.okButton.onClick.RemoveAllListeners();
        owner.dialogueCtrl.cancelButton.onClick.RemoveAllListeners();
        if (owner.dialogueCtrl.reinforceButtons.Count > 0)
        {
            for (int i = owner.dialogueCtrl.reinforceButtons.Count - 1; i >= 0; i--)
            {
                owner.dialogueCtrl.reinforceButtons[i].onClick.RemoveAllListeners();
            }
        }
    }

    private IEnumerator ICheckAttack(Fleet fleet)
    {
        // Only a fleet that is not lost, has not acted, and carries neither status 5 nor status 9
        // looks for a target.
        if (fleet.lost == 0 && !fleet.actOver && !fleet.status.Contains(5) && !fleet.status.Contains(9))
        {

            // Candidates are points within radius 1 of the fleet. A point qualifies if it holds an
            // enemy fleet, or if it holds no fleet but an enemy planet with a fort. An enemy
            // planet without a fort is never a target here.
            List<BiasPoint> inCircle = owner.GetCircle(fleet.point, 1, false);
            List<BiasPoint> canAttack = new List<BiasPoint>();
            Faction faction = Informations.Instance.GetFaction(fleet.faction);
            if (inCircle.Count > 0)
            {
                for (int i = inCircle.Count - 1; i >= 0; i--)
                {
                    StrategyPoint attackPoint = owner.GetStrategyPoint(inCircle[i]);
                    if ((attackPoint.fleet != null && fleet.CheckEnemyFleet(attackPoint.fleet)) || (attackPoint.fleet == null && attackPoint.planet != null && fleet.CheckEnemyPlanet(attackPoint.planet) && attackPoint.planet.HasFort()))
                    {
                        canAttack.Add(inCircle[i]);
                    }
                }
                if (canAttack.Count > 0)
                {
                    // Each candidate gets a score, and the lowest wins. The score adds the enemy
                    // fleet's TotalPower, the power of each occupied orbital defense, and the
                    // strongest defender-side fleet within radius 4 of the target. It then
                    // subtracts the summed TotalPower of attacker-side fleets in that circle.
                    // Example: enemy fleet 5000, defenses 2000 and strongest nearby defender 3000,
                    // minus friendly support 4000, give a score of 6000.
                    int theSmallestHeild = 100000;
                    BiasPoint theSmallestHeildPoint = new BiasPoint(-1, -1);
                    for (int i = 0; i < canAttack.Count; i++)
                    {
                        StrategyPoint attackPoint = owner.GetStrategyPoint(canAttack[i]);
                        int heildFaction = 0;
                        int heild = 0;
                        // When an enemy fleet and a fortified enemy planet share the point, both
                        // add to the score, and heildFaction ends up as the planet's faction.
                        if (attackPoint.fleet != null && fleet.CheckEnemyFleet(attackPoint.fleet))
                        {
                            heild += attackPoint.fleet.TotalPower;
                            heildFaction = attackPoint.fleet.faction;
                        }
                        if (attackPoint.planet != null && attackPoint.planet.HasFort() && fleet.CheckEnemyPlanet(attackPoint.planet))
                        {
                            for (int j = 0; j < 6; j++)
                            {
                                if (attackPoint.planet.orbitalDefense[j] > 0)
                                {
                                    // Each orbital defense slot holds a building id, and the unit
                                    // type of that building supplies the power added.
                                    heild += Informations.Instance.GetUnitTypeData(Informations.Instance.GetBuilding(attackPoint.planet.orbitalDefense[j]).unit).power;
                                }
                            }
                            heildFaction = attackPoint.planet.faction;
                        }
                        // With heildFaction 0, the nearby-fleet adjustment is skipped and only the
                        // raw defender power counts.
                        if (heildFaction > 0)
                        {
                            Faction heildFactionData = Informations.Instance.GetFaction(heildFaction);
                            int heildAmount = 0;
                            int attackAmount = 0;
                            List<BiasPoint> circle = owner.GetCircle(canAttack[i], 4, false);
                            // The attacker's own point is removed so that its own power is not
                            // counted as support.
                            circle.Remove(fleet.point);
                            for (int j = circle.Count - 1; j >= 0; j--)
                            {
                                if (owner.GetStrategyPoint(circle[j]).fleet != null)
                                {
                                    Fleet fleet1 = owner.GetStrategyPoint(circle[j]).fleet;
                                    // Support sums every nearby fleet that is of the attacker's
                                    // faction, that is a friend of the attacker but not of the
                                    // defender, or that passes CheckFromFleet on the attacker.
                                    if (fleet1.faction == fleet.faction || ((!heildFactionData.CheckFriend(fleet1.faction)) && faction.CheckFriend(fleet1.faction)) || fleet.CheckFromFleet(fleet1))
                                    {
                                        int heildPower = fleet1.TotalPower;
                                        heildAmount += heildPower;
                                    }
                                    // Defender reinforcement counts only the largest single fleet,
                                    // not a sum. That fleet must be of the defender's faction, be
                                    // a defender friend not friendly to the attacker, or pass
                                    // CheckFromFleet on the defending fleet.
                                    if (fleet1.faction == heildFaction || ((heildFactionData.CheckFriend(fleet1.faction)) && !faction.CheckFriend(fleet1.faction)) || (attackPoint.fleet != null && attackPoint.fleet.CheckFromFleet(fleet1)))
                                    {
                                        int heildPower = fleet1.TotalPower;
                                        if (heildPower > attackAmount)
                                        {
                                            attackAmount = heildPower;
                                        }
                                    }
                                }
                            }
                            heild += attackAmount;
                            heild -= heildAmount;
                        }
                        if (heild < theSmallestHeild)
                        {
                            theSmallestHeild = heild;
                            theSmallestHeildPoint = canAttack[i];
                        }
                    }
                    // The fleet attacks when its TotalPower is at least 70% of the lowest score.
                    // Example: a score of 6000 needs 4200, and a score of 0 or below passes for
                    // any power of 0 or more.
                    if (fleet.TotalPower >= theSmallestHeild * 0.7)
                    {
                        yield return StartCoroutine(IAIAttack(fleet, theSmallestHeildPoint));
                    }
                }
            }
        }
    }

    public IEnumerator ICheckCapture(Fleet fleet)
    {
        // Runs only for a fleet that is not lost and has not acted, standing on a planet that is
        // not wasteland and that CheckEnemyPlanet reports as enemy. Otherwise nothing happens and
        // the fleet keeps its action.
        if (fleet.lost == 0 && !fleet.actOver && owner.GetStrategyPoint(fleet.point).planet != null && !owner.GetStrategyPoint(fleet.point).planet.isWasteland)
        {
            Planet planet = owner.GetStrategyPoint(fleet.point).planet;
            Faction faction = Informations.Instance.GetFaction(fleet.faction);
            Commander co = Informations.Instance.GetCommander(fleet.commander);
            if (fleet.CheckEnemyPlanet(planet))
            {
                string planetName = LanguageCollect.Instance.GetMenuName(planet.name);
                string factionName = LanguageCollect.Instance.GetMenuName(faction.name);
                Faction player = Informations.Instance.GetFaction(Controller.playFaction);
                // When the target belongs to the player, the camera moves to the planet and the
                // counsellor announces the attack before any damage is applied.
                if (planet.faction == Controller.playFaction)
                {
                    string speak = LanguageCollect.Instance.GetMenuName(187, LanguageCollect.Instance.GetMenuName(player.leaderTitle), factionName, LanguageCollect.Instance.GetMenuName(co.name), planetName);
                    yield return StartCoroutine(owner.MoveCam(owner.PointtoPos(planet.point)));
                    yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), speak, true));
                }
                // oldDefense is saved before the attack so that DefenseAnim can animate from the
                // old value to the new one.
                int oldDefense = planet.defense;
                // The attack mode is chosen in order. Assault is used if its result alone reaches
                // the current defense, otherwise bombing if that does. Failing both, the fleet
                // uses a nuclear strike if it has Nuclear, else plague if it has Plague. Otherwise
                // it picks between assault and bombing, with assault weighted by 1.5.
                if (planet.defense <= planet.GetAssaultResult(fleet))
                {
                    planet.Asault(fleet);
                    if (planet.faction == Controller.playFaction)
                    {
                        SoundController.Instance.PlaySound("Effect/Siege/assault");
                        yield return StartCoroutine(planet.controller.DefenseAnim(oldDefense, planet.defense));
                    }
                }
                else if (planet.defense <= planet.GetBombingResult(fleet))
                {
                    // One building is lost per full 100 points of bombing result, plus one, capped
                    // at the number of occupied surface buildings (9 slots) and surface defenses
                    // (6 slots). Example: bombing 350 gives 4, but a planet with only 2 of those
                    // occupied loses 2. The builds list is used only for its count.
                    int destroyedAmount = (planet.GetBombingResult(fleet) / 100) + 1;

                    List<int> builds = new List<int>();
                    for (int i = 0; i < 9; i++)
                    {
                        if (planet.surfaceBuilding[i] > 0)
                        {
                            int index = i;
                            builds.Add(index);
                        }
                    }
                    for (int i = 0; i < 6; i++)
                    {
                        if (planet.surfaceDefense[i] > 0)
                        {
                            int index = i + 6;
                            builds.Add(index);
                        }
                    }
                    if (destroyedAmount > builds.Count)
                    {
                        destroyedAmount = builds.Count;
                    }
                    // Bombing is applied first, then SurfaceDestory runs once per building to
                    // remove. This branch does not keep the returned ids.
                    planet.Bombing(fleet);
                    for (int i = 0; i < destroyedAmount; i++)
                    {
                        planet.SurfaceDestory();
                    }
                    if (planet.faction == Controller.playFaction)
                    {
                        SoundController.Instance.PlaySound("Effect/Siege/bombling");
                        yield return StartCoroutine(planet.controller.DefenseAnim(oldDefense, planet.defense));
                    }
                }
                else if (fleet.Nuclear)//核弹
                {
                    planet.Nuclear(fleet);
                    if (planet.faction == Controller.playFaction)
                    {
                        SoundController.Instance.PlaySound("Effect/Siege/nuclearBomb");
                        yield return StartCoroutine(planet.controller.DefenseAnim(oldDefense, planet.defense));
                    }
                    // The nuclear and plague events are shown whichever faction owns the planet,
                    // after the player-only animation.
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(201, factionName, planetName), true));
                }
                else if (fleet.Plague)//生化弹
                {
                    planet.Plague(fleet);
                    if (planet.faction == Controller.playFaction)
                    {
                        SoundController.Instance.PlaySound("Effect/Siege/plague");
                        yield return StartCoroutine(planet.controller.DefenseAnim(oldDefense, planet.defense));
                    }
                    yield return StartCoroutine(owner.dialogueCtrl.EventShort(LanguageCollect.Instance.GetMenuName(202, factionName, planetName), true));
                }
                else
                {
                    // Example: assault 400 times 1.5 is 600, below a bombing result of 700, so
                    // bombing is chosen. At assault 500 the weighted value is 750, and assault
                    // wins, as it also does on a tie.
                    if (planet.GetAssaultResult(fleet) * 1.5 >= planet.GetBombingResult(fleet))
                    {
                        planet.Asault(fleet);
                        if (planet.faction == Controller.playFaction)
                        {
                            SoundController.Instance.PlaySound("Effect/Siege/assault");
                            yield return StartCoroutine(planet.controller.DefenseAnim(oldDefense, planet.defense));
                        }
                    }
                    else
                    {
                        int destroyedAmount = (planet.GetBombingResult(fleet) / 100) + 1;

                        List<int> builds = new List<int>();
                        for (int i = 0; i < 9; i++)
                        {
                            if (planet.surfaceBuilding[i] > 0)
                            {
                                int index = i;
                                builds.Add(index);
                            }
                        }
                        for (int i = 0; i < 6; i++)
                        {
                            if (planet.surfaceDefense[i] > 0)
                            {
                                int index = i + 6;
                                builds.Add(index);
                            }
                        }
                        if (destroyedAmount > builds.Count)
                        {
                            destroyedAmount = builds.Count;
                        }
                        planet.Bombing(fleet);
                        // The ids returned by SurfaceDestory are kept here so the player can be
                        // told what was lost.
                        List<int> buildingDestroyed = new List<int>();
                        for (int i = 0; i < destroyedAmount; i++)
                        {
                            buildingDestroyed.Add(planet.SurfaceDestory());
                        }
                        if (planet.faction == Controller.playFaction)
                        {
                            SoundController.Instance.PlaySound("Effect/Siege/bombling");
                            yield return StartCoroutine(planet.controller.DefenseAnim(oldDefense, planet.defense));
                            // The loss report appears only when the planet still has defense above
                            // 0 and at least one building fell.
                            if (planet.defense > 0 && buildingDestroyed.Count > 0)
                            {
                                string speak = LanguageCollect.Instance.GetMenuName(3932, planetName) + "\r\n";
                                // Building names are appended from last to first, each followed by
                                // a space, after the header line.
                                for (int i = buildingDestroyed.Count - 1; i >= 0; i--)
                                {
                                    speak += LanguageCollect.Instance.GetMenuName(Informations.Instance.GetBuilding(buildingDestroyed[i]).name);
                                    speak += " ";
                                }
                                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), speak, true));
                            }
                        }
                    }
                }
                // Whatever the outcome, the planet display is refreshed and the fleet's action is
                // spent, so a siege ends the fleet's turn even when the planet holds.
                planet.controller.Show();
                fleet.actOver = true;
                fleet.controller.CheckActOver();
                // At defense 0 or below the planet changes hands. It is first taken off the old
                // faction's planet list, and the capturing faction's status decides where it goes.
                if (planet.defense <= 0)//占领行星
                {
                    int oldFaction = planet.faction;
                    Faction oldFactionData = Informations.Instance.GetFaction(oldFaction);//占领前行星所属国家数据
                    oldFactionData.planets.Remove(planet.id);//从占领前国家所属行星中删除
                    if (faction.factionStatus == 2)//占领的国家为虚无国家时，该国家灭亡
                    {
                        //值
                        int lifeGene = (int)(planet.Value * 0.3) + planet.planetType * 300;
                        planet.faction = 0;
                        planet.resistance = 0;
                        planet.labourPoint = 0;
                        planet.isWasteland = true;
                        //计算繁殖力加成
                        double geneBouns = 1;
                        List<Policy> policies = faction.GetAvailablePolicys();
                        if (policies.Count > 0)
                        {
                            for (int i = policies.Count - 1; i >= 0; i--)
                            {
                                if (policies[i].effectType == 143)
                                {
                                    geneBouns += 0.01 * policies[i].parameter1;
                                }
                            }
                        }
                        lifeGene = (int)(lifeGene * geneBouns);
                        faction.lifeGene += lifeGene;
                        // All orbital, surface and defense slots are emptied and the orbital and
                        // surface building levels reset, so the wasteland keeps no buildings.
                        for (int i = 0; i < 6; i++)
                        {
                            if (planet.surfaceDefense[i] > 0)
                            {
                                planet.surfaceDefense[i] = 0;
                            }
                            if (planet.orbitalBuilding[i] > 0)
                            {
                                planet.orbitalBuilding[i] = 0;
                            }
                            planet.orbitalBuildingLevel[i] = 0;
                            if (planet.orbitalDefense[i] > 0)
                            {
                                planet.orbitalDefense[i] = 0;
                            }
                        }
                        for (int i = 0; i < 9; i++)
                        {
                            if (planet.surfaceBuilding[i] > 0)
                            {
                                planet.surfaceBuilding[i] = 0;
                            }
                            planet.surfaceBuildingLevel[i] = 0;
                        }
                        planet.HQlevel = 1;
                        owner.CreatePlanets();//重画所有的行星，更新所属

                        string speak1 = LanguageCollect.Instance.GetMenuName(3422);
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speak1, true));
                        if (oldFaction == Controller.playFaction)
                        {
                            string speak2 = LanguageCollect.Instance.GetMenuName(3423, LanguageCollect.Instance.GetMenuName(planet.name));
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), speak2, true));
                        }
                        // Planet missions are checked only after the capture dialogue has
                        // finished.
                        yield return StartCoroutine(owner.ICheckPlanetMission(planet.id));
                    }
                    else if (faction.factionStatus == 1)//占领的国家为国家，加入国家麾下
                    {
                        // A status 1 captor adds the planet to its own list and takes it with
                        // HQlevel 1, keeping its buildings. CaptureDiscontent is applied with the
                        // capturing fleet.
                        faction.planets.Add(planet.id);//行星加入该国家所属名录
                        planet.faction = fleet.faction;//行星所属改为该国家
                        planet.HQlevel = 1;
                        planet.CaptureDiscontent(fleet);

                        owner.CreatePlanets();//重画所有的行星，更新所属
                        string speak1 = LanguageCollect.Instance.GetMenuName(448, LanguageCollect.Instance.GetMenuName(planet.name));
                        yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speak1, true));
                        // A commander with talent 108 adds a random 500 to 1999 gold to the
                        // faction; the integer form of Random.Range excludes the upper bound.
                        if (co.talent == 108)
                        {
                            speak1 = LanguageCollect.Instance.GetMenuName(3469);
                            int gold = UnityEngine.Random.Range(500, 2000);
                            faction.gold += gold;
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, speak1, true));
                        }
                        if (oldFaction == Controller.playFaction)
                        {
                            string speak2 = LanguageCollect.Instance.GetMenuName(449, LanguageCollect.Instance.GetMenuName(player.leaderTitle), LanguageCollect.Instance.GetMenuName(faction.name), LanguageCollect.Instance.GetMenuName(planet.name));
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetCounsellor(), speak2, true));
                        }

                        yield return StartCoroutine(owner.ICheckPlanetMission(planet.id));
                    }
                    else if (faction.factionStatus == FactionStatus.Rebel)//占领的为叛军
                    {
                        // A rebel captor speaks a line chosen by faction id, and any id not listed
                        // keeps 3987. Faction 35 skips this line and speaks its own below.
                        int talk = 3987;
                        // 获取原所属国家名称
                        string rebelName = LanguageCollect.Instance.GetMenuName(oldFactionData.name);
                        string leaderName = LanguageCollect.Instance.GetMenuName(player.leaderTitle);
                        // 根据不同叛军国家播放不同的话术
                        if (faction.id != 35)
                        {
                            switch (faction.id)
                            {
                                case 30:
                                    talk = 3987;
                                    break;
                                case 31:
                                    talk = 3989;
                                    break;
                                case 32:
                                    talk = 3991;
                                    break;
                                case 33:
                                    talk = 3993;
                                    break;
                                case 34:
                                    talk = 3997;
                                    break;
                                case 36:
                                    talk = 3995;
                                    break;
                                case 37:
                                    talk = 4001;
                                    break;
                            }
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, LanguageCollect.Instance.GetMenuName(talk), false));
                        }

                        // 处理行星移交
                        if (faction.id == 35)
                        {
                            // 傀儡军：交还给所属国家
                            Faction originalFaction = Informations.Instance.GetFaction(fleet.fromFaction);
                            // Faction 35 hands the planet to the fleet's fromFaction and adds it
                            // to that faction's list. The message shown depends on whether the
                            // player was the one who lost it.
                            string originalName = LanguageCollect.Instance.GetMenuName(originalFaction.name);
                            yield return StartCoroutine(owner.dialogueCtrl.TalkShort(fleet.commander, LanguageCollect.Instance.GetMenuName(3999, originalName), false));
                            if (oldFaction == Controller.playFaction)
                            {
                                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetTreasurer(), LanguageCollect.Instance.GetMenuName(4010, leaderName, planetName, originalName), true));
                            }
                            else
                            {
                                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetTreasurer(), LanguageCollect.Instance.GetMenuName(4009, planetName, planetName, originalName), true));
                            }
                            originalFaction.planets.Add(planet.id);
                            planet.faction = fleet.fromFaction;
                        }
                        else
                        {
                            // 其他叛军：移交给中立
                            if (oldFaction == Controller.playFaction)
                            {
                                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetTreasurer(), LanguageCollect.Instance.GetMenuName(4005, leaderName, planetName), true));
                            }
                            else
                            {
                                yield return StartCoroutine(owner.dialogueCtrl.TalkShort(player.GetTreasurer(), LanguageCollect.Instance.GetMenuName(4004, planetName, planetName, rebelName), true));
                            }
                            // Any other rebel faction leaves the planet unowned (faction 0), and
                            // the planet is not added to the rebel faction's own list.
                            planet.faction = 0;
                        }

                        // 清理舰队
                        fleet.status.Clear();
                        // After a rebel capture the fleet is taken apart: its map point is emptied
                        // and set to (-1, -1), its GameObject is destroyed, and it is removed from
                        // the faction's fleets. The planet restarts at HQlevel 1, half its
                        // DefenseMax and zero resistance.
                        fleet.lost = 0;
                        fleet.hateFleet = 0;
                        fleet.rebelPlanet = 0;
                        owner.GetStrategyPoint(fleet.point).fleet = null;
                        fleet.point = new BiasPoint(-1, -1);
                        Destroy(fleet.controller.gameObject);
                        faction.fleets.Remove(fleet);
                        planet.HQlevel = 1;
                        planet.defense = planet.DefenseMax / 2;
                        planet.resistance = 0;
                        owner.CreatePlanets();//重画所有的行星，更新所属
                        yield return StartCoroutine(owner.ICheckPlanetMission(planet.id));
                    }
                    // 通用处理：国家灭亡检查、控制器显示
                    yield return StartCoroutine(IFactionFallCheck(fleet.faction, oldFaction));
                    // The main display is redrawn only after the fall check for the old owner has
                    // finished.
                    owner.mainCtrl.Show();
                }
                else
                {//如果占领攻击失败，需要检测下行星和舰队所属，以防止戏份增加错误
                    // On a failed capture, the commander is passed to AddFocusFleet of the
                    // planet's faction under four conditions. The planet must still have defense,
                    // the fleet's TotalPower must exceed 10000, the planet's faction must have
                    // status 1, and the attacker's status must be between 1 and 3.
                    Faction planetFaction = Informations.Instance.GetFaction(planet.faction);
                    if (planet.defense > 0 && fleet.TotalPower > 10000 && planetFaction.factionStatus == 1 && faction.factionStatus >= 1 && faction.factionStatus <= 3)
                    {
                        planetFaction.AddFocusFleet(fleet.commander);
                    }
                    planet.controller.Show();
                }
                // Every siege that gets this far gives the commander 10 exp, captured or not. The
                // level-up check reads commanderStarTable at the current star, and requiring star
                // below 10 keeps the lookup at indices 0 to 9. Example: star 3 with exp at or
                // above commanderStarTable[3] calls AIGetLevelUp.
                co.GetCommanderExp(10);
                if (co.star < 10 && co.exp >= Informations.commanderStarTable[co.star])
                {
                    co.AIGetLevelUp();
                }
            }
        }
    }
    private IEnumerator IFactionFallCheck(int winFaction, int defeatFaction)
    {
        // The fall sequence runs only for a losing faction with no planets left and a status of 1
        // or 3. IFactionFallResult completes before IAIPrisonerDeal runs for the winning faction.
        Faction faction = Informations.Instance.GetFaction(defeatFaction);
        if (faction.planets.Count == 0)
        {
            if (faction.factionStatus == 1 || faction.factionStatus == 3)
            {
                yield return StartCoroutine(owner.IFactionFallResult(winFaction, defeatFaction, false));
                yield return StartCoroutine(owner.IAIPrisonerDeal(Informations.Instance.GetFaction(winFaction), false));

            }
        }
    }
}
