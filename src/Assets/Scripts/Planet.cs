/*
 * Holds one planet's state on the strategy map: owner, defence, resistance, labour and its orbital
 * and surface building slots. From that state it computes monthly yields, costs and combat
 * effects, reading building rows, the owning faction, its active policies and its fleet commanders
 * through the Informations singleton. Most yields are zero while the siege check from the
 * controller's strategy component reports a siege. Each monthly quantity has a Get...Count method
 * holding the formula and a Month... method that applies it to the planet or the faction, so both
 * always agree. Level arrays run parallel to the building arrays, and levels are 1-based, indexing
 * per-level tables at level - 1.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is a plain class, not a component. The controller field must be set before any monthly,
/// cost or upgrade method runs, because those methods reach the siege check and the strategy-point
/// lookup through controller.sCtrl.
/// </summary>
public class Planet
{
    /// <summary>
    /// Treated as 1-based: GetResistanceMonthlyCount indexes each faction's planetAgents array with
    /// id - 1.
    /// </summary>
    public int id;                          //唯一id
    public int name;                        //名称
    public int info;                        //描述
    /// <summary>
    /// Feeds the linear restore, sabotage and revolt costs; for example, planetType 2 gives 5000,
    /// 100 and 250.
    /// </summary>
    public int planetType;                  //类型
    /// <summary>
    /// Compared against fixed codes throughout. It switches on +50% resource bonuses, halved build
    /// and upgrade costs for matching buildings, doubled defence growth, and a built-in extra
    /// building counted as id 20.
    /// </summary>
    public int feature;                     //特征
    public int culture;                     //文化

    /// <summary>
    /// Raised monthly up to DefenseMax. Assault and bombing clamp it to 0..DefenseMax, and nuclear
    /// and plague strikes set it to 0.
    /// </summary>
    public int defense;                     //防御
    /// <summary>
    /// MonthResistance keeps it in 0..100. Every yield multiplier loses resistance/200, so full
    /// resistance removes 0.5 from the multiplier.
    /// </summary>
    public int resistance;                  //反抗
    /// <summary>
    /// Spent by AutoUpgrade and capped at 9999 by MonthLaobor.
    /// </summary>
    public int labourPoint;                 //产业点
    /// <summary>
    /// Expected to be 1..3, because the HQ tables (building 4) are indexed at HQlevel - 1.
    /// </summary>
    public int HQlevel;                     //总部等级
    /// <summary>
    /// Owner id, used to fetch the faction, its policies and its fleets. It is compared with
    /// Controller.playFaction to update player totals and to halve AI build costs.
    /// </summary>
    public int faction;                     //政权ID 

    /// <summary>
    /// Six orbital slots, each holding a building id. A value of 0 marks an empty slot, and a
    /// negative value keeps the slot out of OrbitBuildingMax.
    /// </summary>
    public int[] orbitalBuilding = new int[6];    //轨道建筑
    /// <summary>
    /// Runs parallel to orbitalBuilding, with levels 1..3 for occupied slots.
    /// </summary>
    public int[] orbitalBuildingLevel = new int[6]; //轨道建筑等级
    public int[] orbitalDefense = new int[6];     //轨道防御
    public int[] orbitalMine = new int[6];        //轨道水雷
    /// <summary>
    /// Nine surface slots that use the same 0 and negative conventions as the orbital slots. The HQ
    /// is not stored here; it is represented by HQlevel.
    /// </summary>
    public int[] surfaceBuilding = new int[9];    //地表建筑
    public int[] surfaceBuildingLevel = new int[9];//地表建筑等级
    /// <summary>
    /// Surface defenses have a single level, so their value table is always read at index 0.
    /// </summary>
    public int[] surfaceDefense = new int[6];     //地表防御

    public int shipProduced;                //已建造飞船数量
    public int armProduced;                 //已建造装甲数量
    public bool isWasteland;                //荒芜星

    /// <summary>
    /// Used by GetMinMapPos and to find the strategy point whose fleet GetOrbitFleet reports.
    /// </summary>
    public BiasPoint point;                 //坐标

    /// <summary>
    /// Its sCtrl supplies CheckSeige, where -1 means the planet is not besieged, and
    /// GetStrategyPoint.
    /// </summary>
    public MapPlanetController controller;  //控制器

    public int laborSetting;

    #region Timed Event

    /// <summary>
    /// Sums the monthly gold of every occupied orbital slot and every permitted surface building at
    /// its level. The sum is then scaled by a multiplier built from policies 16 and 21 (+parameter1
    /// percent each), feature 10 (+0.5), +0.1 per faction fleet whose commander has talent 3 or
    /// 100, and +0.2 if the orbiting commander has skill 56. Resistance/200 is subtracted and the
    /// result is rounded up. Example: 100 gold with feature 10 and resistance 50 gives 1 + 0.5 -
    /// 0.25 = 1.25, so 125.
    /// </summary>
    public int GetGoldTaxCount()
    {
        int goldTax = 0;

        if (controller.sCtrl.CheckSeige(this) == -1)
        {
            for (int i = 0; i < 6; i++)
            {
                if (orbitalBuilding[i] > 0)
                {
                    Building building = Informations.Instance.GetBuilding(orbitalBuilding[i]);
                    // Orbital buildings are not run through CheckForbiddenBuilding, unlike surface
                    // buildings.
                    goldTax += building.goldMonthly[orbitalBuildingLevel[i] - 1];
                }
            }

            for (int i = 0; i < 9; i++)
            {
                if (surfaceBuilding[i] > 0 && CheckForbiddenBuilding(surfaceBuilding[i]))
                {
                    Building building = Informations.Instance.GetBuilding(surfaceBuilding[i]);
                    goldTax += building.goldMonthly[surfaceBuildingLevel[i] - 1];
                }
            }

            double multiple = 1;
            Faction fac = Informations.Instance.GetFaction(faction);
            // The list is scanned backwards, but each matching policy adds on its own, so the
            // order does not change the total.
            List<Policy> fPolicys = fac.GetAvailablePolicys();
            if (fPolicys.Count > 0)
            {
                for (int i = fPolicys.Count - 1; i >= 0; i--)
                {
                    if (fPolicys[i].effectType == 16)
                    {
                        multiple += 0.01 * fPolicys[i].parameter1;
                    }
                    if (fPolicys[i].effectType == 21)
                    {
                        multiple += 0.01 * fPolicys[i].parameter1;
                    }
                }
            }

            if (feature == 10)
            {
                multiple += 0.5;
            }

            // Counts every fleet of the owning faction wherever it is, not just a fleet at this
            // planet.
            foreach (Fleet fl in fac.fleets)
            {
                Commander comm = Informations.Instance.GetCommander(fl.commander);
                if (comm.talent == 3)
                    multiple += 0.1;
                if (comm.talent == 100)
                    multiple += 0.1;
            }

            // GetOrbitFleet returns a commander id, or 0 when no fleet of the owner sits on this
            // planet's point.
            if (GetOrbitFleet() > 0 &&
                Informations.Instance.GetCommander(GetOrbitFleet()).SkillsContain(56))
            {
                multiple += 0.2;
            }

            // Dividing by 200d keeps the fraction: resistance 30 removes 0.15.
            multiple -= resistance / 200d;

            // The multiplication is done in float and then ceiled, so a fractional result rounds
            // up to the next whole unit.
            goldTax = Mathf.CeilToInt(goldTax * (float)multiple);
        }

        return goldTax;
    }

    /// <summary>
    /// Adds the amount to the owning faction. For the player's faction it is also added to the
    /// planetGold total on Informations.
    /// </summary>
    public void MonthGoldTax()
    {
        int goldT = GetGoldTaxCount();

        Faction fac = Informations.Instance.GetFaction(faction);
        fac.gold += goldT;
        if (faction == Controller.playFaction)
            Informations.Instance.planetGold += goldT;
    }

    /// <summary>
    /// Same shape as the gold tax, but only permitted surface buildings contribute. The multiplier
    /// uses policies 17 and 22, feature 11, +0.1 per faction fleet with talent 24, and +0.2 for an
    /// orbiting commander with skill 55, less resistance/200. The result is 0 under siege.
    /// </summary>
    public int GetSupplyTaxCount()
    {
        int supplyTax = 0;

        if (controller.sCtrl.CheckSeige(this) == -1)
        {
            for (int i = 0; i < 9; i++)
            {
                if (surfaceBuilding[i] > 0 && CheckForbiddenBuilding(surfaceBuilding[i]))
                {
                    Building building = Informations.Instance.GetBuilding(surfaceBuilding[i]);
                    supplyTax += building.supplyMonthly[surfaceBuildingLevel[i] - 1];
                }
            }

            double multiple = 1;
            Faction fac = Informations.Instance.GetFaction(faction);
            List<Policy> fPolicys = fac.GetAvailablePolicys();
            if (fPolicys.Count > 0)
            {
                for (int i = fPolicys.Count - 1; i >= 0; i--)
                {
                    if (fPolicys[i].effectType == 17)
                    {
                        multiple += 0.01 * fPolicys[i].parameter1;
                    }
                    if (fPolicys[i].effectType == 22)
                    {
                        multiple += 0.01 * fPolicys[i].parameter1;
                    }
                }
            }

            if (feature == 11)
            {
                multiple += 0.5;
            }

            foreach (Fleet fl in fac.fleets)
            {
                Commander comm = Informations.Instance.GetCommander(fl.commander);
                if (comm.talent == 24)
                    multiple += 0.1;
            }

            if (GetOrbitFleet() > 0 &&
                Informations.Instance.GetCommander(GetOrbitFleet()).SkillsContain(55))
            {
                multiple += 0.2;
            }

            multiple -= resistance / 200d;

            supplyTax = Mathf.CeilToInt(supplyTax * (float)multiple);
        }

        return supplyTax;
    }

    /// <summary>
    /// Adds the supply to the faction and, for the player, to the planetSupply total.
    /// </summary>
    public void MonthSupplyTax()
    {
        int supplyT = GetSupplyTaxCount();

        Faction fac = Informations.Instance.GetFaction(faction);
        fac.supply += supplyT;
        if (faction == Controller.playFaction)
            Informations.Instance.planetSupply += supplyT;
    }

    /// <summary>
    /// Starts from the HQ's monthly defense at the current level, doubles it for feature 22 and
    /// truncates. Flat additions follow: parameter1 of each policy 37, the orbiting commander's
    /// Admin - 10, and 20 more for skill 19. The flat parts are not doubled. Example: base 30 with
    /// feature 22 gives 60; a policy 37 of 5 and Admin 14 then give 69. Admin below 10 subtracts.
    /// </summary>
    public int GetDefenseMonthlyCount()
    {
        int defenseMonthly = 0;

        if (controller.sCtrl.CheckSeige(this) == -1)
        {
            Building hq = Informations.Instance.GetBuilding(4);
            defenseMonthly += hq.defenseMonthly[HQlevel - 1];

            double multiple = 1;
            if (feature == 22)
                multiple += 1;

            // The int cast truncates the doubled value before the flat bonuses are added.
            defenseMonthly = (int)(defenseMonthly * multiple);

            List<Policy> fPolicys = Informations.Instance.GetFaction(faction).GetAvailablePolicys();
            if (fPolicys.Count > 0)
            {
                for (int i = fPolicys.Count - 1; i >= 0; i--)
                {
                    if (fPolicys[i].effectType == 37)
                    {
                        defenseMonthly += fPolicys[i].parameter1;
                    }
                }
            }

            if (GetOrbitFleet() > 0)
            {
                Commander comm = Informations.Instance.GetCommander(GetOrbitFleet());
                defenseMonthly += comm.Admin - 10;
                if (comm.SkillsContain(19))
                {
                    defenseMonthly += 20;
                }
            }
        }

        return defenseMonthly;
    }

    /// <summary>
    /// Adds the monthly count and caps the result at DefenseMax for the current HQ level.
    /// </summary>
    public void MonthDefense()
    {
        defense += GetDefenseMonthlyCount();
        if (defense > DefenseMax)
            defense = DefenseMax;
    }

    /// <summary>
    /// Unlike the yields, this runs during a siege, where it adds 5 instead of returning 0. The
    /// sources are permitted surface buildings, feature-21 planets of the faction, commander
    /// talents, policies, the orbiting commander, prestige and enemy agents. The total can be
    /// negative, which lowers resistance.
    /// </summary>
    public int GetResistanceMonthlyCount()
    {
        int resistMonthly = 0;

        Faction fac = Informations.Instance.GetFaction(faction);
        List<Policy> fPolicys = Informations.Instance.GetFaction(faction).GetAvailablePolicys();

        for (int i = 0; i < 9; i++)
        {
            if (surfaceBuilding[i] > 0 && CheckForbiddenBuilding(surfaceBuilding[i]))
            {
                Building building = Informations.Instance.GetBuilding(surfaceBuilding[i]);

                // Building 10's opposition is doubled when at least one policy has effectType 140.
                // The break stops a second such policy from tripling it.
                int multiple = 1;
                if (building.id == 10)
                {
                    if (fPolicys.Count > 0)
                    {
                        for (int j = fPolicys.Count - 1; j >= 0; j--)
                        {
                            if (fPolicys[j].effectType == 140)
                            {
                                multiple++;
                                break;
                            }
                        }
                    }
                }

                resistMonthly += multiple * building.oppositionMonthly[surfaceBuildingLevel[i] - 1];
            }
        }

        // Adds building 20's nation-wide opposition once for every feature-21 planet the faction
        // holds, this one included, so each such planet raises resistance on all of the faction's
        // planets.
        foreach (int pid in fac.planets)
        {
            if (Informations.Instance.GetPlanet(pid).feature == 21)
            {
                resistMonthly += Informations.Instance.GetBuilding(20).nationOppositionMonthly;
            }
        }

        // Each faction fleet whose commander has talent 10 lowers monthly resistance by 1.
        foreach (Fleet fl in fac.fleets)
        {
            Commander comm = Informations.Instance.GetCommander(fl.commander);
            if (comm.talent == 10)
                resistMonthly -= 1;
        }

        // Policies 21 to 24, which raise the gold, supply, learning and alien multipliers
        // respectively, each add 1 here. Policy 35 subtracts its parameter1.
        if (fPolicys.Count > 0)
        {
            for (int i = fPolicys.Count - 1; i >= 0; i--)
            {
                if (fPolicys[i].effectType == 21)
                {
                    resistMonthly += 1;
                }
                if (fPolicys[i].effectType == 22)
                {
                    resistMonthly += 1;
                }
                if (fPolicys[i].effectType == 23)
                {
                    resistMonthly += 1;
                }
                if (fPolicys[i].effectType == 24)
                {
                    resistMonthly += 1;
                }
                if (fPolicys[i].effectType == 35)
                {
                    resistMonthly -= fPolicys[i].parameter1;
                }
            }
        }

        // Integer division truncates toward zero: Admin 22 removes 12/5 = 2, while Admin 7 gives
        // -3/5 = 0 and changes nothing.
        if (GetOrbitFleet() > 0)
        {
            Commander comm = Informations.Instance.GetCommander(GetOrbitFleet());
            resistMonthly -= (comm.Admin - 10) / 5;
            if (comm.SkillsContain(20))
            {
                resistMonthly -= 3;
            }
        }

        // Prestige 950 removes 950/300 = 3; below 300 nothing is removed.
        if (fac.prestige >= 300)
        {
            resistMonthly -= fac.prestige / 300;
        }

        // Starts at 1, so faction 0 is never checked. Each faction with status 1 and factionSide 7
        // that has an agent here adds 5 plus its counsellor's Intellect/10; for example, Intellect
        // 85 adds 13.
        for (int i = 1; i < Informations.factionNum; i++)
        {
            Faction agentFac = Informations.Instance.GetFaction(i);
            if (agentFac.factionStatus == 1 && agentFac.factionSide == 7 && agentFac.planetAgents[id - 1])
            {
                resistMonthly += 5 + (Informations.Instance.GetCommander(agentFac.GetCounsellor()).Intellect / 10);
            }
        }

        if (controller.sCtrl.CheckSeige(this) > -1)
        {
            resistMonthly += 5;
        }

        return resistMonthly;
    }

    /// <summary>
    /// Clamps to 0..100 after adding, so a large negative count cannot push resistance below zero.
    /// </summary>
    public void MonthResistance()
    {
        resistance += GetResistanceMonthlyCount();
        resistance = Mathf.Clamp(resistance, 0, 100);
    }

    /// <summary>
    /// Adds the HQ's growth at its level to the growth of permitted surface buildings. The sum is
    /// scaled by policy 36 percent, +0.2 per faction fleet with talent 51 and +0.2 for an orbiting
    /// commander with skill 57, less resistance/200, then rounded up. The result is 0 under siege.
    /// </summary>
    public int GetLaoborMonthlyCount()
    {
        int laoborMonthly = 0;

        if (controller.sCtrl.CheckSeige(this) == -1)
        {
            Building hq = Informations.Instance.GetBuilding(4);
            laoborMonthly += hq.growthMonthly[HQlevel - 1];

            for (int i = 0; i < 9; i++)
            {
                if (surfaceBuilding[i] > 0 && CheckForbiddenBuilding(surfaceBuilding[i]))
                {
                    Building building = Informations.Instance.GetBuilding(surfaceBuilding[i]);
                    laoborMonthly += building.growthMonthly[surfaceBuildingLevel[i] - 1];
                }
            }

            double multiple = 1;
            Faction fac = Informations.Instance.GetFaction(faction);
            List<Policy> fPolicys = fac.GetAvailablePolicys();
            if (fPolicys.Count > 0)
            {
                for (int i = fPolicys.Count - 1; i >= 0; i--)
                {
                    if (fPolicys[i].effectType == 36)
                    {
                        multiple += 0.01 * fPolicys[i].parameter1;
                    }
                }
            }

            foreach (Fleet fl in fac.fleets)
            {
                Commander comm = Informations.Instance.GetCommander(fl.commander);
                if (comm.talent == 51)
                    multiple += 0.2;
            }

            if (GetOrbitFleet() > 0 &&
                Informations.Instance.GetCommander(GetOrbitFleet()).SkillsContain(57))
            {
                multiple += 0.2;
            }

            multiple -= resistance / 200d;

            laoborMonthly = Mathf.CeilToInt(laoborMonthly * (float)multiple);
        }

        return laoborMonthly;
    }

    /// <summary>
    /// Adds the monthly labour and caps the stored total at 9999.
    /// </summary>
    public void MonthLaobor()
    {
        labourPoint += GetLaoborMonthlyCount();
        if (labourPoint > 9999)
            labourPoint = 9999;
    }

    /// <summary>
    /// The multiplier uses policies 19 and 23, feature 9, +0.1 per faction fleet with talent 4 and
    /// an orbiting commander with skill 58. The result is 0 under siege.
    /// </summary>
    public int GetLearningMonthlyCount()
    {
        int learningMonthly = 0;

        if (controller.sCtrl.CheckSeige(this) == -1)
        {
            for (int i = 0; i < 9; i++)
            {
                if (surfaceBuilding[i] > 0 && CheckForbiddenBuilding(surfaceBuilding[i]))
                {
                    Building building = Informations.Instance.GetBuilding(surfaceBuilding[i]);
                    learningMonthly += building.learningMonthly[surfaceBuildingLevel[i] - 1];
                }
            }

            double multiple = 1;
            Faction fac = Informations.Instance.GetFaction(faction);
            List<Policy> fPolicys = fac.GetAvailablePolicys();
            if (fPolicys.Count > 0)
            {
                for (int i = fPolicys.Count - 1; i >= 0; i--)
                {
                    if (fPolicys[i].effectType == 19)
                    {
                        multiple += 0.01 * fPolicys[i].parameter1;
                    }
                    if (fPolicys[i].effectType == 23)
                    {
                        multiple += 0.01 * fPolicys[i].parameter1;
                    }
                }
            }

            if (feature == 9)
            {
                multiple += 0.5;
            }

            foreach (Fleet fl in fac.fleets)
            {
                Commander comm = Informations.Instance.GetCommander(fl.commander);
                if (comm.talent == 4)
                    multiple += 0.1;
            }

            if (GetOrbitFleet() > 0 &&
                Informations.Instance.GetCommander(GetOrbitFleet()).SkillsContain(58))
            {
                multiple += 0.2;
            }

            multiple -= resistance / 200d;

            learningMonthly = Mathf.CeilToInt(learningMonthly * (float)multiple);
        }

        return learningMonthly;
    }

    /// <summary>
    /// Learning goes to the faction's learningPoint, not to the planet.
    /// </summary>
    public void MonthLearning()
    {
        Faction fac = Informations.Instance.GetFaction(faction);
        fac.learningPoint += GetLearningMonthlyCount();
    }

    /// <summary>
    /// The multiplier uses policies 20 and 24, feature 23 and +0.15 per faction fleet with talent
    /// 91. No orbiting-commander bonus applies here.
    /// </summary>
    public int GetAlienKnowledgeMonthlyCount()
    {
        int alienMonthly = 0;

        if (controller.sCtrl.CheckSeige(this) == -1)
        {
            for (int i = 0; i < 9; i++)
            {
                if (surfaceBuilding[i] > 0 && CheckForbiddenBuilding(surfaceBuilding[i]))
                {
                    Building building = Informations.Instance.GetBuilding(surfaceBuilding[i]);
                    alienMonthly += building.alienMonthly[surfaceBuildingLevel[i] - 1];
                }
            }

            double multiple = 1;
            Faction fac = Informations.Instance.GetFaction(faction);
            List<Policy> fPolicys = fac.GetAvailablePolicys();
            if (fPolicys.Count > 0)
            {
                for (int i = fPolicys.Count - 1; i >= 0; i--)
                {
                    if (fPolicys[i].effectType == 20)
                    {
                        multiple += 0.01 * fPolicys[i].parameter1;
                    }
                    if (fPolicys[i].effectType == 24)
                    {
                        multiple += 0.01 * fPolicys[i].parameter1;
                    }
                }
            }

            if (feature == 23)
            {
                multiple += 0.5;
            }

            foreach (Fleet fl in fac.fleets)
            {
                Commander comm = Informations.Instance.GetCommander(fl.commander);
                if (comm.talent == 91)
                    multiple += 0.15;
            }

            multiple -= resistance / 200d;

            alienMonthly = Mathf.CeilToInt(alienMonthly * (float)multiple);
        }

        return alienMonthly;
    }

    /// <summary>
    /// Alien knowledge is added to the faction's alienKnowledge.
    /// </summary>
    public void MonthAlienKnowledge()
    {
        Faction fac = Informations.Instance.GetFaction(faction);
        fac.alienKnowledge += GetAlienKnowledgeMonthlyCount();
    }

    /// <summary>
    /// Only slots holding building 1 count, each adding building 1's shipProductivity at that
    /// slot's level. Other orbital buildings add nothing.
    /// </summary>
    public int ShipProductionMax
    {
        get
        {
            int spProduct = 0;
            for (int i = 0; i < 6; i++)
            {
                if (orbitalBuilding[i] == 1)
                {
                    spProduct += Informations.Instance.GetBuilding(1).shipProductivity[orbitalBuildingLevel[i] - 1];
                }
            }
            return spProduct;
        }
    }

    /// <summary>
    /// Same rule for slots holding building 2, summing armProductivity.
    /// </summary>
    public int ArmProductionMax
    {
        get
        {
            int spProduct = 0;
            for (int i = 0; i < 6; i++)
            {
                if (orbitalBuilding[i] == 2)
                {
                    spProduct += Informations.Instance.GetBuilding(2).armProductivity[orbitalBuildingLevel[i] - 1];
                }
            }
            return spProduct;
        }
    }

    /// <summary>
    /// A plain sum of recruitCheaper over permitted surface buildings at their levels, with no
    /// siege check and no multipliers.
    /// </summary>
    public int GetUnitCheaperRate()
    {
        int cheaper = 0;
        for (int i = 0; i < 9; i++)
        {
            if (surfaceBuilding[i] > 0 && CheckForbiddenBuilding(surfaceBuilding[i]))
            {
                Building building = Informations.Instance.GetBuilding(surfaceBuilding[i]);
                cheaper += building.recruitCheaper[surfaceBuildingLevel[i] - 1];
            }
        }
        return cheaper;
    }

    /// <summary>
    /// Starts from (3 + planetType) * 1000, reduces it by parameter1 percent for each policy 34,
    /// then truncates. Example: planetType 2 with one policy of 20 gives 5000 * 0.8 = 4000. Unlike
    /// the building costs, there is no 0.1 floor on the multiplier.
    /// </summary>
    public int GetEcologicalRestoreCost()
    {
        int cost = (3 + planetType) * 1000;

        double multiple = 1;
        Faction fac = Informations.Instance.GetFaction(faction);
        List<Policy> fPolicys = fac.GetAvailablePolicys();
        if (fPolicys.Count > 0)
        {
            for (int i = fPolicys.Count - 1; i >= 0; i--)
            {
                if (fPolicys[i].effectType == 34)
                {
                    multiple -= 0.01 * fPolicys[i].parameter1;
                }
            }
        }

        cost = (int)(cost * multiple);

        return cost;
    }

    /// <summary>
    /// Deducts the cost from the faction's supply and, for the player, from the eventSupply total,
    /// then clears isWasteland.
    /// </summary>
    public void EcologicalRestore()
    {
        Faction faco = Informations.Instance.GetFaction(faction);
        int rCost = GetEcologicalRestoreCost();
        faco.supply -= rCost;
        if (faction == Controller.playFaction)
            Informations.Instance.eventSupply -= rCost;

        isWasteland = false;
    }

    #endregion

    /// <summary>
    /// The HQ row's defenseMax at the current HQ level.
    /// </summary>
    public int DefenseMax
    {
        get
        {
            return Informations.Instance.GetBuilding(4).defenseMax[HQlevel - 1];
        }
    }

    /// <summary>
    /// Adds up these values: the HQ at its level, building 20's first value on a feature-21 planet,
    /// the index-0 value of each surface defense, orbital defense and mine, and the level-indexed
    /// values of orbital and surface buildings. Unlike the yields, it applies no faction-side
    /// check.
    /// </summary>
    public int Value
    {
        get
        {
            int vp = Informations.Instance.GetBuilding(4).vaules[HQlevel - 1];
            if (feature == 21)
            {
                vp += Informations.Instance.GetBuilding(20).vaules[0];
            }
            // One loop covers the four six-slot arrays because they share a length.
            for (int i = 0; i < 6; i++)
            {
                if (surfaceDefense[i] > 0)
                {
                    vp += Informations.Instance.GetBuilding(surfaceDefense[i]).vaules[0];
                }
                if (orbitalBuilding[i] > 0)
                {
                    vp += Informations.Instance.GetBuilding(orbitalBuilding[i]).vaules[orbitalBuildingLevel[i] - 1];
                }
                if (orbitalDefense[i] > 0)
                {
                    vp += Informations.Instance.GetBuilding(orbitalDefense[i]).vaules[0];
                }
                if (orbitalMine[i] > 0)
                {
                    vp += Informations.Instance.GetBuilding(orbitalMine[i]).vaules[0];
                }
            }

            for (int i = 0; i < 9; i++)
            {
                if (surfaceBuilding[i] > 0)
                {
                    vp += Informations.Instance.GetBuilding(surfaceBuilding[i]).vaules[surfaceBuildingLevel[i] - 1];
                }
            }
            return vp;
        }
    }

    /// <summary>
    /// True as soon as any orbital defense slot is occupied; surface defenses are not considered.
    /// </summary>
    public bool HasFort()
    {
        bool withFort = false;

        for (int i = 0; i < 6; i++)
        {
            if (orbitalDefense[i] > 0)
            {
                withFort = true;
                break;
            }
        }

        return withFort;
    }

    /// <summary>
    /// The HQ (4) always counts as exactly one, and building 20 counts as one on a feature-21
    /// planet without scanning the slots. Any other id is counted across all five slot arrays.
    /// </summary>
    public int GetBuildingCount(int id)
    {
        int count = 0;
        if (id == 4)
            return 1;
        if (id == 20 && feature == 21)
            return 1;

        for (int i = 0; i < 6; i++)
        {
            if (orbitalBuilding[i] == id)
            {
                count++;
            }
            if (orbitalDefense[i] == id)
            {
                count++;
            }
            if (orbitalMine[i] == id)
            {
                count++;
            }
            if (surfaceDefense[i] == id)
            {
                count++;
            }
        }

        for (int i = 0; i < 9; i++)
        {
            if (surfaceBuilding[i] == id)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Lowers defense by the fleet's assault after surface defenses absorb their share, keeping the
    /// result within 0..DefenseMax.
    /// </summary>
    public void Asault(Fleet fleet)
    {
        int dHurt = GetAssaultResult(fleet);
        defense = Mathf.Clamp(defense - dHurt, 0, DefenseMax);
    }

    /// <summary>
    /// Same as Asault, using bombing strength and bombingResist.
    /// </summary>
    public void Bombing(Fleet fleet)
    {
        int dHurt = GetBombingResult(fleet);
        defense = Mathf.Clamp(defense - dHurt, 0, DefenseMax);
    }

    /// <summary>
    /// Clears every surface building, its level and every surface defense, and resets the HQ to
    /// level 1 and defense to 0. Orbital slots survive. The 30-point prestige loss falls on the
    /// attacking fleet's faction, not on the planet's owner.
    /// </summary>
    public void Nuclear(Fleet fleet)
    {
        defense = 0;
        for (int i = 0; i < 6; i++)
        {
            if (surfaceDefense[i] > 0)
            {
                surfaceDefense[i] = 0;
            }
        }
        for (int i = 0; i < 9; i++)
        {
            if (surfaceBuilding[i] > 0)
            {
                surfaceBuilding[i] = 0;
            }
            // Levels are zeroed for every slot, occupied or not, so every empty surface slot ends
            // at level 0.
            surfaceBuildingLevel[i] = 0;
        }
        HQlevel = 1;

        Faction fac = Informations.Instance.GetFaction(fleet.faction);
        fac.ModifyPrestige(-30);
    }

    /// <summary>
    /// Applies the same defense and HQ reset and prestige loss as Nuclear, but leaves all buildings
    /// standing.
    /// </summary>
    public void Plague(Fleet fleet)
    {
        defense = 0;
        HQlevel = 1;

        Faction fac = Informations.Instance.GetFaction(fleet.faction);
        fac.ModifyPrestige(-30);
    }

    /// <summary>
    /// Pools occupied surface building slots as indexes 0..8 and occupied surface defense slots as
    /// 9..14, picks one uniformly, clears it and returns the destroyed id. It returns 0 when
    /// nothing stands. Example: buildings in slots 2 and 5 and a defense in slot 0 give the
    /// candidates 2, 5 and 9.
    /// </summary>
    public int SurfaceDestory()
    {
        int dBuilding = 0;
        List<int> sourfaceIndexs = new List<int>();
        for (int i = 0; i < 9; i++)
        {
            if (surfaceBuilding[i] > 0)
            {
                int j = i;
                sourfaceIndexs.Add(j);
            }
        }
        for (int i = 0; i < 6; i++)
        {
            if (surfaceDefense[i] > 0)
            {
                int j = i + 9;
                sourfaceIndexs.Add(j);
            }
        }
        if (sourfaceIndexs.Count > 0)
        {
            // With int arguments, Random.Range excludes the upper bound, so it yields exactly the
            // list's valid positions.
            int executeIndex = sourfaceIndexs[Random.Range(0, sourfaceIndexs.Count)];
            if (executeIndex < 9)
            {
                dBuilding = surfaceBuilding[executeIndex];
                surfaceBuilding[executeIndex] = 0;
                surfaceBuildingLevel[executeIndex] = 0;
            }
            else
            {
                dBuilding = surfaceDefense[executeIndex - 9];
                surfaceDefense[executeIndex - 9] = 0;
            }
        }
        return dBuilding;
    }

    /// <summary>
    /// Only orbital buildings are candidates; orbital defenses and mines are never destroyed here.
    /// The method returns the destroyed id, or 0 when there is none.
    /// </summary>
    public int OrbitDestory()
    {
        int dBuilding = 0;
        List<int> orbitIndexs = new List<int>();
        for (int i = 0; i < 6; i++)
        {
            if (orbitalBuilding[i] > 0)
            {
                int j = i;
                orbitIndexs.Add(j);
            }
        }
        if (orbitIndexs.Count > 0)
        {
            int executeIndex = orbitIndexs[Random.Range(0, orbitIndexs.Count)];
            dBuilding = orbitalBuilding[executeIndex];
            orbitalBuilding[executeIndex] = 0;
            orbitalBuildingLevel[executeIndex] = 0;
        }
        return dBuilding;
    }

    /// <summary>
    /// Recomputes resistance from its current value as (100 - r)/2 + 10 with integer division: 40
    /// stays 40, 0 becomes 60 and 100 becomes 10. Reductions follow for the faction in the faction
    /// field at call time: parameter1 of each policy 114, and 30 per fleet commander with talent
    /// 104. The result is floored at 0.
    /// </summary>
    public void CaptureDiscontent(Fleet fleet)
    {
        resistance = (100 - resistance) / 2 + 10;
        Faction fac = Informations.Instance.GetFaction(faction);
        List<Policy> fPolicys = fac.GetAvailablePolicys();
        if (fPolicys.Count > 0)
        {
            for (int i = fPolicys.Count - 1; i >= 0; i--)
            {
                if (fPolicys[i].effectType == 114)
                {
                    resistance -= fPolicys[i].parameter1;
                }
            }
        }

        foreach (Fleet fl in fac.fleets)
        {
            Commander comm = Informations.Instance.GetCommander(fl.commander);
            if (comm.talent == 104)
                resistance -= 30;
        }

        if (resistance < 0)
            resistance = 0;
    }

    /// <summary>
    /// A linear map from the grid point to minimap coordinates: (100, 50) gives (43, 22).
    /// </summary>
    public Vector2 GetMinMapPos()
    {
        return new Vector2(point.x * 1.7f - 127f,
            point.y * 1.7f - 63f);
    }

    /// <summary>
    /// True if labour covers any pending upgrade: the HQ below level 3, an orbital building below
    /// 3, or a permitted surface building below 3. Costs are looked up at the current level.
    /// </summary>
    public bool CanUpgrade()
    {
        bool upgradable = false;
        Faction pFaction = Informations.Instance.GetFaction(faction);
        if (HQlevel < 3 && labourPoint >= GetBuildingUpgradeCost(4, HQlevel))
        {
            upgradable = true;
        }
        for (int i = 0; i < 6; i++)
        {
            if (orbitalBuilding[i] > 0 && orbitalBuildingLevel[i] < 3
                && labourPoint >= GetBuildingUpgradeCost(orbitalBuilding[i], orbitalBuildingLevel[i]))
            {
                upgradable = true;
                break;
            }
        }
        for (int i = 0; i < 9; i++)
        {
            if (surfaceBuilding[i] > 0 && surfaceBuildingLevel[i] < 3 && CheckForbiddenBuilding(surfaceBuilding[i])
                && labourPoint >= GetBuildingUpgradeCost(surfaceBuilding[i], surfaceBuildingLevel[i]))
            {
                upgradable = true;
                break;
            }
        }
        return upgradable;
    }

    /// <summary>
    /// Searches catalogue ids 1..buildingNum for a building the faction can afford in gold whose
    /// side is 0 or the faction's own. It checks type 3 when an orbital slot is free, otherwise
    /// type 1 when a surface slot is free, with building 12 also requiring alienUnlocked.
    /// </summary>
    public bool CanBuildNew()
    {
        bool buildable = false;
        Faction pFaction = Informations.Instance.GetFaction(faction);
        // OrbitBuildingMax counts slots with a value of 0 or more, so a negative slot adds no
        // capacity.
        if (OrbitBuildingCount < OrbitBuildingMax)
        {
            for (int i = 1; i <= Informations.buildingNum; i++)
            {
                Building building = Informations.Instance.GetBuilding(i);
                if (building.buildingType == 3
                    && pFaction.gold >= GetBuildingNewCost(i))
                {
                    if (building.factionSide == 0 || building.factionSide == pFaction.factionSide)
                    {
                        buildable = true;
                        break;
                    }
                }
            }
        }
        // The surface count and maximum both include the HQ and the feature-21 building, so their
        // difference is the number of empty non-negative slots.
        if (!buildable && SurfaceBuildingCount < SurfaceBuildingMax)
        {
            for (int i = 1; i <= Informations.buildingNum; i++)
            {
                Building building = Informations.Instance.GetBuilding(i);
                if (building.buildingType == 1
                    && pFaction.gold >= GetBuildingNewCost(i))
                {
                    if (building.factionSide == 0 || building.factionSide == pFaction.factionSide)
                    {
                        if (building.id != 12 || pFaction.alienUnlocked)
                        {
                            buildable = true;
                            break;
                        }
                    }
                }
            }
        }
        return buildable;
    }

    /// <summary>
    /// Fleet bombing minus the bombingResist of each permitted surface defense, floored at 0.
    /// Example: 50 against defenses of 20 and 40 gives 0.
    /// </summary>
    public int GetBombingResult(Fleet fleet)
    {
        int tBombing = fleet.TotalBombing;

        for (int i = 0; i < 6; i++)
        {
            if (surfaceDefense[i] > 0 && CheckForbiddenBuilding(surfaceDefense[i]))
            {
                tBombing -= Informations.Instance.GetBuilding(surfaceDefense[i]).bombingResist;
            }
        }

        if (tBombing < 0)
            tBombing = 0;

        return tBombing;
    }

    /// <summary>
    /// Fleet assault minus the assaultResist of each permitted surface defense, floored at 0.
    /// </summary>
    public int GetAssaultResult(Fleet fleet)
    {
        int tAssault = fleet.TotalAssault;

        for (int i = 0; i < 6; i++)
        {
            if (surfaceDefense[i] > 0 && CheckForbiddenBuilding(surfaceDefense[i]))
            {
                tAssault -= Informations.Instance.GetBuilding(surfaceDefense[i]).assaultResist;
            }
        }

        if (tAssault < 0)
            tAssault = 0;

        return tAssault;
    }

    /// <summary>
    /// Returns true when the building may operate for the current owner: a positive id whose
    /// factionSide is 0 or equals the owner's side. The yield loops use it, so after a change of
    /// owner, buildings tied to another side keep their slots but stop contributing.
    /// </summary>
    public bool CheckForbiddenBuilding(int buildingId)
    {
        bool allow = false;
        if (buildingId > 0)
        {
            if (Informations.Instance.GetBuilding(buildingId).factionSide == 0
                || Informations.Instance.GetBuilding(buildingId).factionSide == Informations.Instance.GetFaction(faction).factionSide)
            {
                allow = true;
            }
        }
        return allow;
    }

    /// <summary>
    /// Counts occupied orbital slots, those with a positive id.
    /// </summary>
    public int OrbitBuildingCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < 6; i++)
            {
                if (orbitalBuilding[i] > 0)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Counts slots with a value of 0 or more, so an empty slot adds capacity and a negative value
    /// keeps that slot out of the maximum.
    /// </summary>
    public int OrbitBuildingMax
    {
        get
        {
            int count = 0;
            for (int i = 0; i < 6; i++)
            {
                if (orbitalBuilding[i] >= 0)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public int OrbitDefenseCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < 6; i++)
            {
                if (orbitalDefense[i] > 0)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Same capacity rule as OrbitBuildingMax, applied to orbital defense slots.
    /// </summary>
    public int OrbitDefenseMax
    {
        get
        {
            int count = 0;
            for (int i = 0; i < 6; i++)
            {
                if (orbitalDefense[i] >= 0)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public int OrbitMineCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < 6; i++)
            {
                if (orbitalMine[i] > 0)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Same capacity rule, applied to orbital mine slots.
    /// </summary>
    public int OrbitMineMax
    {
        get
        {
            int count = 0;
            for (int i = 0; i < 6; i++)
            {
                if (orbitalMine[i] >= 0)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Starts at 1 for the HQ and adds 1 for the feature-21 building, matching how GetBuildingCount
    /// treats ids 4 and 20.
    /// </summary>
    public int SurfaceBuildingCount
    {
        get
        {
            int count = 1;
            if (feature == 21)
                count++;
            for (int i = 0; i < 9; i++)
            {
                if (surfaceBuilding[i] > 0)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Uses the same base as the count, so fully open surface slots give 10, or 11 with feature 21.
    /// </summary>
    public int SurfaceBuildingMax
    {
        get
        {
            int count = 1;
            if (feature == 21)
                count++;
            for (int i = 0; i < 9; i++)
            {
                if (surfaceBuilding[i] >= 0)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public int SurfaceDefenseCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < 6; i++)
            {
                if (surfaceDefense[i] > 0)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Same capacity rule, applied to the six surface defense slots.
    /// </summary>
    public int SurfaceDefenseMax
    {
        get
        {
            int count = 0;
            for (int i = 0; i < 6; i++)
            {
                if (surfaceDefense[i] >= 0)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Starts from buildGold less flat policy-31 discounts, then applies one multiplier. The
    /// multiplier is lowered by at most one feature discount, commander talents, policies 25 to 29,
    /// orbiting-commander skills and the treasurer effect. It is floored at 0.1, the cost is
    /// truncated, and AI owners pay half. Example: buildGold 1000 for building 1 on a feature-1
    /// planet with a policy 25 of 10 gives 1 - 0.5 - 0.1 = 0.4, so 400; an AI owner pays 200.
    /// </summary>
    public int GetBuildingNewCost(int buildId)
    {
        Building building = Informations.Instance.GetBuilding(buildId);
        int cost = building.buildGold;

        List<Policy> fPolicys = Informations.Instance.GetFaction(faction).GetAvailablePolicys();
        if (fPolicys.Count > 0)
        {
            for (int i = fPolicys.Count - 1; i >= 0; i--)
            {
                // A flat discount where parameter1 names the building id and parameter2 the gold
                // taken off. It is applied before the multiplier.
                if (fPolicys[i].effectType == 31 && buildId == fPolicys[i].parameter1)
                {
                    cost -= fPolicys[i].parameter2;
                }
            }
        }

        double multiple = 1;
        // In this else-if chain at most one feature discount applies. Feature 2 matches building
        // type 4 rather than a specific id.
        if (feature == 1 && buildId == 1)
        {
            multiple -= 0.5;
        }
        else if (feature == 2 && building.buildingType == 4)
        {
            multiple -= 0.5;
        }
        else if (feature == 3 && buildId == 3)
        {
            multiple -= 0.5;
        }
        else if (feature == 4 && buildId == 8)
        {
            multiple -= 0.5;
        }
        else if (feature == 5 && buildId == 9)
        {
            multiple -= 0.5;
        }
        else if (feature == 6 && buildId == 10)
        {
            multiple -= 0.5;
        }
        else if (feature == 7 && buildId == 11)
        {
            multiple -= 0.5;
        }
        else if (feature == 24 && buildId == 7)
        {
            multiple -= 0.5;
        }
        else if (feature == 25 && buildId == 2)
        {
            multiple -= 0.5;
        }

        Faction fac = Informations.Instance.GetFaction(faction);
        // Each commander gives at most one talent discount. Talent 11 cuts 0.1 from any building;
        // the others cut 0.2 from a specific id or type.
        if (fac.fleets.Count > 0)
        {
            for (int i = fac.fleets.Count - 1; i >= 0; i--)
            {
                Commander fCommander = Informations.Instance.GetCommander(fac.fleets[i].commander);
                if (fCommander.talent == 88 && buildId == 10)
                {
                    multiple -= .2;
                }
                else if (fCommander.talent == 92 && buildId == 11)
                {
                    multiple -= .2;
                }
                else if (fCommander.talent == 11)
                {
                    multiple -= .1;
                }
                else if (fCommander.talent == 65 && buildId == 3)
                {
                    multiple -= .2;
                }
                else if (fCommander.talent == 67 && buildId == 8)
                {
                    multiple -= .2;
                }
                else if (fCommander.talent == 86 && building.buildingType == 4)
                {
                    multiple -= .2;
                }
                else if (fCommander.talent == 98 && buildId == 7)
                {
                    multiple -= .2;
                }
                else if (fCommander.talent == 107 && building.buildingType == 2)
                {
                    multiple -= .2;
                }
            }
        }

        // Policy 25 cuts every building, while 26, 27, 28 and 29 cut building types 3, 1, 2 and 4
        // respectively, each by parameter1 percent.
        if (fPolicys.Count > 0)
        {
            for (int i = fPolicys.Count - 1; i >= 0; i--)
            {
                if (fPolicys[i].effectType == 25)
                {
                    multiple -= 0.01 * fPolicys[i].parameter1;
                }
                if (fPolicys[i].effectType == 26 && building.buildingType == 3)
                {
                    multiple -= 0.01 * fPolicys[i].parameter1;
                }
                if (fPolicys[i].effectType == 27 && building.buildingType == 1)
                {
                    multiple -= 0.01 * fPolicys[i].parameter1;
                }
                if (fPolicys[i].effectType == 28 && building.buildingType == 2)
                {
                    multiple -= 0.01 * fPolicys[i].parameter1;
                }
                if (fPolicys[i].effectType == 29 && building.buildingType == 4)
                {
                    multiple -= 0.01 * fPolicys[i].parameter1;
                }
            }
        }

        // Orbiting-commander skills: 42 cuts building types 2 and 4, 43 cuts type 1 and 44 cuts
        // type 3, each by 0.2.
        if (GetOrbitFleet() > 0)
        {
            Commander orbitalCom = Informations.Instance.GetCommander(GetOrbitFleet());
            if (orbitalCom.SkillsContain(42))
            {
                if (building.buildingType == 2 || building.buildingType == 4)
                {
                    multiple -= 0.2;
                }
            }
            if (orbitalCom.SkillsContain(43) && building.buildingType == 1)
            {
                multiple -= 0.2;
            }
            if (orbitalCom.SkillsContain(44) && building.buildingType == 3)
            {
                multiple -= 0.2;
            }
        }

        // The treasurer effect is read as a percentage and skipped for factions whose status is 2.
        if(fac.factionStatus != 2)
            multiple -= fac.GetTreasurerEffect() * 0.01;

        // The floor keeps the cost at no less than 10% of the post-policy base, however many
        // discounts stack.
        if (multiple < 0.1)
            multiple = 0.1;

        cost = (int)(cost * multiple);

        // AI owners pay half after truncation, so 401 becomes 200.
        if (faction != Controller.playFaction)
            cost /= 2;

        return cost;
    }

    /// <summary>
    /// Level 1 uses upgrade1 and level 2 uses upgrade2; any other level costs 0, so callers only
    /// ask about levels below 3. Policies 32 and 33 apply, then one feature discount, then the 0.1
    /// floor. There are no commander effects and no AI halving. Example: upgrade2 of 600 on a
    /// feature-8 planet gives 0.8, so 480.
    /// </summary>
    public int GetBuildingUpgradeCost(int buildId, int level)
    {
        int cost = 0;
        Building building = Informations.Instance.GetBuilding(buildId);
        if (level == 1)
        {
            cost = building.upgrade1;
        }
        else if (level == 2)
        {
            cost = building.upgrade2;
        }

        double multiple = 1;
        List<Policy> fPolicys = Informations.Instance.GetFaction(faction).GetAvailablePolicys();
        if (fPolicys.Count > 0)
        {
            for (int i = fPolicys.Count - 1; i >= 0; i--)
            {
                if (fPolicys[i].effectType == 32)
                {
                    multiple -= 0.01 * fPolicys[i].parameter1;
                }
                // Policy 33 targets the building whose id is parameter1 and takes parameter2
                // percent off.
                if (fPolicys[i].effectType == 33 && buildId == fPolicys[i].parameter1)
                {
                    multiple -= 0.01 * fPolicys[i].parameter2;
                }
            }
        }

        // The chain mirrors the build discounts, except that feature 2 is absent and feature 8
        // takes 0.2 off any building.
        if (feature == 1 && buildId == 1)
        {
            multiple -= 0.5;
        }
        else if (feature == 3 && buildId == 3)
        {
            multiple -= 0.5;
        }
        else if (feature == 4 && buildId == 8)
        {
            multiple -= 0.5;
        }
        else if (feature == 5 && buildId == 9)
        {
            multiple -= 0.5;
        }
        else if (feature == 6 && buildId == 10)
        {
            multiple -= 0.5;
        }
        else if (feature == 7 && buildId == 11)
        {
            multiple -= 0.5;
        }
        else if (feature == 8)
        {
            multiple -= 0.2;
        }
        else if (feature == 24 && buildId == 7)
        {
            multiple -= 0.5;
        }
        else if (feature == 25 && buildId == 2)
        {
            multiple -= 0.5;
        }

        if (multiple < 0.1)
            multiple = 0.1;

        cost = (int)(cost * multiple);

        return cost;
    }

    /// <summary>
    /// A flat catalogue value with no modifiers.
    /// </summary>
    public int GetBuidingRemoveCost(int buildId)
    {
        return Informations.Instance.GetBuilding(buildId).remove;
    }

    /// <summary>
    /// Returns the commander id of the fleet on this planet's strategy point when that fleet
    /// belongs to the owner, otherwise 0. Callers often call it twice in one condition, repeating
    /// the lookup each time.
    /// </summary>
    public int GetOrbitFleet()
    {
        int comId = 0;
        StrategyPoint sPoint = controller.sCtrl.GetStrategyPoint(point);
        if (sPoint.fleet != null && sPoint.fleet.faction == faction)
        {
            comId = sPoint.fleet.commander;
        }
        return comId;
    }

    /// <summary>
    /// Outside a siege, applies the upgrade chosen by GetUpgradeBuilding, deducting its labour cost
    /// before raising the level. It then recurses while another choice exists, so one call spends
    /// labour on as many upgrades as it can. Codes 0..8 are surface slots, 9..14 are orbital slot +
    /// 9 and 15 is the HQ.
    /// </summary>
    public void AutoUpgrade()
    {
        if (controller.sCtrl.CheckSeige(this) == -1)
        {
            int uType = GetUpgradeBuilding();
            if (uType >= 0 && uType < 9)
            {
                int bId = surfaceBuilding[uType];
                int level = surfaceBuildingLevel[uType];
                // The cost is read at the current level before the increment, the same level
                // GetUpgradeBuilding priced.
                labourPoint -= GetBuildingUpgradeCost(bId, level);
                surfaceBuildingLevel[uType]++;
            }
            else if (uType >= 9 && uType < 15)
            {
                int bId = orbitalBuilding[uType - 9];
                int level = orbitalBuildingLevel[uType - 9];
                labourPoint -= GetBuildingUpgradeCost(bId, level);
                orbitalBuildingLevel[uType - 9]++;
            }
            else if (uType == 15)
            {
                labourPoint -= GetBuildingUpgradeCost(4, HQlevel);
                HQlevel++;
            }

            // Recursion stops when GetUpgradeBuilding returns -1, meaning labour is below every
            // remaining cost or every level has reached 3.
            if (GetUpgradeBuilding() >= 0)
            {
                AutoUpgrade();
            }
        }
    }

    /// <summary>
    /// Picks the most expensive upgrade that labour can pay for. The HQ is checked first and needs
    /// labour strictly above its cost; slots need labour at least equal to their cost and must
    /// strictly beat the best so far, so ties keep the earlier pick. A zero-cost upgrade is never
    /// picked. Example: labour 500, HQ cost 300, surface slot 4 cost 450 and orbital slot 1 cost
    /// 450 picks 4.
    /// </summary>
    private int GetUpgradeBuilding()
    {
        int bType = -1;
        int bCost = 0;
        if (HQlevel < 3 && labourPoint > GetBuildingUpgradeCost(4, HQlevel))
        {
            bCost = GetBuildingUpgradeCost(4, HQlevel);
            bType = 15;
        }

        for (int i = 0; i < 9; i++)
        {
            if (surfaceBuilding[i] > 0 && CheckForbiddenBuilding(surfaceBuilding[i]) && surfaceBuildingLevel[i] < 3)
            {
                int bId = surfaceBuilding[i];
                int cost = GetBuildingUpgradeCost(bId, surfaceBuildingLevel[i]);
                if (labourPoint >= cost && cost > bCost)
                {
                    bCost = cost;
                    bType = i;
                }
            }
        }

        for (int i = 0; i < 6; i++)
        {
            // Orbital slots skip the faction-side check that surface slots get.
            if (orbitalBuilding[i] > 0 && orbitalBuildingLevel[i] < 3)
            {
                int bId = orbitalBuilding[i];
                int cost = GetBuildingUpgradeCost(bId, orbitalBuildingLevel[i]);
                if (labourPoint >= cost && cost > bCost)
                {
                    bCost = cost;
                    bType = i + 9;
                }
            }
        }

        return bType;
    }

    /// <summary>
    /// Linear in planetType: type 2 costs 100.
    /// </summary>
    public int GetSabotageCost()
    {
        return (planetType + 3) * 20;
    }

    /// <summary>
    /// Linear in planetType: type 2 costs 250.
    /// </summary>
    public int GetRevoltCost()
    {
        return (planetType + 3) * 50;
    }
}
