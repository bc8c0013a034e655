/*
 * Runs the turn of a side the computer controls: the player's aid, the enemy or the enemy's aid.
 * Enter starts CheckStart, which waits one frame, checks for a finished battle from the second
 * turn on, picks the AIType for the side now moving and starts AIAct. AIAct asks GetBestAct for
 * one action at a time among the troops that can still act and runs it through ActTroopAI,
 * checking battle end and tactic skills between actions. When no troop is left to act, it runs
 * each troop's buff pass and hands over through owner.CheckSide. ActTroopAI first moves the troop
 * (AIMovePathToward, AIMovePath, AITransmitTo) and then branches on actType. The shared isAmbush
 * flag is set when a transmitting troop lands on a diving enemy, and it cuts the rest of that
 * troop's action short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleOtherTurnState : BattleState
{
    /// <summary>
    /// Every player, enemy, aid troop and fort, rebuilt from the owner's lists each time CheckStart
    /// goes on to run the AI.
    /// </summary>
    List<Troop> bigTroops;

    Troop homeTroop;

    Troop attackTroop;

    Troop defenceTroop;

    int attackWeaponOrder;

    /// <summary>
    /// Strategy for the side now moving, set in CheckStart. GetBestAct reads it only when no
    /// candidate act scored above zero. A side with no case in the switch, such as Sides.Player,
    /// leaves the previous value in place.
    /// </summary>
    AIType currentAI;

    int playerAction;

    /// <summary>
    /// Read right after each CheckBattleEnd call, so no further move, buff pass or side change runs
    /// once the battle is over.
    /// </summary>
    bool battleEnd;

    bool waiting;

    /// <summary>
    /// Set by AITransmitTo when the mover lands on a diving enemy. AIMovePath stops walking while
    /// it is set. ActTroopAI clears it and skips the rest of the troop's action.
    /// </summary>
    bool isAmbush;

    public override void Enter()
    {
        // battleEnd is cleared before CheckStart runs, so an end state left over from an earlier
        // turn cannot block this one.
        base.Enter();
        battleEnd = false;
        StartCoroutine(CheckStart());
    }

    private IEnumerator CheckStart()
    {
        // Waits one frame before any check, so Enter returns before the turn logic starts.
        yield return 0;

        // On the first turn the battle-end check is skipped and the AI always runs.
        if (owner.turnCount > 1)
        {
            CheckBattleEnd();
        }

        if (!battleEnd)
        {
            waiting = false;
            owner.isCamControll = true;
            bigTroops = new List<Troop>();
            bigTroops.AddRange(owner.playerTroops);
            bigTroops.AddRange(owner.enemyTroops);
            bigTroops.AddRange(owner.enemyAidTroops);
            bigTroops.AddRange(owner.playerAidTroops);
            bigTroops.AddRange(owner.forts);
            // Only the two aid sides and the enemy have a case here.
            switch (owner.sideTurn[owner.currentSide])
            {
                case Sides.PlayerAid:
                    currentAI = owner.playerAidAI;
                    break;
                case Sides.Enemy:
                    currentAI = owner.enemyAI;
                    break;
                case Sides.EnemyAid:
                    currentAI = owner.enemyAidAI;
                    break;
            }

            // AIAct is started but not waited on, so CheckStart finishes while AIAct goes on
            // running by itself.
            StartCoroutine(AIAct());
        }


        yield break;
    }

    private IEnumerator AIAct()
    {
        // If no troop can act at the start, the loop is skipped and the turn goes straight to the
        // end-of-side steps below.
        List<Troop> actTroops = GetActroops();
        if (actTroops.Count > 0)
        {
            // Tactic skills are checked once before the first action, then again after every
            // action that does not end the battle.
            yield return StartCoroutine(CheckTacticSkill());
            bool checkAct = true;
            while (checkAct)
            {
                // GetBestAct never returns null here, because actTroops is non-empty at this
                // point. The loop ends either on battle end or when GetActroops comes back empty.
                yield return ActTroopAI(GetBestAct(actTroops));
                CheckBattleEnd();
                if (battleEnd)
                {
                    break;
                }

                yield return StartCoroutine(CheckTacticSkill());
                actTroops = GetActroops();
                if (actTroops.Count == 0)
                {
                    checkAct = false;
                    break;
                }
            }
        }

        if (!battleEnd)
        {
            // Checked once more here in case the loop never ran, because no troop could act from
            // the start.
            CheckBattleEnd();
        }

        if (!battleEnd)
        {
            List<Troop> ours = owner.GetOurSide(owner.sideTurn[owner.currentSide]);
            if (ours.Count > 0)
            {
                // Walks the list from last to first, which keeps the indices still to visit valid
                // if a buff pass takes a troop off this list.
                for (int i = ours.Count - 1; i >= 0; i--)
                {
                    yield return StartCoroutine(ours[i].BuffPass());
                }
            }

            CheckBattleEnd();
        }

        if (!battleEnd)
        {
            // The turn passes on only while the battle is still running. After an end, nothing
            // here moves the sides on.
            yield return StartCoroutine(owner.CheckSide());
        }
    }

    private TroopAIAct GetBestAct(List<Troop> troops)
    {
        // Returns null for an empty list, and ActTroopAI treats a null act as doing nothing.
        if (troops.Count == 0)
        {
            return null;
        }

        // Starts from a score of -100, and every troop's candidate from GetTroopAct is folded into
        // it through Check. Whatever result ends up with is then tested against zero.
        TroopAIAct result = new TroopAIAct(-100);
        foreach (Troop candidate in troops)
        {
            result.Check(GetTroopAct(candidate));
        }

        // If nothing scored above zero, one troop is chosen at random and given a fallback act
        // with score 1 based on currentAI. Every fallback passes 0, 0 and -1 in the same middle
        // slots, so only the troop and the two points differ between them.
        if (result.score <= 0)
        {
            Troop troop = troops[Random.Range(0, troops.Count)];
            switch (currentAI)
            {
                case AIType.None:
                    // With no AI type the chosen troop's act keeps it where it stands.
                    result = new TroopAIAct(1, troop, troop.point, 0, 0, -1, troop.point);
                    break;
                case AIType.NormalAttack:
                case AIType.ActiveDefence:
                    {
                        // On a planet map, power below half of MaxPower sends the troop to the
                        // nearest power building. For example, currentPower 40 and MaxPower 100
                        // gives 80 < 100, so it goes.
                        if (BattleController.planetId > 0 && troop.currentPower * 2 < troop.MaxPower && owner.CheckPoint(GetNearestPowBuilding(troop)))
                        {
                            Point nearestPowBuilding = GetNearestPowBuilding(troop);
                            result = new TroopAIAct(1, troop, nearestPowBuilding, 0, 0, -1, nearestPowBuilding);
                        }
                        else if (BattleController.planetId > 0 && troop.currentEnergy * 3 < troop.MaxPower && owner.CheckPoint(GetNearestEnergyBuilding(troop)))
                        {
                            Point nearestEnergyBuilding = GetNearestEnergyBuilding(troop);
                            result = new TroopAIAct(1, troop, nearestEnergyBuilding, 0, 0, -1, nearestEnergyBuilding);
                        }
                        else
                        {
                            Point point = FindNearTarget(troop);
                            // If FindNearTarget gives a point on the map, that point is both the
                            // destination and the target.
                            if (owner.CheckPoint(point))
                            {
                                result = new TroopAIAct(1, troop, point, 0, 0, -1, point);
                                break;
                            }

                            // Otherwise a random point from the troop's move area goes only into
                            // the last slot. The move slot stays the troop's own point, and
                            // ActTroopAI moves a troop only when that slot differs from where it
                            // stands.
                            List<Point> list = new List<Point>(owner.GetMoveTargetArea(troop).Keys);
                            int count = list.Count;
                            // With no reachable point at all, the troop's act keeps it in place.
                            if (count == 0)
                            {
                                result = new TroopAIAct(1, troop, troop.point, 0, 0, -1, troop.point);
                                break;
                            }

                            int index = Random.Range(0, count);
                            result = new TroopAIAct(1, troop, troop.point, 0, 0, -1, list[index]);
                        }

                        break;
                    }
                // Uses the same power and energy building rules as the attacking types, but
                // otherwise heads for a point seen by a friendly troop.
                case AIType.NormalDefence:
                    if (BattleController.planetId > 0 && troop.currentPower * 2 < troop.MaxPower && owner.CheckPoint(GetNearestPowBuilding(troop)))
                    {
                        Point nearestPowBuilding2 = GetNearestPowBuilding(troop);
                        result = new TroopAIAct(1, troop, nearestPowBuilding2, 0, 0, -1, nearestPowBuilding2);
                    }
                    else if (BattleController.planetId > 0 && troop.currentEnergy * 3 < troop.MaxPower && owner.CheckPoint(GetNearestEnergyBuilding(troop)))
                    {
                        Point nearestEnergyBuilding2 = GetNearestEnergyBuilding(troop);
                        result = new TroopAIAct(1, troop, nearestEnergyBuilding2, 0, 0, -1, nearestEnergyBuilding2);
                    }
                    else
                    {
                        Point point2 = GetFriendVisionTarget(troop);
                        // When GetFriendVisionTarget gives back the troop's own point, the nearest
                        // defence point is used instead.
                        if (point2 == troop.point)
                        {
                            point2 = GetNearestDefense(troop);
                        }

                        result = new TroopAIAct(1, troop, point2, 0, 0, -1, point2);
                    }

                    break;
            }
        }

        return result;
    }

    private IEnumerator ActTroopAI(TroopAIAct ai)
    {
        // A null act, from an empty troop list, ends the action with no effect.
        if (ai == null)
        {
            yield break;
        }
        // The troop moves only toward a different point that is on the map. If that move ended in
        // an ambush, AITransmitTo has already run the fight and called ActionOver, so the flag is
        // cleared here and nothing more happens.
        if (ai.point != ai.troop.point && owner.CheckPoint(ai.point))
        {
            yield return StartCoroutine(AIMovePathToward(ai.troop, ai.point));
            if (isAmbush)
            {
                isAmbush = false;
                yield break;
            }
        }
        if (ai.actType == 0)
        {
            // actType 0 is a non-attack turn, and the troop either dives, focuses or rests,
            // checked in that order.
            bool doDive = false;
            bool doFocus = false;
            // A troop with ability 1 that does not already carry effect 15 dives, unless some
            // adjacent enemy is not itself under effect 15. One such enemy next to it cancels the
            // dive.
            if (ai.troop.unit.AblityIds.Contains(1) && !ai.troop.EffectListContain(15))
            {
                doDive = true;
                List<Point> arealist = owner.GetCircle(ai.troop.point, 1, false);
                foreach (Point pt in arealist)
                {
                    if (owner.GetTile(pt).troop != null && ai.troop.CheckEnemy(owner.GetTile(pt).troop) && !owner.GetTile(pt).troop.EffectListContain(15))
                    {
                        doDive = false; break;
                    }
                }
            }
            // Focus needs ability 8, no effect 18, and energy of at least a third of MaxEnergy.
            // For example, currentEnergy 20 and MaxEnergy 60 gives 60 >= 60, so the troop focuses.
            if (ai.troop.unit.AblityIds.Contains(8) && !ai.troop.EffectListContain(18) && ai.troop.currentEnergy * 3 >= ai.troop.MaxEnergy)
            {
                doFocus = true;
            }
            if (doDive)
            {
                yield return StartCoroutine(ai.troop.Dive());
            }
            else if (doFocus)
            {
                yield return StartCoroutine(ai.troop.Focus());
            }
            else
            {
                // A hit-and-run troop turns to the opposite facing before it rests. A direction
                // not listed in the switch is left as it is.
                if(ai.troop.hitAndRun)
                {
                    switch (ai.troop.dir)
                    {
                        case Directions.East:
                            ai.troop.dir = Directions.West;
                            break;
                        case Directions.West:
                            ai.troop.dir = Directions.East;
                            break;
                        case Directions.South:
                            ai.troop.dir = Directions.North;
                            break;
                        case Directions.North:
                            ai.troop.dir = Directions.South;
                            break;

                    }
                    yield return StartCoroutine(ai.troop.ShowDirect());
                }
                ai.troop.Rest();
            }
        }
        else if (ai.actType == 1)
        {
            // actOrder indexes Weapons here, but in the actType 2 branch it indexes Ablitys
            // instead.
            Weapon actweapon = ai.troop.Weapons[ai.actOrder];
            // An explicit dir takes priority. Otherwise the troop faces the target when the target
            // differs from the move point and is on the map.
            if (ai.dir != -1)
            {
                ai.troop.dir = (Directions)ai.dir;
            }
            else if (ai.target != ai.point && owner.CheckPoint(ai.target))
            {
                ai.troop.dir = ai.troop.point.GetDirection(ai.target);
            }

            yield return StartCoroutine(ai.troop.ShowDirect());
            ai.troop.floatShow.enabled = false;
            // Branches on the weapon ability's target kind, and on its id within each kind. An id
            // with no matching branch still turns and shows the troop but fires nothing.
            switch (actweapon.ability.target)
            {
                case 0:
                    {
                        if (actweapon.ability.id == 6)
                        {
                            yield return StartCoroutine(SelfDestruct(ai.troop));
                        }
                        break;
                    }
                case 1:
                    {
                        Troop enemyTroop = owner.GetTile(ai.target).troop;
                        // Damage type 2 always rams, whatever side the victim is on.
                        if (actweapon.ability.damageType == 2)
                        {
                            yield return StartCoroutine(AttackRam(ai.troop, enemyTroop));
                        }
                        else if (enemyTroop.Side == Sides.Player)
                        {
                            yield return StartCoroutine(AIAttackPlayer(ai.troop, ai.actOrder, enemyTroop));
                        }
                        else if (owner.playerAidFleet != null && owner.playerAidFleet.faction == Controller.playFaction && enemyTroop.Side == Sides.PlayerAid)
                        {
                            yield return StartCoroutine(AIAttackPlayer(ai.troop, ai.actOrder, enemyTroop));
                        }
                        else
                        {
                            yield return StartCoroutine(AIFight(ai.troop, ai.actOrder, enemyTroop));
                        }

                        break;
                    }
                case 2:
                    {
                        if (actweapon.ability.id == 3)
                        {
                            yield return StartCoroutine(NuclearBomb(ai.troop, ai.target));
                        }
                        else if (actweapon.ability.id == 4)
                        {
                            yield return StartCoroutine(BlackHole(ai.troop, ai.target));
                        }
                        else if (actweapon.ability.id == 13 || actweapon.ability.id == 14)
                        {
                            yield return StartCoroutine(Bombard(ai.troop, ai.target));
                        }
                        else if (actweapon.ability.id == 15)
                        {
                            yield return StartCoroutine(HammerFall(ai.troop, ai.target));
                        }

                        break;
                    }
                case 3:
                    {
                        // These three checks are separate ifs, not else-if, so a weapon that
                        // matches more than one runs each matching coroutine in turn.
                        if (actweapon.ability.id == 2)
                        {
                            yield return StartCoroutine(StarKiller(ai.troop));
                        }
                        if (actweapon.ability.id == 18)
                        {
                            yield return StartCoroutine(DragonFire(ai.troop));
                        }
                        if (actweapon.ability.rangeType == 5)
                        {
                            yield return StartCoroutine(Torpedo(ai.troop));
                        }
                        break;
                    }
            }
        }
        else if (ai.actType == 2)
        {
            // Abilities turn the troop with the same rule as weapons. Each id whose case is empty
            // only turns and shows the troop.
            if (ai.dir != -1)
            {
                ai.troop.dir = (Directions)ai.dir;
            }
            else if (ai.target != ai.point && owner.CheckPoint(ai.target))
            {
                ai.troop.dir = ai.troop.point.GetDirection(ai.target);
            }

            yield return StartCoroutine(ai.troop.ShowDirect());
            ai.troop.floatShow.enabled = false;
            switch (ai.troop.Ablitys[ai.actOrder].id)
            {
                case 1:
                    break;
                case 2:
                    yield return StartCoroutine(ai.troop.Supply(owner.GetTile(ai.target).troop));
                    break;
                case 3:
                    yield return StartCoroutine(ai.troop.Repair(owner.GetTile(ai.target).troop));
                    break;
                case 4:
                    break;
                case 5:
                    break;
                case 6:
                    break;
                case 7:
                    yield return StartCoroutine(ai.troop.Radar());
                    break;
                case 14:
                    yield return StartCoroutine(ai.troop.Tempt(owner.GetTile(ai.target).troop));
                    break;
                case 15:
                    break;
                case 16:
                    yield return StartCoroutine(ai.troop.Devour(owner.GetTile(ai.target).troop));
                    break;
                case 17:
                    break;
                case 18:
                    break;
                case 19:
                    yield return StartCoroutine(ai.troop.Virus(owner.GetTile(ai.target).troop));
                    break;
                case 20:
                    break;
                case 21:
                    yield return StartCoroutine(ai.troop.Overhaul());
                    break;
                case 22:
                    yield return StartCoroutine(ai.troop.Heal(owner.GetTile(ai.target).troop));
                    break;
                case 23:
                    break;
                case 24:
                    yield return StartCoroutine(ai.troop.Lock(owner.GetTile(ai.target).troop));
                    break;
                case 30:
                    yield return StartCoroutine(ai.troop.Replenish());
                    break;
                case 31:
                    break;
                case 32:
                    yield return StartCoroutine(ai.troop.Search());
                    break;
                case 33:
                    yield return StartCoroutine(ai.troop.Hypnotize(owner.GetTile(ai.target).troop));
                    break;
            }
        }
        else if (ai.actType == 3)
        {
            // Any actType other than 0 to 3 does nothing after the move.
            yield return StartCoroutine(IReload(ai.troop));
        }
    }

    private IEnumerator AIMovePathToward(Troop troop, Point point)
    {
        // Nothing happens for an off-map point, for the troop's own point, or when the no-troop
        // move area is empty.
        if (owner.CheckPoint(point) && point != troop.point)
        {
            List<Point> arealist = owner.GetMoveAreaNoTroop(troop);
            if (arealist.Count > 0)
            {
                MapTile tile = owner.GetTile(point);
                // A destination reachable this turn is walked to directly.
                if (arealist.Contains(point))
                {
                    yield return StartCoroutine(AIMovePath(troop, point));
                }
                else
                {
                    Point beginPoint = troop.point;
                    MapTile beginTile = owner.GetTile(beginPoint);
                    // A troop with ability 17 jumps to the reachable point closest to the
                    // destination that passes CheckDisCover. For example, candidates at distances
                    // 4 and 2 pick the one at 2, and on a tie the first found is kept. If none
                    // qualifies, minp stays at (-1, -1), fails CheckPoint, and the troop stays
                    // put.
                    if (troop.unit.AblityIds.Contains(17))
                    {
                        int mind = 999;
                        Point minp = new Point(-1, -1);
                        foreach (Point minpoint in arealist)
                        {
                            if (CheckDisCover(troop, minpoint) && minpoint.Distance(point) < mind)
                            {
                                mind = minpoint.Distance(point);
                                minp = minpoint;
                            }
                        }

                        if (owner.CheckPoint(minp))
                        {
                            yield return StartCoroutine(AITransmitTo(troop, minp, beginPoint));
                        }
                    }
                    else
                    {
                        // Two move maps are built with opposite flag pairs. The one with troops
                        // picks the end tile, and the one without troops supplies the
                        // previousPoint chain walked back from it.
                        Dictionary<Point, MoveCost> withTroopArea = owner.AIMapMoveArea(troop, false, true);
                        Dictionary<Point, MoveCost> noTroopArea = owner.AIMapMoveArea(troop, true, false);
                        Point minp = new Point(-1, -1);
                        // minco starts at 0, so a ring tile is chosen only if it has movementLeft
                        // above zero there.
                        double minco = 0;
                        if (withTroopArea.Count > 0)
                        {
                            if (noTroopArea.ContainsKey(point))
                            {
                                int step = 1;
                                while (true)
                                {
                                    // Searches rings around the destination outward, one step at a
                                    // time, and stops at the first ring holding a tile from
                                    // withTroopArea. The tile with the most movementLeft wins. For
                                    // example, ring tiles with movementLeft 3 and 1 pick the 3.
                                    List<Point> outcircle = owner.GetCircle(point, step - 1, step);
                                    if (outcircle.Count > 0)
                                    {
                                        for (int i = outcircle.Count - 1; i >= 0; i--)
                                        {
                                            if (withTroopArea.ContainsKey(outcircle[i]) && withTroopArea[outcircle[i]].movementLeft > minco)
                                            {
                                                minco = withTroopArea[outcircle[i]].movementLeft;
                                                minp = outcircle[i];
                                            }
                                        }

                                        if (owner.CheckPoint(minp))
                                        {
                                            break;
                                        }

                                        step++;
                                        continue;
                                    }
                                }

                                if (owner.CheckPoint(minp))
                                {
                                    // Follows previousPoint back from the chosen tile until it
                                    // reaches a tile the troop can reach this turn, which needs
                                    // each tile passed to be a key in noTroopArea.
                                    while (true)
                                    {
                                        if (arealist.Contains(minp))
                                        {
                                            break;
                                        }

                                        minp = noTroopArea[minp].previousPoint;
                                    }

                                    yield return StartCoroutine(AIMovePath(troop, minp));
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private IEnumerator AIMovePath(Troop troop, Point point)
    {
        // Moving to the troop's own point does nothing.
        if (point != troop.point)
        {
            Point beginPoint = troop.point;
            MapTile beginTile = owner.GetTile(beginPoint);
            MapTile tile;
            // Ability 17 troops jump straight to the point instead of walking a path.
            if (troop.unit.AblityIds.Contains(17))
            {
                yield return StartCoroutine(AITransmitTo(troop, point, beginPoint));
            }
            else
            {
                // Steps tile by tile along GetPath and stops at once if a step set isAmbush.
                List<Point> pointpath = GetPath(troop, point);
                for (int i = 0; i < pointpath.Count; i++)
                {
                    yield return StartCoroutine(AIMoveTo(troop, pointpath[i], beginPoint));
                    if (isAmbush)
                    {
                        break;
                    }
                }
            }

            // Occupancy moves from the start tile to the final tile only for a troop that was not
            // ambushed, destroyed or retreated. An ambushed troop was sent back to its start and
            // keeps that tile.
            if (!isAmbush && !troop.isDestory && !troop.isRetreat)
            {
                beginTile.troop = null;
                tile = owner.GetTile(troop.point);
                tile.troop = troop;
            }
        }
    }

    private IEnumerator AITransmitTo(Troop troop, Point point, Point beginPoint)
    {
        if (point != troop.point)
        {
            troop.dir = troop.point.GetDirection(point);
            yield return StartCoroutine(troop.ShowDirect());
            // Computed before moving, because the landing tile's movementLeft later becomes the
            // troop's currentMove.
            Dictionary<Point, MoveCost> movePoints = owner.GetAIMoveArea(troop);
            MapTile newTile = owner.GetTile(point);
            Vector3 begin = BattleController.PointToPostion(troop.point);
            Vector3 target = BattleController.PointToPostion(point);
            // The fade is played only when the start or landing tile is discovered. Otherwise the
            // troop is placed at the target with no animation or camera move.
            if (owner.GetTile(troop.point).discover || owner.GetTile(point).discover)
            {
                int number = troop.GetNumber();
                yield return StartCoroutine(owner.MoveCam(begin));
                // Fades out in ten steps 0.01 s apart, with alpha 0.9, 0.8 down to 0. After the
                // jump it fades in over five steps, with alpha 0.2 up to 1.0.
                for (int i = 9; i >= 0; i--)
                {
                    for (int j = 0; j < number; j++)
                    {
                        Color tempcolor = troop.unitSprites[j].GetComponent<SpriteRenderer>().color;
                        troop.unitSprites[j].GetComponent<SpriteRenderer>().color = new Color(tempcolor.r, tempcolor.g, tempcolor.b, i * 0.1f);
                    }

                    yield return new WaitForSeconds(0.01f);
                }

                yield return new WaitForSeconds(0.01f);
                troop.transform.localPosition = target;
                for (int i = 1; i <= 5; i++)
                {
                    for (int j = 0; j < number; j++)
                    {
                        Color tempcolor = troop.unitSprites[j].GetComponent<SpriteRenderer>().color;
                        troop.unitSprites[j].GetComponent<SpriteRenderer>().color = new Color(tempcolor.r, tempcolor.g, tempcolor.b, i * 0.2f);
                    }

                    yield return new WaitForSeconds(0.01f);
                }
            }
            else
            {
                troop.transform.localPosition = target;
            }
            // Landing on an enemy that is diving (effect 15) starts an ambush. Both troops are
            // pulled 0.16 by 0.08 apart along the mover's facing, and the hidden troop turns to
            // face the mover.
            if (newTile.troop != null && newTile.troop.CheckEnemy(troop) && newTile.troop.EffectListContain(15))
            {
                Vector3 targetEnemy = BattleController.PointToPostion(point);
                switch (troop.dir)
                {
                    case Directions.South:
                        target.x += 0.16f;
                        target.y += 0.08f;
                        targetEnemy.x -= 0.16f;
                        targetEnemy.y -= 0.08f;
                        break;
                    case Directions.East:
                        target.x -= 0.16f;
                        target.y += 0.08f;
                        targetEnemy.x += 0.16f;
                        targetEnemy.y -= 0.08f;
                        break;
                    case Directions.North:
                        target.x -= 0.16f;
                        target.y -= 0.08f;
                        targetEnemy.x += 0.16f;
                        targetEnemy.y += 0.08f;
                        break;
                    case Directions.West:
                        target.x += 0.16f;
                        target.y -= 0.08f;
                        targetEnemy.x -= 0.16f;
                        targetEnemy.y += 0.08f;
                        break;
                }
                newTile.troop.dir = DirectionsExtensions.GetDirection(point, troop.point);
                yield return StartCoroutine(newTile.troop.ShowDirect());
                troop.transform.localPosition = target;
                newTile.troop.transform.localPosition = targetEnemy;
                isAmbush = true;
                yield return owner.MoveCloseCam(point);
                if (troop.EffectListContain(15))
                {
                    // Starts the mover's own dive removal without waiting for it, then waits for
                    // the ambusher's.
                    StartCoroutine(troop.RemoveDive());
                }

                yield return StartCoroutine(newTile.troop.RemoveDive());
                // The ambusher fires back only with a weapon that exists, targets a single troop
                // and is affordable with current energy, while it lacks effects 3, 5 and 12.
                // Effect 6 also blocks weapon 0, and effect 7 blocks weapon 1. Weapon 0 is
                // preferred when both qualify, and with neither, text 3454 is shown instead.
                if ((newTile.troop.Weapons[0] != null && !newTile.troop.EffectListContain(3) && !newTile.troop.EffectListContain(5) && !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(6) && newTile.troop.Weapons[0].ability.target == 1 && newTile.troop.currentEnergy >= newTile.troop.Weapons[0].Energy) ||
                     (newTile.troop.Weapons[1] != null && !newTile.troop.EffectListContain(3) && !newTile.troop.EffectListContain(5) && !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(7) && newTile.troop.Weapons[1].ability.target == 1 && newTile.troop.currentEnergy >= newTile.troop.Weapons[1].Energy))
                {
                    int weaponOriginal = 0;
                    if (newTile.troop.Weapons[0] != null && !newTile.troop.EffectListContain(3) && !newTile.troop.EffectListContain(5) && !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(6) && newTile.troop.Weapons[0].ability.target == 1 && newTile.troop.currentEnergy >= newTile.troop.Weapons[0].Energy)
                    {
                        weaponOriginal = 0;
                    }
                    else
                    {
                        weaponOriginal = 1;
                    }

                    owner.enemySelect.localPosition = targetEnemy;
                    owner.enemySelect.gameObject.SetActive(true);
                    owner.enemySelect.MoveToLocal(target, 0.2f);
                    yield return new WaitForSeconds(0.3f);
                    owner.enemySelect.gameObject.SetActive(false);
                    int hitCount = 0;
                    List<int> hitCounts = new List<int>();
                    // Each of the weapon's shots is rolled on its own against CheckHit. For
                    // example, with a hit chance of 70 and a count of 3, every roll from 0 to 69
                    // adds a 1 to hitCounts and any other roll adds a 0.
                    for (int i = 0; i < newTile.troop.Weapons[weaponOriginal].count; i++)
                    {
                        if (Random.Range(0 ,100) < newTile.troop.CheckHit(troop, newTile.troop.Weapons[weaponOriginal], false))
                        {
                            hitCounts.Add(1);
                            hitCount++;
                        }
                        else
                        {
                            hitCounts.Add(0);
                        }
                    }

                    yield return StartCoroutine(newTile.troop.Ambush(troop, weaponOriginal, hitCounts));
                    // A second volley follows only if both troops survive, the weapon is still
                    // allowed and affordable, the mover is in range, and one of the listed effect
                    // rules holds. Effects 70 and 76 qualify on their own; the others also need a
                    // matching damage type, unit type, ability id or Organism value.
                    if (!newTile.troop.isDestory && !newTile.troop.isRetreat && !troop.isDestory && !troop.isRetreat && newTile.troop.currentEnergy >= newTile.troop.Weapons[weaponOriginal].Energy && !(weaponOriginal == 0 && newTile.troop.EffectListContain(6)) && !(weaponOriginal == 1 && newTile.troop.EffectListContain(7)) && owner.GetWeaponRange(newTile.troop, newTile.troop.Weapons[weaponOriginal].ability, true).Contains(troop.point) && ((newTile.troop.EffectListContain(40) && newTile.troop.Weapons[weaponOriginal].ability.damageType == 4) || (newTile.troop.EffectListContain(41) && newTile.troop.Weapons[weaponOriginal].ability.damageType == 1 && newTile.troop.unit.Type == 6) || (newTile.troop.EffectListContain(56) && newTile.troop.unit.Type == 7) || (newTile.troop.EffectListContain(59) && newTile.troop.Weapons[weaponOriginal].ability.id == 5) || (newTile.troop.EffectListContain(68) && newTile.troop.Weapons[weaponOriginal].ability.damageType == 1 && newTile.troop.unit.Organism > 0) || newTile.troop.EffectListContain(70) || newTile.troop.EffectListContain(76)))
                    {
                        hitCount = 0;
                        hitCounts.Clear();
                        for (int i = 0; i < newTile.troop.Weapons[weaponOriginal].count; i++)
                        {
                            if (Random.Range(0 ,100) < newTile.troop.CheckHit(troop, newTile.troop.Weapons[weaponOriginal], false))
                            {
                                hitCounts.Add(1);
                                hitCount++;
                            }
                            else
                            {
                                hitCounts.Add(0);
                            }
                        }

                        yield return StartCoroutine(newTile.troop.Ambush(troop, weaponOriginal, hitCounts));
                        // After a second volley, effect 70 costs ChangePow(-0.2). Otherwise effect
                        // 76 shows the name of unit effect 1 and adds TroopEffect(1, 3).
                        if (newTile.troop.EffectListContain(70))
                        {
                            yield return StartCoroutine(newTile.troop.ChangePow(-0.2));
                        }
                        else if (newTile.troop.EffectListContain(76))
                        {
                            yield return StartCoroutine(newTile.troop.TextAnim(Informations.Instance.GetUnitEffect (1).name, 1));
                            yield return StartCoroutine(newTile.troop.AddEffect(new TroopEffect(1, 3)));
                        }
                    }
                }
                else
                {
                    yield return StartCoroutine(newTile.troop.TextAnim(3454));
                }

                // A surviving mover fades back to its start position, with the same visibility
                // rule as the jump, and its action ends through ActionOver. So the tile records
                // never change after an ambush.
                if (!troop.isDestory && !troop.isRetreat)
                {
                    if (owner.GetTile(troop.point).discover || owner.GetTile(point).discover)
                    {
                        int number = troop.GetNumber();
                        for (int i = 9; i >= 0; i--)
                        {
                            for (int j = 0; j < number; j++)
                            {
                                Color tempcolor = troop.unitSprites[j].GetComponent<SpriteRenderer>().color;
                                troop.unitSprites[j].GetComponent<SpriteRenderer>().color = new Color(tempcolor.r, tempcolor.g, tempcolor.b, i * 0.1f);
                            }

                            yield return new WaitForSeconds(0.01f);
                        }

                        yield return new WaitForSeconds(0.01f);
                        troop.transform.localPosition = begin;
                        for (int i = 1; i <= 5; i++)
                        {
                            for (int j = 0; j < number; j++)
                            {
                                Color tempcolor = troop.unitSprites[j].GetComponent<SpriteRenderer>().color;
                                troop.unitSprites[j].GetComponent<SpriteRenderer>().color = new Color(tempcolor.r, tempcolor.g, tempcolor.b, i * 0.2f);
                            }

                            yield return new WaitForSeconds(0.01f);
                        }
                    }
                    else
                    {
                        troop.transform.localPosition = begin;
                    }

                    troop.ActionOver();
                }
                // A surviving ambusher is snapped back to its tile's center after being pulled
                // aside.
                if (!newTile.troop.isDestory && !newTile.troop.isRetreat)
                {
                    newTile.troop.transform.localPosition = BattleController.PointToPostion(point);
                }

                // Resets the zoom set by MoveCloseCam and checks battle end before leaving, so the
                // caller sees any destruction through battleEnd.
                Camera.main.orthographicSize = 2f;
                CheckBattleEnd();
                yield break;
            }
            else
            {
                // The point must be a key of movePoints, because a Dictionary indexer throws for a
                // missing key.
                troop.point = point;
                troop.currentMove = movePoints[point].movementLeft;
                yield return StartCoroutine(troop.ShowDirect());
                troop.CheckEnemyVisible();
            }

            // Moves occupancy from the start tile to the landing tile here, since AITransmitTo is
            // also called directly from AIMovePathToward.
            if (!isAmbush && !troop.isDestory && !troop.isRetreat)
            {
                owner.GetTile(beginPoint).troop = null;
                owner.GetTile(troop.point).troop = troop;
            }
        }
        yield break;
    }
}
