/*
 * Runs the move step for the active troop. On entry it fetches the troop's reachable tiles and its
 * valid destination tiles, then Update turns mouse hovers into tile previews and clicks into a
 * move. MovePath either walks the path rebuilt from the reachable-tile map one tile at a time, or,
 * for a unit with ability 17, fades the troop out and back in at the target. An enemy with effect
 * 15 on a stepped-on tile stops the move and makes that enemy attack once or twice. After the move
 * the state updates the tile occupants and passes to troop control, or after an ambush checks
 * whether the battle has ended.
 */
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class BattlePlayerTroopMoveState : BattleState
{
    private bool inState;
    /// <summary>
    /// Set once the move meets an enemy with effect 15; it stops the path loop in MovePath and
    /// sends MovePath to the battle-end check rather than troop control.
    /// </summary>
    private bool isAmbush;
    /// <summary>
    /// Reachable tiles from GetMoveArea; each entry holds the previous tile on its path and the
    /// movement left on arrival, which GetPath and the troop's currentMove use.
    /// </summary>
    private Dictionary<Point, MoveCost> movePoints = new Dictionary<Point, MoveCost>();
    /// <summary>
    /// Tiles a click may choose as a destination; SelectPoint ignores clicks on any tile not in
    /// this map.
    /// </summary>
    private Dictionary<Point, MoveCost> moveTargetPoints = new Dictionary<Point, MoveCost>();
    /// <summary>
    /// Tile the troop stood on at entry; its occupant is cleared once the troop leaves it.
    /// </summary>
    private Point beginPoint;
    
    
    public override void Enter()
    {
        base.Enter();
        StartCoroutine(ICheckTroop());
    }

    private IEnumerator ICheckTroop()
    { 
        if (owner.actTroop != null)
        {
            inState = true;
            // Camera control stays on while the player picks a destination; MovePath turns it off
            // during the move animation.
            owner.isCamControll = true;
            beginPoint = owner.actTroop.point;
            movePoints = owner.GetMoveArea(owner.actTroop);
            moveTargetPoints = owner.GetMoveTargetArea(owner.actTroop);
            owner.ClearMoveRange();
            owner.ShowPlayerMoveRange();
            owner.tileInfoCtrl.gameObject.SetActive(true);
            owner.tileInfoCtrl.tileBackNext.SetActive(false);
            owner.tileInfoCtrl.troopBackNext.SetActive(false);
            owner.tileInfoCtrl.Show(owner.selectPoint); 
            owner.SetCam(owner.selectPoint);
            owner.ShowTile(owner.selectPoint, true);
            // The tip shown depends on whether the troop is moving again after a hit-and-run
            // attack.
            if (owner.actTroop.hitAndRun)
            {
                owner.ShowTip(3449);
            }
            else
            {
                owner.ShowTip(3450); 
            }
        } 
        else
        {
            yield return new WaitForSeconds(0.1f);
            owner.ChangeState<BattlePlayerTurnState>(); 
        }
    }

    void Update()
    {
        if (inState)
        {
            // Clicks and hovers over UI elements are ignored so they do not also select a map
            // tile.
            if (!EventSystem.current.IsPointerOverGameObject())
            {
                // A click takes precedence over a hover in the same frame because of the else-if.
                if (ReInput.players.GetPlayer(0).GetButtonDown("MouseLeftButton"))
                {
                    Point point = BattleController.PostionToPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
                    if (owner.actTroop != null)
                    {
                        StartCoroutine(SelectPoint(point));
                    }
                    else
                    {
                        inState = false;
                        owner.ChangeState<BattlePlayerTurnState>();
                    }
                }
                else if(ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseX") != 0 ||
                   ReInput.players.GetPlayer(0).GetAxisRawDelta("MouseY") != 0 ||
                   Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
                {
                    Point point = BattleController.PostionToPoint(Camera.main.ScreenToWorldPoint(owner.mousePosition));
                    ShowPoint(point); 
                }
            }

            // Right click is checked even with the pointer over UI, so a cancel still works there.
            if (owner.actTroop != null && ReInput.players.GetPlayer(0).GetButtonDown("MouseRightButton"))
            {
                StartCoroutine(ICancel());
            }
        }
    }

    protected override void AddListeners()
    {
    }

    protected override void RemoveListeners()
    {
    }

    public override void Exit()
    {
        inState = false;
        movePoints.Clear();
        moveTargetPoints.Clear();
        owner.tipBack.SetActive(false);
        owner.tileInfoCtrl.gameObject.SetActive(false);
        owner.ClearMoveRange();
        base.Exit();
    }

    private void ShowPoint(Point point)
    {
        // Only a new, valid tile is previewed. Hovering off the map or back onto selectPoint hides
        // the indicator, grid and preview panels.
        if (inState && owner.CheckPoint(point) && owner.selectPoint != point)
        {
            // On the troop's own tile the preview panels are hidden, because the current tile is
            // already shown.
            if (owner.actTroop.point == point)
            {
                owner.tileInfoCtrl.tileBackNext.SetActive(false);
                owner.tileInfoCtrl.troopBackNext.SetActive(false);
                owner.ShowTile(point, false);
            }
            else
            {
                owner.tileInfoCtrl.ShowNext(point);
                owner.ShowTile(point, false);
            }
        }
        else
        {
            owner.indicator.gameObject.SetActive(false);
            owner.selectGrid.gameObject.SetActive(false);
            owner.tileInfoCtrl.tileBackNext.SetActive(false);
            owner.tileInfoCtrl.troopBackNext.SetActive(false);
        }
    }
    
    /// <summary>
    /// A click needs a troop that has not finished acting, or one moving after hit-and-run. It also
    /// needs no move backup saved and a tile in moveTargetPoints. Any other click does nothing and
    /// leaves inState set, so the player can click again.
    /// </summary>
    private IEnumerator SelectPoint(Point point)
    {
        if(inState && owner.CheckPoint(point) && owner.actTroop != null)
        {
            if (!owner.actTroop.actionOver || owner.actTroop.hitAndRun)
            {
                if (owner.actTroop.moveBackUp == null && moveTargetPoints != null &&
                    moveTargetPoints.ContainsKey(point))
                {
                    // Clicking a different tile starts the move. Clicking the troop's own tile
                    // saves a backup and goes to troop control without moving.
                    if (owner.actTroop.point != point)
                    {
                        owner.selectPoint = point;
                        owner.tileInfoCtrl.ShowNext(point);
                        owner.ShowTile(point, false);
                        yield return StartCoroutine(MovePath(point));
                    }
                    else
                    {
                        inState = false;
                        owner.actTroop.SaveBackUp();
                        owner.selectPoint = owner.actTroop.point;
                        owner.ChangeState<BattlePlayerTroopControlState>(); 
                    }
                }
            }
        }
    }

    /// <summary>
    /// inState is cleared first so Update ignores input while the move coroutines run, and the
    /// backup is saved before the troop's position changes.
    /// </summary>
    private IEnumerator MovePath(Point point)
    {
        inState = false;
        owner.ClearMoveRange();
        owner.isCamControll = false;
        owner.actTroop.SaveBackUp();
        owner.tipBack.SetActive(false);
        owner.tileInfoCtrl.gameObject.SetActive(false);
        owner.indicator.gameObject.SetActive(false);
        // Units with ability 17 skip the path and fade to the target in one jump.
        if (owner.actTroop.unit.AblityIds.Contains(17))
        {
            yield return StartCoroutine(TransmitTo(point));
        }
        else
        {
            var path = GetPath(point);
            if (path.Count > 0)
            {
                for (var i = 0; i < path.Count; i++)
                {
                    // Each step waits for the previous one, and an ambush in MoveTo stops the rest
                    // of the path.
                    yield return StartCoroutine(MoveTo(path[i]));
                    if (isAmbush)
                    {
                        break;
                    }
                }
            }
        }
        // After an ambush, control goes to the battle-end check and then to the ending or turn
        // state, never back to troop control.
        if (isAmbush)
        {
            if (CheckBattleEnd())
            {
                GoEnd();
            }
            else
            {
                isAmbush = false;
                owner.ChangeState<BattlePlayerTurnState>(); 
            }
        }
        else
        {
            // Without an ambush the occupant leaves beginPoint and is placed on the troop's final
            // tile. Until this point both tiles keep their earlier occupants.
            var tile = owner.GetTile(beginPoint);
            var newTile = owner.GetTile(owner.actTroop.point);
            tile.troop = null;
            newTile.troop = owner.actTroop;
            owner.selectPoint = owner.actTroop.point;
            owner.ChangeState<BattlePlayerTroopControlState>();
        }
    }
    
    /// <summary>
    /// The troop turns toward the target, fades out, jumps there and fades back in. An enemy with
    /// effect 15 waiting on the target triggers an ambush, after which the troop fades back to its
    /// start. Otherwise the troop takes the target tile and keeps the movement left there.
    /// </summary>
    private IEnumerator TransmitTo(Point point)
    {
        owner.actTroop.dir = owner.actTroop.point.GetDirection(point);
        yield return StartCoroutine(owner.actTroop.ShowDirect());
        var newTile = owner.GetTile(point);
        var begin = BattleController.PointToPostion(owner.actTroop.point);
        var target = BattleController.PointToPostion(point);
        var number = owner.actTroop.GetNumber();
        // Fade out over 10 frames: j runs 9 to 0, so alpha goes 0.9, 0.8, … 0.0 on each of the
        // first GetNumber() unit sprites.
        for (var j = 9; j >= 0; j--)
        {
            for (var i = 0; i < number; i++)
            {
                var color = owner.actTroop.unitSprites[i].GetComponent<SpriteRenderer>()
                    .color; 
                owner.actTroop.unitSprites[i].GetComponent<SpriteRenderer>().color =
                    new Color(color.r, color.g, color.b, j * 0.1f);
            }
            yield return new WaitForSeconds(0.01f);
        }
        yield return new WaitForSeconds(0.05f);
        owner.actTroop.transform.localPosition = target;
        // Fade in over 5 frames: alpha goes 0.2, 0.4, 0.6, 0.8, 1.0.
        for (var j = 1; j <= 5; j++)
        {
            for (var i = 0; i < number; i++)
            {
                var color = owner.actTroop.unitSprites[i].GetComponent<SpriteRenderer>()
                    .color;
                owner.actTroop.unitSprites[i].GetComponent<SpriteRenderer>().color =
                    new Color(color.r, color.g, color.b, j * 0.2f);
            }
            yield return new WaitForSeconds(0.01f);
        }
        if (newTile.troop != null && newTile.troop.CheckEnemy(owner.actTroop) &&
            newTile.troop.EffectListContain(15))
        {
            // Both troops share the enemy's tile, so each is moved 0.16 by 0.08 away from the
            // centre in opposite directions along the facing, keeping them visible side by side.
            var targetEnemy = BattleController.PointToPostion(point);
            switch (owner.actTroop.dir)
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
            var newTile1 = owner.GetTile(beginPoint);
            owner.actTroop.moveBackUp = null;
            // The enemy turns to face the arriving troop's tile, which is still its starting point
            // because point has not been updated.
            newTile.troop.dir = point.GetDirection(owner.actTroop.point);
            yield return StartCoroutine(newTile.troop.ShowDirect());
            owner.actTroop.transform.localPosition = target;
            newTile.troop.transform.localPosition = targetEnemy;
            owner.selectPoint = owner.actTroop.point;
            isAmbush = true;
            // Camera control is taken back at the end of the ambush, after orthographicSize is
            // reset.
            yield return owner.MoveCloseCam(point);
            // The enemy attacks only if a weapon passes every test: it exists, effects 3, 5 and 12
            // are absent (plus 6 for weapon 0, 7 for weapon 1), the ability target is 1, and there
            // is enough energy for it.
            if ((newTile.troop.Weapons[0] != null && !newTile.troop.EffectListContain(3) && !
                    newTile.troop.EffectListContain(5) &&
                    !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(6) &&
                    newTile.troop.Weapons[0].ability.target == 1 &&
                    newTile.troop.currentEnergy >= newTile.troop.Weapons[0].Energy) ||
                (newTile.troop.Weapons[1] != null && !newTile.troop.EffectListContain(3) && !
                    newTile.troop.EffectListContain(5) &&
                    !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(7) &&
                    newTile.troop.Weapons[1].ability.target == 1 &&
                    newTile.troop.currentEnergy >= newTile.troop.Weapons[1].Energy))
            {
                // Weapon 0 is used when it qualifies; otherwise weapon 1, which the outer test has
                // then shown to qualify.
                var j = 0;
                if (newTile.troop.Weapons[0] != null && !newTile.troop.EffectListContain(3) && !
                        newTile.troop.EffectListContain(5) &&
                        !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(6) &&
                        newTile.troop.Weapons[0].ability.target == 1 &&
                        newTile.troop.currentEnergy >= newTile.troop.Weapons[0].Energy)
                {
                    j = 0;
                }
                else
                {
                    j = 1;
                }
                // The selector slides from the enemy's offset position to the troop's offset
                // position over 0.2 s, and the code waits 0.3 s before hiding it.
                owner.enemySelect.localPosition = targetEnemy;
                owner.enemySelect.gameObject.SetActive(true);
                owner.enemySelect.MoveToLocal(target, 0.2f);
                yield return new WaitForSeconds(0.3f);
                owner.enemySelect.gameObject.SetActive(false);
                var hitCounts = new List<int>();
                var realHitCount = 0;
                // One roll per weapon count. Random.Range(0, 100) returns 0 to 99, so a CheckHit
                // result of 65 hits on 65 of the 100 values. hitCounts holds 1 for a hit and 0 for
                // a miss, in order.
                for (var i = 0; i < newTile.troop.Weapons[j].count; i++)
                {
                    if (Random.Range(0, 100) < newTile.troop.CheckHit(owner.actTroop, newTile.troop.Weapons[j],false))
                    {
                        hitCounts.Add(1);
                        realHitCount += 1;
                    }
                    else
                    {
                        hitCounts.Add(0);
                    } 
                }
                yield return StartCoroutine(newTile.troop.Ambush(owner.actTroop, j, hitCounts)); 
                // A second attack needs both troops still on the field and enough energy for the
                // same weapon. The weapon's disabling effect must still be absent, and the troop's
                // point must be in the weapon's range. The enemy must also have one of the listed
                // effects: 40, 41, 56, 59 or 68 each with its weapon or unit condition, or 70 or
                // 76 alone.
                if (!newTile.troop.isDestory && !newTile.troop.isRetreat && !owner.actTroop.isDestory &&
                    !owner.actTroop.isRetreat &&
                    newTile.troop.currentEnergy >= newTile.troop.Weapons[j].Energy && (
                        j != 0 ||
                        !newTile.troop.EffectListContain(6)) && (j != 1 ||
                                                                 !newTile.troop.EffectListContain(7)) &&
                    owner.GetWeaponRange(newTile.troop, newTile.troop.Weapons[j].ability, true)
                        .Contains(owner.actTroop.point) && 
                    ((newTile.troop.EffectListContain(40) && newTile.troop.Weapons[j].ability.damageType == 4) ||
                     (newTile.troop.EffectListContain(41) && newTile.troop.Weapons[j].ability.damageType == 1 &&
                      newTile.troop.unit.Type == 6) ||
                     (newTile.troop.EffectListContain(56) && newTile.troop.unit.Type == 7) ||
                     (newTile.troop.EffectListContain(59) && newTile.troop.Weapons[j].ability.id == 5) ||
                     (newTile.troop.EffectListContain(68) && newTile.troop.Weapons[j].ability.damageType == 1 &&
                      newTile.troop.unit.Organism > 0) || newTile.troop.EffectListContain(70) || 
                     newTile.troop.EffectListContain(76)))
                {
                    hitCounts.Clear();
                    realHitCount = 0;
                    for (var i = 0; i < newTile.troop.Weapons[j].count; i++)
                    {
                        if (Random.Range(0, 100) < newTile.troop.CheckHit(owner.actTroop, newTile.troop.Weapons[j],false))
                        {
                            hitCounts.Add(1);
                            realHitCount += 1;
                        }
                        else
                        {
                            hitCounts.Add(0);
                        }
                    }
                    yield return StartCoroutine(newTile.troop.Ambush(owner.actTroop, j, hitCounts)); 
                    // After a second attack, effect 70 lowers the enemy's pow by 0.2. If 70 is
                    // absent and 76 is present, the enemy gets unit effect 1 instead.
                    if (newTile.troop.EffectListContain(70))
                    {
                        yield return StartCoroutine(newTile.troop.ChangePow(-0.2)); 
                    }
                    else if (newTile.troop.EffectListContain(76))
                    {
                        yield return StartCoroutine(newTile.troop.TextAnim(Informations.Instance.GetUnitEffect(1).name,1));
                        yield return StartCoroutine(newTile.troop.AddEffect(new TroopEffect(1,3)));
                    }
                }
            }
            else
            {
                // Shown when no weapon qualified, so no attack happens.
                yield return StartCoroutine(newTile.troop.TextAnim(3454));
            }

            // A surviving troop repeats the fade-out and fade-in back to its start, then its
            // action ends. Its point and tile occupant were never changed, so it stays on
            // beginPoint.
            if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat)
            {
                number = owner.actTroop.GetNumber();
                for (var j = 9; j >= 0; j--)
                {
                    for (var i = 0; i < number; i++)
                    {
                        var color = owner.actTroop.unitSprites[i].GetComponent<SpriteRenderer>()
                            .color; 
                        owner.actTroop.unitSprites[i].GetComponent<SpriteRenderer>().color =
                            new Color(color.r, color.g, color.b, j * 0.1f);
                    }
                    yield return new WaitForSeconds(0.01f);
                }
                yield return new WaitForSeconds(0.05f);
                owner.actTroop.transform.localPosition = begin;
                for (var j = 1; j <= 5; j++)
                {
                    for (var i = 0; i < number; i++)
                    {
                        var color = owner.actTroop.unitSprites[i].GetComponent<SpriteRenderer>()
                            .color;
                        owner.actTroop.unitSprites[i].GetComponent<SpriteRenderer>().color =
                            new Color(color.r, color.g, color.b, j * 0.2f);
                    }
                    yield return new WaitForSeconds(0.01f);
                }
                owner.actTroop.ActionOver(false);
            }
            // The enemy is moved back from its offset to its tile centre if it is still on the
            // field.
            if (!newTile.troop.isDestory && !newTile.troop.isRetreat)
            {
                newTile.troop.transform.localPosition = BattleController.PointToPostion(point);
            }
            // Restores the orthographic size to 2 and hands camera control back.
            Camera.main.orthographicSize = 2f;
            owner.isCamControll = true;
        }
        else
        {
            owner.actTroop.point = point;
            // Throws if the target is missing from movePoints, since the indexer is used directly.
            owner.actTroop.currentMove = movePoints[point].movementLeft;
            owner.actTroop.SortingOrder();
        }
    }
    
    /// <summary>
    /// Steps the troop one tile. A plain step slides it there in 5 frames, then updates its point
    /// and remaining movement. An enemy with effect 15 on the next tile stops the step and attacks,
    /// using the same weapon and second-attack rules as TransmitTo.
    /// </summary>
    private IEnumerator MoveTo(Point point)
    {
        owner.actTroop.dir = owner.actTroop.point.GetDirection(point);
        yield return StartCoroutine(owner.actTroop.ShowDirect());
        var newTile = owner.GetTile(point);
        if (newTile.troop != null && newTile.troop.CheckEnemy(owner.actTroop) &&
            newTile.troop.EffectListContain(15))
        {
            // The troop stays on its current tile, so the occupant is moved from beginPoint to
            // that tile here. MovePath skips its own tile update after an ambush.
            var newTile1 = owner.GetTile(beginPoint);
            owner.actTroop.moveBackUp = null;
            newTile1.troop = null;
            owner.GetTile(owner.actTroop.point).troop = owner.actTroop;
            newTile.troop.dir = point.GetDirection(owner.actTroop.point);
            yield return StartCoroutine(newTile.troop.ShowDirect());
            owner.selectPoint = owner.actTroop.point;
            isAmbush = true;
            yield return owner.MoveCloseCam(point);
            if ((newTile.troop.Weapons[0] != null && !newTile.troop.EffectListContain(3) && !
                    newTile.troop.EffectListContain(5) &&
                    !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(6) &&
                    newTile.troop.Weapons[0].ability.target == 1 &&
                    newTile.troop.currentEnergy >= newTile.troop.Weapons[0].Energy) ||
                (newTile.troop.Weapons[1] != null && !newTile.troop.EffectListContain(3) && !
                    newTile.troop.EffectListContain(5) &&
                    !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(7) &&
                    newTile.troop.Weapons[1].ability.target == 1 &&
                    newTile.troop.currentEnergy >= newTile.troop.Weapons[1].Energy))
            {
                var i = 0;
                if (newTile.troop.Weapons[0] != null && !newTile.troop.EffectListContain(3) && !
                        newTile.troop.EffectListContain(5) &&
                        !newTile.troop.EffectListContain(12) && !newTile.troop.EffectListContain(6) &&
                        newTile.troop.Weapons[0].ability.target == 1 &&
                        newTile.troop.currentEnergy >= newTile.troop.Weapons[0].Energy)
                {
                    i = 0;
                }
                else
                {
                    i = 1;
                }
                // The selector slides from the enemy's tile to the troop's current tile, the one
                // it stopped on.
                owner.enemySelect.localPosition = BattleController.PointToPostion(point);
                owner.enemySelect.gameObject.SetActive(true);
                owner.enemySelect.MoveToLocal(BattleController.PointToPostion(owner.actTroop.point), 0.2f);
                yield return new WaitForSeconds(0.3f);
                owner.enemySelect.gameObject.SetActive(false);
                var hitCount = 0;
                var hitCounts = new List<int>();
                for (var j = 0; j < newTile.troop.Weapons[i].count; j++)
                {
                    if (Random.Range(0, 100) < newTile.troop.CheckHit(owner.actTroop, newTile.troop.Weapons[i],false))
                    {
                        hitCounts.Add(1);
                        hitCount += 1;
                    }
                    else
                    {
                        hitCounts.Add(0);
                    }
                }
                yield return StartCoroutine(newTile.troop.Ambush(owner.actTroop, i, hitCounts)); 
                if (!newTile.troop.isDestory && !newTile.troop.isRetreat && !owner.actTroop.isDestory &&
                    !owner.actTroop.isRetreat &&
                    newTile.troop.currentEnergy >= newTile.troop.Weapons[i].Energy && (
                        i != 0 ||
                        !newTile.troop.EffectListContain(6)) && (i != 1 ||
                                                                 !newTile.troop.EffectListContain(7)) &&
                    owner.GetWeaponRange(newTile.troop, newTile.troop.Weapons[i].ability, true)
                        .Contains(owner.actTroop.point) && 
                    ((newTile.troop.EffectListContain(40) && newTile.troop.Weapons[i].ability.damageType == 4) ||
                     (newTile.troop.EffectListContain(41) && newTile.troop.Weapons[i].ability.damageType == 1 &&
                      newTile.troop.unit.Type == 6) ||
                     (newTile.troop.EffectListContain(56) && newTile.troop.unit.Type == 7) ||
                     (newTile.troop.EffectListContain(59) && newTile.troop.Weapons[i].ability.id == 5) ||
                     (newTile.troop.EffectListContain(68) && newTile.troop.Weapons[i].ability.damageType == 1 &&
                      newTile.troop.unit.Organism > 0) || newTile.troop.EffectListContain(70) || 
                     newTile.troop.EffectListContain(76)))
                {
                    hitCount = 0;
                    hitCounts.Clear();
                    for (var j = 0; j < newTile.troop.Weapons[i].count; j++)
                    {
                        if (Random.Range(0, 100) < newTile.troop.CheckHit(owner.actTroop, newTile.troop.Weapons[i],false))
                        {
                            hitCounts.Add(1);
                            hitCount += 1;
                        }
                        else
                        {
                            hitCounts.Add(0);
                        }
                    }
                    yield return StartCoroutine(newTile.troop.Ambush(owner.actTroop, i, hitCounts)); 
                    if (newTile.troop.EffectListContain(70))
                    {
                        yield return StartCoroutine(newTile.troop.ChangePow(-0.2)); 
                    }
                    else if (newTile.troop.EffectListContain(76))
                    {
                        yield return StartCoroutine(newTile.troop.TextAnim(Informations.Instance.GetUnitEffect(1).name,1));
                        yield return StartCoroutine(newTile.troop.AddEffect(new TroopEffect(1,3)));
                    }
                }
            }
            else
            {
                yield return StartCoroutine(newTile.troop.TextAnim(3454));
            }

            // A troop that survives the ambush ends its action where it stopped.
            if (!owner.actTroop.isDestory && !owner.actTroop.isRetreat)
            {
                owner.actTroop.ActionOver(false);
            }
            Camera.main.orthographicSize = 2f;
            owner.isCamControll = true;
        }
        else
        { 
            // MoveTowards moves at most distance/5 each frame, so 5 frames cover the whole step. A
            // 0.5 gap, for example, moves 0.1 per frame.
            var begin = BattleController.PointToPostion(owner.actTroop.point); 
            var target = BattleController.PointToPostion(point);
            float distance = Vector3.Distance(begin, target);
            for (var i = 0; i < 5; i++)
            {
                owner.actTroop.transform.localPosition = Vector3.MoveTowards(owner.actTroop.transform.localPosition,
                    target,distance/5); 
                yield return new WaitForSeconds(0.01f);
            }
            // point and currentMove change only after the slide, so the next step's direction is
            // measured from this tile.
            owner.actTroop.point = point;
            owner.actTroop.currentMove = movePoints[point].movementLeft;
            owner.actTroop.SortingOrder();
        }
    }
    
    /// <summary>
    /// Follows previousPoint links back from the target until the link is (-1, -1) or the troop's
    /// tile, then reverses the list. With the chain D→C→B→A and the troop on A, it collects D, C, B
    /// and returns [B, C, D]. The list never includes the starting tile.
    /// </summary>
    private List<Point> GetPath(Point point)
    {
        var path = new List<Point>();
        var beginPoint = owner.actTroop.point;
        var endPoint = point;
        while (movePoints[endPoint].previousPoint != new Point(-1, -1) && movePoints[endPoint].previousPoint != beginPoint)
        {
            path.Add(endPoint);
            endPoint = movePoints[endPoint].previousPoint;
        }

        // The last tile reached is always added, so a target one step away yields a one-item path.
        path.Add(endPoint);
        path.Reverse();
        return path;
    }
    
    /// <summary>
    /// Cancel returns to the turn state. The troop has not moved, because MovePath clears inState
    /// before any movement and ICancel runs only while inState is set.
    /// </summary>
    private IEnumerator ICancel()
    {
        if (inState)
        {
            inState = false;
            RemoveListeners();
            SoundController.Instance.PlaySound("Effect/UI/buttonCancel");
            yield return new WaitForSeconds(.2f);
            owner.ChangeState<BattlePlayerTurnState>();
        }
    }

    /// <summary>
    /// Checks the side whose turn it is first. If none of its troops is left on the field, the
    /// report is 2 when playerAttack is set and 0 otherwise. If instead none of the enemy side is
    /// left, the codes are swapped. It returns true when a report was made.
    /// </summary>
    private bool CheckBattleEnd()
    {
        var result = false;
        var frindLose = true;
        // A troop counts as still on the field unless it is destroyed or has retreated; one such
        // troop is enough to stop the search.
        foreach (var troop in owner.GetFriendSide(owner.sideTurn[owner.currentSide]))
        {
            if (!troop.isDestory && !troop.isRetreat)
            {
                frindLose = false;
                break;
            }
        }
        if (frindLose)
        {
            if (owner.playerAttack)
            {
                owner.DoBattleReport(2);
            }
            else
            {
                owner.DoBattleReport(0);
            }
            result = true;
        }
        else
        {
            var enemyLose = true;
            foreach (var troop in owner.GetEnemySide(owner.sideTurn[owner.currentSide]))
            {
                if (!troop.isDestory && !troop.isRetreat)
                {
                    enemyLose = false;
                    break;
                }
            }
            if (enemyLose)
            {
                if (owner.playerAttack)
                {
                    owner.DoBattleReport(0);
                }
                else
                {
                    owner.DoBattleReport(2);
                }
                result = true;
            }
        }

        return result;
    }
    
    /// <summary>
    /// Hides the battle selection visuals before the ending state takes over.
    /// </summary>
    private void GoEnd()
    {
        owner.enemySelect.gameObject.SetActive(false);
        owner.indicator.gameObject.SetActive(false);
        owner.selectGrid.gameObject.SetActive(false);
        owner.tileInfoCtrl.gameObject.SetActive(false);
        owner.ChangeState<BattleEndingState>();
    }
}
