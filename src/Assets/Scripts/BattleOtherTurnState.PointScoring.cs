/*
 * Scores one candidate point for an AI-controlled troop and returns the TroopAIAct left after
 * every candidate action has been passed to result.Check. It first places the troop on the point
 * for the length of the call, moving its position and the occupants of both tiles, and sums a base
 * value from threats and recovery tiles on that point. When type is below 2 it adds candidates for
 * each usable weapon, each active ability and resting; otherwise it offers one spacing candidate
 * weighted by nearby visible enemies. Most candidate scores are that base value plus a bonus built
 * from estimated damage and fixed adjustments for flagships, likely kills, counterattack risk and
 * distance to the side's flagship. Before returning it puts back the troop's point, energy and the
 * two tiles' occupants, and each directional case restores the facing it changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleOtherTurnState : BattleState
{
    // 获取点的评分
    private TroopAIAct GetPointAct(Troop troop, Point point, int type)
    {
        // Starts as a TroopAIAct built with -1 and is the only object the method returns. Every
        // candidate below is passed to its Check method, so the result reflects all candidates
        // offered for this point. When nothing is offered, the -1 act comes back unchanged.
        TroopAIAct result = new TroopAIAct(-1);
        // A troop whose action is over may still be scored only when hitAndRun is set. This return
        // and the next one come before any board state is touched, so they need no restore step.
        if (troop.actionOver && !troop.hitAndRun)
        {
            return result;
        }
        // Destroyed or retreated troops get the untouched -1 result. No candidate is built for
        // them and the board is never modified.
        if (troop.isDestory
            || troop.isRetreat)
        {
            return result;
        }
        // The original point and energy are saved here because the simulation below moves the
        // troop and, in ability case 30, spends its energy. Both are written back at the end of
        // the method.
        Point tempPoint = troop.point;
        int tempEnergy = troop.currentEnergy;
        // When the candidate point is the current point, the troop's position is left as it is.
        // Later checks, such as ability case 16 comparing tempPoint with point, rely on this to
        // tell staying from moving.
        if (troop.point != point)
        {
            troop.point = point;
        }

        // The target tile's occupant is read before the origin tile is cleared. If point equals
        // tempPoint this captures the troop's own tile occupant, and the restore order at the end
        // still leaves the troop on its origin.
        Troop tempOwner = owner.GetTile(point).troop;
        // The origin tile is emptied and the target tile is filled so that range, line-of-fire and
        // neighbour checks below see the troop standing on the candidate point. Its old tile then
        // shows no occupant.
        owner.GetTile(tempPoint).troop = null;//设置下原点为空
        MapTile tile = owner.GetTile(point);
        // From here on, owner.GetTile(point).troop and troop.point both refer to the candidate
        // position. Every weapon and ability evaluation therefore measures from the simulated
        // spot, not from where the troop really stands.
        tile.troop = troop;//设置下目标点的单位
        // Base positional value. It is added to every candidate's score, and is divided by 10
        // together with the bonus where a case downgrades to a move-only act. Negative
        // contributions mark points the troop should avoid; positive ones mark recovery spots.
        int value = 0;

        // 吞噬 必须攻击
        if (HasDevourEnemy(troop, point))
        {
            // Standing where HasDevourEnemy reports true lowers every candidate at this point by
            // 10.
            value -= 10;
        }
        // 受到攻击必须反击
        if (troop.EffectListContain(15) && HasEnemy(troop, point))
        {
            // The penalty applies only when the troop carries effect 15 and HasEnemy reports true
            // for the point. It stacks with the previous one, so the base can reach -20 before the
            // torpedo check.
            value -= 10;
        }

        // The points owner.GetDirect returns for the candidate point with 3. A torpedo inside this
        // set that is aimed at the point makes the point look threatened.
        var direct = owner.GetDirect(point, 3);
        // 雷达影响
        if (owner.torpedos.Count > 0)
        {
            // Torpedo threat scan. It is skipped cheaply when the list is empty.
            foreach (var item in owner.torpedos)
            {
                // A torpedo counts only if it is active, passes CheckDisCover for this troop, lies
                // in the direct set, and its dir equals the direction from its own point toward
                // the candidate point, that is, it is heading at this point.
                if (!item.isDestory && !item.isRetreat && CheckDisCover(troop, item.point) &&
                    direct.Contains(item.point) && item.dir == item.point.GetDirection(point))
                {
                    // The -6 is applied once no matter how many torpedoes qualify, because the
                    // loop breaks on the first match.
                    value -= 6;
                    break;
                }
            }
        }
        // The power-recovery bonus needs Organism other than 1 and current power below two thirds
        // of max. For example, with MaxPower 1000, a currentPower of 600 gives 900 < 1000 and
        // qualifies, while 700 gives 1050 and does not.
        if (troop.unit.Organism != 1
            && 1.5f * troop.currentPower < troop.MaxPower)
        {
            // 上浮
            if (troop.unit.Type == 1 && tile.ShipPowerRecover > 0
                || troop.unit.Type == 2 && tile.ArmPowerRecover > 0)
            {
                // Type 1 units look at ShipPowerRecover and type 2 units at ArmPowerRecover. Any
                // positive recovery on the tile gives +3; other unit types never get this bonus.
                value += 3;
            }
        }
        // The energy-recovery bonus follows the same two-thirds rule for energy. Troops with
        // MaxEnergy 0 are excluded, so energy-less units are never drawn toward such tiles.
        if (troop.MaxEnergy > 0 && 1.5f * troop.currentEnergy < troop.MaxEnergy &&
            tile.energyRecover > 0)
        {
            value += 2;
        }
        // Plain move candidate with kind 0, weapon index 0, direction -1 and target equal to the
        // point. It carries only the base value, so any action candidate with a higher total can
        // be preferred over simply standing here.
        result.Check(new TroopAIAct(value, troop, point, 0, 0, -1, point));

        // Flagship position for the "support the flagship" bonus used throughout. (-1,-1) stays in
        // place when no flagship is found, and haveFlagship stays false so that position is never
        // read.
        Point flagship = new Point(-1, -1);
        bool haveFlagship = false;
        // Scans bigTroops for a living, non-retreated flagship on the side whose turn it is, found
        // through owner.sideTurn[owner.currentSide]. If several match, the last one in the list
        // wins because flagship is overwritten on each match.
        foreach (var item in bigTroops)
        {
            if (item.unit.flagShip && !item.isDestory && !item.isRetreat && item.side == owner.sideTurn[owner.currentSide])
            {
                haveFlagship = true;
                flagship = item.point;
            }
        }

        // 武器攻击
        if (type < 2)
        {
            // Weapon slots 0 and 1 are scored independently, and each candidate records j as its
            // weapon index.
            for (int j = 0; j < 2; j++)
            {
                int myw = j;
                // A weapon is usable when it exists, the troop's current energy covers its Energy
                // cost, and none of effects 3, 5 or 12 is present. Those three effects disable
                // both slots at once.
                if (troop.Weapons[j] != null && 
                    troop.currentEnergy >= troop.Weapons[j].Energy &&
                    !troop.EffectListContain(3) && !troop.EffectListContain(5) && !troop.EffectListContain(12))
                {
                    // Effect 6 disables only slot 0 and effect 7 disables only slot 1. The same
                    // pairing appears in the counterattack test below, where it decides whether
                    // the target can answer with each slot.
                    if (j == 0 && troop.EffectListContain(6))
                    {
                        continue;
                    }
                    if (j == 1 && troop.EffectListContain(7))
                    {
                        continue;
                    }
                    // 可攻击范围
                    List<Point> rangePoints = new List<Point>();
                    // The weapon's ability id picks the targeting model: single target,
                    // directional, area around an aimed point, self-centred area, line-of-fire
                    // volleys, and so on. Ids not listed produce no weapon candidate.
                    int aid = troop.Weapons[j].ability.id;
                    switch (aid)
                    {
                        // 可以对身边打火 
                        case 1:
                        case 12:
                            if (troop.EffectListContain(13))
                            {
                                break;
                            }
                            // Single-target weapons. Every range point holding a visible enemy
                            // without effect 15 becomes a candidate aimed at that enemy's point.
                            // Effect 13 on the attacker skips this whole case.
                            rangePoints = owner.GetWeaponRange(troop, troop.Weapons[j].ability, true);
                            // Range points are walked from the end toward the start, as in every
                            // case here. The list is only read, so the order does not change which
                            // candidates are offered.
                            for (int i = rangePoints.Count - 1; i >= 0; i--)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (CheckDisCover(troop, rangePoints[i]) && t.troop != null && t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15))
                                {
                                    // Expected damage is GetDamage times the weapon's count times
                                    // CheckHit. Each doubling below multiplies this product, so
                                    // two active doublers quadruple it.
                                    int val = troop.GetDamage(t.troop, troop.Weapons[j], null, false, false) * troop.Weapons[j].count * 
                                        troop.CheckHit(t.troop, troop.Weapons[j]);
                                    if (troop.EffectListContain(56) && troop.unit.Type == 7)
                                    {
                                        val *= 2;
                                    }
                                    // 蚊鱼 兴奋剂加倍
                                    if (troop.EffectListContain(70) || troop.EffectListContain(76))
                                    {
                                        val *= 2;
                                    }
                                    // Damage is scaled down by 0.0005 and truncated. For example,
                                    // val 20000 gives 10 points and val 1999 gives 0, so small
                                    // hits add nothing before the fixed bonuses.
                                    int tValue = (int)(val * 0.0005f);
                                    // +5 when the attacker strikes the target's back (and the
                                    // target lacks ability 18), or when neither target weapon
                                    // could answer. A slot cannot answer if it is missing, lacks
                                    // energy, cannot reach the attacker's simulated point, or is
                                    // blocked by effects 3, 5, 12 or the slot's own 6 or 7.
                                    if (troop.GetFacing(t.troop) == Facings.Back && !t.troop.unit.AblityIds.Contains(18)
                                        || ((t.troop.Weapons[0] == null ||
                                        t.troop.currentEnergy < t.troop.Weapons[0].Energy ||
                                        !owner.GetWeaponRange(t.troop, t.troop.Weapons[0].ability, true).Contains(troop.point) ||
                                        t.troop.EffectListContain(3) || t.troop.EffectListContain(5) || t.troop.EffectListContain(6) || t.troop.EffectListContain(12)) &&
                                           (t.troop.Weapons[1] == null ||
                                        t.troop.currentEnergy < t.troop.Weapons[1].Energy ||
                                        !owner.GetWeaponRange(t.troop, t.troop.Weapons[1].ability, true).Contains(troop.point) ||
                                        t.troop.EffectListContain(3) || t.troop.EffectListContain(5) || t.troop.EffectListContain(7) || t.troop.EffectListContain(12))))
                                    {
                                        tValue += 5;
                                    }
                                    // A target holding shield 47 with enough energy to power it,
                                    // and without effect 10, costs 15. This can outweigh the
                                    // damage term and steer the AI to another target.
                                    if (t.troop.Shield != null && t.troop.Shield.id == 47 &&
                                        t.troop.currentEnergy >= t.troop.Shield.energy && !t.troop.EffectListContain(10))
                                    {
                                        tValue -= 15;
                                    }
                                    // Flagship targets get +3 in every damaging case, making them
                                    // slightly preferred among otherwise equal targets.
                                    if (t.troop.unit.flagShip)
                                    {
                                        tValue += 3;
                                    }
                                    // 击败奖励
                                    if (t.troop.currentPower <= val)
                                    {
                                        // Kill bonus: +5 when the expected val is at least the
                                        // target's current power.
                                        tValue += 5;
                                    }
                                    // 击杀妲己
                                    if (t.troop.EffectListContain(64))
                                    {
                                        // Targets with effect 64 add 5 more in this case; the
                                        // linear case below gives 2 for the same effect.
                                        tValue += 5;
                                    }
                                    // 坏坏虫宿主
                                    if (troop.unit.AblityIds.Contains(24))
                                    {
                                        // +40 whenever the attacker has ability 24. It is large
                                        // enough to make almost any attack by such a unit beat
                                        // moving or resting.
                                        tValue += 40;
                                    }
                                    // 支援旗舰
                                    if (haveFlagship && !troop.unit.flagShip)
                                    {
                                        // Support bonus is 6 minus the target's distance to the
                                        // flagship, floored at 0. A target 2 away adds 4; one 6 or
                                        // more away adds nothing. The flagship itself never
                                        // receives this bonus.
                                        int flagValue = t.point.Distance(flagship);
                                        int flagValue2 = 6 - flagValue;
                                        if (flagValue2 < 0)
                                        {
                                            flagValue2 = 0;
                                        }
                                        tValue += flagValue2;
                                    }
                                    // Kind 1 marks a weapon attack. The candidate keeps the move
                                    // point and the chosen target's point.
                                    TroopAIAct act = new TroopAIAct(tValue + value, troop, point, 1, j, -1, t.point);
                                    result.Check(act);
                                }
                            }
                            break;
                        // 定向
                        case 2:
                        case 18:
                            // Directional weapons. The troop is turned to each of the four
                            // Directions, and the range is computed for that facing. The original
                            // facing is saved first because GetWeaponRange reads troop.dir.
                            Directions tempDir = troop.dir;
                            for (int k = 0; k < 4; k++)
                            {
                                // Casting k to Directions assumes the enum's first four values are
                                // the four facings; k is also stored on the candidate as its
                                // direction.
                                troop.dir = (Directions)k;
                                rangePoints = owner.GetWeaponRange(troop, troop.Weapons[j].ability, false);
                                int tempValue = 0;
                                for (int i = rangePoints.Count - 1; i >= 0; i--)
                                {
                                    MapTile t = owner.GetTile(rangePoints[i]);
                                    // Occupied, visible cells in this facing's range are summed
                                    // into one score for the facing, rather than producing a
                                    // candidate per target.
                                    if (CheckDisCover(troop, rangePoints[i]) && t.troop != null)
                                    {
                                        // Allies always enter the sum; enemies enter only without
                                        // effect 15. Allies therefore lower the score instead of
                                        // being ignored.
                                        if (t.troop.CheckEnemy(troop) == false || t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15))
                                        {
                                            int val = troop.GetDamage(t.troop, troop.Weapons[j], null, false, false) * troop.Weapons[j].count *
                                                troop.CheckHit(t.troop, troop.Weapons[j]);
                                            if (t.troop.CheckEnemy(troop))
                                            {
                                                // Enemy hits earn the damage term plus a flat 5,
                                                // then the flagship, kill and support bonuses.
                                                tempValue += (int)(val * 0.0005f);
                                                tempValue += 5;
                                                if (t.troop.unit.flagShip)
                                                {
                                                    tempValue += 3;
                                                }
                                                // 击败奖励
                                                if (t.troop.currentPower <= val)
                                                {
                                                    tempValue += 5;
                                                }
                                                if (haveFlagship && !troop.unit.flagShip)
                                                {
                                                    int flagValue = t.point.Distance(flagship);
                                                    int flagValue2 = 6 - flagValue;
                                                    if (flagValue2 < 0)
                                                    {
                                                        flagValue2 = 0;
                                                    }
                                                    tempValue += flagValue2;
                                                }
                                            }
                                            else
                                            {
                                                // Friendly fire costs twice the damage weight of an
                                                // enemy hit (0.001 against 0.0005). For example, a
                                                // val of 10000 on an ally subtracts 10, while the
                                                // same val on an enemy adds 5 plus the flat 5.
                                                tempValue -= (int)(val * 0.001f);
                                            }
                                        }
                                    }
                                }
                                // One candidate per facing, carrying k as its direction and the
                                // move point as its target. A facing with no valid troops still
                                // produces a candidate worth just the base value.
                                TroopAIAct act = new TroopAIAct(tempValue + value, troop, point, 1, j, k, point);
                                result.Check(act);
                            }
                            // Restores the facing saved before the loop so later weapons,
                            // abilities and the caller see the troop's real direction.
                            troop.dir = tempDir;
                            break;
                        // 定点
                        case 3:
                        case 4:                           
                            // Area weapons aimed at a point. Each reachable point is scored by
                            // every troop in the owner.GetCircle area of radius effectRange around
                            // it, with true as the third argument.
                            rangePoints = owner.GetWeaponRange(troop, troop.Weapons[j].ability, true);
                            for (int i = rangePoints.Count - 1; i >= 0; i--)
                            {
                                // 获取范围
                                var circlePoint = owner.GetCircle(rangePoints[i], troop.Weapons[j].ability.effectRange, true);
                                int tempValue = 0;
                                foreach (var cp in circlePoint)
                                {
                                    MapTile t = owner.GetTile(cp);
                                    // The visibility test here uses the aimed point, so all troops
                                    // in the circle share the result of that one check.
                                    if (CheckDisCover(troop, rangePoints[i]) && t.troop != null)
                                    {
                                        if (t.troop.CheckEnemy(troop) == false || t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15))
                                        {
                                            int val = troop.GetDamage(t.troop, troop.Weapons[j], null, false, false) * troop.Weapons[j].count *
                                                troop.CheckHit(t.troop, troop.Weapons[j]);
                                            if (t.troop.CheckEnemy(troop))
                                            {
                                                tempValue += (int)(val * 0.0005f);
                                                tempValue += 5;
                                                if (t.troop.unit.flagShip)
                                                {
                                                    tempValue += 3;
                                                }
                                                // 击败奖励
                                                if (t.troop.currentPower <= val)
                                                {
                                                    tempValue += 5;
                                                }
                                                if (haveFlagship && !troop.unit.flagShip)
                                                {
                                                    int flagValue = t.point.Distance(flagship);
                                                    int flagValue2 = 6 - flagValue;
                                                    if (flagValue2 < 0)
                                                    {
                                                        flagValue2 = 0;
                                                    }
                                                    tempValue += flagValue2;
                                                }
                                            }
                                            else
                                            {
                                                tempValue -= (int)(val * 0.001f);
                                            }
                                        }
                                    }
                                }
                                // The candidate target is the aimed point, not a troop. An aim
                                // point with nothing around it still yields a candidate worth the
                                // base value.
                                Point attackpoint2 = rangePoints[i];
                                TroopAIAct act = new TroopAIAct(tempValue + value, troop, point, 1, j, -1, attackpoint2);
                                result.Check(act);
                            }
                            break;
                        // 伤害连接技能 (目标周围)
                        case 15:
                            // The same area scoring as the previous case, plus the effect 40
                            // doubling. Here type decides whether the result is a real attack or
                            // only a move hint.
                            rangePoints = owner.GetWeaponRange(troop, troop.Weapons[j].ability, true);
                            for (int i = rangePoints.Count - 1; i >= 0; i--)
                            {
                                // 获取范围
                                var circlePoint = owner.GetCircle(rangePoints[i], troop.Weapons[j].ability.effectRange, true);                             
                                int tempValue = 0;
                                foreach (var cp in circlePoint)
                                {
                                    MapTile t = owner.GetTile(cp);
                                    if (CheckDisCover(troop, rangePoints[i]) && t.troop != null)
                                    {
                                        if (t.troop.CheckEnemy(troop) == false || t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15))
                                        {
                                            int val = troop.GetDamage(t.troop, troop.Weapons[j], null, false, false) * troop.Weapons[j].count *
                                                troop.CheckHit(t.troop, troop.Weapons[j]);
                                            // 宝贝加倍
                                            if (troop.EffectListContain(40))
                                            {
                                                val *= 2;
                                            }
                                            if (t.troop.CheckEnemy(troop))
                                            {
                                                tempValue += (int)(val * 0.0005f);
                                                tempValue += 5;
                                                if (t.troop.unit.flagShip)
                                                {
                                                    tempValue += 3;
                                                }
                                                // 击败奖励
                                                if (t.troop.currentPower <= val)
                                                {
                                                    tempValue += 5;
                                                }
                                                if (haveFlagship && !troop.unit.flagShip)
                                                {
                                                    int flagValue = t.point.Distance(flagship);
                                                    int flagValue2 = 6 - flagValue;
                                                    if (flagValue2 < 0)
                                                    {
                                                        flagValue2 = 0;
                                                    }
                                                    tempValue += flagValue2;
                                                }
                                            }
                                            else
                                            {
                                                tempValue -= (int)(val * 0.001f);
                                            }
                                        }
                                    }
                                }
                                Point attackpoint2 = rangePoints[i];
                                // With type 1 the aim becomes a kind-1 weapon candidate. Otherwise
                                // (type 0) the summed score is divided by 10 and offered as a
                                // kind-0 move toward the aim point.
                                if (type == 1)
                                {
                                    TroopAIAct act = new TroopAIAct(tempValue + value, troop, point, 1, j, -1, attackpoint2);
                                    result.Check(act);
                                }
                                else
                                {
                                    // Integer division truncates toward zero. For example, 37
                                    // becomes 3 and -15 becomes -1, so the move hint never
                                    // outweighs a real attack of similar size.
                                    TroopAIAct act = new TroopAIAct((tempValue + value) / 10, troop, point, 0, 0, -1, attackpoint2);
                                    result.Check(act);
                                }
                            }
                            break;
                        case 6:
                            // Self-centred area. The circle is built around troop.point, which at
                            // this moment equals the candidate point, so the area moves with the
                            // simulated position.
                            rangePoints = owner.GetCircle(troop.point, troop.Weapons[j].ability.effectRange, false);
                            // Starts at -5, cancelled when the troop is below half power, so at
                            // full health the weapon must hit something to beat the plain move.
                            // For example, MaxPower 1000 and currentPower 400 gives 800 < 1000,
                            // raising the start to 0.
                            int tempValue2 = -5;
                            if (troop.currentPower * 2 < troop.MaxPower)
                            {
                                tempValue2 += 5;
                            }
                            for (int i = rangePoints.Count - 1; i >= 0; i--)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (CheckDisCover(troop, rangePoints[i]) && t.troop != null)
                                {
                                    if (t.troop.CheckEnemy(troop) == false || t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15))
                                    {                                       
                                        int val = troop.GetDamage(t.troop, troop.Weapons[j], null, false, false) * troop.Weapons[j].count *
                                            troop.CheckHit(t.troop, troop.Weapons[j]);
                                        if (t.troop.CheckEnemy(troop))
                                        {
                                            // Unlike the aimed cases, enemies here add no flat +5;
                                            // only the damage term and the flagship, kill and
                                            // support bonuses count.
                                            tempValue2 += (int)(val * 0.0005f);
                                            if (t.troop.unit.flagShip)
                                            {
                                                tempValue2 += 3;
                                            }
                                            // 击败奖励
                                            if (t.troop.currentPower <= val)
                                            {
                                                tempValue2 += 5;
                                            }
                                            if (haveFlagship && !troop.unit.flagShip)
                                            {
                                                int flagValue = t.point.Distance(flagship);
                                                int flagValue2 = 6 - flagValue;
                                                if (flagValue2 < 0)
                                                {
                                                    flagValue2 = 0;
                                                }
                                                tempValue2 += flagValue2;
                                            }
                                        }
                                        else
                                        {
                                            tempValue2 -= (int)(val * 0.001f);
                                        }
                                    }                                  
                                }
                            }

                            // One candidate for the whole area, aimed at the troop's own simulated
                            // point.
                            TroopAIAct act2 = new TroopAIAct(tempValue2 + value, troop, point, 1, j, -1, point);
                            result.Check(act2);
                            break;
                        // 艇载鱼雷 导弹
                        case 7:
                        case 8:
                        case 9:
                        case 11:
                            // Torpedo and missile weapons. They are scored per target like ids 1
                            // and 12, but with one more doubler (effect 40) and a different shield
                            // check. Effect 13 on the attacker skips them.
                            if (troop.EffectListContain(13))
                            {
                                break;
                            }
                            rangePoints = owner.GetWeaponRange(troop, troop.Weapons[j].ability, true);
                            for (int i = rangePoints.Count - 1; i >= 0; i--)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (CheckDisCover(troop, rangePoints[i]) && t.troop != null && t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15))
                                {
                                    int val = troop.GetDamage(t.troop, troop.Weapons[j], null, false, false) * troop.Weapons[j].count *
                                        troop.CheckHit(t.troop, troop.Weapons[j]);
                                    // 宝贝加倍
                                    if (troop.EffectListContain(40))
                                    {
                                        val *= 2;
                                    }
                                    if (troop.EffectListContain(56) && troop.unit.Type == 7)
                                    {
                                        val *= 2;
                                    }
                                    if (troop.EffectListContain(70) || troop.EffectListContain(76))
                                    {
                                        val *= 2;
                                    }
                                    // After up to three doublings the damage term can be 8 times
                                    // the raw estimate. For example, a raw val of 5000 with
                                    // effects 40, 56 (type 7) and 70 becomes 40000 and adds 20
                                    // points.
                                    int tValue = (int)(val * 0.0005f);
                                    if (troop.GetFacing(t.troop) == Facings.Back && !t.troop.unit.AblityIds.Contains(18)
                                       || ((t.troop.Weapons[0] == null ||
                                       t.troop.currentEnergy < t.troop.Weapons[0].Energy ||
                                       !owner.GetWeaponRange(t.troop, t.troop.Weapons[0].ability, true).Contains(troop.point)
                                       || t.troop.EffectListContain(3) || t.troop.EffectListContain(5) || t.troop.EffectListContain(6) || t.troop.EffectListContain(12)) &&
                                           (t.troop.Weapons[1] == null ||
                                       t.troop.currentEnergy < t.troop.Weapons[1].Energy ||
                                       !owner.GetWeaponRange(t.troop, t.troop.Weapons[1].ability, true).Contains(troop.point) ||
                                            t.troop.EffectListContain(3) || t.troop.EffectListContain(5) || t.troop.EffectListContain(7) || t.troop.EffectListContain(12)))
                                       )
                                    {
                                        tValue += 5;
                                    }
                                    // Here shield 48, powered and not suppressed by effect 11,
                                    // costs 15. The single-target case above checks shield 47 and
                                    // effect 10 instead.
                                    if (t.troop.Shield != null && t.troop.Shield.id == 48 &&
                                        t.troop.currentEnergy >= t.troop.Shield.energy && !t.troop.EffectListContain(11))
                                    {
                                        tValue -= 15;
                                    }
                                    // 妲己
                                    if (t.troop.unit.AblityIds.Contains(13))
                                    {
                                        // Targets with ability 13 cost 8 for these weapons.
                                        tValue -= 8;
                                    }
                                    if (t.troop.unit.flagShip)
                                    {
                                        tValue += 3;
                                    }
                                    // 击败奖励
                                    if (t.troop.currentPower <= val)
                                    {
                                        tValue += 5;
                                    }
                                    // 击杀妲己
                                    if (t.troop.EffectListContain(64))
                                    {
                                        tValue += 5;
                                    }
                                    // 坏坏虫宿主
                                    if (troop.unit.AblityIds.Contains(24))
                                    {
                                        tValue += 40;
                                    }
                                    if (haveFlagship && !troop.unit.flagShip)
                                    {
                                        int flagValue = t.point.Distance(flagship);
                                        int flagValue2 = 6 - flagValue;
                                        if (flagValue2 < 0)
                                        {
                                            flagValue2 = 0;
                                        }
                                        tValue += flagValue2;
                                    }
                                    TroopAIAct act = new TroopAIAct(tValue + value, troop, point, 1, j, -1, t.point);
                                    result.Check(act);
                                }
                            }
                            break;
                        // 触手绞杀
                        case 10:
                            // The grapple weapon is scored per target like the torpedo case.
                            // Effect 13 on the attacker skips it, and its final candidate kind
                            // depends on unit type and the type argument.
                            if (troop.EffectListContain(13))
                            {
                                break;
                            }
                            rangePoints = owner.GetWeaponRange(troop, troop.Weapons[j].ability, true);
                            for (int i = rangePoints.Count - 1; i >= 0; i--)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (CheckDisCover(troop, rangePoints[i]) && t.troop != null && t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15))
                                {
                                    int val = troop.GetDamage(t.troop, troop.Weapons[j], null, false, false) * troop.Weapons[j].count *
                                        troop.CheckHit(t.troop, troop.Weapons[j]);
                                    // 宝贝加倍
                                    if (troop.EffectListContain(40))
                                    {
                                        val *= 2;
                                    }
                                    if (troop.EffectListContain(56) && troop.unit.Type == 7)
                                    {
                                        val *= 2;
                                    }
                                    if (troop.EffectListContain(70) || troop.EffectListContain(76))
                                    {
                                        val *= 2;
                                    }
                                    int tValue = (int)(val * 0.0005f);
                                    if (troop.GetFacing(t.troop) == Facings.Back && !t.troop.unit.AblityIds.Contains(18)
                                        || ((t.troop.Weapons[0] == null ||
                                        t.troop.currentEnergy < t.troop.Weapons[0].Energy ||
                                        !owner.GetWeaponRange(t.troop, t.troop.Weapons[0].ability, true).Contains(troop.point) ||
                                        t.troop.EffectListContain(3) || t.troop.EffectListContain(5) || t.troop.EffectListContain(6) || t.troop.EffectListContain(12)) && 
                                           (t.troop.Weapons[1] == null || 
                                        t.troop.currentEnergy < t.troop.Weapons[1].Energy || 
                                        !owner.GetWeaponRange(t.troop, t.troop.Weapons[1].ability, true).Contains(troop.point) ||
                                        t.troop.EffectListContain(3) || t.troop.EffectListContain(5) || t.troop.EffectListContain(7) || t.troop.EffectListContain(12)))
                                       )
                                    {
                                        tValue += 5;
                                    }                                    
                                    if (t.troop.Shield != null && t.troop.Shield.id == 48 &&
                                        t.troop.currentEnergy >= t.troop.Shield.energy && !t.troop.EffectListContain(11))
                                    {
                                        tValue -= 15;
                                    }
                                    // 妲己
                                    if (t.troop.unit.AblityIds.Contains(13))
                                    {
                                        tValue -= 8;
                                    }
                                    if (t.troop.unit.flagShip)
                                    {
                                        tValue += 3;
                                    }
                                    // 击败奖励
                                    if (t.troop.currentPower <= val)
                                    {
                                        tValue += 5;
                                    }
                                    // 击杀妲己
                                    if (t.troop.EffectListContain(64))
                                    {
                                        tValue += 5;
                                    }
                                    if (haveFlagship && !troop.unit.flagShip)
                                    {
                                        int flagValue = t.point.Distance(flagship);
                                        int flagValue2 = 6 - flagValue;
                                        if (flagValue2 < 0)
                                        {
                                            flagValue2 = 0;
                                        }
                                        tValue += flagValue2;
                                    }
                                    // 魔王不治愈
                                    if (troop.unit.Type == 4 && type == 0)
                                    {
                                        // A type 4 attacker evaluated with type 0 records the
                                        // target only as a move hint: score divided by 10, kind 0.
                                        // With type 1, or any other unit type, it becomes a real
                                        // kind-1 attack.
                                        TroopAIAct act = new TroopAIAct((tValue + value) / 10, troop, point, 0, 0, -1, t.point);
                                        result.Check(act);
                                    }
                                    else
                                    {
                                        TroopAIAct act = new TroopAIAct(tValue + value, troop, point, 1, j, -1, t.point);
                                        result.Check(act);
                                    }
                                }
                            }
                            break;
                        // 线性
                        case 13:
                        case 14:                           
                            // Linear weapons, scored per visible enemy without effect 15. Like
                            // case 15, they become real attacks only when type is 1.
                            rangePoints = owner.GetWeaponRange(troop, troop.Weapons[j].ability, true);
                            for (int i = rangePoints.Count - 1; i >= 0; i--)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (CheckDisCover(troop, rangePoints[i]) && t.troop != null && t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15))
                                {
                                    int val = troop.GetDamage(t.troop, troop.Weapons[j], null, false, false) * troop.Weapons[j].count * troop.CheckHit(t.troop, troop.Weapons[j]);
                                    // 宝贝加倍
                                    if (troop.EffectListContain(40))
                                    {
                                        val *= 2;
                                    }
                                    int tValue = (int)(val * 0.0005f);
                                    // Linear hits always earn a flat 5 on top of damage, so every
                                    // valid target beats the plain move by at least 5 before the
                                    // /10 downgrade.
                                    tValue += 5;                                   
                                    if (t.troop.unit.flagShip)
                                    {
                                        tValue += 3;
                                    }
                                    if (t.troop.currentPower <= val)
                                    {
                                        tValue += 5;
                                    }
                                    // 妲己伤害
                                    if (t.troop.EffectListContain(64))
                                    {
                                        tValue += 2;
                                    }
                                    if (haveFlagship && !troop.unit.flagShip)
                                    {
                                        int flagValue = t.point.Distance(flagship);
                                        int flagValue2 = 6 - flagValue;
                                        if (flagValue2 < 0)
                                        {
                                            flagValue2 = 0;
                                        }
                                        tValue += flagValue2;
                                    }
                                    // With type 1 this is a kind-1 attack on the enemy's point.
                                    // With type 0 it is a kind-0 move hint worth one tenth,
                                    // pointing at the enemy.
                                    if (type == 1)
                                    {
                                        TroopAIAct act = new TroopAIAct(tValue + value, troop, point, 1, j, -1, t.point);
                                        result.Check(act);
                                    }
                                    else
                                    {
                                        TroopAIAct act = new TroopAIAct((tValue + value) / 10, troop, point, 0, 0, -1, t.point);
                                        result.Check(act);
                                    }
                                }
                            }
                            break;
                        // 伤害技能
                        case 19:
                        case 20:
                        case 21:
                        case 22:
                        case 23:
                        case 24:
                        case 25:
                        case 26:
                        case 27:
                        case 30:
                        case 31:
                        case 32:
                            // Damage skills, scored per visible enemy. Effect 13 on the attacker
                            // skips them, and three doublers may apply depending on the attacker's
                            // effects and unit traits.
                            if (troop.EffectListContain(13))
                            {
                                break;
                            }
                            rangePoints = owner.GetWeaponRange(troop, troop.Weapons[j].ability, true);
                            for (int i = rangePoints.Count - 1; i >= 0; i--)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (CheckDisCover(troop, rangePoints[i]) && t.troop != null && t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15))
                                {
                                    // Raw expected damage before the doublers, using the same
                                    // formula as every other per-target case.
                                    int val = troop.GetDamage(t.troop, troop.Weapons[j], null, false, false) * troop.Weapons[j].count * troop.CheckHit(t.troop, troop.Weapons[j]);
                                    // 鬼火伤小怪加倍
                                    if (troop.EffectListContain(41) && troop.unit.Type == 6)
                                    {
                                        val *= 2;
                                    }
                                    // 落日炽瞳伤有机加倍
                                    if (troop.EffectListContain(68) && troop.unit.Organism > 0)
                                    {
                                        val *= 2;
                                    }
                                    // 蚊鱼 兴奋剂加倍
                                    if (troop.EffectListContain(70) || troop.EffectListContain(76))
                                    {
                                        val *= 2;
                                    }
                                    int tValue = (int)(val * 0.0005f);
                                    // The same back-attack or no-counter +5 as the other
                                    // per-target cases, computed from the attacker's simulated
                                    // point.
                                    if (troop.GetFacing(t.troop) == Facings.Back && !t.troop.unit.AblityIds.Contains(18)
                                        || ((t.troop.Weapons[0] == null ||
                                        t.troop.currentEnergy < t.troop.Weapons[0].Energy ||
                                        !owner.GetWeaponRange(t.troop, t.troop.Weapons[0].ability, true).Contains(troop.point) ||
                                        t.troop.EffectListContain(3) || t.troop.EffectListContain(5) || t.troop.EffectListContain(6) || t.troop.EffectListContain(12)) &&
                                           (t.troop.Weapons[1] == null ||
                                        t.troop.currentEnergy < t.troop.Weapons[1].Energy ||
                                        !owner.GetWeaponRange(t.troop, t.troop.Weapons[1].ability, true).Contains(troop.point) ||
                                        t.troop.EffectListContain(3) || t.troop.EffectListContain(5) || t.troop.EffectListContain(7) || t.troop.EffectListContain(12)))
                                       )
                                    {
                                        tValue += 5;
                                    }
                                    // Targets with ability 9 cost 8 for damage skills.
                                    if (t.troop.unit.AblityIds.Contains(9))
                                    {
                                        tValue -= 8;
                                    }
                                    if (t.troop.unit.flagShip)
                                    {
                                        tValue += 3;
                                    }
                                    // 击败奖励
                                    if (t.troop.currentPower <= val)
                                    {
                                        tValue += 5;
                                    }                                  
                                    if (haveFlagship && !troop.unit.flagShip)
                                    {
                                        int flagValue = t.point.Distance(flagship);
                                        int flagValue2 = 6 - flagValue;
                                        if (flagValue2 < 0)
                                        {
                                            flagValue2 = 0;
                                        }
                                        tValue += flagValue2;
                                    }
                                    TroopAIAct act = new TroopAIAct(tValue + value, troop, point, 1, j, -1, t.point);
                                    result.Check(act);
                                }
                            }
                            break;                        
                        // 星彩纹印 震慑
                        case 28:
                        case 29:
                            if (troop.EffectListContain(13))
                            {
                                break;
                            }
                            rangePoints = owner.GetWeaponRange(troop, troop.Weapons[j].ability, true);
                            for (int i = rangePoints.Count - 1; i >= 0; i--)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (CheckDisCover(troop, rangePoints[i]) && t.troop != null && t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15))
                                {
                                    int val = troop.GetDamage(t.troop, troop.Weapons[j], null, false, false) * troop.Weapons[j].count * troop.CheckHit(t.troop, troop.Weapons[j]);                                   
                                    // 蚊鱼 兴奋剂加倍
                                    if (troop.EffectListContain(70) || troop.EffectListContain(76))
                                    {
                                        val *= 2;
                                    }
                                    // Knockback skills always give a flat 5 per valid enemy, then
                                    // score where the target would be pushed.
                                    int tValue = (int)(val * 0.0005f);
                                    tValue += 5;
                                    // The landing cell mirrors the attacker's point across the
                                    // target, one step further along the same line. For example,
                                    // attacker at (3,3) and target at (4,3) give (5,3).
                                    Point tempP = new Point(2 * rangePoints[i].x - point.x, 2 * rangePoints[i].y - point.y);
                                    // A landing cell that owner.CheckPoint rejects is worth +10,
                                    // the largest knockback bonus.
                                    if (!owner.CheckPoint(tempP))
                                    {
                                        tValue += 10;
                                    }
                                    else
                                    {
                                        MapTile tempT = owner.GetTile(tempP);
                                        // An occupied landing cell scores +5 when it holds an
                                        // enemy and -5 when it holds an ally.
                                        if (tempT.troop != null)
                                        {
                                            if (troop.CheckEnemy(tempT.troop))
                                            {
                                                tValue += 5;
                                            }
                                            else
                                            {
                                                tValue -= 5;
                                            }
                                        }
                                        else
                                        {
                                            // 触礁击退
                                            if (!t.troop.unit.AblityIds.Contains(UnitAbility.Sail) && tempT.isReef)
                                            {
                                                // An empty reef landing cell adds 3 unless the
                                                // target has UnitAbility.Sail.
                                                tValue += 3;
                                            }
                                        }
                                    }
                                    if (t.troop.unit.flagShip)
                                    {
                                        tValue += 3;
                                    }
                                    // 击败奖励
                                    if (t.troop.currentPower <= val)
                                    {
                                        tValue += 5;
                                    }                                                                       
                                    if (haveFlagship && !troop.unit.flagShip)
                                    {
                                        int flagValue = t.point.Distance(flagship);
                                        int flagValue2 = 6 - flagValue;
                                        if (flagValue2 < 0)
                                        {
                                            flagValue2 = 0;
                                        }
                                        tValue += flagValue2;
                                    }
                                    TroopAIAct act = new TroopAIAct(tValue + value, troop, point, 1, j, -1, t.point);
                                    result.Check(act);
                                }
                            }
                            break;                      
                        // 贯穿类技能
                        case 16:
                        case 17:
                            if (troop.EffectListContain(13))
                            {
                                break;
                            }
                            // Piercing skills, scored per visible enemy without effect 15. Effect
                            // 13 on the attacker skips them.
                            rangePoints = owner.GetWeaponRange(troop, troop.Weapons[j].ability, true);
                            for (int i = rangePoints.Count - 1; i >= 0; i--)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (CheckDisCover(troop, rangePoints[i]) && t.troop != null && t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15))
                                {
                                    int val = troop.GetDamage(t.troop, troop.Weapons[j], null, false, false) * troop.Weapons[j].count * troop.CheckHit(t.troop, troop.Weapons[j]);
                                    // 宝贝加倍
                                    if (troop.EffectListContain(56) && troop.unit.Type == 7)
                                    {
                                        val *= 2;
                                    }
                                    // 蚊鱼 兴奋剂加倍
                                    if (troop.EffectListContain(70) || troop.EffectListContain(76))
                                    {
                                        val *= 2;
                                    }
                                    int tValue = (int)(val * 0.0005f);
                                    if (troop.GetFacing(t.troop) == Facings.Back && !t.troop.unit.AblityIds.Contains(18)
                                        || ((t.troop.Weapons[0] == null ||
                                        t.troop.currentEnergy < t.troop.Weapons[0].Energy ||
                                        !owner.GetWeaponRange(t.troop, t.troop.Weapons[0].ability, true).Contains(troop.point) ||
                                        t.troop.EffectListContain(3) || t.troop.EffectListContain(5) || t.troop.EffectListContain(6) || t.troop.EffectListContain(12)) && 
                                           (t.troop.Weapons[1] == null || 
                                        t.troop.currentEnergy < t.troop.Weapons[1].Energy || 
                                        !owner.GetWeaponRange(t.troop, t.troop.Weapons[1].ability, true).Contains(troop.point) ||
                                        t.troop.EffectListContain(3) || t.troop.EffectListContain(5) || t.troop.EffectListContain(7) || t.troop.EffectListContain(12)))
                                       )
                                    {
                                        tValue += 5;
                                    }
                                    if (t.troop.unit.flagShip)
                                    {
                                        tValue += 3;
                                    }
                                    // 击败奖励
                                    if (t.troop.currentPower <= val)
                                    {
                                        tValue += 5;
                                    }
                                    // 击杀妲己
                                    if (t.troop.EffectListContain(64))
                                    {
                                        tValue += 5;
                                    }
                                    if (haveFlagship && !troop.unit.flagShip)
                                    {
                                        int flagValue = t.point.Distance(flagship);
                                        int flagValue2 = 6 - flagValue;
                                        if (flagValue2 < 0)
                                        {
                                            flagValue2 = 0;
                                        }
                                        tValue += flagValue2;
                                    }
                                    TroopAIAct act = new TroopAIAct(tValue + value, troop, point, 1, j, -1, t.point);
                                    result.Check(act);
                                }
                            }
                            break;
                        // 魔弹
                        case 5:
                            if (troop.EffectListContain(13))
                            {
                                break;
                            }
                            rangePoints = owner.GetWeaponRange(troop, troop.Weapons[j].ability, true);
                            for (int i = rangePoints.Count - 1; i >= 0; i--)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                // Magic-bullet targets must also have MaxEnergy above 0, so units
                                // without energy are never offered.
                                if (CheckDisCover(troop, rangePoints[i]) && t.troop != null && t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15) && t.troop.MaxEnergy > 0)
                                {
                                    int val = troop.GetDamage(t.troop, troop.Weapons[j], null, false, false) * troop.Weapons[j].count * troop.CheckHit(t.troop, troop.Weapons[j]);
                                    // 宝贝加倍
                                    if (troop.EffectListContain(56) && troop.unit.Type == 7)
                                    {
                                        val *= 2;
                                    }
                                    if (troop.EffectListContain(59))
                                    {
                                        val *= 2;
                                    }
                                    // 蚊鱼 兴奋剂加倍
                                    if (troop.EffectListContain(70) || troop.EffectListContain(76))
                                    {
                                        val *= 2;
                                    }
                                    int tValue = (int)(val * 0.0005f);
                                    if (troop.GetFacing(t.troop) == Facings.Back && !t.troop.unit.AblityIds.Contains(18)
                                        || ((t.troop.Weapons[0] == null ||
                                        t.troop.currentEnergy < t.troop.Weapons[0].Energy ||
                                        !owner.GetWeaponRange(t.troop, t.troop.Weapons[0].ability, true).Contains(troop.point) ||
                                        t.troop.EffectListContain(3) || t.troop.EffectListContain(5) || t.troop.EffectListContain(6) || t.troop.EffectListContain(12)) &&
                                           (t.troop.Weapons[1] == null ||
                                        t.troop.currentEnergy < t.troop.Weapons[1].Energy ||
                                        !owner.GetWeaponRange(t.troop, t.troop.Weapons[1].ability, true).Contains(troop.point) ||
                                        t.troop.EffectListContain(3) || t.troop.EffectListContain(5) || t.troop.EffectListContain(7) || t.troop.EffectListContain(12)))
                                       )
                                    {
                                        tValue += 5;
                                    }
                                    // Targets whose unit type is not 3 add 5.
                                    if (t.troop.unit.Type != 3)
                                    {
                                        tValue += 5;
                                    }
                                    if (t.troop.unit.flagShip)
                                    {
                                        tValue += 3;
                                    }
                                    if (haveFlagship && !troop.unit.flagShip)
                                    {
                                        int flagValue = t.point.Distance(flagship);
                                        int flagValue2 = 6 - flagValue;
                                        if (flagValue2 < 0)
                                        {
                                            flagValue2 = 0;
                                        }
                                        tValue += flagValue2;
                                    }
                                    // 能量低的目标
                                    if (t.troop.currentEnergy < 50)
                                    {
                                        // Targets with less than 50 energy have their whole bonus
                                        // reset to 0. They remain candidates but are worth only
                                        // the base value, the same as moving.
                                        tValue = 0;
                                    }
                                    TroopAIAct act = new TroopAIAct(tValue + value, troop, point, 1, j, -1, t.point);
                                    result.Check(act);
                                }
                            }
                            break;
                        case 33:
                        case 34:
                        case 35:
                        case 37:
                            // Volley weapons are skipped entirely while troop.reload is set. The
                            // same reload flag enables the rest candidate at the end.
                            if (troop.reload)
                            {
                                break;
                            }
                            // Facing is swept as in case 2, reusing the tempDir variable, and
                            // restored after the loop.
                            tempDir = troop.dir;
                            for (int k = 0; k < 4; k++)
                            {
                                troop.dir = (Directions)k;
                                rangePoints = owner.GetWeaponRange(troop, troop.Weapons[j].ability, false);
                                for (int i = rangePoints.Count - 1; i >= 0; i--)
                                {
                                    MapTile t = owner.GetTile(rangePoints[i]);
                                    if (t.troop != null)
                                    {
                                        if (t.troop.CheckEnemy(troop) == false || t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15))
                                        {
                                            // 计算范围内是否合法
                                            int distance = troop.point.Distance(rangePoints[i]);
                                            // The target is reachable only if no cell returned by
                                            // owner.GetDirect along the current facing, up to the
                                            // target's distance, is a reef or holds a non-enemy
                                            // troop.
                                            bool flag = false;
                                            // The path check runs from troop.point, which is the
                                            // simulated candidate point at this moment.
                                            foreach (var item in owner.GetDirect(troop.point, troop.dir, distance))
                                            {
                                                MapTile r = owner.GetTile(item);
                                                if (r.isReef || r.troop != null && !troop.CheckEnemy(r.troop))
                                                {
                                                    flag = true;
                                                    break;
                                                }
                                            }
                                            if (!flag)
                                            {
                                                // 计算伤害
                                                int Damage = Informations.Instance.GetUnitWeapon(troop.Weapons[j].ability.id + 6).damage;
                                                // 基础伤害
                                                int tempvalue = (int)(Damage * 0.05f);
                                                // Base score is 5% of the table damage for weapon id
                                                // plus 6; for example, damage 400 gives 20. Targets
                                                // within distance 3 add 10; farther ones add 3 only
                                                // when their unit type is 8 or 9.
                                                if (distance <= 3)
                                                {
                                                    tempvalue += 10;
                                                }
                                                else
                                                {
                                                    // 战列/攻击
                                                    if (t.troop.unit.Type == 8 || t.troop.unit.Type == 9)
                                                    {
                                                        tempvalue += 3;
                                                    }
                                                }
                                                if (t.troop.unit.flagShip)
                                                {
                                                    tempvalue += 3;
                                                }
                                                // 击败奖励
                                                if (troop.Weapons[j].ability.id != 37 && t.troop.currentPower <= Damage)
                                                {
                                                    tempvalue += 5;
                                                }
                                                if (haveFlagship && !troop.unit.flagShip)
                                                {
                                                    int flagValue = t.point.Distance(flagship);
                                                    int flagValue2 = 6 - flagValue;
                                                    if (flagValue2 < 0)
                                                    {
                                                        flagValue2 = 0;
                                                    }
                                                    tempvalue += flagValue2;
                                                }
                                                // 虎式清除
                                                if (troop.Weapons[j].ability.id == 37 && t.troop.currentEnergy < 100)
                                                {
                                                    // Weapon 37 gets no kill bonus above and drops to 0
                                                    // on targets with under 100 energy. Such targets
                                                    // then score only the base value.
                                                    tempvalue = 0;
                                                }
                                                // One candidate per reachable troop, keeping the
                                                // facing k and the move point as target.
                                                TroopAIAct act = new TroopAIAct(tempvalue + value, troop, point, 1, j, k, point);
                                                result.Check(act);
                                            }
                                        }
                                    }
                                }
                            }
                            // Restores the facing saved before the four-way sweep.
                            troop.dir = tempDir;
                            break;
                        // 四边鱼雷
                        case 36:
                            if (troop.reload)
                            {
                                break;
                            }
                            // Same reload guard, facing sweep and path check as the volley case,
                            // but each hit scores the whole owner.GetCircle area of radius 1 (with
                            // true) around it.
                            tempDir = troop.dir;
                            for (int k = 0; k < 4; k++)
                            {
                                troop.dir = (Directions)k;
                                rangePoints = owner.GetWeaponRange(troop, troop.Weapons[j].ability, false);
                                for (int i = rangePoints.Count - 1; i >= 0; i--)
                                {
                                    MapTile t = owner.GetTile(rangePoints[i]);
                                    if (t.troop != null)
                                    {
                                        if (t.troop.CheckEnemy(troop) == false || t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15))
                                        {
                                            int distance = troop.point.Distance(rangePoints[i]);
                                            bool flag = false;
                                            foreach (var item in owner.GetDirect(troop.point, troop.dir, distance))
                                            {
                                                MapTile r = owner.GetTile(item);
                                                if (r.isReef || r.troop != null && !troop.CheckEnemy(r.troop))
                                                {
                                                    flag = true;
                                                    break;
                                                }
                                            }
                                            if (!flag)
                                            {
                                                // Running total for one hit point. It restarts at 0
                                                // for each reachable troop in range.
                                                int tempvalue = 0;
                                                // 计算伤害
                                                int Damage = Informations.Instance.GetUnitWeapon(troop.Weapons[j].ability.id + 6).damage;
                                                // The 5% damage term, distance bonus, unit type 8 or
                                                // 9 check, flagship bonus and kill check inside this
                                                // loop read the hit troop t, not the area occupant
                                                // r, so each enemy in the area repeats t's bonuses.
                                                List<Point> points = owner.GetCircle(rangePoints[i], 1, true);
                                                foreach (var item in points)
                                                {
                                                    MapTile r = owner.GetTile(item);
                                                    if (r.troop != null)
                                                    {
                                                        if (r.troop.CheckEnemy(troop))
                                                        {
                                                            // 基础伤害
                                                            tempvalue += (int)(Damage * 0.05f);
                                                            if (distance <= 3)
                                                            {
                                                                tempvalue += 10;
                                                            }
                                                            else
                                                            {
                                                                // 战列/攻击
                                                                if (t.troop.unit.Type == 8 || t.troop.unit.Type == 9)
                                                                {
                                                                    tempvalue += 3;
                                                                }
                                                            }
                                                            if (t.troop.unit.flagShip)
                                                            {
                                                                tempvalue += 3;
                                                            }
                                                            // 击败奖励
                                                            if (t.troop.currentPower <= Damage)
                                                            {
                                                                tempvalue += 5;
                                                            }
                                                            if (haveFlagship && !troop.unit.flagShip)
                                                            {
                                                                int flagValue = t.point.Distance(flagship);
                                                                int flagValue2 = 6 - flagValue;
                                                                if (flagValue2 < 0)
                                                                {
                                                                    flagValue2 = 0;
                                                                }
                                                                tempvalue += flagValue2;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Allies in the area subtract only 0.1% of the
                                                            // damage. For example, damage 400 gives 0, so allies
                                                            // rarely change the score.
                                                            tempvalue -= (int)(Damage * 0.001f);
                                                        }
                                                        // A candidate is offered after each occupied cell,
                                                        // carrying the running total so far, so partial sums
                                                        // are offered as well as the full one.
                                                        TroopAIAct act = new TroopAIAct(tempvalue + value, troop, point, 1, j, k, point);
                                                        result.Check(act);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Restores the facing after the four-edge sweep.
                            troop.dir = tempDir;
                            break;
                        // 自损
                        case 38:
                            if (troop.reload)
                            {
                                break;
                            }
                            tempDir = troop.dir;
                            for (int k = 0; k < 4; k++)
                            {
                                troop.dir = (Directions)k;
                                rangePoints = owner.GetWeaponRange(troop, troop.Weapons[j].ability, false);
                                for (int i = rangePoints.Count - 1; i >= 0; i--)
                                {
                                    MapTile t = owner.GetTile(rangePoints[i]);
                                    if (t.troop != null)
                                    {
                                        if (t.troop.CheckEnemy(troop) == false || t.troop.CheckEnemy(troop) && !t.troop.EffectListContain(15))
                                        {
                                            int distance = troop.point.Distance(rangePoints[i]);
                                            bool flag = false;
                                            foreach (var item in owner.GetDirect(troop.point, troop.dir, distance))
                                            {
                                                MapTile r = owner.GetTile(item);
                                                if (r.isReef || r.troop != null && !troop.CheckEnemy(r.troop))
                                                {
                                                    flag = true;
                                                    break;
                                                }
                                            }
                                            if (!flag)
                                            {
                                                // 计算伤害
                                                int Damage = (int)((500 + t.troop.MaxPower) * 0.05f);
                                                // 基础伤害                                           
                                                if (distance <= 3)
                                                {
                                                    // For this case the score is not weapon damage but
                                                    // 5% of 500 plus the target's MaxPower. For example,
                                                    // MaxPower 1500 gives 100, then near targets add 10.
                                                    Damage += 10;
                                                }
                                                else
                                                {
                                                    // 战列/攻击
                                                    if (t.troop.unit.Type == 8 || t.troop.unit.Type == 9)
                                                    {
                                                        Damage += 3;
                                                    }
                                                }
                                                if (t.troop.unit.flagShip)
                                                {
                                                    Damage += 3;
                                                }
                                                if (haveFlagship && !troop.unit.flagShip)
                                                {
                                                    int flagValue = t.point.Distance(flagship);
                                                    int flagValue2 = 6 - flagValue;
                                                    if (flagValue2 < 0)
                                                    {
                                                        flagValue2 = 0;
                                                    }
                                                    Damage += flagValue2;
                                                }
                                                // No kill bonus applies here. The candidate uses the
                                                // summed score directly with facing k.
                                                TroopAIAct act = new TroopAIAct(Damage + value, troop, point, 1, j, k, point);
                                                result.Check(act);
                                            }
                                        }
                                    }
                                }
                            }
                            // Restores the facing after the self-damage sweep.
                            troop.dir = tempDir;
                            break;
                    }
                }
            }
            // 战术动作
            for (int j = 0; j < troop.Ablitys.Count; j++)
            {
                // Each active ability is considered when it is marked isAct, the troop lacks
                // effects 3 and 5, and its energy covers the ability's cost. Candidates record
                // kind 2 and the ability index j.
                if (troop.Ablitys[j].isAct && !troop.EffectListContain(3) && !troop.EffectListContain(5) &&
                   troop.currentEnergy >= troop.Ablitys[j].energy)
                {
                    int myw = j;
                    // 可影响范围
                    List<Point> rangePoints = new List<Point>();
                    int aid = troop.Ablitys[j].id;
                    switch (aid)
                    {
                        // 麻痹弹 电离 鱼雷诱饵 茶药 飞舞 安妮的允诺 开启护盾 火球术 护盾烟幕 临时记忆
                        case 1:
                        case 4:
                        case 5:
                        case 6:
                        case 8:
                        case 15:
                        case 17:
                        case 18:
                        case 20:
                        case 23:
                        case 31:
                            // These ability ids are listed but produce no candidate, so the AI
                            // never picks them through this method.
                            break;
                        // 履行者充能
                        case 2:
                            // Energy transfer to neighbours within radius 1 (third argument
                            // false).
                            rangePoints = owner.GetCircle(point, 1, false);
                            for (int i = 0; i < rangePoints.Count; i++)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (t.troop != null)
                                {
                                    if (troop.CheckEnemy(t.troop) == false && t.troop.unit.Organism == Organism.Machine 
                                        && !t.troop.unit.AblityIds.Contains(2) && t.troop.currentEnergy < t.troop.MaxEnergy * 0.9f)
                                    {
                                        // Transfer amount is the target's missing energy capped by
                                        // the caster's current energy. For example, target 100 of
                                        // 200 and caster 60 gives 60, worth 12 points.
                                        int add = t.troop.MaxEnergy - t.troop.currentEnergy;
                                        add = add < troop.currentEnergy ? add : troop.currentEnergy;
                                        // Only allied machine units without ability 2 and below
                                        // 90% energy qualify; each gets its own candidate.
                                        int val = add / 5;
                                        if (t.troop.unit.flagShip)
                                        {
                                            val += 3;
                                        }
                                        // Targets the ally's point, so the caller knows whom to
                                        // charge.
                                        TroopAIAct act2 = new TroopAIAct(val + value, troop, point, 2, j, -1, t.point);
                                        result.Check(act2);
                                    }
                                }
                            }
                            break;
                        // 范围治疗
                        case 30:
                            // Area version of the energy transfer. All qualifying neighbours add
                            // to one score, and one candidate is aimed at the caster's point.
                            rangePoints = owner.GetCircle(point, 1, false);
                            int tempValue = 0;
                            for (int i = 0; i < rangePoints.Count; i++)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (t.troop != null)
                                {
                                    if (troop.CheckEnemy(t.troop) == false && t.troop.unit.Organism == Organism.Machine 
                                        && !t.troop.unit.AblityIds.Contains(2) && t.troop.currentEnergy < t.troop.MaxEnergy * 0.9f)
                                    {
                                        int add = t.troop.MaxEnergy - t.troop.currentEnergy;
                                        add = add < troop.currentEnergy ? add : troop.currentEnergy;
                                        tempValue += add / 5;
                                        // The caster's energy is spent during the sum so later
                                        // allies are capped by what remains. This is why
                                        // currentEnergy is saved and restored around the whole
                                        // method.
                                        troop.currentEnergy -= add;
                                        if (t.troop.unit.flagShip)
                                        {
                                            tempValue += 3;
                                        }
                                    }
                                }
                            }
                            // Offered even when no ally qualified, in which case it is worth only
                            // the base value.
                            TroopAIAct act = new TroopAIAct(tempValue + value, troop, point, 2, j, -1, point);
                            result.Check(act);
                            break;
                        // 武器转移
                        case 3:
                            // Cleansing. The radius-1 circle here uses true as the third argument,
                            // unlike the energy cases.
                            rangePoints = owner.GetCircle(point, 1, true);
                            for (int i = 0; i < rangePoints.Count; i++)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (t.troop != null)
                                {
                                    if (troop.CheckEnemy(t.troop) == false && t.troop.unit.Organism == Organism.Machine)
                                    {
                                        bool flag = false;
                                        // The loop only sets a flag; any single badEffect on the
                                        // ally is enough, and more bad effects do not raise the
                                        // score.
                                        for (int k = t.troop.effectList.Count - 1; k >= 0; k--)
                                        {
                                            if (t.troop.effectList[k].effect.badEffect)
                                            {
                                                flag = true;
                                            }
                                        }
                                        if (flag)
                                        {
                                            // A fixed 70, plus 3 for a flagship, makes cleansing
                                            // an afflicted ally outrank most ordinary attacks.
                                            int val = 70;
                                            if (t.troop.unit.flagShip)
                                            {
                                                val += 3;
                                            }                                          
                                            TroopAIAct act2 = new TroopAIAct(val + value, troop, point, 2, j, -1, t.point);
                                            result.Check(act2);
                                        }
                                    }
                                }
                            }
                            break;
                        // 自爆 烈云
                        case 7:
                        case 32:
                            // Counts enemies within radius 4 that do carry effect 15, the opposite
                            // of the filter used by the attack cases.
                            rangePoints = owner.GetCircle(point, 4, false);
                            int tempV = 0;
                            for (int i = 0; i < rangePoints.Count; i++)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                // Only visible-or-not does not matter here: CheckDisCover is not
                                // called, so hidden enemies with effect 15 also count.
                                if (t.troop != null && troop.CheckEnemy(t.troop) && t.troop.EffectListContain(15))
                                {
                                    tempV++;
                                }
                            }
                            if (tempV > 0)
                            {
                                // Worth 10 per such enemy. It is offered only if at least one was
                                // found, aimed at the caster's own point.
                                TroopAIAct act2 = new TroopAIAct(tempV * 10 + value, troop, point, 2, j, -1, point);
                                result.Check(act2);
                            }
                            break;
                        // 诱惑
                        case 14:
                        case 33:
                            rangePoints = owner.GetCircle(point, 1, false);                          
                            for (int i = 0; i < rangePoints.Count; i++)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (CheckDisCover(troop, rangePoints[i]) && t.troop != null && troop.CheckEnemy(t.troop) && !t.troop.EffectListContain(15))
                                {
                                    // Score is GetTemptRate times (500 + target MaxPower) times
                                    // 0.0005. For example, rate 2 and MaxPower 1500 gives 2.
                                    int val = (int)(troop.GetTemptRate(t.troop) * (500 + t.troop.MaxPower) * 0.0005f);
                                    if (t.troop.unit.flagShip)
                                    {
                                        val += 3;
                                    }
                                    if (haveFlagship && !troop.unit.flagShip)
                                    {
                                        int flagValue = t.point.Distance(flagship);
                                        int flagValue2 = 6 - flagValue;
                                        if (flagValue2 < 0)
                                        {
                                            flagValue2 = 0;
                                        }
                                        val += flagValue2;
                                    }
                                    TroopAIAct act2 = new TroopAIAct(val + value, troop, point, 2, j, -1, t.point);
                                    result.Check(act2);
                                }
                            }
                            break;
                        // 增幅
                        case 16:
                            rangePoints = owner.GetCircle(point, 1, false);
                            for (int i = 0; i < rangePoints.Count; i++)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (CheckDisCover(troop, rangePoints[i]) && t.troop != null &&
                                    troop.CheckEnemy(t.troop) && !t.troop.EffectListContain(15))
                                {
                                    // Adjacent visible enemies without effect 15 start at 1 point.
                                    // They earn the full 5% of (500 + MaxPower) only when the
                                    // troop would act without moving.
                                    int val = 1;
                                    // 造成实际伤害
                                    if (tempPoint == point)
                                    {
                                        val = (int)((500 + t.troop.MaxPower) * 0.05f);
                                    }
                                    if (t.troop.unit.flagShip)
                                    {
                                        val += 3;
                                    }
                                    if (haveFlagship && !troop.unit.flagShip)
                                    {
                                        int flagValue = t.point.Distance(flagship);
                                        int flagValue2 = 6 - flagValue;
                                        if (flagValue2 < 0)
                                        {
                                            flagValue2 = 0;
                                        }
                                        val += flagValue2;
                                    }
                                    // When the troop stays put this is a real kind-2 use on the
                                    // enemy. After a move it becomes a kind-0 hint worth one
                                    // tenth, aimed at the move point.
                                    if (tempPoint == point)
                                    {
                                        TroopAIAct act2 = new TroopAIAct(val + value, troop, point, 2, j, -1, t.point);
                                        result.Check(act2);
                                    }
                                    else
                                    {
                                        // For example, val 4 and value 3 give 7/10 = 0, so moving
                                        // next to an enemy for this ability is barely preferred
                                        // over other moves.
                                        TroopAIAct act2 = new TroopAIAct((val + value) / 10, troop, point, 0, 0, -1, point);
                                        result.Check(act2);
                                    }
                                }
                            }
                            break;
                        // 强制进攻
                        case 19:
                            rangePoints = owner.GetCircle(point, 1, false);
                            for (int i = 0; i < rangePoints.Count; i++)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                // Targets must be visible, adjacent, enemy machine units, and lack
                                // effects 3 and 15.
                                if (CheckDisCover(troop, rangePoints[i]) && t.troop != null &&
                                    troop.CheckEnemy(t.troop) && !t.troop.EffectListContain(3)
                                    && t.troop.unit.Organism == Organism.Machine && !t.troop.EffectListContain(15))
                                {
                                    // Same 5% of (500 + MaxPower) scale as the self-damage weapon.
                                    // For example, MaxPower 500 gives 50.
                                    int val = (int)((500 + t.troop.MaxPower) * 0.05f);
                                    if (t.troop.unit.flagShip)
                                    {
                                        val += 3;
                                    }
                                    if (haveFlagship && !troop.unit.flagShip)
                                    {
                                        int flagValue = t.point.Distance(flagship);
                                        int flagValue2 = 6 - flagValue;
                                        if (flagValue2 < 0)
                                        {
                                            flagValue2 = 0;
                                        }
                                        val += flagValue2;
                                    }
                                    TroopAIAct act2 = new TroopAIAct(val + value, troop, point, 2, j, -1, t.point);
                                    result.Check(act2);
                                }
                            }
                            break;
                        // 魔法结界
                        case 21:
                            // Barrier within radius 2 with true as the third argument. The caster
                            // can count itself when it has a bad effect, since it occupies the
                            // centre tile during the simulation.
                            rangePoints = owner.GetCircle(point, 2, true);
                            int tempTro = 0;
                            for (int i = 0; i < rangePoints.Count; i++)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (t.troop != null && !troop.CheckEnemy(t.troop)
                                    && t.troop.unit.Organism == Organism.Machine)
                                {
                                    bool flag = false;
                                    for (int k = t.troop.effectList.Count - 1; k >= 0; k--)
                                    {
                                        if (t.troop.effectList[k].effect.badEffect)
                                        {
                                            flag = true;
                                        }
                                    }
                                    if (flag)
                                    {
                                        // Each afflicted allied machine adds 60, plus 3 for a
                                        // flagship, into one candidate aimed at the caster's
                                        // point.
                                        tempTro += 60;
                                        if (t.troop.unit.flagShip)
                                        {
                                            tempTro += 3;
                                        }
                                    }
                                }
                            }
                            // Offered even when no ally was afflicted, then worth only the base
                            // value.
                            TroopAIAct act3 = new TroopAIAct(tempTro + value, troop, point, 2, j, -1, point);
                            result.Check(act3);
                            break;
                        // 魔力转换
                        case 22:
                            rangePoints = owner.GetCircle(point, 1, true);
                            for (int i = 0; i < rangePoints.Count; i++)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (t.troop != null && !troop.CheckEnemy(t.troop) && t.troop.unit.Organism > 0 && t.troop.currentPower < t.troop.MaxPower * 0.9f)
                                {
                                    // Heal amount is 500 plus 10% of the caster's current power,
                                    // capped by the target's missing power. For example, caster
                                    // power 2000 gives 700; a target missing 300 caps it at 300,
                                    // worth 30 points.
                                    int num = 500 + (int)(troop.currentPower * 0.1f);
                                    int num2 = t.troop.MaxPower - t.troop.currentPower;
                                    // Only allies with Organism above 0 and below 90% power
                                    // qualify, so the missing power is always positive and the
                                    // heal above 0.
                                    num = num2 > num ? num : num2;
                                    int val = (int)(num * 0.1f);
                                    bool flag = false;
                                    for (int k = t.troop.effectList.Count - 1; k >= 0; k--)
                                    {
                                        if (t.troop.effectList[k].effect.badEffect)
                                        {
                                            flag = true;
                                        }
                                    }
                                    if (flag)
                                    {
                                        val += 5;
                                    }
                                    // The flagship +3 is skipped when the heal rounds down to 0
                                    // points.
                                    if (val > 0 && t.troop.unit.flagShip)
                                    {
                                        val += 3;
                                    }
                                    TroopAIAct act2 = new TroopAIAct(val + value, troop, point, 2, j, -1, t.point);
                                    result.Check(act2);
                                }
                            }
                            break;
                        // 魂魄吞噬
                        case 24:
                            // Reaches enemies up to radius 5 without any visibility check,
                            // skipping those with effect 15 or 14.
                            rangePoints = owner.GetCircle(point, 5, false);
                            for (int i = 0; i < rangePoints.Count; i++)
                            {
                                MapTile t = owner.GetTile(rangePoints[i]);
                                if (t.troop != null && troop.CheckEnemy(t.troop) && !t.troop.EffectListContain(15)
                                    && !t.troop.EffectListContain(14))
                                {
                                    // Score is 50 plus one fifth of the target's Agile. For
                                    // example, Agile 100 gives 70 before the flagship and support
                                    // bonuses.
                                    int val = 50 + t.troop.Agile / 5;
                                    if (t.troop.unit.flagShip)
                                    {
                                        val += 3;
                                    }
                                    if (haveFlagship && !troop.unit.flagShip)
                                    {
                                        int flagValue = t.point.Distance(flagship);
                                        int flagValue2 = 6 - flagValue;
                                        if (flagValue2 < 0)
                                        {
                                            flagValue2 = 0;
                                        }
                                        val += flagValue2;
                                    }
                                    TroopAIAct act2 = new TroopAIAct(val + value, troop, point, 2, j, -1, t.point);
                                    result.Check(act2);
                                }
                            }
                            break;
                    }
                }
            }
            // 休息
            if (troop.reload)
            {
                // Resting is offered only while troop.reload is set. It is worth 20 plus the base
                // value as a kind-3 candidate, aimed at the move point.
                TroopAIAct act7 = new TroopAIAct(20 + value, troop, point, 3, 0, -1, point);
                result.Check(act7);
            }
        }
        else
        {
            // 远离旗舰
            List<Point> rangePoints = owner.GetCircle(point, 4, false);
            // Spacing branch used when type is 2 or more. The point starts at 200 and each visible
            // enemy within radius 4 lowers it, so the best points are those with few and distant
            // enemies nearby.
            int addValue = 200;
            for (int i = 0; i < rangePoints.Count; i++)
            {
                MapTile t = owner.GetTile(rangePoints[i]);
                if (CheckDisCover(troop, rangePoints[i]) && t.troop != null)
                {
                    if (troop.CheckEnemy(t.troop))
                    {
                        // Each visible enemy adds its distance minus 5. For example, an enemy 1
                        // away subtracts 4 and one 4 away subtracts 1.
                        addValue += (point.Distance(rangePoints[i]) - 5);
                    }                  
                }
            }
            // The single candidate in this branch: a kind-0 move whose score includes the base
            // positional value.
            TroopAIAct act7 = new TroopAIAct(addValue + value, troop, point, 0, 0, -1, point);
            result.Check(act7);
        }

        // Restore begins. No return statement sits between the simulation at the top and here, so
        // every path that changed the board reaches these lines.
        troop.point = tempPoint;//设置为原点 
        // Undoes the energy spent by the area energy-transfer ability during scoring.
        troop.currentEnergy = tempEnergy;
        // The target tile's previous occupant is written back first.
        owner.GetTile(point).troop = tempOwner;
        // The origin is written last so that, when point equals tempPoint, the troop ends up on
        // its own tile rather than the occupant saved earlier.
        owner.GetTile(tempPoint).troop = troop;
        // The returned act holds whatever result.Check kept from all candidates offered for this
        // point.
        return result;
    }
}
