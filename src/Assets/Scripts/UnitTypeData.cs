using System.Collections.Generic;
using UnityEngine;

public class UnitTypeData
{
    public int id;
    public int name;
    public int model;
    public int baseColor;
    public int kind; //0- pozemní/1- vzdušná/2-mořská
    public int type; //0-Bio/1-kulomet/2-raketa/3-DelControl/4-ship/5-starShip/
    public int organism;//0-bot,1.bio
    public bool team;
    public int rank; //rank ve výpisu
    public int[,] weapons = new int[2, 2];/*0-weaponLongOne-0lowPow1low        1MaxPow2Max
                                             1-weaponLongTwo-3lowPow1Max        4MaxPow4Max*/
    public int[] ablitys = new int[3];/*0Atack-2BombAtack-4Reload_5Cloak_6Range_7Move-8Resiliance-9Spots-10Spiral*/
    public int cost;         //ceny/gold
    public int limit;        //kolik je jich suma % Ship+planet, víc než jsou speciální stavba která zvýší limit, nelze vyrobit.  
    public int power;        //síla
    public int energy;       //produkuje nebo spotřebovává  všechny jednotky v Ships (-) planety(+)
    public int agile;        //Rychlost a mrštnost
    public int vision;       //vidí podle required vidí zda to neni ukryté lodyě
    public int move;         //velikost pohybu
    public int assault;      //útok na terem - platí vždy až po všech offensiv  - jde proti defensiv
    public int bombardment;  //útok na terem - musí byt cloak dřív než dojde na Assault
    public int value;        //hodnota unity pro levelování zkušenosti
    public int buildGold;
    public int buildSupply;
    public int upkeepSupply;
    public int disbandSupply;
    public int buildGene;
    public int upkeepGene;
    public int disbandGene;
    public int shield;

