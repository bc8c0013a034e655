using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every field below is rebuilt at the start of AutoBattle, so nothing from an earlier battle
/// carries over. The alive and acting lists hold integer ids rather than TroopAuto references, so
/// the same id can sit in a side's alive list and its acting list at once, and a seduced defender's
/// id can be placed in the attacker's acting list while its troop object stays where it is.
/// </summary>
public class AutoBattleController : MonoBehaviour
{
    /// <summary>
    /// Ids from the attacker band (0 to 29) of troops still in the fight. A troop leaves when its
    /// power reaches 0, or when its morale reaches 0 and it lacks ability 20; the main loop ends as
    /// soon as this list or defenceAlive is empty.
    /// </summary>
    private List<int> attackAlive;
    /// <summary>
    /// Ids that may still act for the attacker in the current turn. It is refilled from attackAlive
    /// at each upkeep and shrinks as units act, are disabled by rescue, are hit by an energy weapon
    /// or spend a shield; a seduced defender's id can also be added here for the rest of the turn.
    /// </summary>
    private List<int> attackActing;
    /// <summary>
    /// Ids from the defender bands (30 to 71) still in the fight, including forts and mines; the
    /// same removal rules as attackAlive apply.
    /// </summary>
    private List<int> defenceAlive;
    /// <summary>
    /// Ids that may still act for the defender this turn; mirrors attackActing, and a seduced
    /// attacker's id can be added here.
    /// </summary>
    private List<int> defenceActing;
    /// <summary>
    /// Filled only through RecordSideDamage and returned as the last four entries of the result
    /// array; forts, mines and the defence fleet all count toward index 2 because they are created
    /// with the Enemy side.
    /// </summary>
    private int[] fleetKillPower = new int[4]; // 0玩家，1玩家援助，2敌人，3敌人援助

    /// <summary>
    /// Index k holds the troop for attack.units[k], whose id is k; the post-battle loops depend on
    /// this index match to copy power and energy back and to find each unit's kills.
    /// </summary>
    private List<TroopAuto> attackTroops;
    /// <summary>
    /// Index k holds the troop for attackAid.units[k], whose id is 15 + k.
    /// </summary>
    private List<TroopAuto> attackAidTroops;
    /// <summary>
    /// Index k holds the troop for defence.units[k], whose id is 30 + k.
    /// </summary>
    private List<TroopAuto> defenceTroops;
    /// <summary>
    /// Index k holds the troop for defenceAid.units[k], whose id is 45 + k.
    /// </summary>
    private List<TroopAuto> defenceAidTroops;
    /// <summary>
    /// One troop per nonzero orbitalDefense slot of the planet, in slot order, with ids from 60.
    /// The list index is not the slot index when earlier slots are empty, which is why destroyed
    /// forts are matched back to slots by unit type after the battle.
    /// </summary>
    private List<TroopAuto> defenceForts;
    /// <summary>
    /// One troop per nonzero orbitalMine slot, in slot order, with ids from 66; like forts they
    /// fight as Enemy-side defenders.
    /// </summary>
    private List<TroopAuto> defenceMines;

    /// <summary>
    /// Counts upkeeps in the current battle; the loop stops once it exceeds 10, and a battle that
    /// stops this way with units left on both sides is a draw.
    /// </summary>
    private int turn = 0;

