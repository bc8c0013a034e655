/*
 * Moves an AI-controlled troop one step toward a target tile and resolves an ambush when that tile
 * holds an enemy with effect 15; it also answers path and neighbour queries for the AI. AIMoveTo
 * turns the troop and reads movement costs from owner.GetAIMoveArea. It then either plays the
 * ambush exchange and sets isAmbush, or animates the move and updates the troop's point and
 * remaining move. GetPath rebuilds a route from the previousPoint links of that same move area.
 * HasEnemy and HasDevourEnemy scan the radius-1 circle around a point for enemies the troop has
 * discovered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleOtherTurnState : BattleState
{
    /// <summary>
    /// Does nothing when point equals troop.point. Otherwise point must be a key of the AI move
    /// area, because the normal-move branch reads its movementLeft.
    /// </summary>
    private IEnumerator AIMoveTo(Troop troop, Point point, Point beginPoint)
    {
        if (point != troop.point)
        {
            // The troop turns toward point before the occupant check, so it faces the destination
            // whether it moves or is ambushed.
            troop.dir = troop.point.GetDirection(point);
            yield return StartCoroutine(troop.ShowDirect());
            Dictionary<Point, MoveCost> movePoints = owner.GetAIMoveArea(troop);
            MapTile newTile = owner.GetTile(point);
            int order;

            // In the ambush case the mover never enters point: troop.point stays unchanged and the
            // enemy on point gets the first strike.
            if (newTile.troop != null && newTile.troop.CheckEnemy(troop) && newTile.troop.EffectListContain(15))
            {
                // The start tile is cleared before the current tile is claimed, so the troop stays
                // registered even when beginPoint equals troop.point.
                owner.GetTile(beginPoint).troop = null;
                owner.GetTile(troop.point).troop = troop;

                if (owner.GetTile(troop.point).discover)
                {
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(point)));
                }

                newTile.troop.dir = point.GetDirection(troop.point);
                yield return StartCoroutine(newTile.troop.ShowDirect());
                isAmbush = true;
                yield return owner.MoveCloseCam(point);

                if (troop.EffectListContain(15))
                {
                    // This RemoveDive is started without waiting, so it runs alongside the
                    // ambusher's RemoveDive below.
                    StartCoroutine(troop.RemoveDive());
                }

                yield return StartCoroutine(newTile.troop.RemoveDive());

                // A weapon slot qualifies when it exists and effects 3, 5 and 12 are absent, along
                // with its own blocking effect (6 for slot 0, 7 for slot 1). Its ability target
                // must also be 1, and currentEnergy must cover its Energy cost.
                if (newTile.troop.Weapons[0] != null && !newTile.troop.EffectListContain(3) && !newTile.troop.EffectListContain(5) && !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(6) && newTile.troop.Weapons[0].ability.target == 1 && newTile.troop.currentEnergy >= newTile.troop.Weapons[0].Energy ||
                    newTile.troop.Weapons[1] != null && !newTile.troop.EffectListContain(3) && !newTile.troop.EffectListContain(5) && !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(7) && newTile.troop.Weapons[1].ability.target == 1 && newTile.troop.currentEnergy >= newTile.troop.Weapons[1].Energy)
                {
                    order = 0;

                    // Slot 0 wins whenever it qualifies. For example, if effect 6 blocks slot 0
                    // but slot 1 qualifies, order becomes 1.
                    if (newTile.troop.Weapons[0] != null && !newTile.troop.EffectListContain(3) && !newTile.troop.EffectListContain(5) && !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(6) && newTile.troop.Weapons[0].ability.target == 1 && newTile.troop.currentEnergy >= newTile.troop.Weapons[0].Energy)
                    {
                        order = 0;
                    }
                    else
                    {
                        order = 1;
                    }

                    // The marker slides from the ambusher to the mover in 0.2 seconds. The
                    // 0.3-second wait lets it arrive before it is hidden.
                    owner.enemySelect.localPosition = BattleController.PointToPostion(point);
                    owner.enemySelect.gameObject.SetActive(true);
                    owner.enemySelect.MoveToLocal(BattleController.PointToPostion(troop.point), 0.2f);
                    yield return new WaitForSeconds(0.3f);
                    owner.enemySelect.gameObject.SetActive(false);
                    int hit = 0;
                    List<int> hitCounts = new List<int>();

                    // Each shot rolls Random.Range(0, 100), which gives 0 to 99. A CheckHit result
                    // of 70 therefore hits on 70 of the 100 values. hitCounts stores 1 or 0 per
                    // shot, in order.
                    for (int i = 0; i < newTile.troop.Weapons[order].count; i++)
                    {
                        if (UnityEngine.Random.Range(0, 100) < newTile.troop.CheckHit(troop, newTile.troop.Weapons[order], false, false))
                        {
                            hitCounts.Add(1);
                            hit++;
                            continue;
                        }

                        hitCounts.Add(0);
                    }

                    yield return StartCoroutine(newTile.troop.Ambush(troop, order, hitCounts));

                    // A second volley needs both troops still standing and enough energy left
                    // after the first volley. The slot's blocking effect must be absent, the mover
                    // must still be in weapon range, and at least one listed effect combination
                    // must hold.
                    if (!newTile.troop.isDestory && !newTile.troop.isRetreat &&
                        !troop.isDestory && !troop.isRetreat &&
                        newTile.troop.currentEnergy >= newTile.troop.Weapons[order].Energy &&
                        !(order == 0 && newTile.troop.EffectListContain(6)) &&
                        !(order == 1 && newTile.troop.EffectListContain(7)) &&
                        owner.GetWeaponRange(newTile.troop, newTile.troop.Weapons[order].ability, true).Contains(troop.point) &&
                        (
                            (newTile.troop.EffectListContain(40) && newTile.troop.Weapons[order].ability.damageType == 4) ||
                            (newTile.troop.EffectListContain(41) && newTile.troop.Weapons[order].ability.damageType == 1 && newTile.troop.unit.Type == 6) ||
                            (newTile.troop.EffectListContain(56) && newTile.troop.unit.Type == 7) ||
                            (newTile.troop.EffectListContain(59) && newTile.troop.Weapons[order].ability.id == 5) ||
                            (newTile.troop.EffectListContain(68) && newTile.troop.Weapons[order].ability.damageType == 1 && newTile.troop.unit.Organism > 0) ||
                            newTile.troop.EffectListContain(70) ||
                            newTile.troop.EffectListContain(76)))
                    {
                        // The list is cleared so that Ambush receives only the second volley's
                        // rolls.
                        hitCounts.Clear();
                        hit = 0;

                        for (int i = 0; i < newTile.troop.Weapons[order].count; i++)
                        {
                            if (UnityEngine.Random.Range(0, 100) < newTile.troop.CheckHit(troop, newTile.troop.Weapons[order], false, false))
                            {
                                hitCounts.Add(1);
                                hit++;
                                continue;
                            }

                            hitCounts.Add(0);
                        }

                        yield return StartCoroutine(newTile.troop.Ambush(troop, order, hitCounts));
                        // Effect 70 takes precedence over 76: with 70 the ambusher's pow changes
                        // by -0.2. Otherwise it shows effect 1's name and gains TroopEffect(1, 3).
                        if (newTile.troop.EffectListContain(70))
                        {
                            yield return StartCoroutine(newTile.troop.ChangePow(-0.2));
                        }
                        else if (newTile.troop.EffectListContain(76))
                        {
                            yield return StartCoroutine(newTile.troop.TextAnim(Informations.Instance.GetUnitEffect(1).name, 1));
                            yield return StartCoroutine(newTile.troop.AddEffect(new TroopEffect(1, 3)));
                        }
                    }
                }
                else
                {
                    // With no qualifying weapon there is no attack, only text animation 3454.
                    yield return StartCoroutine(newTile.troop.TextAnim(3454, 0));
                }

                // A surviving mover ends its action here, so being ambushed costs it the rest of
                // its turn.
                if (!troop.isDestory && !troop.isRetreat)
                {
                    troop.ActionOver(false);
                }

                // Resets the zoom changed by MoveCloseCam. CheckBattleEnd follows because either
                // troop may have been destroyed or retreated.
                Camera.main.orthographicSize = 2f;
                CheckBattleEnd();
            }
            else
            {
                Vector3 lastPosition = BattleController.PointToPostion(troop.point);
                Vector3 target = BattleController.PointToPostion(point);

                // The move is animated only when the player can see either tile; otherwise the
                // troop jumps straight to the target.
                if (owner.GetTile(troop.point).discover || owner.GetTile(point).discover)
                {
                    float distance = Vector3.Distance(lastPosition, target);

                    // Five steps of a fifth of the distance each land exactly on target; a
                    // distance of 1.0 moves 0.2 per step. order is reused here only as a counter.
                    for (order = 0; order < 5; ++order)
                    {
                        troop.transform.localPosition = Vector3.MoveTowards(troop.transform.localPosition, target, distance * 0.2f);
                        yield return new WaitForSeconds(0.01f);
                    }
                }
                else
                {
                    troop.transform.localPosition = BattleController.PointToPostion(point);
                }

                // Logical position and remaining move are updated after the visual move.
                // movementLeft comes from the move area computed before the step.
                troop.point = point;
                troop.currentMove = movePoints[point].movementLeft;
                yield return StartCoroutine(troop.ShowDirect());
                troop.CheckEnemyVisible();
            }
        }
    }

    /// <summary>
    /// Walks previousPoint links back from point until the link leads to troop.point, then reverses
    /// the list. The result runs from the first step to point and excludes the start. For start A
    /// and links C→B→A it adds C, stops at B, adds B and returns [B, C]. It is empty when point is
    /// the start or the move area is empty.
    /// </summary>
    private List<Point> GetPath(Troop troop, Point point)
    {
        Dictionary<Point, MoveCost> movePoints = owner.GetAIMoveArea(troop);
        List<Point> path = new List<Point>();

        if (point == troop.point)
        {
            return path;
        }

        if (movePoints.Count > 0)
        {
            Point curPoint = troop.point;
            Point endPoint;

            // Every point on the chain must be a key in movePoints; an unreachable point would
            // throw KeyNotFoundException.
            for (endPoint = point; movePoints[endPoint].previousPoint != curPoint; endPoint = movePoints[endPoint].previousPoint)
            {
                path.Add(endPoint);
            }

            path.Add(endPoint);
            path.Reverse();
        }

        return path;
    }

    /// <summary>
    /// True when some tile in the radius-1 circle holds a discovered enemy whose unit AblityIds
    /// contains 16. The scan stops at the first match.
    /// </summary>
    private bool HasDevourEnemy(Troop troop, Point point)
    {
        bool isHaving = false;

        foreach (Point item in owner.GetCircle(point, 1, false))
        {
            MapTile newTile = owner.GetTile(item);

            if (newTile.troop != null && troop.CheckEnemy(newTile.troop) && CheckDisCover(troop, item) && newTile.troop.unit.AblityIds.Contains(16))
            {
                isHaving = true;
                break;
            }
        }

        return isHaving;
    }

    /// <summary>
    /// Same scan as HasDevourEnemy, but it counts only enemies without effect 15. Those with it,
    /// which would trigger an ambush in AIMoveTo, are ignored.
    /// </summary>
    private bool HasEnemy(Troop troop, Point point)
    {
        bool isHaving = false;

        foreach (Point item in owner.GetCircle(point, 1, false))
        {
            MapTile newTile = owner.GetTile(item);

            if (newTile.troop != null && troop.CheckEnemy(newTile.troop) && CheckDisCover(troop, item) && !newTile.troop.EffectListContain(15))
            {
                isHaving = true;
                break;
            }
        }

        return isHaving;
    }
}
