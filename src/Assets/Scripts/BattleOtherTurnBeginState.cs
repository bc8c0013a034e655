/*
 * Runs the start of the acting side's turn and then hands over to the other-turn state. It plays
 * music and shows the side. During the first four turns it also runs fleet entry and the AI check.
 * Player aid, enemy and enemy aid sides gain automatic TP when they qualify. From turn 2 on, every
 * living troop and fort of the acting side runs its buff pass and turn check. Each of that side's
 * torpedoes then advances up to three tiles and detonates on the first occupied tile or on an
 * invalid one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleOtherTurnBeginState : BattleState {
    public override void Enter() {
        base.Enter();
        owner.isCamControll = false;
        StartCoroutine(Begin());
    }

    IEnumerator Begin() {
        owner.PlayBackgroundMusic();
        owner.mainUICtrl.ShowAI(owner.sideTurn[owner.currentSide]);
        // turnCount below 5 means this runs on turns 1 to 4 only.
        if (owner.turnCount < 5) {
            yield return StartCoroutine(owner.FleetEnter());
            owner.CheckAI();
        }
        // Only these three sides gain TP, and any other side gets none. A side gains TP only if at
        // least one of its troops is neither destroyed nor retreated, its fleet has a nonzero
        // commander id, and that commander's tactics are above 0.
        switch (owner.sideTurn[owner.currentSide]) {
            case Sides.PlayerAid:
                if (owner.playerAidTroops.Count > 0) {
                    bool hasLiveAid = false;
                    foreach (Troop t in owner.playerAidTroops) {
                        if (!t.isDestory && !t.isRetreat) {
                            hasLiveAid = true;
                            break;
                        }
                    }
                    if (hasLiveAid &&
                        owner.playerAidFleet.commander > 0 &&
                        Informations.Instance.GetCommander(owner.playerAidFleet.commander).tactics > 0) {
                        owner.AddTp(Sides.PlayerAid, Informations.tacticsAutoAdd);
                    }
                }
                break;
            case Sides.Enemy:
                if (owner.enemyTroops.Count > 0) {
                    bool hasLive = false;
                    foreach (Troop t in owner.enemyTroops) {
                        if (!t.isDestory && !t.isRetreat) {
                            hasLive = true;
                            break;
                        }
                    }
                    if (hasLive &&
                        owner.enemyFleet.commander > 0 &&
                        Informations.Instance.GetCommander(owner.enemyFleet.commander).tactics > 0) {
                        owner.AddTp(Sides.Enemy, Informations.tacticsAutoAdd);
                    }
                }
                break;
            case Sides.EnemyAid:
                if (owner.enemyAidTroops.Count > 0) {
                    bool hasLiveAid = false;
                    foreach (Troop t in owner.enemyAidTroops) {
                        if (!t.isDestory && !t.isRetreat) {
                            hasLiveAid = true;
                            break;
                        }
                    }
                    if (hasLiveAid &&
                        owner.enemyAidFleet.commander > 0 &&
                        Informations.Instance.GetCommander(owner.enemyAidFleet.commander).tactics > 0) {
                        owner.AddTp(Sides.EnemyAid, Informations.tacticsAutoAdd);
                    }
                }
                break;
        }

        // Forts are gathered with all troops so they get the same buff pass and turn check. The
        // loop below keeps only the acting side.
        List<Troop> bigTroops = new List<Troop>();
        bigTroops.AddRange(owner.playerTroops);
        bigTroops.AddRange(owner.enemyTroops);
        bigTroops.AddRange(owner.enemyAidTroops);
        bigTroops.AddRange(owner.playerAidTroops);
        bigTroops.AddRange(owner.forts);
        // Skipped on turn 1, so buffs, turn checks and torpedoes first advance on turn 2.
        if (owner.turnCount > 1) {
            // bigTroops is a fresh list, so changes the coroutines make to the owner's lists do
            // not shift this loop.
            for (int i = bigTroops.Count - 1; i >= 0; i--) {
                if (!bigTroops[i].isDestory &&
                    !bigTroops[i].isRetreat &&
                    bigTroops[i].Side == owner.sideTurn[owner.currentSide]) {
                    yield return StartCoroutine(bigTroops[i].BuffPass(true));
                    // BuffPass can leave the troop destroyed or retreated, so liveness is checked
                    // again before TurnCheck.
                    if (!bigTroops[i].isDestory && !bigTroops[i].isRetreat) {
                        yield return StartCoroutine(bigTroops[i].TurnCheck());
                    }
                }
            }
            for (int i = owner.torpedos.Count - 1; i >= 0; i--) {
                if (!owner.torpedos[i].isDestory &&
                    !owner.torpedos[i].isRetreat &&
                    owner.torpedos[i].Side == owner.sideTurn[owner.currentSide]) {
                    // The target is rebuilt from the torpedo's current point each step. For
                    // example, a torpedo at (4,4) facing East tries (5,4), then (6,4), then (7,4),
                    // and stops early on a hit or an invalid tile.
                    for (int j = 1; j <= 3; j++) {
                        Point target = new Point(owner.torpedos[i].point.x, owner.torpedos[i].point.y);
                        // South lowers y and North raises it. Any other direction leaves the
                        // target at the torpedo's own tile.
                        switch (owner.torpedos[i].dir) {
                            case Directions.South:
                                target.y--;
                                break;
                            case Directions.East:
                                target.x++;
                                break;
                            case Directions.North:
                                target.y++;
                                break;
                            case Directions.West:
                                target.x--;
                                break;
                        }
                        if (owner.CheckPoint(target)) {
                            // Read once and reused for every hit this torpedo causes below.
                            int ourWeaponId = owner.torpedos[i].Weapons[0].ability.id;
                            if (owner.GetTile(target).troop != null) {
                                yield return StartCoroutine(owner.MoveCloseCam(target));
                                Troop targetTroop = owner.GetTile(target).troop;

                                // Five moves of a fifth of the starting distance each bring the
                                // torpedo exactly onto the target's position.
                                float distance = Vector3.Distance(owner.torpedos[i].transform.localPosition, targetTroop.transform.localPosition);
                                for (int k = 0; k < 5; k++) {
                                    owner.torpedos[i].transform.localPosition = Vector3.MoveTowards(owner.torpedos[i].transform.localPosition, targetTroop.transform.localPosition, distance * 0.2f);
                                    yield return new WaitForSeconds(0.01f);
                                }
                                yield return StartCoroutine(owner.torpedos[i].TorpedoBlust());
                                // With weapon id 42, every occupied tile from GetCircle(target, 1,
                                // true) is hit. Otherwise only the target troop is hit.
                                if (ourWeaponId == 42) {
                                    List<Point> points = owner.GetCircle(target, 1, true);
                                    foreach (Point p in points) {
                                        if (owner.GetTile(p).troop != null) {
                                            yield return StartCoroutine(owner.GetTile(p).troop.BeTorpedo(ourWeaponId, owner.torpedos[i].launchTroop));
                                        }
                                    }
                                } else {
                                    yield return StartCoroutine(targetTroop.BeTorpedo(ourWeaponId, owner.torpedos[i].launchTroop));
                                }
                                // A surviving target of unit type 9, 10 or 11 also blasts. If its
                                // own weapon id is 42, it hits the same circle, with the damage
                                // credited to the torpedo's launching troop.
                                if (!targetTroop.isDestory && !targetTroop.isRetreat) {
                                    if (targetTroop.unit.Type == 9 || targetTroop.unit.Type == 10 || targetTroop.unit.Type == 11) {
                                        int weaponId = targetTroop.Weapons[0].ability.id;
                                        yield return StartCoroutine(targetTroop.TorpedoBlust());
                                        if (weaponId == 42) {
                                            List<Point> playerTorpedoPoints = owner.GetCircle(target, 1, true);
                                            foreach (Point p in playerTorpedoPoints) {
                                                if (owner.GetTile(p).troop != null) {
                                                    yield return StartCoroutine(owner.GetTile(p).troop.BeTorpedo(weaponId, owner.torpedos[i].launchTroop));
                                                }
                                            }
                                        }
                                    }
                                }
                                // After any hit the camera size is set to 2 and the torpedo takes
                                // no further steps.
                                Camera.main.orthographicSize = 2f;
                                break;
                            } else {
                                // The tile is empty, so the torpedo moves onto it and the next
                                // step starts from there.
                                yield return StartCoroutine(AIMoveTo(owner.torpedos[i], target));
                            }
                        } else {
                            // A target that fails CheckPoint makes the torpedo blast where it
                            // stands and stop.
                            yield return StartCoroutine(owner.torpedos[i].TorpedoBlust());
                            break;
                        }
                    }
                    // A torpedo still alive after its steps ends its action with
                    // ActionOver(false).
                    if (!owner.torpedos[i].isDestory && !owner.torpedos[i].isRetreat) {
                        owner.torpedos[i].ActionOver(false);
                    }
                }
            }
        }
        // Waits one frame before switching state.
        yield return 0;
        owner.ChangeState<BattleOtherTurnState>();
    }

    /// <summary>
    /// Moves a troop one tile. It turns the troop toward the point, slides or places it there, and
    /// then moves tile occupancy and the troop's point over.
    /// </summary>
    IEnumerator AIMoveTo(Troop troop, Point point) {
        if (point == troop.point) {
            yield break;
        }
        troop.dir = troop.point.GetDirection(point);
        yield return StartCoroutine(troop.ShowDirect());
        owner.GetAIMoveArea(troop);
        MapTile newTile = owner.GetTile(point);
        Vector3 oldPos = BattleController.PointToPostion(troop.point);
        Vector3 newPos = BattleController.PointToPostion(point);

        // The move is animated in five 0.01 s steps only when the start or end tile is discovered.
        // Otherwise the troop jumps straight to the new position.
        if (owner.GetTile(troop.point).discover || owner.GetTile(point).discover) {
            float distance = Vector3.Distance(oldPos, newPos);
            for (int j = 0; j < 5; j++) {
                troop.transform.localPosition = Vector3.MoveTowards(troop.transform.localPosition, newPos, distance * 0.2f);
                yield return new WaitForSeconds(0.01f);
            }
        } else {
            troop.transform.localPosition = newPos;
        }
        // The old tile is cleared before troop.point changes, because the old point is what
        // locates that tile.
        owner.GetTile(troop.point).troop = null;
        troop.point = point;
        newTile.troop = troop;
        yield return StartCoroutine(troop.ShowDirect());
    }
}