    /// <summary>
    /// Maps a battle id back to its troop by fixed bands of 15 ids per fleet and 6 each for forts
    /// and mines. Example: id 47 fails the checks for 15 and 30, passes id &lt; 60, becomes 47 - 45
    /// = 2 and returns defenceAidTroops[2]. Ids of 72 or more return null. A fleet's unit index
    /// must stay below 15 for its id to fall inside that fleet's band.
    /// </summary>
    private TroopAuto GetTroopAuto(int id)
    {
        if (id < 15) return attackTroops[id];
        if (id < 30)
        {
            id -= 15;
            return attackAidTroops[id];
        }
        if (id < 45)
        {
            id -= 30;
            return defenceTroops[id];
        }
        if (id < 60)
        {
            id -= 45;
            return defenceAidTroops[id];
        }
        if (id < 66)
        {
            id -= 60;
            return defenceForts[id];
        }
        if (id < 72)
        {
            id -= 66;
            return defenceMines[id];
        }
        return null;
    }
    /// <summary>
    /// Runs one battle and returns five ints: the outcome (0 attacker wins, 1 draw, 2 attacker
    /// loses) followed by the damage totals for attacker, attacker aid, defender and defender aid.
    /// attack is dereferenced without a null check, so it must be a fleet; the other four arguments
    /// may be null. The fleets' unit lists, the planet's defence slots, faction data and commander
    /// experience are all changed in place.
    /// </summary>
    public int[] AutoBattle(Fleet attack, Fleet defence, Fleet attackAid, Fleet defenceAid, Planet planet)
    {
        int result = 0;
        // Reset on each call so the damage totals returned here cover only this battle.
        fleetKillPower = new int[] { 0, 0, 0, 0 };
        attackAlive = new List<int>();
        attackActing = new List<int>();
        defenceAlive = new List<int>();
        defenceActing = new List<int>();

        attackTroops = new List<TroopAuto>();
        attackAidTroops = new List<TroopAuto>();
        defenceTroops = new List<TroopAuto>();
        defenceAidTroops = new List<TroopAuto>();
        defenceForts = new List<TroopAuto>();
        defenceMines = new List<TroopAuto>();

        turn = 0;
        // Attacker units take ids equal to their list index, so attackTroops[i] and
        // attack.units[i] share the index i for the rest of the method; ii only copies that index.
        for (int i = 0; i < attack.units.Count; i++)
        {
            int ii = i;
            Unit u = attack.units[i];
            TroopAuto ta = new TroopAuto(u, Sides.Player);
            attackAlive.Add(ii);
            attackTroops.Add(ta);
        }
        // Aid units are numbered from 15, so the third aid unit (i = 2) gets id 17 and sits at
        // attackAidTroops[2].
        if (attackAid != null)
        {
            for (int i = 0; i < attackAid.units.Count; i++)
            {
                int ii = i + 15;
                Unit u = attackAid.units[i];
                TroopAuto ta = new TroopAuto(u, Sides.PlayerAid);
                attackAlive.Add(ii);
                attackAidTroops.Add(ta);
            }
        }
        // A null defence is allowed, for example when only a planet's forts and mines defend; the
        // defender side is then made up of defenceAid and planet troops only.
        if (defence != null)
        {
            for (int i = 0; i < defence.units.Count; i++)
            {
                int ii = i + 30;
                Unit u = defence.units[i];
                TroopAuto ta = new TroopAuto(u, Sides.Enemy);
                defenceAlive.Add(ii);
                defenceTroops.Add(ta);
            }
        }
        if (defenceAid != null)
        {
            for (int i = 0; i < defenceAid.units.Count; i++)
            {
                // Defender aid ids start at 45, just above the 30 to 44 band of the defence fleet.
                int ii = i + 45;
                Unit u = defenceAid.units[i];
                TroopAuto ta = new TroopAuto(u, Sides.EnemyAid);
                defenceAlive.Add(ii);
                defenceAidTroops.Add(ta);
            }
        }
        // Forts and mines join the defender side as Enemy troops, so their damage adds to
        // fleetKillPower[2]. A Fleet built from the planet is passed as the owner of each
        // generated Unit.
        if (planet != null)
        {
            Fleet fleet = new Fleet(planet);
            // Starts one below 60 and is incremented before use, so the first nonzero slot gets id
            // 60 and later ones follow without gaps. Example: slots 0 and 3 filled give ids 60 and
            // 61, which GetTroopAuto maps to defenceForts[0] and defenceForts[1].
            int coun = 59;
            for (int i = 0; i < 6; i++)
            {
                if (planet.orbitalDefense[i] > 0)
                {
                    coun++;
                    // The slot stores a building id; the building's unit field supplies the unit
                    // type that the generated Unit is created from.
                    Unit u = new Unit(Informations.Instance.GetBuilding(planet.orbitalDefense[i]).unit, 0, fleet, false);
                    TroopAuto ta = new TroopAuto(u, Sides.Enemy);
                    defenceAlive.Add(coun);
                    defenceForts.Add(ta);
                }
            }
            // Reset to one below 66 so the first mine gets id 66, the start of the mine band in
            // GetTroopAuto.
            coun = 65;
            for (int i = 0; i < 6; i++)
            {
                if (planet.orbitalMine[i] > 0)
                {
                    coun++;
                    Unit u = new Unit(Informations.Instance.GetBuilding(planet.orbitalMine[i]).unit, 0, fleet, false);
                    TroopAuto ta = new TroopAuto(u, Sides.Enemy);
                    defenceAlive.Add(coun);
                    defenceMines.Add(ta);
                }
            }
        }
        // The side with fewer living units moves first; on a tie, or when the attacker has more,
        // the defender moves first. Example: 4 attackers against 6 defenders give true.
        bool attackFirst = attackAlive.Count < defenceAlive.Count ? true : false;
        //===================解决对战的地方
        bool work = true;
        // Each pass does one thing: an upkeep when both acting lists are empty, one attacker
        // action, or one defender action. attackFirst flips on every action pass, so the sides
        // trade single actions; when one side has no one left to act, its passes do nothing but
        // flip the flag, and the other side keeps acting every second pass until it is drained
        // too.
        while (work)
        {
            // turn is raised only in the upkeep, so after the tenth turn's actions the next upkeep
            // raises it to 11, applies regeneration and damage over time once more, and this check
            // then stops the loop before anyone acts.
            if (turn > 10) break;
            // Checked before every upkeep and action, so each action starts with at least one
            // living unit on each side, which the random index picks from defenceAlive and
            // attackAlive below rely on.
            if (attackAlive.Count == 0 || defenceAlive.Count == 0)
            {
                work = false;
                break;
            }
            //===================回合计算，减DOT等
            if (attackActing.Count == 0 && defenceActing.Count == 0)
            {
                // Upkeep runs when both sides have used or lost all actions: it starts a new turn,
                // applies per-turn healing and damage, ages effects, drops dead units and refills
                // both acting lists from the living ones.
                turn++;
                // Recomputed each turn, so the side that is currently smaller moves first in every
                // turn, not only the first.
                attackFirst = attackAlive.Count < defenceAlive.Count ? true : false;
                attackActing.Clear();
                defenceActing.Clear();
                // Walks backwards so RemoveAt(i) shifts only entries that have already been
                // visited. Acting ids are added in reverse list order, which does not matter
                // because every actor below is picked at random.
                for (int i = attackAlive.Count - 1; i >= 0; i--)
                {
                    TroopAuto troop = GetTroopAuto(attackAlive[i]);
                    // Ability 23 restores 10% of MaxPower per turn, capped at MaxPower. Example:
                    // MaxPower 1000 and currentPower 950 gives 950 + 100 = 1050, which is clamped
                    // to 1000. Healing is applied before the damage-over-time steps below.
                    if (troop.unit.AblityIds.Contains(23))
                    {
                        troop.currentPower += (int)(troop.MaxPower * 0.1f);
                        if (troop.currentPower > troop.MaxPower)
                        {
                            troop.currentPower = troop.MaxPower;
                        }
                    }
                    // Effect 1 removes a flat 100 power per turn, floored at 0.
                    if (troop.EffectListContain(1))
                    {
                        troop.currentPower -= 100;
                        if (troop.currentPower < 0) troop.currentPower = 0;
                    }
                    // Effect 2 removes 10% of MaxPower per turn, truncated toward zero and floored
                    // at 0. Example: MaxPower 850 loses 85 each turn.
                    if (troop.EffectListContain(2))
                    {
                        troop.currentPower -= (int)(troop.MaxPower * 0.1);
                        if (troop.currentPower < 0) troop.currentPower = 0;
                    }
                    // Each effect loses one turn here and is removed at 0 or below. An effect
                    // added as (1, 3) during a turn is still present at the next three upkeeps, so
                    // it costs 100 power three times, 300 in all, before it is dropped.
                    for (int j = troop.effectList.Count - 1; j >= 0; j--)
                    {
                        TroopEffect te = troop.effectList[j];
                        te.time -= 1;
                        if (te.time <= 0) troop.effectList.RemoveAt(j);
                    }
                    // A troop brought to 0 by this upkeep leaves the fight with no kill credited
                    // to anyone; every survivor becomes able to act this turn.
                    if (troop.currentPower == 0)
                    {
                        attackAlive.RemoveAt(i);
                    }
                    else attackActing.Add(attackAlive[i]);
                }
                // Same upkeep for the defender side, forts and mines included, with the same order
                // of healing, damage and effect ageing.
                for (int i = defenceAlive.Count - 1; i >= 0; i--)
                {
                    TroopAuto troop = GetTroopAuto(defenceAlive[i]);
                    if (troop.unit.AblityIds.Contains(23))
                    {
                        troop.currentPower += (int)(troop.MaxPower * 0.1f);
                        if (troop.currentPower > troop.MaxPower)
                        {
                            troop.currentPower = troop.MaxPower;
                        }
                    }
                    if (troop.EffectListContain(1))
                    {
                        troop.currentPower -= 100;
                        if (troop.currentPower < 0) troop.currentPower = 0;
                    }
                    if (troop.EffectListContain(2))
                    {
                        troop.currentPower -= (int)(troop.MaxPower * 0.1);
                        if (troop.currentPower < 0) troop.currentPower = 0;
                    }
                    for (int j = troop.effectList.Count - 1; j >= 0; j--)
                    {
                        TroopEffect te = troop.effectList[j];
                        te.time -= 1;
                        if (te.time <= 0) troop.effectList.RemoveAt(j);
                    }
                    if (troop.currentPower == 0)
                    {
                        defenceAlive.RemoveAt(i);
                    }
                    else defenceActing.Add(defenceAlive[i]);
                }
            }
            //===================每个单位依编号轮流行动
            else if (attackFirst)
            {
                // The flag is cleared before acting, so the next action pass belongs to the
                // defender even when the attacker has nobody left to act.
                attackFirst = false;
                // With no attacker left to act this turn the pass does nothing, and the defender
                // keeps acting until its own list is empty and the next upkeep starts.
                if (attackActing.Count > 0)
                {
                    // The checks below run in a fixed priority; the first kind of action that
                    // finds a usable unit and a valid target sets acted, and every later check is
                    // skipped for this pass.
                    bool acted = false;
                    //===================优先修理
                    List<int> repairers = new List<int>();
                    // Repair comes first: any attacker still able to act that has ability 22 is a
                    // candidate, one of which is picked at random.
                    foreach (int id in attackActing)
                    {
                        if (GetTroopAuto(id).unit.AblityIds.Contains(22))
                            repairers.Add(id);
                    }
                    if (repairers.Count > 0)
                    {
                        int repairerId = repairers[Random.Range(0, repairers.Count)];
                        TroopAuto repairerT = GetTroopAuto(repairerId);
                        // Heal amount is 500 plus 10% of the repairer's own current power,
                        // truncated. Example: a repairer at 2000 power heals 500 + 200 = 700.
                        int heal = 500 + (int)(repairerT.currentPower * 0.1);
                        int mostMissing = 0;//寻找最缺HP的目标
                        TroopAuto repairTarget = null;
                        // Only living allies whose Organism value is above 0 are considered, and
                        // the one missing the most power wins; on a tie the first one in list
                        // order is kept. A troop at full power is never chosen, because its
                        // missing amount of 0 does not exceed the starting value of 0.
                        foreach (int id in attackAlive)
                        {
                            TroopAuto target = GetTroopAuto(id);
                            if (target.unit.Organism > 0)
                            {
                                int miss = target.MaxPower - target.currentPower;
                                if (miss > mostMissing)
                                {
                                    mostMissing = miss;
                                    repairTarget = target;
                                }
                            }
                        }
                        // When no ally is damaged the repairer does nothing, keeps its place in
                        // attackActing and may still be picked by a later check below.
                        if (repairTarget != null)
                        {
                            // The heal cannot overshoot MaxPower. Example: 700 heal on a troop
                            // missing 300 adds 300, and healing experience is based on 300.
                            heal = Mathf.Clamp(heal, 0, repairTarget.MaxPower - repairTarget.currentPower);
                            repairTarget.currentPower += heal;
                            acted = true;
                            repairerT.unit.AddExp(repairerT.unit.GetHealExp(heal));
                            attackActing.Remove(repairerId);
                        }
                    }
                    //===================寻找补给船
                    if (!acted)
                    {
                        // Supply candidates are Support-type units with some energy that have
                        // ability 2 or 30, or ability 24 with at least its energy cost.
                        List<int> suppliers = new List<int>();
                        foreach (int id in attackActing)
                        {
                            TroopAuto troop = GetTroopAuto(id);
                            if (troop.unit.Type == (int)EquipmentType.Support && troop.currentEnergy > 0)
                            {
                                if (troop.unit.AblityIds.Contains(2) || troop.unit.AblityIds.Contains(30) || (troop.unit.AblityIds.Contains(24) && troop.currentEnergy >= troop.GetAblityEnergy(24)))
                                    suppliers.Add(id);
                            }
                        }
                        if (suppliers.Count > 0)
                        {
                            int supid = suppliers[Random.Range(0, suppliers.Count)];
                            TroopAuto supT = GetTroopAuto(supid);
                            // Helpers are other living allies of Machine type at or below 70% of
                            // their max energy. Example: MaxEnergy 100 qualifies at 70 but not at
                            // 71.
                            List<TroopAuto> helpers = new List<TroopAuto>();//选择单位并加满
                            TroopAuto helper = null;
                            foreach (int id in attackAlive)
                            {
                                TroopAuto troop = GetTroopAuto(id);
                                if (troop != supT && troop.unit.Organism == Organism.Machine && troop.MaxEnergy * 0.7 >= troop.currentEnergy)
                                    helpers.Add(troop);
                            }
                            // An ability 30 supplier needs at least two helpers and may refill two
                            // of them; with only one helper, a supplier that also has ability 2
                            // falls through to the single refill below.
                            if (helpers.Count > 1 && supT.unit.AblityIds.Contains(30))
                            {
                                // The supplier's action is spent as soon as this branch is taken.
                                attackActing.Remove(supid);
                                int j = Random.Range(0, helpers.Count);
                                helper = helpers[Random.Range(0, helpers.Count)];
                                // The charge is the helper's missing energy, capped by what the
                                // supplier still holds. Example: helper at 40 of 100 needs 60, and
                                // a supplier holding 50 gives 50 and is left at 0.
                                int charge = helper.MaxEnergy - helper.currentEnergy;
                                if (supT.currentEnergy < charge)
                                {
                                    charge = supT.currentEnergy;
                                }
                                supT.currentEnergy -= charge;
                                helper.currentEnergy += charge;
                                acted = true;
                                supT.unit.AddExp(supT.unit.GetSupplyExp(charge));
                                helpers.RemoveAt(j);
                                // A second refill is made only while more than one candidate is
                                // still listed; it uses whatever energy the supplier has left,
                                // which can be 0.
                                if (helpers.Count > 1)
                                {
                                    j = Random.Range(0, helpers.Count);
                                    helper = helpers[Random.Range(0, helpers.Count)];
                                    charge = helper.MaxEnergy - helper.currentEnergy;
                                    if (supT.currentEnergy < charge)
                                    {
                                        charge = supT.currentEnergy;
                                    }
                                    supT.currentEnergy -= charge;
                                    helper.currentEnergy += charge;
                                    acted = true;
                                    supT.unit.AddExp(supT.unit.GetSupplyExp(charge));
                                }
                            }
                            else if (helpers.Count > 0 && supT.unit.AblityIds.Contains(2))
                            {
                                // An ability 2 supplier refills one random helper, paying from its
                                // own energy as above.
                                helper = helpers[Random.Range(0, helpers.Count)];
                                int charge = helper.MaxEnergy - helper.currentEnergy;
                                if (supT.currentEnergy < charge)
                                {
                                    charge = supT.currentEnergy;
                                }
                                supT.currentEnergy -= charge;
                                helper.currentEnergy += charge;
                                acted = true;
                                supT.unit.AddExp(supT.unit.GetSupplyExp(charge));
                                attackActing.Remove(supid);

                            }
                            else if (supT.unit.AblityIds.Contains(24) && supT.currentEnergy >= supT.GetAblityEnergy(24))
                            {
                                // An ability 24 supplier instead marks one random living enemy
                                // that does not already carry effect 14, paying the ability's
                                // energy cost. If every enemy already has effect 14, the supplier
                                // does not act and stays able to act later this turn.
                                helpers = new List<TroopAuto>();
                                foreach (int id in defenceAlive)
                                {
                                    TroopAuto target = GetTroopAuto(id);
                                    if (!target.EffectListContain(14))
                                        helpers.Add(target);
                                }
                                if (helpers.Count > 0)
                                {
                                    helper = helpers[Random.Range(0, helpers.Count)];
                                    // Given a duration of 1, the effect is removed at the next
                                    // upkeep, so an enemy carries the mark only for the rest of
                                    // the current turn.
                                    helper.AddEffect(new TroopEffect(14, 1));
                                    supT.currentEnergy -= supT.GetAblityEnergy(24);
                                    supT.unit.AddExp(supT.unit.GetActionExp(supT.GetAblityEnergy(24)));
                                    acted = true;
                                    attackActing.Remove(supid);
                                }
                            }
                        }
                        //===================寻找搜救船
                        if (!acted)
                        {
                            // Rescue units need ability 19 and enough energy for it; one is picked
                            // at random.
                            List<int> rescuers = new List<int>();
                            foreach (int id in attackActing)
                            {
                                TroopAuto troop = GetTroopAuto(id);
                                if (troop.unit.AblityIds.Contains(19) && troop.currentEnergy >= troop.GetAblityEnergy(19))
                                {
                                    rescuers.Add(id);
                                }
                            }
                            if (rescuers.Count > 0)
                            {
                                int resid = rescuers[Random.Range(0, rescuers.Count)];
                                TroopAuto rescuer = GetTroopAuto(resid);
                                List<int> failed = new List<int>();
                                // Any living enemy of Machine type is eligible, including ones
                                // that have already acted this turn.
                                foreach (int id in defenceAlive)
                                {
                                    if (GetTroopAuto(id).unit.Organism == Organism.Machine)
                                        failed.Add(id);
                                }
                                if (failed.Count > 0)
                                {
                                    int rid = failed[Random.Range(0, failed.Count)];
                                    // The chosen enemy loses its remaining action this turn. If it
                                    // has already acted, the removal finds nothing, yet the
                                    // rescuer still pays energy and spends its action.
                                    defenceActing.Remove(rid);
                                    rescuer.currentEnergy -= rescuer.GetAblityEnergy(19);
                                    acted = true;
                                    attackActing.Remove(resid);
                                    rescuer.unit.AddExp(rescuer.unit.GetActionExp(rescuer.GetAblityEnergy(19)));
                                }
                            }
                            if (!acted)
                            {
                                //===================寻找卖国贼
                                List<int> traitors = new List<int>();
                                // Units with ability 16 are tried next; one random candidate
                                // spends its action whether or not the roll below succeeds.
                                foreach (int id in attackActing)
                                {
                                    if (GetTroopAuto(id).unit.AblityIds.Contains(16))
                                        traitors.Add(id);
                                }
                                if (traitors.Count > 0)
                                {
                                    int traitorid = traitors[Random.Range(0, traitors.Count)];
                                    TroopAuto traitor = GetTroopAuto(traitorid);
                                    // Random.Range with ints excludes the upper bound, so values 0
                                    // to 14 succeed: a 15 in 100 chance.
                                    if (Random.Range(0, 100) < 15)
                                    {
                                        int targetId = defenceAlive[Random.Range(0, defenceAlive.Count)];
                                        TroopAuto target = GetTroopAuto(targetId);
                                        // The damage recorded is the power the target had already
                                        // lost, read before it is set to 0. Example: a target at
                                        // 600 of 1000 records 400.
                                        int miss = target.MaxPower - target.currentPower;
                                        target.currentPower = 0;
                                        RecordSideDamage(traitor, miss);
                                        traitor.killTroops.Add(target);
                                        defenceActing.Remove(targetId);
                                        defenceAlive.Remove(targetId);
                                        traitor.unit.AddExp(traitor.unit.GetKillExp(target));
                                    }
                                    // Set outside the success roll, so a failed roll still ends
                                    // this pass and spends the unit's action.
                                    acted = true;
                                    attackActing.Remove(traitorid);
                                }
                                if (!acted)
                                {
                                    // Because && binds tighter than ||, a unit qualifies with
                                    // ability 14 and enough energy for it, or with ability 33, or
                                    // with a weapon in slot 0 of ability 38 that is not reloading.
                                    List<int> seducders = new List<int>();
                                    foreach (int id in attackActing)
                                    {
                                        TroopAuto troop = GetTroopAuto(id);
                                        if ((troop.unit.AblityIds.Contains(14) && troop.currentEnergy >= troop.GetAblityEnergy(14)
                                            || (troop.unit.AblityIds.Contains(33) || (troop.Weapons[0] != null && troop.Weapons[0].ability.id == 38 && !troop.reload))))
                                            seducders.Add(id);
                                    }
                                    if (seducders.Count > 0)
                                    {
                                        int sedid = seducders[Random.Range(0, seducders.Count)];
                                        int targetId = defenceAlive[Random.Range(0, defenceAlive.Count)];
                                        TroopAuto seducder = GetTroopAuto(sedid);
                                        TroopAuto target = GetTroopAuto(targetId);
                                        // The success chance in percent comes from the seducer
                                        // against this particular target; the target is any living
                                        // enemy, even one that has already acted.
                                        int temptRate = seducder.GetTemptRate(target);
                                        // Ability 14 costs energy and grants action experience
                                        // even when the unit qualified through ability 33 or its
                                        // weapon, and whether or not the roll succeeds.
                                        if (seducder.unit.AblityIds.Contains(14))
                                        {
                                            seducder.currentEnergy -= seducder.GetAblityEnergy(14);
                                            seducder.unit.AddExp(seducder.unit.GetActionExp(seducder.GetAblityEnergy(14)));
                                        }

                                        // A slot 0 weapon of ability 38 replaces whatever rate was
                                        // computed with a flat 50%.
                                        if (seducder.Weapons[0] != null && seducder.Weapons[0].ability.id == 38)
                                        {
                                            temptRate = 50;
                                        }
                                        // On success the target's id moves into attackActing, so
                                        // it takes an action on the attacker's side this turn and
                                        // picks targets from defenceAlive like any attacker. It
                                        // stays in defenceAlive, can still be hit, keeps its own
                                        // side for damage totals, and goes back to its own side at
                                        // the next upkeep when both acting lists are rebuilt.
                                        if (Random.Range(0, 100) < temptRate)
                                        {
                                            attackActing.Add(targetId);
                                            defenceActing.Remove(targetId);
                                            seducder.unit.AddExp(seducder.unit.GetTemptExp(target));
                                        }
                                        acted = true;
                                        attackActing.Remove(sedid);
                                    }
                                    else
                                    {
                                        //===================寻找直接攻击能量类武器的单位
                                        List<int> energy = new List<int>();
                                        // Units whose slot 0 weapon has damage type 2 and who can
                                        // pay its energy are next.
                                        foreach (int id in attackActing)
                                        {
                                            if (GetTroopAuto(id).unit.Weapons[0] != null && GetTroopAuto(id).unit.Weapons[0].damageType == 2
                                                && GetTroopAuto(id).currentEnergy >= GetTroopAuto(id).Weapons[0].Energy)
                                                energy.Add(id);
                                        }
                                        if (energy.Count > 0)
                                        {//随机找一个该类型单位
                                            int energyid = energy[Random.Range(0, energy.Count)];
                                            TroopAuto energyTroop = GetTroopAuto(energyid);
                                            //随机找一个目标进行攻击
                                            int targetid = defenceAlive[Random.Range(0, defenceAlive.Count)];
                                            TroopAuto target = GetTroopAuto(targetid);
                                            // Damage is the ability's base damage scaled by a
                                            // random factor from 0.8 to 1.2, then truncated; no
                                            // shield, hit chance or direction is applied. Example:
                                            // base 500 with factor 0.83 gives 415.
                                            int damage = energyTroop.Weapons[0].ability.damage;
                                            damage = (int)(damage * Random.Range(0.8f, 1.2f));
                                            energyTroop.currentEnergy -= energyTroop.Weapons[0].Energy;
                                            target.currentPower -= damage;
                                            RecordSideDamage(energyTroop, damage);
                                            energyTroop.unit.AddExp(energyTroop.unit.GetDamageExp(damage));
                                            if (target.currentPower <= 0)
                                            {
                                                target.currentPower = 0;
                                            }
                                            // The target loses its action this turn whether it is
                                            // destroyed or survives.
                                            if (target.currentPower == 0)
                                            {
                                                defenceAlive.Remove(targetid);
                                                defenceActing.Remove(targetid);
                                                energyTroop.unit.AddExp(energyTroop.unit.GetKillExp(target));
                                                energyTroop.killTroops.Add(target);
                                            }
                                            else defenceActing.Remove(targetid);
                                            acted = true;
                                            attackActing.Remove(energyid);
                                        }
                                        if (!acted)
                                        {
                                            //===================寻找直接攻击的单位
                                            List<int> direct = new List<int>();
                                            // Direct attackers need slot 0 weapon energy and one
                                            // of the listed abilities; ability 36 qualifies only
                                            // while the unit is not reloading.
                                            foreach (int id in attackActing)
                                            {
                                                TroopAuto troop = GetTroopAuto(id);
                                                if (troop.Weapons[0] != null && troop.currentEnergy >= troop.Weapons[0].Energy)
                                                {
                                                    if ((troop.Weapons[0].ability.id == 2 || troop.Weapons[0].ability.id == 3 || troop.Weapons[0].ability.id == 4
                                                        || troop.Weapons[0].ability.id == 6 || troop.Weapons[0].ability.id == 13 || troop.Weapons[0].ability.id == 14 || troop.Weapons[0].ability.id == 15
                                                        || troop.Weapons[0].ability.id == 18 || (troop.Weapons[0].ability.id == 36 && !troop.reload)))
                                                        direct.Add(id);
                                                }
                                            }
                                            if (direct.Count > 0)
                                            {
                                                acted = true;
                                                int directid = direct[Random.Range(0, direct.Count)];
                                                TroopAuto directT = GetTroopAuto(directid);
                                                // The hit count limit depends on the weapon:
                                                // rangeType 4 uses rangeMax, rangeType 1 uses 1 +
                                                // 2^effectRange, ability 36 uses 4, and anything
                                                // else uses 2^effectRange. Example: effectRange 2
                                                // with rangeType 1 gives 1 + 4 = 5.
                                                int directCount = 1;
                                                if (directT.Weapons[0].ability.rangeType == 4)
                                                {
                                                    directCount = directT.Weapons[0].ability.rangeMax;
                                                }
                                                else if (directT.Weapons[0].ability.rangeType == 1)
                                                {
                                                    directCount = 1 + (int)Mathf.Pow(2, directT.Weapons[0].ability.effectRange);
                                                }
                                                else if (directT.Weapons[0].ability.id == 36)
                                                {
                                                    directCount = 4;
                                                }
                                                else
                                                {
                                                    directCount = (int)Mathf.Pow(2, directT.Weapons[0].ability.effectRange);
                                                }
                                                // The int Random.Range excludes its upper bound, so
                                                // a limit of 5 yields 0 to 4 hits, further capped by
                                                // the number of living enemies; a roll of 0 still
                                                // spends the unit's energy and action.
                                                directCount = Mathf.Clamp(Random.Range(0, directCount), 0, defenceAlive.Count);
                                                // Abilities 13 and 14 hit exactly one target,
                                                // overriding the roll; the earlier loop check
                                                // guarantees at least one living enemy.
                                                if (directT.Weapons[0].ability.id == 13 || directT.Weapons[0].ability.id == 14) directCount = 1;
                                                // A copy is used so each enemy is hit at most once
                                                // per attack, since hit targets are removed from it
                                                // while defenceAlive may also shrink during the
                                                // loop.
                                                List<int> remainDefence = new List<int>();
                                                foreach (int id in defenceAlive)
                                                    remainDefence.Add(id);
                                                // Energy is paid once per attack, not once per
                                                // target.
                                                directT.currentEnergy -= directT.Weapons[0].Energy;
                                                for (int i = 0; i < directCount; i++)
                                                {
                                                    int t = remainDefence[Random.Range(0, remainDefence.Count)];
                                                    TroopAuto tt = GetTroopAuto(t);
                                                    int damage = directT.Weapons[0].ability.damage;
                                                    // The FORCEDOCCUPY ability takes its damage from
                                                    // unit weapon 42 and sets reload; the candidate
                                                    // filters in this method skip ability 36 and 38
                                                    // weapons while reload is true.
                                                    if (directT.Weapons[0] != null && directT.Weapons[0].ability.id == (int)AbilityConst.FORCEDOCCUPY)
                                                    {
                                                        damage = Informations.Instance.GetUnitWeapon(42).damage;//加持
                                                        directT.reload = true;
                                                    }
                                                    damage = (int)(damage * Random.Range(0.8f, 1.2f));
                                                    tt.currentPower -= damage;
                                                    RecordSideDamage(directT, damage);
                                                    directT.unit.AddExp(directT.unit.GetDamageExp(damage));
                                                    if (tt.currentPower <= 0)
                                                    {
                                                        tt.currentPower = 0;
                                                    }
                                                    // Every listed ability costs the target the same
                                                    // mapWeaponMorale, except for targets of faction 10
                                                    // when that faction's first policy has learned value
                                                    // 2, which lose no morale.
                                                    if (tt.Faction != 10 || Informations.Instance.GetFaction(tt.Faction).policyStatus[0].learned != 2)
                                                    {

                                                        if (directT.Weapons[0].ability.id == 2 || directT.Weapons[0].ability.id == 13 || directT.Weapons[0].ability.id == 14 || directT.Weapons[0].ability.id == 15)
                                                        {
                                                            tt.currentMorale -= Informations.mapWeaponMorale;
                                                        }
                                                        else if (directT.Weapons[0].ability.id == 3 || directT.Weapons[0].ability.id == 5)
                                                        {
                                                            tt.currentMorale -= Informations.mapWeaponMorale;
                                                        }
                                                        else if (directT.Weapons[0].ability.id == 4 || directT.Weapons[0].ability.id == 36)
                                                        {
                                                            tt.currentMorale -= Informations.mapWeaponMorale;
                                                        }
                                                    }
                                                    if (tt.currentMorale <= 0)
                                                        tt.currentMorale = 0;
                                                    // A destroyed target credits a kill and experience
                                                    // to the attacker. A target left at 0 morale without
                                                    // ability 20 leaves the fight without a kill and
                                                    // keeps its remaining power. Any other survivor hit
                                                    // by ability 3, 6 or 18 gains effect 1 for three
                                                    // upkeeps, 100 power each. Surviving targets keep
                                                    // their action this turn.
                                                    if (tt.currentPower == 0)
                                                    {
                                                        defenceAlive.Remove(t);
                                                        defenceActing.Remove(t);
                                                        directT.unit.AddExp(directT.unit.GetKillExp(tt));
                                                        directT.killTroops.Add(tt);
                                                    }
                                                    else if (tt.currentMorale == 0 && !tt.unit.AblityIds.Contains(20))
                                                    {
                                                        defenceAlive.Remove(t);
                                                        defenceActing.Remove(t);
                                                    }
                                                    else
                                                    {
                                                        if (directT.Weapons[0].ability.id == 3 || directT.Weapons[0].ability.id == 6 || directT.Weapons[0].ability.id == 18)
                                                            tt.AddEffect(new TroopEffect(1, 3));
                                                    }
                                                    remainDefence.Remove(t);
                                                }
                                                // Ability 6 destroys its user after the attack: its
                                                // power is set to 0 and it leaves the fight with no
                                                // kill credited.
                                                if (directT.Weapons[0].ability.id == 6)
                                                {
                                                    directT.currentPower = 0;
                                                    attackAlive.Remove(directid);
                                                    attackActing.Remove(directid);
                                                }
                                                else attackActing.Remove(directid);
                                            }

                                            if (!acted)
                                            {
                                                //===================寻找直接攻击空气支援类武器的单位
                                                List<int> airsq = new List<int>();
                                                // Air support units use a rangeType 5 weapon in slot
                                                // 0 and qualify either while reloading or when they
                                                // can pay the weapon's energy.
                                                foreach (int id in attackActing)
                                                {
                                                    TroopAuto troop = GetTroopAuto(id);
                                                    if (troop.Weapons[0] != null && troop.Weapons[0].ability.rangeType == 5)
                                                    {
                                                        if (troop.reload || troop.currentEnergy >= troop.Weapons[0].Energy)
                                                            airsq.Add(id);
                                                    }
                                                }
                                                if (airsq.Count > 0)
                                                {
                                                    acted = true;
                                                    int airsqid = airsq[Random.Range(0, airsq.Count)];
                                                    TroopAuto airsqT = GetTroopAuto(airsqid);
                                                    // Strikes alternate with recovery actions. A unit
                                                    // with reload false strikes now and sets reload; the
                                                    // next time it is picked it only clears reload and
                                                    // deals no damage, which still spends its action.
                                                    if (airsqT.reload == true)
                                                        airsqT.reload = false;//下回合生效
                                                    else
                                                    {
                                                        airsqT.reload = true;

                                                        // The strike uses a separate unit weapon chosen by
                                                        // the ability; any ability not listed in the switch
                                                        // keeps weapon 39.
                                                        int wid = 39;
                                                        switch (airsqT.Weapons[0].ability.id)
                                                        {
                                                            case (int)AbilityConst.AIR_BOMBING:
                                                                wid = 39;//对陆轰炸
                                                                break;
                                                            case (int)AbilityConst.ATMOSPHERE_BOMBING:
                                                                wid = 40;//气轰炸
                                                                break;
                                                            case (int)AbilityConst.DROP_TROOPS:
                                                                wid = 41;//跳伞
                                                                break;
                                                            case (int)AbilityConst.ORBITAL_BOMBING:
                                                                wid = 43;//对陆轨空
                                                                break;
                                                        }
                                                        airsqT.currentEnergy -= airsqT.Weapons[0].Energy;
                                                        if (defenceAlive.Count > 0)
                                                        {
                                                            int t = defenceAlive[Random.Range(0, defenceAlive.Count)];
                                                            TroopAuto tt = GetTroopAuto(t);
                                                            // Damage comes from GetDamage with a one-count
                                                            // weapon built from that data, no shield, and
                                                            // direction -1, then the same 0.8 to 1.2 random
                                                            // factor.
                                                            int damage = airsqT.GetDamage(tt, new Weapon(Informations.Instance.GetUnitWeapon(wid), 1), null, false, false, -1);
                                                            damage = (int)(damage * Random.Range(0.8f, 1.2f));
                                                            RecordSideDamage(airsqT, damage);
                                                            // Weapon 41 drains energy instead of power, so such
                                                            // a strike cannot destroy a target on its own; the
                                                            // morale removal below can still apply.
                                                            if (wid == 41)
                                                            {
                                                                tt.currentEnergy -= damage;
                                                            }
                                                            else tt.currentPower -= damage;
                                                            if (damage > 0)
                                                            {
                                                                airsqT.unit.AddExp(airsqT.unit.GetDamageExp(damage));
                                                            }
                                                            if (tt.currentPower <= 0)
                                                            {
                                                                tt.currentPower = 0;
                                                            }
                                                            if (tt.currentEnergy <= 0)
                                                            {
                                                                tt.currentEnergy = 0;
                                                            }
                                                            if (tt.currentMorale <= 0) tt.currentMorale = 0;
                                                            if (tt.currentPower == 0)
                                                            {
                                                                defenceAlive.Remove(t);
                                                                defenceActing.Remove(t);
                                                                airsqT.unit.AddExp(airsqT.unit.GetKillExp(tt));
                                                                airsqT.killTroops.Add(tt);
                                                            }
                                                            else if (tt.currentMorale == 0 && !tt.unit.AblityIds.Contains(20))
                                                            {
                                                                defenceAlive.Remove(t);
                                                                defenceActing.Remove(t);
                                                            }
                                                        }
                                                    }
                                                    attackActing.Remove(airsqid);
                                                }
                                                if (!acted)
                                                {
                                                    //===================寻找攻击多个目标的单位
                                                    List<int> multitarget = new List<int>();
                                                    // Last priority: a unit with a weapon in slot 0 or 1
                                                    // whose ability target value is 1 and whose energy
                                                    // cost it can pay.
                                                    foreach (int id in attackActing)
                                                    {
                                                        TroopAuto troop = GetTroopAuto(id);
                                                        if ((troop.Weapons[0] != null && troop.Weapons[0].ability.target == 1 && troop.currentEnergy >= troop.Weapons[0].Energy)
                                                            || (troop.Weapons[1] != null && troop.Weapons[1].ability.target == 1 && troop.currentEnergy >= troop.Weapons[1].Energy))
                                                        {
                                                            multitarget.Add(id);
                                                        }
                                                    }
                                                    if (multitarget.Count > 0)
                                                    {//随机找一个该类型单位
                                                        int multiid = multitarget[Random.Range(0, multitarget.Count)];
                                                        TroopAuto multiT = GetTroopAuto(multiid);
                                                        List<int> weaponTypes = new List<int>();
                                                        if (multiT.Weapons[0] != null && multiT.Weapons[0].ability.target == 1 && multiT.currentEnergy >= multiT.Weapons[0].Energy)
                                                        {
                                                            weaponTypes.Add(0);
                                                        }
                                                        if (multiT.Weapons[1] != null && multiT.Weapons[1].ability.target == 1 && multiT.currentEnergy >= multiT.Weapons[1].Energy)
                                                        {
                                                            weaponTypes.Add(1);
                                                        }
                                                        // When both slots qualify, the int Random.Range(0,
                                                        // 2) picks slot 0 or 1 with equal chance; otherwise
                                                        // the only qualifying slot is used.
                                                        int usedWeapon = weaponTypes[0];
                                                        if (weaponTypes.Count == 2) usedWeapon = weaponTypes[Random.Range(0, 2)];
                                                        //随机找一个可以攻击的目标进行攻击
                                                        if (defenceAlive.Count > 0)
                                                        {
                                                            int targetid = defenceAlive[Random.Range(0, defenceAlive.Count)];
                                                            TroopAuto target = GetTroopAuto(targetid);
                                                            UnitWeapon shieldUsed = null;
                                                            multiT.currentEnergy -= multiT.Weapons[usedWeapon].Energy;
                                                            // A target that has not yet acted this turn can
                                                            // spend its action on a shield: shield 47 blocks
                                                            // kinetic weapons and shield 48 heat weapons, each
                                                            // only when the target has the shield's energy.
                                                            if (defenceActing.Contains(targetid))
                                                            {
                                                                if ((multiT.Weapons[usedWeapon].ability.damageType == (int)DAMAGE_TYPE.KINETIC && target.Shield != null && target.Shield.id == 47 && target.currentEnergy >= target.Shield.energy)
                                                                    || (multiT.Weapons[usedWeapon].ability.damageType == (int)DAMAGE_TYPE.HEAT && target.Shield != null && target.Shield.id == 48 && target.currentEnergy >= target.Shield.energy))
                                                                {
                                                                    target.currentEnergy -= target.Shield.energy;
                                                                    shieldUsed = target.Shield;
                                                                    defenceActing.Remove(targetid);
                                                                }
                                                            }
                                                            // Shield 45 applies to any damage type, but only if
                                                            // the target is still able to act, so it is skipped
                                                            // when 47 or 48 has just been used.
                                                            if (defenceActing.Contains(targetid) && target.Shield != null && target.Shield.id == 45 && target.currentEnergy >= target.Shield.energy)
                                                            {
                                                                target.currentEnergy -= target.Shield.energy;
                                                                shieldUsed = target.Shield;
                                                                defenceActing.Remove(targetid);
                                                            }
                                                            bool melee = false;
                                                            // Type 2 attackers fight in melee on rolls 0 to 32,
                                                            // a 33 in 100 chance; the flag is passed to
                                                            // GetDamage.
                                                            if (multiT.unit.Type == 2 && Random.Range(0, 100) < 33)
                                                            {
                                                                melee = true;
                                                            }
                                                            // Unless the target has ability 18, rolls 0 to 19
                                                            // are back hits (direction 2, backHitMorale), 20 to
                                                            // 59 are side hits (direction 1, sideHitMorale) and
                                                            // 60 to 99 are front hits (direction 0, no morale
                                                            // loss).
                                                            int direction = 0;
                                                            if (!target.unit.AblityIds.Contains(18))
                                                            {
                                                                int rand = Random.Range(0, 100);
                                                                if (rand < 20)
                                                                {
                                                                    direction = 2;
                                                                    target.currentMorale -= Informations.backHitMorale;
                                                                }
                                                                else if (rand < 60)
                                                                {
                                                                    direction = 1;
                                                                    target.currentMorale -= Informations.sideHitMorale;
                                                                }
                                                            }
                                                            // GetDamage is multiplied by the weapon count, then
                                                            // by the CheckHit percentage and the random factor.
                                                            // Example: 100 per shot with count 3 gives 300, an
                                                            // 80 hit rate gives 240, and a factor of 1.1 gives
                                                            // 264.
                                                            int damage = multiT.GetDamage(target, multiT.Weapons[usedWeapon], shieldUsed, false, melee, direction) * multiT.Weapons[usedWeapon].count;
                                                            int missRate = multiT.CheckHit(target, multiT.Weapons[usedWeapon], false);
                                                            damage = (int)(damage * missRate * 0.01);
                                                            damage = (int)(damage * Random.Range(0.8f, 1.2f));




                                                            RecordSideDamage(multiT, damage);
                                                            // Ability 5 weapons drain energy instead of power.
                                                            if (multiT.Weapons[usedWeapon].ability.id == 5)
                                                            {
                                                                target.currentEnergy -= damage;
                                                            }
                                                            else target.currentPower -= damage;
                                                            if (damage > 0)
                                                            {
                                                                multiT.unit.AddExp(multiT.unit.GetDamageExp(damage));
                                                            }
                                                            if (target.currentPower <= 0)
                                                            {
                                                                target.currentPower = 0;
                                                            }
                                                            if (target.currentEnergy <= 0)
                                                            {
                                                                target.currentEnergy = 0;
                                                            }
                                                            if (target.currentMorale <= 0) target.currentMorale = 0;
                                                            // The Contains checks are needed because the target
                                                            // may already have left defenceActing by acting or
                                                            // by spending a shield.
                                                            if (target.currentPower == 0)
                                                            {
                                                                defenceAlive.Remove(targetid);
                                                                if (defenceActing.Contains(targetid)) defenceActing.Remove(targetid);
                                                                multiT.unit.AddExp(multiT.unit.GetKillExp(target));
                                                                multiT.killTroops.Add(target);
                                                            }
                                                            else if (target.currentMorale == 0 && !target.unit.AblityIds.Contains(20))
                                                            {
                                                                defenceAlive.Remove(targetid);
                                                                if (defenceActing.Contains(targetid)) defenceActing.Remove(targetid);
                                                            }
                                                            attackActing.Remove(multiid);
                                                            acted = true;
                                                        }
                                                    }
                                                    // If no priority found an action for any remaining
                                                    // attacker, they all lose their actions for the rest
                                                    // of this turn.
                                                    if (!acted)
                                                    {
                                                        attackActing.Clear();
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
            }
            else
            {
                // The flag is set before acting, so the next action pass goes to the attacker.
                attackFirst = true;
                if (defenceActing.Count > 0)
                {
                    bool acted = false;
                    // PhantomShips-type defenders take priority. While any of them can still act,
                    // the defender's action pass is always theirs, because acted is set whatever
                    // the roll.
                    List<int> grims = new List<int>();
                    foreach (int id in defenceActing)
                    {
                        if (GetTroopAuto(id).unit.Type == (int)EquipmentType.PhantomShips)
                            grims.Add(id);
                    }
                    if (grims.Count > 0)
                    {
                        // Rolls 0 to 19 (20 in 100) make the picked phantom attack; otherwise it
                        // only spends its action.
                        int rand = Random.Range(0, 100);
                        int grid = grims[Random.Range(0, grims.Count)];
                        acted = true;
                        if (rand < 20)
                        {
                            TroopAuto grimT = GetTroopAuto(grid);
                            if (grimT.Weapons[0] != null && grimT.Weapons[0].ability.id == (int)AbilityConst.TIANLEI)
                            {
                                // A TIANLEI weapon hits 0 to 3 distinct attackers, since the int
                                // Random.Range excludes 4, capped by the living attacker count.
                                int attCount = Mathf.Clamp(Random.Range(0, 4), 0, attackAlive.Count);
                                List<int> targets = new List<int>();
                                foreach (int id in attackAlive)
                                    targets.Add(id);
                                for (int i = 0; i < attCount; i++)
                                {
                                    int t = targets[Random.Range(0, targets.Count)];
                                    TroopAuto tt = GetTroopAuto(t);
                                    int damage = grimT.Weapons[0].ability.damage;
                                    damage = (int)(damage * Random.Range(0.8f, 1.2f));
                                    tt.currentPower -= damage;
                                    RecordSideDamage(grimT, damage);
                                    grimT.unit.AddExp(grimT.unit.GetDamageExp(damage));
                                    if (tt.currentPower <= 0)
                                    {
                                        tt.currentPower = 0;
                                    }
                                    // Morale loss follows the same faction 10 exemption as the map
                                    // weapons of the attacker side.
                                    if (tt.Faction != 10 || Informations.Instance.GetFaction(tt.Faction).policyStatus[0].learned != 2)
                                    {
                                        tt.currentMorale -= Informations.mapWeaponMorale;
                                    }
                                    if (tt.currentMorale <= 0) tt.currentMorale = 0;
                                    if (tt.currentPower == 0)
                                    {
                                        attackAlive.Remove(t);
                                        attackActing.Remove(t);
                                        grimT.unit.AddExp(grimT.unit.GetKillExp(tt));
                                        grimT.killTroops.Add(tt);
                                    }
                                    else if (tt.currentMorale == 0 && !tt.unit.AblityIds.Contains(20))
                                    {
                                        attackAlive.Remove(t);
                                        attackActing.Remove(t);
                                    }
                                    targets.Remove(t);
                                }
                            }
                            else
                            {
                                // Other phantom weapons hit one random attacker with front-facing
                                // GetDamage; a destroyed target is removed but no kill or
                                // experience is credited and no morale is lost.
                                int grid2 = attackAlive[Random.Range(0, attackAlive.Count)];
                                TroopAuto grid2T = GetTroopAuto(grid2);
                                int damage = grimT.GetDamage(grid2T, grimT.Weapons[0], null, false, false, 0);
                                damage = (int)(damage * Random.Range(0.8f, 1.2f));
                                grid2T.currentPower -= damage;
                                RecordSideDamage(grimT, damage);
                                if (grid2T.currentPower <= 0)
                                {
                                    grid2T.currentPower = 0;
                                    attackAlive.Remove(grid2);
                                    attackActing.Remove(grid2);
                                }
                            }
                            // After attacking, the phantom leaves the fight: it is removed from
                            // both defender lists with its power unchanged, so it is neither
                            // destroyed nor captured after the battle.
                            defenceActing.Remove(grid);
                            defenceAlive.Remove(grid);
                        }
                        else
                        {
                            // On the other 80% of rolls the phantom only spends its action and
                            // stays in the fight.
                            defenceActing.Remove(grid);
                        }
                    }
                    // Without a phantom action, the defender runs the same priority chain as the
                    // attacker, with the roles of the alive and acting lists swapped.
                    if(!acted)
                    {
                    //===================优先修理
                    List<int> repairers = new List<int>();
                    // Defender repair, with the same candidate rule of ability 22 and the same
                    // heal of 500 plus 10% of the repairer's current power.
                    foreach (int id in defenceActing)
                    {
                        if (GetTroopAuto(id).unit.AblityIds.Contains(22))
                            repairers.Add(id);
                    }
                    if (repairers.Count > 0)
                    {
                        int repairerId = repairers[Random.Range(0, repairers.Count)];
                        TroopAuto repairerT = GetTroopAuto(repairerId);
                        int heal = 500 + (int)(repairerT.currentPower * 0.1);
                        int mostMissing = 0;//寻找最缺HP的目标
                        TroopAuto repairTarget = null;
                        // The most damaged living defender with an Organism value above 0 is
                        // repaired; forts and mines are included when they qualify.
                        foreach (int id in defenceAlive)
                        {
                            TroopAuto target = GetTroopAuto(id);
                            if (target.unit.Organism > 0)
                            {
                                int miss = target.MaxPower - target.currentPower;
                                if (miss > mostMissing)
                                {
                                    mostMissing = miss;
                                    repairTarget = target;
                                }
                            }
                        }
                        // When no defender is damaged the repairer keeps its action and falls
                        // through to the supply check.
                        if (repairTarget != null)
                        {
                            heal = Mathf.Clamp(heal, 0, repairTarget.MaxPower - repairTarget.currentPower);
                            repairTarget.currentPower += heal;
                            acted = true;
                            repairerT.unit.AddExp(repairerT.unit.GetHealExp(heal));
                            defenceActing.Remove(repairerId);
                        }
                    }
                    //===================寻找补给船
                    if (!acted)
                    {
                        // Defender supply follows the same candidate rules as the attacker's:
                        // Support type, some energy, and ability 2, 30, or 24 with enough energy.
                        List<int> suppliers = new List<int>();
                        foreach (int id in defenceActing)
                        {
                            TroopAuto troop = GetTroopAuto(id);
                            if (troop.unit.Type == (int)EquipmentType.Support && troop.currentEnergy > 0)
                            {
                                if (troop.unit.AblityIds.Contains(2) || troop.unit.AblityIds.Contains(30) || (troop.unit.AblityIds.Contains(24) && troop.currentEnergy >= troop.GetAblityEnergy(24)))
                                    suppliers.Add(id);
                            }
                        }
                        if (suppliers.Count > 0)
                        {
                            int supid = suppliers[Random.Range(0, suppliers.Count)];
                            TroopAuto supT = GetTroopAuto(supid);
                            List<TroopAuto> helpers = new List<TroopAuto>();//选择单位并加满
                            TroopAuto helper = null;
                            // Defender helpers are other living defenders of Machine type at or
                            // below 70% of max energy.
                            foreach (int id in defenceAlive)
                            {
                                TroopAuto troop = GetTroopAuto(id);
                                if (troop != supT && troop.unit.Organism == Organism.Machine && troop.MaxEnergy * 0.7 >= troop.currentEnergy)
                                    helpers.Add(troop);
                            }
                            // An ability 30 supplier needs at least two helpers; its action is
                            // spent before charging, and a second refill follows only while more
                            // than one candidate remains.
                            if (helpers.Count > 1 && supT.unit.AblityIds.Contains(30))
                            {
                                defenceActing.Remove(supid);
                                int j = Random.Range(0, helpers.Count);
                                helper = helpers[Random.Range(0, helpers.Count)];
                                int charge = helper.MaxEnergy - helper.currentEnergy;
                                if (supT.currentEnergy < charge)
                                {
                                    charge = supT.currentEnergy;
                                }
                                supT.currentEnergy -= charge;
                                helper.currentEnergy += charge;
                                acted = true;
                                supT.unit.AddExp(supT.unit.GetSupplyExp(charge));
                                helpers.RemoveAt(j);
                                if (helpers.Count > 1)
                                {
                                    j = Random.Range(0, helpers.Count);
                                    helper = helpers[Random.Range(0, helpers.Count)];
                                    charge = helper.MaxEnergy - helper.currentEnergy;
                                    if (supT.currentEnergy < charge)
                                    {
                                        charge = supT.currentEnergy;
                                    }
                                    supT.currentEnergy -= charge;
                                    helper.currentEnergy += charge;
                                    acted = true;
                                    supT.unit.AddExp(supT.unit.GetSupplyExp(charge));
                                }
                            }
                            else if (helpers.Count > 0 && supT.unit.AblityIds.Contains(2))
                            {
                                // A single refill for an ability 2 supplier, capped by the
                                // supplier's remaining energy.
                                helper = helpers[Random.Range(0, helpers.Count)];
                                int charge = helper.MaxEnergy - helper.currentEnergy;
                                if (supT.currentEnergy < charge)
                                {
                                    charge = supT.currentEnergy;
                                }
                                supT.currentEnergy -= charge;
                                helper.currentEnergy += charge;
                                acted = true;
                                supT.unit.AddExp(supT.unit.GetSupplyExp(charge));
                                defenceActing.Remove(supid);

                            }
                            else if (supT.unit.AblityIds.Contains(24) && supT.currentEnergy >= supT.GetAblityEnergy(24))
                            {
                                // The ability 24 supplier marks a random living attacker without
                                // effect 14 for the rest of the turn.
                                helpers = new List<TroopAuto>();
                                foreach (int id in attackAlive)
                                {
                                    TroopAuto target = GetTroopAuto(id);
                                    if (!target.EffectListContain(14))
                                        helpers.Add(target);
                                }
                                if (helpers.Count > 0)
                                {
                                    helper = helpers[Random.Range(0, helpers.Count)];
                                    helper.AddEffect(new TroopEffect(14, 1));
                                    supT.currentEnergy -= supT.GetAblityEnergy(24);
                                    supT.unit.AddExp(supT.unit.GetActionExp(supT.GetAblityEnergy(24)));
                                    acted = true;
                                    defenceActing.Remove(supid);
                                }
                            }
                        }
                        //===================寻找搜救船
                        if (!acted)
                        {
                            // Defender rescue removes the remaining action of a random living
                            // Machine-type attacker, paying ability 19's energy cost even if that
                            // attacker has already acted.
                            List<int> rescuers = new List<int>();
                            foreach (int id in defenceActing)
                            {
                                TroopAuto troop = GetTroopAuto(id);
                                if (troop.unit.AblityIds.Contains(19) && troop.currentEnergy >= troop.GetAblityEnergy(19))
                                {
                                    rescuers.Add(id);
                                }
                            }
                            if (rescuers.Count > 0)
                            {
                                int resid = rescuers[Random.Range(0, rescuers.Count)];
                                TroopAuto rescuer = GetTroopAuto(resid);
                                List<int> failed = new List<int>();
                                foreach (int id in attackAlive)
                                {
                                    if (GetTroopAuto(id).unit.Organism == Organism.Machine)
                                        failed.Add(id);
                                }
                                if (failed.Count > 0)
                                {
                                    int rid = failed[Random.Range(0, failed.Count)];
                                    attackActing.Remove(rid);
                                    rescuer.currentEnergy -= rescuer.GetAblityEnergy(19);
                                    acted = true;
                                    defenceActing.Remove(resid);
                                    rescuer.unit.AddExp(rescuer.unit.GetActionExp(rescuer.GetAblityEnergy(19)));
                                }
                            }
                            if (!acted)
                            {
                                //===================寻找卖国贼
                                List<int> traitors = new List<int>();
                                // A defender with ability 16 spends its action on a 15% roll to
                                // destroy a random living attacker outright.
                                foreach (int id in defenceActing)
                                {
                                    if (GetTroopAuto(id).unit.AblityIds.Contains(16))
                                        traitors.Add(id);
                                }
                                if (traitors.Count > 0)
                                {
                                    int traitorid = traitors[Random.Range(0, traitors.Count)];
                                    TroopAuto traitor = GetTroopAuto(traitorid);
                                    if (Random.Range(0, 100) < 15)
                                    {
                                        int targetId = attackAlive[Random.Range(0, attackAlive.Count)];
                                        TroopAuto target = GetTroopAuto(targetId);
                                        // The recorded damage is the target's missing power at
                                        // that moment, added to the defender side's total.
                                        int miss = target.MaxPower - target.currentPower;
                                        target.currentPower = 0;
                                        RecordSideDamage(traitor, miss);
                                        traitor.killTroops.Add(target);
                                        attackActing.Remove(targetId);
                                        attackAlive.Remove(targetId);
                                        traitor.unit.AddExp(traitor.unit.GetKillExp(target));
                                    }
                                    acted = true;
                                    defenceActing.Remove(traitorid);
                                }
                                if (!acted)
                                {
                                    // Same qualification as the attacker side: ability 14 with
                                    // enough energy, ability 33, or a slot 0 ability 38 weapon
                                    // that is not reloading.
                                    List<int> seducders = new List<int>();
                                    foreach (int id in defenceActing)
                                    {
                                        TroopAuto troop = GetTroopAuto(id);
                                        if ((troop.unit.AblityIds.Contains(14) && troop.currentEnergy >= troop.GetAblityEnergy(14)
                                            || (troop.unit.AblityIds.Contains(33) || (troop.Weapons[0] != null && troop.Weapons[0].ability.id == 38 && !troop.reload))))
                                            seducders.Add(id);
                                    }
                                    // Ability 38 forces a 50% rate. On success the attacker moves
                                    // into defenceActing for the rest of the turn and acts against
                                    // its own side.
                                    if (seducders.Count > 0)
                                    {
                                        int sedid = seducders[Random.Range(0, seducders.Count)];
                                        int targetId = attackAlive[Random.Range(0, attackAlive.Count)];
                                        TroopAuto seducder = GetTroopAuto(sedid);
                                        TroopAuto target = GetTroopAuto(targetId);
                                        int temptRate = seducder.GetTemptRate(target);
                                        if (seducder.unit.AblityIds.Contains(14))
                                        {
                                            seducder.currentEnergy -= seducder.GetAblityEnergy(14);
                                            seducder.unit.AddExp(seducder.unit.GetActionExp(seducder.GetAblityEnergy(14)));
                                        }
                                        if (seducder.Weapons[0] != null && seducder.Weapons[0].ability.id == 38)
                                        {
                                            temptRate = 50;
                                        }
                                        if (Random.Range(0, 100) < temptRate)
                                        {
                                            defenceActing.Add(targetId);
                                            attackActing.Remove(targetId);
                                            seducder.unit.AddExp(seducder.unit.GetTemptExp(target));
                                        }
                                        acted = true;
                                        defenceActing.Remove(sedid);
                                    }
                                    else
                                    {
                                        //===================寻找直接攻击能量类武器的单位
                                        List<int> energy = new List<int>();
                                        // Defender energy weapons deal base damage times 0.8 to
                                        // 1.2, and the target loses its action whether or not it
                                        // is destroyed.
                                        foreach (int id in defenceActing)
                                        {
                                            if (GetTroopAuto(id).unit.Weapons[0] != null && GetTroopAuto(id).unit.Weapons[0].damageType == 2
                                                && GetTroopAuto(id).currentEnergy >= GetTroopAuto(id).Weapons[0].Energy)
                                                energy.Add(id);
                                        }
                                        if (energy.Count > 0)
                                        {//随机找一个该类型单位
                                            int energyid = energy[Random.Range(0, energy.Count)];
                                            TroopAuto energyTroop = GetTroopAuto(energyid);
                                            //随机找一个目标进行攻击
                                            int targetid = attackAlive[Random.Range(0, attackAlive.Count)];
                                            TroopAuto target = GetTroopAuto(targetid);
                                            int damage = energyTroop.Weapons[0].ability.damage;
                                            damage = (int)(damage * Random.Range(0.8f, 1.2f));
                                            energyTroop.currentEnergy -= energyTroop.Weapons[0].Energy;
                                            target.currentPower -= damage;
                                            RecordSideDamage(energyTroop, damage);
                                            energyTroop.unit.AddExp(energyTroop.unit.GetDamageExp(damage));
                                            if (target.currentPower <= 0)
                                            {
                                                target.currentPower = 0;
                                            }
                                            if (target.currentPower == 0)
                                            {
                                                attackAlive.Remove(targetid);
                                                attackActing.Remove(targetid);
                                                energyTroop.unit.AddExp(energyTroop.unit.GetKillExp(target));
                                                energyTroop.killTroops.Add(target);
                                            }
                                            else attackActing.Remove(targetid);
                                            acted = true;
                                            defenceActing.Remove(energyid);
                                        }
                                        if (!acted)
                                        {
                                            //===================寻找直接攻击的单位
                                            List<int> direct = new List<int>();
                                            // The direct attack list uses the same abilities and
                                            // reload rule as the attacker side.
                                            foreach (int id in defenceActing)
                                            {
                                                TroopAuto troop = GetTroopAuto(id);
                                                if (troop.Weapons[0] != null && troop.currentEnergy >= troop.Weapons[0].Energy)
                                                {
                                                    if ((troop.Weapons[0].ability.id == 2 || troop.Weapons[0].ability.id == 3 || troop.Weapons[0].ability.id == 4
                                                        || troop.Weapons[0].ability.id == 6 || troop.Weapons[0].ability.id == 13 || troop.Weapons[0].ability.id == 14 || troop.Weapons[0].ability.id == 15
                                                        || troop.Weapons[0].ability.id == 18 || (troop.Weapons[0].ability.id == 36 && !troop.reload)))
                                                        direct.Add(id);
                                                }
                                            }
                                            if (direct.Count > 0)
                                            {
                                                acted = true;
                                                int directid = direct[Random.Range(0, direct.Count)];
                                                TroopAuto directT = GetTroopAuto(directid);
                                                int directCount = 1;
                                                if (directT.Weapons[0].ability.rangeType == 4)
                                                {
                                                    directCount = directT.Weapons[0].ability.rangeMax;
                                                }
                                                else if (directT.Weapons[0].ability.rangeType == 1)
                                                {
                                                    directCount = 1 + (int)Mathf.Pow(2, directT.Weapons[0].ability.effectRange);
                                                }
                                                else if (directT.Weapons[0].ability.id == 36)
                                                {
                                                    directCount = 4;
                                                }
                                                else
                                                {
                                                    directCount = (int)Mathf.Pow(2, directT.Weapons[0].ability.effectRange);
                                                }
                                                // The hit count is drawn below the limit, so 0 to
                                                // limit minus 1 attackers are hit, capped by living
                                                // attackers.
                                                directCount = Mathf.Clamp(Random.Range(0, directCount), 0, attackAlive.Count);
                                                if (directT.Weapons[0].ability.id == 13 || directT.Weapons[0].ability.id == 14) directCount = 1;
                                                // Despite its name, this copy holds living attacker
                                                // ids, so each attacker is hit at most once per
                                                // attack.
                                                List<int> remainDefence = new List<int>();
                                                foreach (int id in attackAlive)
                                                    remainDefence.Add(id);
                                                directT.currentEnergy -= directT.Weapons[0].Energy;
                                                for (int i = 0; i < directCount; i++)
                                                {
                                                    int t = remainDefence[Random.Range(0, remainDefence.Count)];
                                                    TroopAuto tt = GetTroopAuto(t);
                                                    int damage = directT.Weapons[0].ability.damage;
                                                    if (directT.Weapons[0] != null && directT.Weapons[0].ability.id == (int)AbilityConst.FORCEDOCCUPY)
                                                    {
                                                        damage = Informations.Instance.GetUnitWeapon(42).damage;//加持
                                                        directT.reload = true;
                                                    }
                                                    damage = (int)(damage * Random.Range(0.8f, 1.2f));
                                                    tt.currentPower -= damage;
                                                    RecordSideDamage(directT, damage);
                                                    directT.unit.AddExp(directT.unit.GetDamageExp(damage));
                                                    if (tt.currentPower <= 0)
                                                    {
                                                        tt.currentPower = 0;
                                                    }
                                                    if (tt.Faction != 10 || Informations.Instance.GetFaction(tt.Faction).policyStatus[0].learned != 2)
                                                    {

                                                        if (directT.Weapons[0].ability.id == 2 || directT.Weapons[0].ability.id == 13 || directT.Weapons[0].ability.id == 14 || directT.Weapons[0].ability.id == 15)
                                                        {
                                                            tt.currentMorale -= Informations.mapWeaponMorale;
                                                        }
                                                        else if (directT.Weapons[0].ability.id == 3 || directT.Weapons[0].ability.id == 5)
                                                        {
                                                            tt.currentMorale -= Informations.mapWeaponMorale;
                                                        }
                                                        else if (directT.Weapons[0].ability.id == 4 || directT.Weapons[0].ability.id == 36)
                                                        {
                                                            tt.currentMorale -= Informations.mapWeaponMorale;
                                                        }
                                                    }
                                                    if (tt.currentMorale <= 0)
                                                        tt.currentMorale = 0;
                                                    // Kill, rout by morale, or effect 1 for three
                                                    // upkeeps on a survivor, as on the attacker side.
                                                    if (tt.currentPower == 0)
                                                    {
                                                        attackAlive.Remove(t);
                                                        attackActing.Remove(t);
                                                        directT.unit.AddExp(directT.unit.GetKillExp(tt));
                                                        directT.killTroops.Add(tt);
                                                    }
                                                    else if (tt.currentMorale == 0 && !tt.unit.AblityIds.Contains(20))
                                                    {
                                                        attackAlive.Remove(t);
                                                        attackActing.Remove(t);
                                                    }
                                                    else
                                                    {
                                                        if (directT.Weapons[0].ability.id == 3 || directT.Weapons[0].ability.id == 6 || directT.Weapons[0].ability.id == 18)
                                                            tt.AddEffect(new TroopEffect(1, 3));
                                                    }
                                                    remainDefence.Remove(t);
                                                }
                                                // Ability 6 destroys the acting defender as well
                                                // after its attack.
                                                if (directT.Weapons[0].ability.id == 6)
                                                {
                                                    directT.currentPower = 0;
                                                    defenceAlive.Remove(directid);
                                                    defenceActing.Remove(directid);
                                                }
                                                else defenceActing.Remove(directid);
                                            }

                                            if (!acted)
                                            {
                                                //===================寻找直接攻击空气支援类武器的单位
                                                List<int> airsq = new List<int>();
                                                // Defender air support alternates strikes and
                                                // recovery actions through reload, as on the
                                                // attacker side.
                                                foreach (int id in defenceActing)
                                                {
                                                    TroopAuto troop = GetTroopAuto(id);
                                                    if (troop.Weapons[0] != null && troop.Weapons[0].ability.rangeType == 5)
                                                    {
                                                        if (troop.reload || troop.currentEnergy >= troop.Weapons[0].Energy)
                                                            airsq.Add(id);
                                                    }
                                                }
                                                if (airsq.Count > 0)
                                                {
                                                    acted = true;
                                                    int airsqid = airsq[Random.Range(0, airsq.Count)];
                                                    TroopAuto airsqT = GetTroopAuto(airsqid);
                                                    if (airsqT.reload == true)
                                                        airsqT.reload = false;//下回合生效
                                                    else
                                                    {
                                                        airsqT.reload = true;

                                                        int wid = 39;
                                                        switch (airsqT.Weapons[0].ability.id)
                                                        {
                                                            case (int)AbilityConst.AIR_BOMBING:
                                                                wid = 39;//对陆轰炸
                                                                break;
                                                            case (int)AbilityConst.ATMOSPHERE_BOMBING:
                                                                wid = 40;//气轰炸
                                                                break;
                                                            case (int)AbilityConst.DROP_TROOPS:
                                                                wid = 41;//跳伞
                                                                break;
                                                            case (int)AbilityConst.ORBITAL_BOMBING:
                                                                wid = 43;//对陆轨空
                                                                break;
                                                        }
                                                        airsqT.currentEnergy -= airsqT.Weapons[0].Energy;
                                                        if (attackAlive.Count > 0)
                                                        {
                                                            int t = attackAlive[Random.Range(0, attackAlive.Count)];
                                                            TroopAuto tt = GetTroopAuto(t);
                                                            // The weapon data is chosen by ability, with weapon
                                                            // 39 as the default; weapon 41 drains energy instead
                                                            // of power.
                                                            int damage = airsqT.GetDamage(tt, new Weapon(Informations.Instance.GetUnitWeapon(wid), 1), null, false, false, -1);
                                                            damage = (int)(damage * Random.Range(0.8f, 1.2f));
                                                            RecordSideDamage(airsqT, damage);
                                                            if (wid == 41)
                                                            {
                                                                tt.currentEnergy -= damage;
                                                            }
                                                            else tt.currentPower -= damage;
                                                            if (damage > 0)
                                                            {
                                                                airsqT.unit.AddExp(airsqT.unit.GetDamageExp(damage));
                                                            }
                                                            if (tt.currentPower <= 0)
                                                            {
                                                                tt.currentPower = 0;
                                                            }
                                                            if (tt.currentEnergy <= 0)
                                                            {
                                                                tt.currentEnergy = 0;
                                                            }
                                                            if (tt.currentMorale <= 0) tt.currentMorale = 0;
                                                            if (tt.currentPower == 0)
                                                            {
                                                                attackAlive.Remove(t);
                                                                attackActing.Remove(t);
                                                                airsqT.unit.AddExp(airsqT.unit.GetKillExp(tt));
                                                                airsqT.killTroops.Add(tt);
                                                            }
                                                            else if (tt.currentMorale == 0 && !tt.unit.AblityIds.Contains(20))
                                                            {
                                                                attackAlive.Remove(t);
                                                                attackActing.Remove(t);
                                                            }
                                                        }
                                                    }
                                                    defenceActing.Remove(airsqid);
                                                }
                                                if (!acted)
                                                {
                                                    //===================寻找攻击多个目标的单位
                                                    List<int> multitarget = new List<int>();
                                                    // Defender multi-target weapons are chosen under the
                                                    // same slot 0 or 1 and energy rules.
                                                    foreach (int id in defenceActing)
                                                    {
                                                        TroopAuto troop = GetTroopAuto(id);
                                                        if ((troop.Weapons[0] != null && troop.Weapons[0].ability.target == 1 && troop.currentEnergy >= troop.Weapons[0].Energy)
                                                            || (troop.Weapons[1] != null && troop.Weapons[1].ability.target == 1 && troop.currentEnergy >= troop.Weapons[1].Energy))
                                                        {
                                                            multitarget.Add(id);
                                                        }
                                                    }
                                                    if (multitarget.Count > 0)
                                                    {//随机找一个该类型单位
                                                        int multiid = multitarget[Random.Range(0, multitarget.Count)];
                                                        TroopAuto multiT = GetTroopAuto(multiid);
                                                        List<int> weaponTypes = new List<int>();
                                                        if (multiT.Weapons[0] != null && multiT.Weapons[0].ability.target == 1 && multiT.currentEnergy >= multiT.Weapons[0].Energy)
                                                        {
                                                            weaponTypes.Add(0);
                                                        }
                                                        if (multiT.Weapons[1] != null && multiT.Weapons[1].ability.target == 1 && multiT.currentEnergy >= multiT.Weapons[1].Energy)
                                                        {
                                                            weaponTypes.Add(1);
                                                        }
                                                        int usedWeapon = weaponTypes[0];
                                                        if (weaponTypes.Count == 2) usedWeapon = weaponTypes[Random.Range(0, 2)];
                                                        //随机找一个可以攻击的目标进行攻击
                                                        if (attackAlive.Count > 0)
                                                        {
                                                            int targetid = attackAlive[Random.Range(0, attackAlive.Count)];
                                                            TroopAuto target = GetTroopAuto(targetid);
                                                            UnitWeapon shieldUsed = null;
                                                            multiT.currentEnergy -= multiT.Weapons[usedWeapon].Energy;
                                                            // An attacker that has not acted yet may spend its
                                                            // action on shield 47, 48 or 45, paying shield
                                                            // energy, to change the damage calculation.
                                                            if (attackActing.Contains(targetid))
                                                            {
                                                                if ((multiT.Weapons[usedWeapon].ability.damageType == (int)DAMAGE_TYPE.KINETIC && target.Shield != null && target.Shield.id == 47 && target.currentEnergy >= target.Shield.energy)
                                                                    || (multiT.Weapons[usedWeapon].ability.damageType == (int)DAMAGE_TYPE.HEAT && target.Shield != null && target.Shield.id == 48 && target.currentEnergy >= target.Shield.energy))
                                                                {
                                                                    target.currentEnergy -= target.Shield.energy;
                                                                    shieldUsed = target.Shield;
                                                                    attackActing.Remove(targetid);
                                                                }
                                                            }
                                                            if (attackActing.Contains(targetid) && target.Shield != null && target.Shield.id == 45 && target.currentEnergy >= target.Shield.energy)
                                                            {
                                                                target.currentEnergy -= target.Shield.energy;
                                                                shieldUsed = target.Shield;
                                                                attackActing.Remove(targetid);
                                                            }
                                                            bool melee = false;
                                                            if (multiT.unit.Type == 2 && Random.Range(0, 100) < 33)
                                                            {
                                                                melee = true;
                                                            }
                                                            int direction = 0;
                                                            if (!target.unit.AblityIds.Contains(18))
                                                            {
                                                                int rand = Random.Range(0, 100);
                                                                if (rand < 20)
                                                                {
                                                                    direction = 2;
                                                                    target.currentMorale -= Informations.backHitMorale;
                                                                }
                                                                else if (rand < 60)
                                                                {
                                                                    direction = 1;
                                                                    target.currentMorale -= Informations.sideHitMorale;
                                                                }
                                                            }
                                                            // Same formula: GetDamage times weapon count, times
                                                            // the hit percentage divided by 100, times the
                                                            // random factor, all truncated to int.
                                                            int damage = multiT.GetDamage(target, multiT.Weapons[usedWeapon], shieldUsed, false, melee, direction) * multiT.Weapons[usedWeapon].count;
                                                            int missRate = multiT.CheckHit(target, multiT.Weapons[usedWeapon], false);
                                                            damage = (int)(damage * missRate * 0.01);
                                                            damage = (int)(damage * Random.Range(0.8f, 1.2f));




                                                            RecordSideDamage(multiT, damage);
                                                            if (multiT.Weapons[usedWeapon].ability.id == 5)
                                                            {
                                                                target.currentEnergy -= damage;
                                                            }
                                                            else target.currentPower -= damage;
                                                            if (damage > 0)
                                                            {
                                                                multiT.unit.AddExp(multiT.unit.GetDamageExp(damage));
                                                            }
                                                            if (target.currentPower <= 0)
                                                            {
                                                                target.currentPower = 0;
                                                            }
                                                            if (target.currentEnergy <= 0)
                                                            {
                                                                target.currentEnergy = 0;
                                                            }
                                                            if (target.currentMorale <= 0) target.currentMorale = 0;
                                                            // Kills are credited to the defender; routed
                                                            // attackers leave with their power intact.
                                                            if (target.currentPower == 0)
                                                            {
                                                                attackAlive.Remove(targetid);
                                                                if (attackActing.Contains(targetid)) attackActing.Remove(targetid);
                                                                multiT.unit.AddExp(multiT.unit.GetKillExp(target));
                                                                multiT.killTroops.Add(target);
                                                            }
                                                            else if (target.currentMorale == 0 && !target.unit.AblityIds.Contains(20))
                                                            {
                                                                attackAlive.Remove(targetid);
                                                                if (attackActing.Contains(targetid)) attackActing.Remove(targetid);
                                                            }
                                                            defenceActing.Remove(multiid);
                                                            acted = true;
                                                        }
                                                    }
                                                    // A defender side with no usable action forfeits its
                                                    // remaining actions this turn.
                                                    if (!acted)
                                                    {
                                                        defenceActing.Clear();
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
                }
            }
        }
        // The empty attacker list is checked first, so if both sides are emptied at once, for
        // example by a damage-over-time upkeep or by an ability 6 unit destroying the last enemy
        // and itself, the attacker loses with 2. Draws happen only when the turn cap stops the
        // loop.
        if (attackAlive.Count == 0) result = 2;//失败
        else if (defenceAlive.Count == 0) result = 0;//胜利
        else if (turn > 10) result = 1;//平局
        //===================计算玩家与垃圾派的掉落
        if (Informations.Instance.GetFaction(attack.faction).factionSide == (int)Factions.Array)
        {
            // For an attacker on the Array side, enemy types it destroyed build up decoding
            // progress; this runs before the write-back loops below remove units, so
            // attackTroops[i] still matches attack.units[i].
            Faction fac = Informations.Instance.GetFaction(attack.faction);
            for (int i = attack.units.Count - 1; i >= 0; i--)
            {
                if (attackTroops[i].killTroops.Count > 0)
                {
                    foreach (TroopAuto troop in attackTroops[i].killTroops)
                    {
                        int mold = troop.unit.Mold;
                        // A destroyed troop counts on rolls 0 to 69 (70 in 100) when it has rank
                        // above 1, is not a flagship, is of Machine type, has a type below
                        // PhantomShips, and the faction cannot already build it as a fort or unit.
                        if (Random.Range(0, 100) < 70 && troop.Rank > 1 && !troop.unit.flagShip && troop.unit.Organism == Organism.Machine && troop.unit.Type < (int)EquipmentType.PhantomShips && !fac.buildableForts.Contains(mold) && !fac.buildableUnits.Contains(mold))
                        {
                            // Progress added is DestroyExp * 100 / (type value * 10), with integer
                            // division. Example: DestroyExp 300 and value 50 give 300 * 100 / 500
                            // = 60.
                            int value = Informations.Instance.GetUnitTypeData(mold).value * 10;
                            if (fac.decodingUnits.ContainsKey(mold))
                            {
                                fac.decodingUnits[mold] += troop.DestroyExp * 100 / value;
                                // The cap of 100 is applied when an existing entry grows; a new
                                // entry is stored at the computed amount.
                                if (fac.decodingUnits[mold] > 100) fac.decodingUnits[mold] = 100;
                            }
                            else
                                fac.decodingUnits.Add(mold, troop.DestroyExp * 100 / value);
                        }
                    }
                }
            }
        }
        // Same decoding update for an Array-side attacker aid fleet, using attackAidTroops.
        if (attackAid != null && Informations.Instance.GetFaction(attackAid.faction).factionSide == (int)Factions.Array)
        {
            Faction fac = Informations.Instance.GetFaction(attackAid.faction);
            for (int i = attackAid.units.Count - 1; i >= 0; i--)
            {
                if (attackAidTroops[i].killTroops.Count > 0)
                {
                    foreach (TroopAuto troop in attackAidTroops[i].killTroops)
                    {
                        int mold = troop.unit.Mold;
                        if (Random.Range(0, 100) < 70 && troop.Rank > 1 && !troop.unit.flagShip && troop.unit.Organism == Organism.Machine && troop.unit.Type < (int)EquipmentType.PhantomShips && !fac.buildableForts.Contains(mold) && !fac.buildableUnits.Contains(mold))
                        {
                            int value = Informations.Instance.GetUnitTypeData(mold).value * 10;
                            if (fac.decodingUnits.ContainsKey(mold))
                            {
                                fac.decodingUnits[mold] += troop.DestroyExp * 100 / value;
                                if (fac.decodingUnits[mold] > 100) fac.decodingUnits[mold] = 100;
                            }
                            else
                                fac.decodingUnits.Add(mold, troop.DestroyExp * 100 / value);
                        }
                    }
                }
            }
        }
        // Same decoding update for an Array-side defence fleet; forts and mines are not covered
        // because only defenceTroops is read.
        if (defence != null && Informations.Instance.GetFaction(defence.faction).factionSide == (int)Factions.Array)
        {
            Faction fac = Informations.Instance.GetFaction(defence.faction);
            for (int i = defence.units.Count - 1; i >= 0; i--)
            {
                if (defenceTroops[i].killTroops.Count > 0)
                {
                    foreach (TroopAuto troop in defenceTroops[i].killTroops)
                    {
                        int mold = troop.unit.Mold;
                        if (Random.Range(0, 100) < 70 && troop.Rank > 1 && !troop.unit.flagShip && troop.unit.Organism == Organism.Machine && troop.unit.Type < (int)EquipmentType.PhantomShips && !fac.buildableForts.Contains(mold) && !fac.buildableUnits.Contains(mold))
                        {
                            int value = Informations.Instance.GetUnitTypeData(mold).value * 10;
                            if (fac.decodingUnits.ContainsKey(mold))
                            {
                                fac.decodingUnits[mold] += troop.DestroyExp * 100 / value;
                                if (fac.decodingUnits[mold] > 100) fac.decodingUnits[mold] = 100;
                            }
                            else
                                fac.decodingUnits.Add(mold, troop.DestroyExp * 100 / value);
                        }
                    }
                }
            }
        }
        // Same decoding update for an Array-side defender aid fleet.
        if (defenceAid != null && Informations.Instance.GetFaction(defenceAid.faction).factionSide == (int)Factions.Array)
        {
            Faction fac = Informations.Instance.GetFaction(defenceAid.faction);
            for (int i = defenceAid.units.Count - 1; i >= 0; i--)
            {
                if (defenceAidTroops[i].killTroops.Count > 0)
                {
                    foreach (TroopAuto troop in defenceAidTroops[i].killTroops)
                    {
                        int mold = troop.unit.Mold;
                        if (Random.Range(0, 100) < 70 && troop.Rank > 1 && !troop.unit.flagShip && troop.unit.Organism == Organism.Machine && troop.unit.Type < (int)EquipmentType.PhantomShips && !fac.buildableForts.Contains(mold) && !fac.buildableUnits.Contains(mold))
                        {
                            int value = Informations.Instance.GetUnitTypeData(mold).value * 10;
                            if (fac.decodingUnits.ContainsKey(mold))
                            {
                                fac.decodingUnits[mold] += troop.DestroyExp * 100 / value;
                                if (fac.decodingUnits[mold] > 100) fac.decodingUnits[mold] = 100;
                            }
                            else
                                fac.decodingUnits.Add(mold, troop.DestroyExp * 100 / value);
                        }
                    }
                }
            }
        }
        //===================计算是否抓到俘虏

        bool attackWin = false;
        // A win flag marks a fleet of a Player-side faction on the winning side; only these flags
        // let captured units be handed out below.
        bool attackAidWin = false;
        bool defenceWin = false;
        bool defenceAidWin = false;
        // The attacker and its aid win only on outcome 0.
        if (result == 0 && Informations.Instance.GetFaction(attack.faction).factionSide == (int)Factions.Player) attackWin = true;
        if (result == 0 && attackAid != null && Informations.Instance.GetFaction(attackAid.faction).factionSide == (int)Factions.Player) attackAidWin = true;
        // The defender and its aid count as winners on both a draw (1) and an attacker loss (2).
        if (result > 0 && defence != null && Informations.Instance.GetFaction(defence.faction).factionSide == (int)Factions.Player) defenceWin = true;
        if (result > 0 && defenceAid != null && Informations.Instance.GetFaction(defenceAid.faction).factionSide == (int)Factions.Player) defenceAidWin = true;


        // Destroyed units that may be captured, collected per fleet by the write-back loops below.
        List<CapturedUnit> attackCaptured = new List<CapturedUnit>();
        List<CapturedUnit> attackAidCaptured = new List<CapturedUnit>();
        List<CapturedUnit> defenceCaptured = new List<CapturedUnit>();
        List<CapturedUnit> defenceAidCaptured = new List<CapturedUnit>();

        // Each flag is set when the fleet's faction has an available policy of effect
        // AutoKillArray; destroyed units of that fleet are then left out of its captured list.
        bool needLock = false;
        bool needLockA = false;
        bool needLockD = false;
        bool needLockDA = false;
        if (attack != null)
        {
            // Searches the attacker faction's available policies and stops at the first
            // AutoKillArray match; an empty list leaves the flag false.
            List<Policy> pls = Informations.Instance.GetFaction(attack.faction).GetAvailablePolicys();
            if (pls.Count > 0)
                for (int i = pls.Count - 1; i >= 0; i--)
                {
                    if (pls[i].effectType == (int)PolicyEffectType.AutoKillArray)
                    {
                        needLock = true;
                        break;
                    }
                }
        }
        if (attackAid != null)
        {
            List<Policy> pls = Informations.Instance.GetFaction(attackAid.faction).GetAvailablePolicys();
            if (pls.Count > 0)
                for (int i = pls.Count - 1; i >= 0; i--)
                {
                    if (pls[i].effectType == (int)PolicyEffectType.AutoKillArray)
                    {
                        needLockA = true;
                        break;
                    }
                }
        }
        if (defence != null)
        {
            List<Policy> pls = Informations.Instance.GetFaction(defence.faction).GetAvailablePolicys();
            if (pls.Count > 0)
                for (int i = pls.Count - 1; i >= 0; i--)
                {
                    if (pls[i].effectType == (int)PolicyEffectType.AutoKillArray)
                    {
                        needLockD = true;
                        break;
                    }
                }
        }
        if (defenceAid != null)
        {
            List<Policy> pls = Informations.Instance.GetFaction(defenceAid.faction).GetAvailablePolicys();
            if (pls.Count > 0)
                for (int i = pls.Count - 1; i >= 0; i--)
                {
                    if (pls[i].effectType == (int)PolicyEffectType.AutoKillArray)
                    {
                        needLockDA = true;
                        break;
                    }
                }
        }
        // Copies final power and energy back onto each attacker unit. The loop walks backwards so
        // RemoveAt(i) does not shift the indices still to be matched with attackTroops[i].
        for (int i = attack.units.Count - 1; i >= 0; i--)
        {
            attack.units[i].power = attackTroops[i].currentPower;
            attack.units[i].energy = attackTroops[i].currentEnergy;
            // Commanders with id 0 or in the range 200 to 219 receive no per-unit experience.
            if (attack.commander > 0)
            {
                if (attack.commander < 200 || attack.commander > 219)
                {
                    int exp = 0;
                    if (attackTroops[i].killTroops.Count > 0)
                    {
                        foreach (TroopAuto troop in attackTroops[i].killTroops)
                        {
                            // Each kill gives the victim's DestoryExp / 200 and the unit's own
                            // destruction gives its DestoryExp / 500, with integer division.
                            // Example: two kills of 1000 and own loss of 2500 give 5 + 5 + 5 = 15;
                            // a value of 199 would give 0.
                            exp += troop.unit.DestoryExp / 200;
                        }
                    }
                    if (attackTroops[i].currentPower == 0)
                    {
                        exp += attackTroops[i].unit.DestoryExp / 500;
                    }
                    if (exp > 0)
                    {
                        Informations.Instance.GetCommander(attack.commander).GetCommanderExp(exp);
                    }
                }
            }
            // A destroyed flagship is kept at 1 power and stays in the fleet. Any other destroyed
            // unit is removed and may first be listed for capture.
            if (attack.units[i].power == 0)
            {
                if (attackTroops[i].unit.flagShip)
                {
                    attack.units[i].power = 1;//舰船残血
                }
                else
                {
                    // A unit can be captured only when its fleet is not locked by AutoKillArray,
                    // it is not of AI organism, its type is below MapWeapon and it lacks ability
                    // 20.
                    if (!needLock && attack.units[i].Organism != (int)Organisms.AI && attack.units[i].Type < (int)EquipmentType.MapWeapon && !attack.units[i].AblityIds.Contains(20))
                    {
                        attackCaptured.Add(new CapturedUnit(attack.units[i].Mold, attack.units[i].Exp));
                    }
                    attack.units.RemoveAt(i);
                }
            }
        }
        // On a draw the attacking commander gains a flat 20 experience, with no check on the
        // commander id.
        if (result == 1)
        {
            Informations.Instance.GetCommander(attack.commander).GetCommanderExp(20);
        }
        // Write-back, commander experience and capture listing for the attacker aid fleet,
        // matching attackAidTroops by index.
        if (attackAid != null)
        {
            for (int i = attackAid.units.Count - 1; i >= 0; i--)
            {
                attackAid.units[i].power = attackAidTroops[i].currentPower;
                attackAid.units[i].energy = attackAidTroops[i].currentEnergy;
                if (attackAid.commander > 0)
                {
                    if (attackAid.commander < 200 || attackAid.commander > 219)
                    {
                        int exp = 0;
                        if (attackAidTroops[i].killTroops.Count > 0)
                        {
                            foreach (TroopAuto troop in attackAidTroops[i].killTroops)
                            {
                                exp += troop.unit.DestoryExp / 200;
                            }
                        }
                        if (attackAidTroops[i].currentPower == 0)
                        {
                            exp += attackAidTroops[i].unit.DestoryExp / 500;
                        }
                        if (exp > 0)
                        {
                            Informations.Instance.GetCommander(attackAid.commander).GetCommanderExp(exp);
                        }
                    }
                }
                if (attackAid.units[i].power == 0)
                {
                    if (attackAidTroops[i].unit.flagShip)
                    {
                        attackAid.units[i].power = 1;
                    }
                    else
                    {
                        if (!needLockA  && attackAid.units[i].Organism != (int)Organisms.AI && attackAid.units[i].Type < (int)EquipmentType.MapWeapon && !attackAid.units[i].AblityIds.Contains(20))
                        {
                            attackAidCaptured.Add(new CapturedUnit(attackAid.units[i].Mold, attackAid.units[i].Exp));
                        }
                        attackAid.units.RemoveAt(i);
                    }
                }
            }
            if (result == 1)
            {
                Informations.Instance.GetCommander(attackAid.commander).GetCommanderExp(20);
            }
        }
        // The same steps for the defence fleet, using needLockD for the capture lock.
        if (defence != null)
        {
            for (int i = defence.units.Count - 1; i >= 0; i--)
            {
                defence.units[i].power = defenceTroops[i].currentPower;
                defence.units[i].energy = defenceTroops[i].currentEnergy;
                if (defence.commander > 0)
                {
                    if (defence.commander < 200 || defence.commander > 219)
                    {
                        int exp = 0;
                        if (defenceTroops[i].killTroops.Count > 0)
                        {
                            foreach (TroopAuto troop in defenceTroops[i].killTroops)
                            {
                                exp += troop.unit.DestoryExp / 200;
                            }
                        }
                        if (defenceTroops[i].currentPower == 0)
                        {
                            exp += defenceTroops[i].unit.DestoryExp / 500;
                        }
                        if (exp > 0)
                        {
                            Informations.Instance.GetCommander(defence.commander).GetCommanderExp(exp);
                        }
                    }
                }
                if (defence.units[i].power == 0)
                {
                    if (defenceTroops[i].unit.flagShip)
                    {
                        defence.units[i].power = 1;
                    }
                    else
                    {
                        if (!needLockD && defence.units[i].Organism != (int)Organisms.AI && defence.units[i].Type < (int)EquipmentType.MapWeapon && !defence.units[i].AblityIds.Contains(20))
                        {
                            defenceCaptured.Add(new CapturedUnit(defence.units[i].Mold, defence.units[i].Exp));
                        }
                        defence.units.RemoveAt(i);
                    }
                }
            }
            // The defending commander's flat 20 experience is granted when the attacker loses.
            if (result == 2)
            {
                Informations.Instance.GetCommander(defence.commander).GetCommanderExp(20);
            }
        }
        // The same steps for the defender aid fleet, using needLockDA.
        if (defenceAid != null)
        {
            for (int i = defenceAid.units.Count - 1; i >= 0; i--)
            {
                defenceAid.units[i].power = defenceAidTroops[i].currentPower;
                defenceAid.units[i].energy = defenceAidTroops[i].currentEnergy;
                if (defenceAid.commander > 0)
                {
                    if (defenceAid.commander < 200 || defenceAid.commander > 219)
                    {
                        int exp = 0;
                        if (defenceAidTroops[i].killTroops.Count > 0)
                        {
                            foreach (TroopAuto troop in defenceAidTroops[i].killTroops)
                            {
                                exp += troop.unit.DestoryExp / 200;
                            }
                        }
                        if (defenceAidTroops[i].currentPower == 0)
                        {
                            exp += defenceAidTroops[i].unit.DestoryExp / 500;
                        }
                        if (exp > 0)
                        {
                            Informations.Instance.GetCommander(defenceAid.commander).GetCommanderExp(exp);
                        }
                    }
                }
                if (defenceAid.units[i].power == 0)
                {
                    if (defenceAidTroops[i].unit.flagShip)
                    {
                        defenceAid.units[i].power = 1;
                    }
                    else
                    {
                        if (!needLockDA && defenceAid.units[i].Organism != (int)Organisms.AI && defenceAid.units[i].Type < (int)EquipmentType.MapWeapon && !defenceAid.units[i].AblityIds.Contains(20))
                        {
                            defenceAidCaptured.Add(new CapturedUnit(defenceAid.units[i].Mold, defenceAid.units[i].Exp));
                        }
                        defenceAid.units.RemoveAt(i);
                    }
                }
            }
            // Flat 20 experience for the defender aid commander when the attacker loses.
            if (result == 2)
            {
                Informations.Instance.GetCommander(defenceAid.commander).GetCommanderExp(20);
            }
        }
        // Clears the planet slot of each destroyed fort; mines and surviving forts leave the
        // planet unchanged.
        if (planet != null && defenceForts.Count > 0)
        {
            foreach (TroopAuto troop in defenceForts)
            {
                if (troop.currentPower <= 0)
                {
                    // Slots are scanned from 5 down to 0, and the first one whose building
                    // produces the fort's unit type is cleared. Two destroyed forts of the same
                    // type clear two slots, because a cleared slot is 0 and no longer matches.
                    for (int i = 5; i >= 0; i--)
                    {
                        if (planet.orbitalDefense[i] > 0 && Informations.Instance.GetBuilding(planet.orbitalDefense[i]).unit == troop.unit.Mold)
                        {
                            planet.orbitalDefense[i] = 0;
                            break;
                        }
                    }
                }
            }
        }
        // Captures go only to Player-side winners; the attacker side is checked first, and the two
        // branches cannot both run because their outcome conditions do not overlap.
        if (attackWin || attackAidWin)
        {
            int winnerFaction = 0;
            int assistFaction = 0;
            if (attackWin) winnerFaction = attack.faction;
            if (attackAidWin) assistFaction = attackAid.faction;
            // If only the aid fleet won, it becomes the main winner; if both fleets belong to the
            // same faction, the assist is dropped so that faction receives every capture.
            if (winnerFaction == 0) winnerFaction = assistFaction;
            if (assistFaction == winnerFaction) assistFaction = 0;
            // Starts true so the first captured unit goes to the winner, then turns alternate
            // between winner and assist. Example with an assist: three captures go winner, assist,
            // winner. The alternation carries over into the aid fleet's captures below.
            bool turnB = true;
            for (int i = defenceCaptured.Count - 1; i >= 0; i--)
            {
                CapturedUnit cu = defenceCaptured[i];
                if (turnB || assistFaction == 0)
                {
                    turnB = false;
                    // Each capture succeeds on a roll below baseAutoCaptureRate out of 100 and is
                    // added to the faction's capturedUnitsTemp; a failed roll still uses that
                    // unit's turn in the alternation.
                    if (Random.Range(0, 100) < Informations.baseAutoCaptureRate)
                        Informations.Instance.GetFaction(winnerFaction).capturedUnitsTemp.Add(cu);
                }
                else
                {
                    turnB = true;
                    if (assistFaction > 0 && Random.Range(0, 100) < Informations.baseAutoCaptureRate)
                        Informations.Instance.GetFaction(assistFaction).capturedUnitsTemp.Add(cu);
                }
            }
            // Defender aid captures continue the same alternation rather than restarting it.
            for (int i = defenceAidCaptured.Count - 1; i >= 0; i--)
            {
                CapturedUnit cu = defenceAidCaptured[i];
                if (turnB || assistFaction == 0)
                {
                    turnB = false;
                    if (Random.Range(0, 100) < Informations.baseAutoCaptureRate)
                        Informations.Instance.GetFaction(winnerFaction).capturedUnitsTemp.Add(cu);
                }
                else
                {
                    turnB = true;
                    if (assistFaction > 0 && Random.Range(0, 100) < Informations.baseAutoCaptureRate)
                        Informations.Instance.GetFaction(assistFaction).capturedUnitsTemp.Add(cu);
                }
            }
        }
        else if (defenceWin || defenceAidWin)
        {
            // Defender-side winners split captured attacker units with the same winner and assist
            // rules, the aid fleet standing in when the defence fleet itself did not win.
            int winnerFaction = 0;
            int assistFaction = 0;
            if (defenceWin) winnerFaction = defence.faction;
            if (defenceAidWin) assistFaction = defenceAid.faction;
            if (winnerFaction == 0) winnerFaction = assistFaction;
            if (assistFaction == winnerFaction) assistFaction = 0;
            bool turnB = true;
            // The captured lists are read from their ends, so units recorded last are handed out
            // first.
            for (int i = attackCaptured.Count - 1; i >= 0; i--)
            {
                CapturedUnit cu = attackCaptured[i];
                if (turnB || assistFaction == 0)
                {
                    turnB = false;
                    if (Random.Range(0, 100) < Informations.baseAutoCaptureRate)
                        Informations.Instance.GetFaction(winnerFaction).capturedUnitsTemp.Add(cu);
                }
                else
                {
                    turnB = true;
                    if (assistFaction > 0 && Random.Range(0, 100) < Informations.baseAutoCaptureRate)
                        Informations.Instance.GetFaction(assistFaction).capturedUnitsTemp.Add(cu);
                }
            }
            for (int i = attackAidCaptured.Count - 1; i >= 0; i--)
            {
                CapturedUnit cu = attackAidCaptured[i];
                if (turnB || assistFaction == 0)
                {
                    turnB = false;
                    if (Random.Range(0, 100) < Informations.baseAutoCaptureRate)
                        Informations.Instance.GetFaction(winnerFaction).capturedUnitsTemp.Add(cu);
                }
                else
                {
                    turnB = true;
                    if (assistFaction > 0 && Random.Range(0, 100) < Informations.baseAutoCaptureRate)
                        Informations.Instance.GetFaction(assistFaction).capturedUnitsTemp.Add(cu);
                }
            }
        }
        // Outcome first, then damage in the same side order as fleetKillPower.
        return new int[] { result, fleetKillPower[0], fleetKillPower[1], fleetKillPower[2], fleetKillPower[3] };
    }

    /// <summary>
    /// Adds damage to the total for the troop's Side, not for the list it acts from, so a seduced
    /// unit's damage still counts for its original side. A Side outside the four cases adds
    /// nothing.
    /// </summary>
    private void RecordSideDamage(TroopAuto troop, int damage)
    {
        switch (troop.Side)
        {
            case Sides.Player:
                fleetKillPower[0] += damage;
                break;
            case Sides.PlayerAid:
                fleetKillPower[1] += damage;
                break;
            case Sides.Enemy:
                fleetKillPower[2] += damage;
                break;
            case Sides.EnemyAid:
                fleetKillPower[3] += damage;
                break;
        }
    }
}