    /// <summary>
    /// Returns a multiplier starting at 1.0, lowered by each matching bonus. It is not clamped here
    /// and can drop to zero or below, so every caller applies its own 0.1 floor. Example: a code 53
    /// policy with parameter1 10 and a talent 12 fleet commander give 1 - 0.10 - 0.25 = 0.65.
    /// </summary>
    private double RecruitPriceRate(Fleet fleet) 
    {
        double rate = 1;       
        Faction temp = Informations.Instance.GetFaction(fleet.faction);
        List<Policy> techs = temp.GetAvailablePolicys();
        if (techs.Count > 0)
        {
            // Only subtraction happens in this loop, so the reverse order does not change the
            // result.
            for (int i = techs.Count - 1; i >=0 ; i--)
            {//k dispozici je vybraný tech
                if (techs[i].effectType == 53)
                { // general rate
                    rate -= 0.01 * techs[i].parameter1;
                }
                if (techs[i].effectType == 54 && kind == 1)
                { // all ships Rate
                    rate -= 0.01 * techs[i].parameter1;
                }
                if (techs[i].effectType == 55 && kind == 2)
                { // all ships Rate
                    rate -= 0.01 * techs[i].parameter1;
                }
                if (techs[i].effectType == 56 && organism == 1)
                { // all Bio Rate
                    rate -= 0.01 * techs[i].parameter1;
                }
                if (techs[i].effectType == 57 && organism == 2)
                { // all Bot Rate
                    rate -= 0.01 * techs[i].parameter1;
                }
                if (techs[i].effectType == 151 && type == techs[i].parameter1)
                { // specific type Rate
                    rate -= 0.01 * techs[i].parameter2;
                }
            }
        }

        // Runs once per fleet in the faction, including this one. Two commanders with talent 31
        // take off 0.2 in total.
        foreach (Fleet techf in temp.fleets)
        {
            Commander tempCom = Informations.Instance.GetCommander(techf.commander);     
            if (tempCom.talent == 31) {// reduce overall cost by 10%
                rate -= 0.1;
            }//Researcher// cost -10%
            else if (tempCom.talent == 102 && type == 6)
            {// Hiera scientist reduce bot cost for 20%%
                rate -= 0.2;
            }//Scientist
        }

        Commander fleetCom = Informations.Instance.GetCommander(fleet.commander);
        // An else-if chain, so only the first matching talent of the fleet's own commander counts.
        if (fleetCom.talent == 12)
        {
            rate -= 0.25;                      //Scout
        }
        else if (fleetCom.talent == 70)
        {
            rate -= 0.3;                       //Sheriff
        }
        else if (fleetCom.talent == 68 && type == 5)
        { // ()Sorceror - snižuje o 30% růst bio spotřeby jak na planetě tak na lodích
            rate -= 0.3;
        }
        else if (fleetCom.talent == 90 && type == 4)
        { // Coastguard - snižuje o 30% růst Ship spotřeby 
            rate -= 0.3;
        }
        else if (fleetCom.talent == 114)
        { // Medic - snižuje cenu jednotek o 15%
            rate -= 0.15;
        }

        if (fleetCom.SkillsContain(1))
        {
            rate -= 0.05;                       //Neco Brain!
        }
        if (fleetCom.SkillsContain(73) && organism > 0)
        {
            rate -= 0.1;                       //Factory Manager
        }

        // The marshal discount applies to every faction status except 2.
        if (temp.factionStatus != 2) {
            rate -= temp.GetMarshalEffect() * 0.01;
        }

        return rate;    
    }
    /// <summary>
    /// Example: buildGold 55 at rate 0.65 gives 35.75, which the int cast truncates to 35.
    /// </summary>
    public int BuildGold(Fleet fleet) {
        int cost = buildGold;
        double rate = RecruitPriceRate(fleet);
        rate -= 0.01 * fleet.GetPlanetUnitCheaperRate(); // Special Facility effect
        // The feature is a single value, so at most one of the checks below can match.
        int feature = fleet.GetPlanetFeature();
        if (feature == 12 && kind == 1) {
            rate -= 0.3;
        }
        if (feature == 13 && type == 3) {
            rate -= 0.5;
        }
        if (feature == 14 && id == 102) {
            rate -= 0.5;
        }
        if (feature == 15 && type == 5) {
            rate -= 0.5;
        }
        if (feature == 16) { // Arms Bunker
            rate -= 0.2;
        }
        // The floor keeps the price at no less than 10% of base, however many discounts stack.
        if (rate < 0.1) {
            rate = 0.1;
        }
        return (int)(cost * rate);
    }
    /// <summary>
    /// Applies the same reductions as BuildGold, so the two methods must be changed together.
    /// </summary>
    public int BuildSupply(Fleet fleet) {
        int cost = buildSupply;
        double rate = RecruitPriceRate(fleet);
        rate -= 0.01 * fleet.GetPlanetUnitCheaperRate(); // Special Facility effect
        int feature = fleet.GetPlanetFeature();
        if (feature == 12 && kind == 1) {
            rate -= 0.3;
        }
        if (feature == 13 && type == 3) {
            rate -= 0.5;
        }
        if (feature == 14 && id == 102) {
            rate -= 0.5;
        }
        if (feature == 15 && type == 5) {
            rate -= 0.5;
        }
        if (feature == 16) { // Arms Bunker
            rate -= 0.2;
        }
        if (rate < 0.1) {
            rate = 0.1;
        }
        return (int)(cost * rate);
    }
    /// <summary>
    /// Gene cost gets only the recruit rate, with no facility or planet-feature reductions.
    /// </summary>
    public int BuildGene(Fleet fleet) {
        int cost = buildGene;
        double rate = RecruitPriceRate(fleet);
        if (rate < 0.1) {
            rate = 0.1;
        }
        return (int)(cost * rate);
    }
    public int Maintenance(Fleet fleet) {
        int m = upkeepSupply;
        // Bio units pay gene upkeep, except id 102, which keeps supply upkeep.
        if (organism == 1 && id != 102) { m = upkeepGene; }
        double rateM = 1;

        Faction tempF = Informations.Instance.GetFaction(fleet.faction);
        List<Policy> techs = tempF.GetAvailablePolicys();
        if (techs.Count > 0) {
            for (int i = techs.Count - 1; i >= 0; i--) {//k dispozici je vybraný tech
                if (techs[i].effectType == 48) { // general rate
                    rateM -= 0.01 * techs[i].parameter1;
                }
                if (techs[i].effectType == 49 && kind == 1) { // all ships Rate
                    rateM -= 0.01 * techs[i].parameter1;
                }
                if (techs[i].effectType == 50 && kind == 2) { // all ships Rate
                    rateM -= 0.01 * techs[i].parameter1;
                }
                if (techs[i].effectType == 51 && organism == 1) { // all Bio Rate
                    rateM -= 0.01 * techs[i].parameter1;
                }
                if (techs[i].effectType == 52 && organism == 2) { // all Bot Rate
                    rateM -= 0.01 * techs[i].parameter1;
                }
                if (techs[i].effectType == 52 && type == techs[i].parameter1) { // specific type Rate
                    rateM -= 0.01 * techs[i].parameter2;
                }
                // Effect codes 134 to 137 each raise upkeep by 10%, so these policies can push the
                // rate above 1.0.
                if (techs[i].effectType == 134) { // specific type Rate
                    rateM += 0.1;
                }
                if (techs[i].effectType == 135) { // specific type Rate
                    rateM += 0.1;
                }
                if (techs[i].effectType == 136) { // specific type Rate
                    rateM += 0.1;
                }
                if (techs[i].effectType == 137) { // specific type Rate
                    rateM += 0.1;
                }
            }
        }

        Commander fleetCom = Informations.Instance.GetCommander(fleet.commander);            
        if (fleetCom.talent == 52){// Captain snižuje růst všech ships ->(bio bude horší)
            rateM -= 0.3;
        }else if (fleetCom.talent == 113){// Human Resources manager snižuje růst všech bio ->(ships budou horší)
            rateM -= 0.2;
        }

        foreach (Fleet techf in tempF.fleets)
        {
            Commander tempCom = Informations.Instance.GetCommander(techf.commander);
            //Planet
            if (tempCom.talent == 27) {// reduce overall upkeep by 10% // Procurement Officer
                rateM -= 0.1;
            }
            if (tempCom.talent == 39 && type == 6) {// reduce upkeep by 20% // Hiera: Replicant Base
                rateM -= 0.2;
            }
        }


        // Skills things that reduce
        if (fleetCom.SkillsContain(2)) {//Discipliner reduce cost by 10%
            rateM -= 0.1;
        }
        if (fleetCom.SkillsContain(72) && organism > 0) {//Bio Upkeep
            rateM -= 0.15;
        }

        // Integer division, so any Admin of 21 or less gives no reduction. Example: Admin 30 gives
        // 30 / 2 - 10 = 5, which takes 0.05 off the rate.
        int supportPenalty = fleetCom.Admin / 2 - 10;
        if (supportPenalty < 0) { supportPenalty = 0; }
        rateM -= (supportPenalty * 0.01);

        // Upkeep never falls below 10% of base before truncation.
        if (rateM < 0.1) { rateM = 0.1; }
        m = (int)(m * rateM);

        return m;
    }
    /// <summary>
    /// Builds a new six-entry array on every access, so callers can change it freely. Example:
    /// value 50 gives {1050, 3150, 6300, 10500, 15800, 21200}.
    /// </summary>
    public int[] UnitExpTable
    {
        get
        {
            return new int[] { value + 1000, value * 3 + 3000, value * 6 + 6000, value * 10 + 10000, value * 16 + 15000, value * 24 + 20000 };
        }
    }
}
