/*
 * Runs the opening of a player-controlled side's turn as one coroutine, then hands over to
 * BattlePlayerTurnState. Begin brings fleets in during the first turns, pans the camera to the
 * side's first live troop or fort, may add tactics points, and plays the turn banner from
 * TurnShow. From the second turn on, it ticks buffs and turn checks for that side's units and
 * advances its torpedoes. AIMoveTo shifts a torpedo by one tile and keeps the tiles' troop
 * references in step.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class BattlePlayerTurnBeginState : BattleState
{
    private bool isEnd = false;

    public override void Enter()
    {
        base.Enter();
        // Enter returns at once; the whole opening runs in Begin across several frames and ends by
        // switching state.
        StartCoroutine(Begin());
    }

    private IEnumerator Begin()
    {
        owner.PlayBackgroundMusic();
        
        // Camera control and the end-turn flash are switched off during the scripted opening;
        // BattlePlayerTurnState turns camera control back on when it starts.
        owner.isCamControll = false;
        owner.mainUICtrl.endTurnButton.GetComponent<EndTurnButton>().SetFlash(false);
        
        // Fleet arrival and the AI check run only while turnCount is below 5, so on turns 1 to 4.
        if (owner.turnCount < 5)
        {
            yield return StartCoroutine(owner.FleetEnter());
        
            owner.CheckAI();
        }

        // The active side is sideTurn indexed by currentSide. Any side other than Player takes the
        // else branch, which uses the player-aid fleet, troops and forts.
        if (owner.sideTurn[owner.currentSide] == Sides.Player)
        {
            if (owner.playerFleet != null)
            {
                // havePt records whether a live troop was found; the loop stops at the first one,
                // so the camera centres on the first live entry of playerTroops.
                var havePt = false;
                foreach (var t in owner.playerTroops)
                {
                    if (t.isDestory || t.isRetreat) continue;
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(t.point)));
                    havePt = true;
                    break;
                }

                if (havePt)
                {
                    // Tactics points are added only when the fleet still has a live troop, its
                    // commander id is above 0, and that commander's tactics value is above 0.
                    if (owner.playerFleet.commander > 0 && Informations.Instance.GetCommander(owner.playerFleet.commander).tactics > 0)
                    {
                        owner.AddTp(Sides.Player, Informations.tacticsAutoAdd);
                    }
                }
            }
            else
            {
                // Without a fleet, the camera goes to the first fort of this side that is neither
                // destroyed nor retreated; if there is none, the camera does not move.
                foreach (var fort in owner.forts)
                {
                    if (fort.isDestory || fort.isRetreat || fort.side != Sides.Player) continue;
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(fort.point)));
                    break;
                }
            }
        }
        else
        {
            if (owner.playerAidFleet != null)
            {
                var havePt = false;
                foreach (var t in owner.playerAidTroops)
                {
                    if (t.isDestory || t.isRetreat) continue;
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(t.point)));
                    havePt = true;
                    break;
                }

                if (havePt)
                {
                    if (owner.playerAidFleet.commander > 0 && Informations.Instance.GetCommander(owner.playerAidFleet.commander).tactics > 0)
                    {
                        owner.AddTp(Sides.PlayerAid, Informations.tacticsAutoAdd);
                    }
                }
            }
            else
            {
                foreach (var fort in owner.forts)
                {
                    if (fort.isDestory || fort.isRetreat || fort.side != Sides.PlayerAid) continue;
                    yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(fort.point)));
                    break;
                }
            }
        }
        yield return StartCoroutine(TurnShow());

        // Every unit kind goes into one local list so that buffs and turn checks run in a single
        // loop. Because the list is its own List, later changes to the owner's lists do not change
        // its length.
        var list = new List<Troop>();
        list.AddRange(owner.playerTroops);
        list.AddRange(owner.enemyTroops);
        list.AddRange(owner.enemyAidTroops);
        list.AddRange(owner.playerAidTroops);
        list.AddRange(owner.forts);
        list.AddRange(owner.mines);
        list.AddRange(owner.torpedos);
        // On turn 1 nothing is ticked and no torpedo moves; from turn 2 on, this block runs at
        // each turn start.
        if (owner.turnCount > 1)
        {
            for (var i = list.Count - 1; i >= 0; i--)
            {
                var t = list[i];
                // Only live units of the active side are processed. The second check after
                // BuffPass skips TurnCheck for a unit that the buff pass destroyed or retreated.
                if (t.isDestory || t.isRetreat) continue;
                if (t.Side != owner.sideTurn[owner.currentSide]) continue;
                yield return StartCoroutine(t.BuffPass(true));
                if (t.isDestory || t.isRetreat) continue;
                yield return StartCoroutine(t.TurnCheck());
            }

            // Each live torpedo of the active side advances up to 3 tiles. Walking backwards means
            // that removing the current torpedo from owner.torpedos would not shift any torpedo
            // not yet visited.
            for (var i = owner.torpedos.Count - 1; i >= 0; i--)
            {
                var t = owner.torpedos[i];
                if (t.isDestory || t.isRetreat) continue;
                if (t.Side != owner.sideTurn[owner.currentSide]) continue;
                // Each step starts from t.point, which AIMoveTo updates. A torpedo at (4,6) facing
                // East tries (5,6), then (6,6), then (7,6); South lowers y and North raises it.
                for (var u = 1; u <= 3; u++)
                {
                    var target = new Point(t.point.x, t.point.y);
                    switch (t.dir)
                    {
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
                    } //计算下一步
                    // A step off the map ends the torpedo through DisapearShow, a step onto an
                    // occupied tile makes it strike, and an empty tile just moves it on.
                    if (owner.CheckPoint(target))
                    {
                        //坐标有效
                        if (owner.GetTile(target).troop != null)
                        {
                            //目标坐标上有队伍
                            yield return StartCoroutine(owner.MoveCloseCam(target));
                            var troop = owner.GetTile(target).troop;
                            //鱼雷移动效果
                            var fTmpDis = Vector3.Distance(t.transform.localPosition,
                                troop.transform.localPosition);
                            // Five moves of 20% of the starting distance, 0.01 s apart, carry the
                            // torpedo exactly onto the target troop's position.
                            for (var v = 0; v < 5; v++)
                            {
                                t.transform.localPosition = Vector3.MoveTowards(t.transform.localPosition,
                                    troop.transform.localPosition, fTmpDis * 0.2f);
                                yield return new WaitForSeconds(0.01f);
                            }

                            // The weapon id is read before TorpedoBlust runs, so the damage below
                            // uses the torpedo's value from before the blast.
                            var ourWeaponId = t.Weapons[0].ability.id;
                            var ourSide = t.Side;
                            var ourFaction = t.Faction;
                            yield return StartCoroutine(t.TorpedoBlust());
                            // Weapon id 42 damages every troop on the tiles GetCircle returns
                            // around the target with radius 1; any other id damages only the troop
                            // on the target tile.
                            if (ourWeaponId == 42)
                            {
                                var list2 = owner.GetCircle(target, 1, true);
                                foreach (var tmpPoint in list2)
                                {
                                    if (owner.GetTile(tmpPoint).troop != null)
                                    {
                                        yield return StartCoroutine(owner.GetTile(tmpPoint).troop.BeTorpedo(ourWeaponId, t.launchTroop));
                                    }
                                }
                            }
                            else
                            {
                                yield return StartCoroutine(troop.BeTorpedo(ourWeaponId, t.launchTroop));
                            }

                            // A struck troop that survives and has unit Type 9, 10 or 11 blows up
                            // as well. Only when its own weapon id is 42 does that chain blast
                            // damage troops around the target, credited to the torpedo's
                            // launchTroop.
                            if (!troop.isDestory && !troop.isRetreat)
                            {
                                if (troop.unit.Type == 9 || troop.unit.Type == 10 || troop.unit.Type == 11)
                                {
                                    var weaponId = troop.Weapons[0].ability.id;
                                    var side = troop.Side;
                                    var faction = troop.Faction;
                                    yield return StartCoroutine(troop.TorpedoBlust());
                                    if (weaponId == 42)
                                    {
                                        var list2 = owner.GetCircle(target, 1, true);
                                        foreach (var tmpPoint in list2)
                                        {
                                            if (owner.GetTile(tmpPoint).troop != null)
                                            {
                                                yield return StartCoroutine(owner.GetTile(tmpPoint).troop.BeTorpedo(weaponId, t.launchTroop));
                                            }
                                        }
                                    }
                                }
                            }

                            // After a hit the camera zoom is set to 2, and break ends this
                            // torpedo's steps for the turn.
                            Camera.main.orthographicSize = 2f;
                            break;
                        }
                        else
                        {
                            yield return StartCoroutine(AIMoveTo(t, target));
                        }
                    }
                    else
                    {
                        yield return StartCoroutine(t.DisapearShow());
                        break;
                    }
                }

                // A torpedo that is still live after its steps is marked done with
                // ActionOver(false).
                if (t.isDestory || t.isRetreat) continue;
                t.ActionOver(false);
            }
        }
        
        
        // Fog is recomputed after all moves, so the player turn starts with visibility that
        // matches the new positions.
        owner.CheckFog();
        owner.ChangeState<BattlePlayerTurnState>();
    }

    /// <summary>
    /// Moves a troop by one tile. It turns the troop toward the target, animates the move when
    /// either tile is discovered and snaps it into place otherwise, then moves the tile's troop
    /// reference.
    /// </summary>
    private IEnumerator AIMoveTo(Troop troop, Point point)
    {
        troop.dir = DirectionsExtensions.GetDirection(troop.point, point);
        yield return StartCoroutine(troop.ShowDirect());
        var newTile = owner.GetTile(point);
        var source = BattleController.PointToPostion(troop.point);
        var target = BattleController.PointToPostion(point);
        if (owner.GetTile(troop.point).discover || owner.GetTile(point).discover)
        {
            var distance = Vector3.Distance(source, target);
            for (var i = 0; i < 5; i++)
            {
                troop.transform.localPosition = Vector3.MoveTowards(troop.transform.localPosition, target,
                    distance * 0.2f);
                yield return new WaitForSeconds(0.01f);
            }
        }
        else
        {
            troop.transform.localPosition = target;
        }

        // The old tile is found through troop.point, so it must be cleared before the point
        // changes; doing it afterwards would leave the old tile holding a stale troop reference.
        owner.GetTile(troop.point).troop = null;
        troop.point = point;
        newTile.troop = troop;
        yield return StartCoroutine(troop.ShowDirect());
    }

    /// <summary>
    /// Shows the turn banner: it starts at 5x scale, shrinks to normal size over 0.5 s, and is
    /// hidden after 1.5 s in total, which Begin waits for.
    /// </summary>
    private IEnumerator TurnShow()
    {
        owner.mainUICtrl.gameObject.SetActive(true);
        owner.mainUICtrl.ShowPlayer();
        owner.turnShowCtrl.GetComponent<RectTransform>().localScale = new Vector3(5f, 5f, 1f);
        owner.turnShowCtrl.gameObject.SetActive(true);
        owner.turnShowCtrl.Show();
        owner.turnShowCtrl.GetComponent<RectTransform>().ScaleTo(new Vector3(1f, 1f, 1f), 0.5f);
        yield return new WaitForSeconds(1.5f);
        owner.turnShowCtrl.gameObject.SetActive(false);
    }
}
