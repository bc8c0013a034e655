/*
 * Plays a troop's attack visuals on the battle map as Unity coroutines, and callers that yield on
 * them stay in step through fixed waits. IPointWeaponShow picks a show routine from a weapon
 * slot's ability id. IBigCombatWeapon and IRamShow spawn effect prefabs under the troop's first
 * unit transform, orient them by facing and play a sound. IRamShow then also animates the hit and
 * the knockback. TorpedoBlust frees the troop's tile, marks it destroyed and tears it down. Every
 * facing offset uses 0.24 on x and 0.12 on y, so each step has the same 2:1 shape.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;
using IL.TarodevController;
using System;
using System.Linq;

/// <summary>
/// 各个部队的通用脚本
/// </summary>
public partial class Troop : MonoBehaviour
{
    /// <summary>
    /// Grid position on the battle map; IRamShow and TorpedoBlust pass it to battleCtrl to find
    /// this troop's tile.
    /// </summary>
    public Point point = new Point(0, 0);    //地图坐标

    public List<TroopEffect> effectList = new List<TroopEffect>(); //部队效果状态
    /// <summary>
    /// Kept in index step with unitTransforms: IRamShow flashes unitSprites[i] and parents shell
    /// effects to unitTransforms[i] for the same i, up to GetNumber(), so both lists must hold at
    /// least that many entries.
    /// </summary>
    [HideInInspector]
    public List<TroopSpriteController> unitSprites = new List<TroopSpriteController>();   //子集对象

    //范围2攻击
    IEnumerator IBigCombatWeapon()
    {
        // Per-model anchor points; only index 0 of the chosen facing's list is used here.
        TroopAnimPoint anim = Informations.Instance.GetTroopAnim(unit.Model);
        //武器选择
        int weaponNumber = 0;
        // Slot 1 is chosen only when it exists and its damageType is 1; otherwise slot 0 is read
        // with no null check, so it must be set.
        if (Weapons[1] != null)
        {
            if (Weapons[1].ability.damageType == 1)
            {
                weaponNumber = 1;
            }
        }
        string weaponResoursName = "";
        // Only these five ability ids map to an effect prefab name.
        switch (Weapons[weaponNumber].ability.id)
        {
            case UnitAbility.GodFist:
                weaponResoursName = "godFist";
                break;
            case UnitAbility.Scythe:
                weaponResoursName = "scythe";
                break;
            case UnitAbility.ShipChopper:
                weaponResoursName = "shipChopper";
                break;
            case UnitAbility.Tentacle:
                weaponResoursName = "tentacle";
                break;
            case UnitAbility.Abyss:
                weaponResoursName = "hellBlade";
                break;
        }
        //生成武器贴图
        GameObject gameObject = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/" + weaponResoursName));
        // The local named gameObject hides the troop's own gameObject for the rest of this method.
        // Passing false keeps the prefab's local transform, so the anchor set below is relative to
        // the first unit transform.
        gameObject.transform.SetParent(unitTransforms[0], false);

        //转向
        switch (dir)
        {
            // Each facing puts the effect at that facing's anchor for the chosen slot and sets its
            // scale. A -1 in x mirrors it horizontally and a -1 in y flips it vertically. Animated
            // weapons play "down" for South and East and "up" for North and West. GodFist and
            // Scythe get no Animator call and are turned by scale alone.
            case Directions.South:
                if (weaponNumber == 0)
                {
                    gameObject.transform.localPosition = anim.weapon1PointS[0];
                }
                else
                {
                    gameObject.transform.localPosition = anim.weapon2PointS[0];
                }

                switch (Weapons[weaponNumber].ability.id)
                {
                    case UnitAbility.ShipChopper:
                    case UnitAbility.Tentacle:
                    case UnitAbility.Abyss:
                        {
                            gameObject.GetComponent<Animator>().Play("down");
                            gameObject.transform.localScale = new Vector3(1f, 1f);
                        }
                        break;
                    case UnitAbility.GodFist:
                    case UnitAbility.Scythe:
                        {
                            gameObject.transform.localScale = new Vector3(1f, 1f);
                        }
                        break;
                }

                break;
            case Directions.East:
                if (weaponNumber == 0)
                {
                    gameObject.transform.localPosition = anim.weapon1PointE[0];
                }
                else
                {
                    gameObject.transform.localPosition = anim.weapon2PointE[0];
                }

                switch (Weapons[weaponNumber].ability.id)
                {
                    case UnitAbility.ShipChopper:
                    case UnitAbility.Tentacle:
                    case UnitAbility.Abyss:
                        {
                            gameObject.GetComponent<Animator>().Play("down");
                            gameObject.transform.localScale = new Vector3(-1f, 1f);
                        }
                        break;
                    case UnitAbility.GodFist:
                    case UnitAbility.Scythe:
                        {
                            gameObject.transform.localScale = new Vector3(-1f, 1f);
                        }
                        break;
                }
                break;
            case Directions.North:
                if (weaponNumber == 0)
                {
                    gameObject.transform.localPosition = anim.weapon1PointN[0];
                }
                else
                {
                    gameObject.transform.localPosition = anim.weapon2PointN[0];
                }

                switch (Weapons[weaponNumber].ability.id)
                {
                    case UnitAbility.ShipChopper:
                    case UnitAbility.Tentacle:
                    case UnitAbility.Abyss:
                        {
                            gameObject.GetComponent<Animator>().Play("up");
                            // Animated weapons facing North use the up clip mirrored on x only,
                            // while GodFist and Scythe below are flipped on both axes.
                            gameObject.transform.localScale = new Vector3(-1f, 1f);
                        }
                        break;
                    case UnitAbility.GodFist:
                    case UnitAbility.Scythe:
                        {
                            gameObject.transform.localScale = new Vector3(-1f, -1f);
                        }
                        break;
                }
                break;
            case Directions.West:

                if (weaponNumber == 0)
                {
                    gameObject.transform.localPosition = anim.weapon1PointW[0];
                }
                else
                {
                    gameObject.transform.localPosition = anim.weapon2PointW[0];
                }

                switch (Weapons[weaponNumber].ability.id)
                {
                    case UnitAbility.ShipChopper:
                    case UnitAbility.Tentacle:
                    case UnitAbility.Abyss:
                        {
                            gameObject.GetComponent<Animator>().Play("up");
                            gameObject.transform.localScale = new Vector3(1f, 1f);
                        }
                        break;
                    case UnitAbility.GodFist:
                    case UnitAbility.Scythe:
                        {
                            // For West, static weapons keep x and flip y, so (1,-1) against
                            // (-1,-1) for North.
                            gameObject.transform.localScale = new Vector3(1f, -1f);
                        }
                        break;
                }
                break;
        }
        //播放音效
        switch (Weapons[weaponNumber].ability.id)
        {
            // The sound is chosen by the same ability id; an id outside these five plays nothing.
            case UnitAbility.GodFist:
                SoundController.Instance.PlaySound("Effect/Map/fist");
                break;
            case UnitAbility.Scythe:
                SoundController.Instance.PlaySound("Effect/Map/scythe");
                break;
            case UnitAbility.ShipChopper:
                SoundController.Instance.PlaySound("Effect/Map/shipChopper");
                break;
            case UnitAbility.Tentacle:
                SoundController.Instance.PlaySound("Effect/Map/tentacle");
                break;
            case UnitAbility.Abyss:
                SoundController.Instance.PlaySound("Effect/Map/hellBlade");
                break;
        }
        // This wait only spaces the call from the caller's next step; the spawned effect is
        // neither awaited nor destroyed here.
        yield return new WaitForSeconds(0.1f);
    }

    /// <summary>
    /// Animates a ram or drill hit on target and its knockback toward otherPoint, the tile the
    /// target is pushed to. The attacker lunges and the target's sprites flash, then one of four
    /// outcomes plays. A Speeder target stays put. An occupied destination makes the target bump
    /// and return, with both troops flashing. A reef the target can't sail over gives the same bump
    /// without a second troop. Otherwise the target slides to otherPoint. Only transforms move;
    /// this method writes no tile data.
    /// </summary>
    IEnumerator IRamShow(Troop target, Point otherPoint)
    {
        // If neither tile is discovered, the coroutine ends at once with no effect, sound or
        // movement.
        if (battleCtrl.GetTile(point).discover || battleCtrl.GetTile(target.point).discover)
        {

            TroopAnimPoint anim = Informations.Instance.GetTroopAnim(unit.Model);

            TroopAnimPoint anim2 = Informations.Instance.GetTroopAnim(target.unit.Model);
            // Count of sprites to flash; every index below it is read from target.unitSprites and
            // target.unitTransforms.
            int targetNumber = target.GetNumber();

            string weaponResoursName = "";
            // Only Ram and Drill have a prefab. Only the drill is animated, with "down" for South
            // and East and "up" for North and West.
            switch (Weapons[0].ability.id)
            {
                case UnitAbility.Ram:
                    weaponResoursName = "ram";
                    break;
                case UnitAbility.Drill:
                    weaponResoursName = "drill";
                    break;
            }
            //生成武器贴图
            GameObject gameObject = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/" + weaponResoursName));
            gameObject.transform.SetParent(unitTransforms[0], false);

            //转向
            switch (dir)
            {
                case Directions.South:
                    gameObject.transform.localPosition = anim.weapon1PointS[0];
                    switch (Weapons[0].ability.id)
                    {
                        case UnitAbility.Ram:
                            {
                                gameObject.transform.localScale = new Vector3(1f, 1f);
                            }
                            break;
                        case UnitAbility.Drill:
                            {
                                gameObject.GetComponent<Animator>().Play("down");
                                gameObject.transform.localScale = new Vector3(1f, 1f);
                            }
                            break;
                    }
                    break;
                case Directions.East:
                    gameObject.transform.localPosition = anim.weapon1PointE[0];

                    switch (Weapons[0].ability.id)
                    {
                        case UnitAbility.Ram:
                            {
                                gameObject.transform.localScale = new Vector3(-1f, 1f);
                            }
                            break;
                        case UnitAbility.Drill:
                            {
                                gameObject.GetComponent<Animator>().Play("down");
                                gameObject.transform.localScale = new Vector3(-1f, 1f);
                            }
                            break;
                    }

                    break;
                case Directions.North:
                    gameObject.transform.localPosition = anim.weapon1PointN[0];

                    switch (Weapons[0].ability.id)
                    {
                        case UnitAbility.Ram:
                            {
                                // A Ram facing North is flipped on both axes, while a Drill is
                                // mirrored on x only and plays its up clip.
                                gameObject.transform.localScale = new Vector3(-1f, -1f);
                            }
                            break;
                        case UnitAbility.Drill:
                            {
                                gameObject.GetComponent<Animator>().Play("up");
                                gameObject.transform.localScale = new Vector3(-1f, 1f);
                            }
                            break;
                    }

                    break;
                case Directions.West:
                    gameObject.transform.localPosition = anim.weapon1PointW[0];

                    switch (Weapons[0].ability.id)
                    {
                        case UnitAbility.Ram:
                            {
                                gameObject.transform.localScale = new Vector3(1f, -1f);
                            }
                            break;
                        case UnitAbility.Drill:
                            {
                                gameObject.GetComponent<Animator>().Play("up");
                                gameObject.transform.localScale = new Vector3(1f, 1f);
                            }
                            break;
                    }
                    break;
            }
            //播放音效
            switch (Weapons[0].ability.id)
            {
                case UnitAbility.Ram:
                    SoundController.Instance.PlaySound("Effect/Map/ram");
                    break;
                case UnitAbility.Drill:
                    SoundController.Instance.PlaySound("Effect/Map/drill");
                    break;
            }

            // Copy of the back sprite's start position; the attacker returns to it in every
            // outcome.
            Vector3 myOriginalPos = new Vector3(spriteBack.transform.localPosition.x, spriteBack.transform.localPosition.y, spriteBack.transform.localPosition.z);
            Vector3 toPos = new Vector3(myOriginalPos.x, myOriginalPos.y, myOriginalPos.z);
            // Lunge offset for the facing: from (0,0), South goes to (-0.24,-0.12), East to
            // (0.24,-0.12), North to (0.24,0.12) and West to (-0.24,0.12).
            switch (dir)
            {
                case Directions.South:
                    toPos.x -= 0.24f;
                    toPos.y -= 0.12f;
                    break;
                case Directions.East:
                    toPos.x += 0.24f;
                    toPos.y -= 0.12f;
                    break;
                case Directions.North:
                    toPos.x += 0.24f;
                    toPos.y += 0.12f;
                    break;
                case Directions.West:
                    toPos.x -= 0.24f;
                    toPos.y += 0.12f;
                    break;
            }
            //移动并撞击
            spriteBack.transform.MoveToLocal(toPos, 0.2f);

            // This wait matches the 0.2 s lunge, so the flashes start on impact.
            yield return new WaitForSeconds(0.2f);

            // Each flash is awaited before the next, so the target's sprites flash one after
            // another rather than together.
            for (int i = 0; i < targetNumber; i++)
            {

                yield return StartCoroutine(target.unitSprites[i].ShowWhite(target.dir));
                if (target.Shield != null)
                {
                    // A Robot shield adds a shell effect on that sprite's transform, unless the
                    // target has the PhaseShield effect.
                    if (target.Shield.id == UnitAbility.Robot)
                    {
                        if (!target.EffectListContain(TroopEffect.PhaseShield))
                        {
                            GameObject gameObject2 = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/MapEffect/shell"));
                            gameObject2.transform.SetParent(target.unitTransforms[i], false);
                        }
                    }
                }
            }
            // A pause after the flashes, before knockback begins.
            yield return new WaitForSeconds(0.2f);

            //撞击移动
            MapTile otherTile = battleCtrl.GetTile(otherPoint);

            // The target's start position, restored after either bump-and-return outcome.
            Vector3 targetOriginalPos = new Vector3(target.spriteBack.transform.localPosition.x, target.spriteBack.transform.localPosition.y, target.spriteBack.transform.localPosition.z);
            Vector3 targetNowPos = new Vector3(targetOriginalPos.x, targetOriginalPos.y, targetOriginalPos.z);
            // A Speeder target gets no knockback at all; only the attacker slides back over 0.1 s.
            if (target.unit.AblityIds.Contains(UnitAbility.Speeder))
            {
                spriteBack.transform.MoveToLocal(myOriginalPos, 0.1f);
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                // When CheckPoint rejects otherPoint, the else branch at the end still slides the
                // target to it.
                if (battleCtrl.CheckPoint(otherPoint))
                {
                    if (otherTile.troop != null)
                    {
                        //有部队，被撞的部队移动到原来的地方，并进行炮击
                        Troop otherTroop = otherTile.troop;
                        // The target is nudged toward the occupied tile with the same offsets as
                        // the lunge, for example East adds (0.24,-0.12), and it returns
                        // afterwards.
                        switch (dir)
                        {
                            case Directions.South:
                                targetNowPos.x -= 0.24f;
                                targetNowPos.y -= 0.12f;
                                break;
                            case Directions.East:
                                targetNowPos.x += 0.24f;
                                targetNowPos.y -= 0.12f;
                                break;
                            case Directions.North:
                                targetNowPos.x += 0.24f;
                                targetNowPos.y += 0.12f;
                                break;
                            case Directions.West:
                                targetNowPos.x -= 0.24f;
                                targetNowPos.y += 0.12f;
                                break;
                        }

                        // Target and attacker move at the same time over 0.1 s, and the wait below
                        // covers both moves.
                        target.spriteBack.transform.MoveToLocal(targetNowPos, 0.1f);
                        spriteBack.transform.MoveToLocal(myOriginalPos, 0.1f);

                        yield return new WaitForSeconds(0.1f);
                        //被影响的
                        for (int i = 0; i < targetNumber; i++)
                        {
                            yield return StartCoroutine(target.unitSprites[i].ShowWhite(target.dir));
                        }
                        // The troop already on otherPoint flashes after the target, then the
                        // bombard sound marks the collision.
                        int otherTargetNumber = otherTroop.GetNumber();
                        for (int i = 0; i < otherTargetNumber; i++)
                        {
                            yield return StartCoroutine(otherTroop.unitSprites[i].ShowWhite(otherTroop.dir));
                        }
                        SoundController.Instance.PlaySound("Effect/Map/bombardGun");

                        yield return new WaitForSeconds(0.1f);
                        target.spriteBack.transform.MoveToLocal(targetOriginalPos, 0.1f);

                        yield return new WaitForSeconds(0.1f);
                    }
                    else
                    {
                        // A reef counts only when the target lacks Sail; a sailing target slides
                        // onto a reef tile as onto an empty one.
                        if (!target.unit.AblityIds.Contains(UnitAbility.Sail) && otherTile.isReef)
                        {
                            //撞暗礁
                            switch (dir)
                            {
                                case Directions.South:
                                    targetNowPos = targetNowPos + new Vector3(-0.24f, -0.12f);
                                    break;
                                case Directions.East:
                                    targetNowPos = targetNowPos + new Vector3(0.24f, -0.12f);
                                    break;
                                case Directions.North:
                                    targetNowPos = targetNowPos + new Vector3(0.24f, 0.12f);
                                    break;
                                case Directions.West:

                                    targetNowPos = targetNowPos + new Vector3(-0.24f, 0.12f);
                                    break;
                            }

                            target.spriteBack.transform.MoveToLocal(targetNowPos, 0.1f);
                            spriteBack.transform.MoveToLocal(myOriginalPos, 0.1f);

                            yield return new WaitForSeconds(0.1f);
                            //被影响的+撞击完停在上面的
                            for (int i = 0; i < targetNumber; i++)
                            {
                                yield return StartCoroutine(target.unitSprites[i].ShowWhite(target.dir));
                            }

                            SoundController.Instance.PlaySound("Effect/Map/bombardGun");

                            yield return new WaitForSeconds(0.1f);
                            // The target's back sprite goes back to its start, so the reef bump
                            // leaves it in place.
                            target.spriteBack.transform.MoveToLocal(targetOriginalPos, 0.1f);

                            yield return new WaitForSeconds(0.1f);
                        }
                        else
                        {
                            //被撞的部队移动到撞击位置
                            target.transform.MoveToLocal(BattleController.PointToPostion(otherPoint), 0.15f);
                            // The target's whole transform, not only its back sprite, slides to
                            // otherPoint's world position over 0.15 s. The 0.1 s wait lets the
                            // caller go on before that slide ends.
                            spriteBack.transform.MoveToLocal(myOriginalPos, 0.1f);

                            yield return new WaitForSeconds(0.1f);
                        }
                    }

                }
                else
                {
                    //地图外，被撞的部队移动到撞击位置
                    target.transform.MoveToLocal(BattleController.PointToPostion(otherPoint), 0.15f);
                    spriteBack.transform.MoveToLocal(myOriginalPos, 0.1f);

                    // Here the wait is 0.2 s, longer than the 0.15 s slide, so the slide ends
                    // before the caller continues.
                    yield return new WaitForSeconds(0.2f);
                }
            }
        }
    }

    /// <summary>
    /// Chooses the show routine for Weapons[weaponOrder] by its ability id and waits for it to
    /// finish. Team weapons receive neither weaponOrder nor isDodge. Big weapons get only
    /// hitCounts[0], so hitCounts must hold at least one entry for them. An id in none of these
    /// groups plays nothing and the coroutine ends at once.
    /// </summary>
    IEnumerator IPointWeaponShow(Troop target, int weaponOrder, bool isDodge, List<int> hitCounts, int targetShield = 0)
    {
        switch (Weapons[weaponOrder].ability.id)
        {
            case UnitAbility.Fast:
            case UnitAbility.Assault:
            case UnitAbility.Heavy:
            case UnitAbility.Lannchpad:
            case UnitAbility.Morter:
            case UnitAbility.Sniper:
            case UnitAbility.Machine:
                {
                    yield return StartCoroutine(INormalRangeShow(target, weaponOrder, isDodge, targetShield, hitCounts));
                }
                break;
            case UnitAbility.Rocket:
            case UnitAbility.Launcher:
            case UnitAbility.Boom:
                {
                    yield return StartCoroutine(IMissleShow(target, weaponOrder, isDodge, targetShield, hitCounts));
                }
                break;
            case UnitAbility.GatlingGun:
            case UnitAbility.DualGun:
            case UnitAbility.QuadGun:
            case UnitAbility.N2Cannon:
            case UnitAbility.GatlingLoader:
            case UnitAbility.Howitzer:
            case UnitAbility.Mammoth:
                {
                    yield return StartCoroutine(ITeamCombatShow(target, targetShield, hitCounts));
                }
                break;
            case UnitAbility.GodFist:
            case UnitAbility.Scythe:
            case UnitAbility.ShipChopper:
            case UnitAbility.Tentacle:
            case UnitAbility.Abyss:
                {
                    yield return StartCoroutine(IBigCombatShow(target, weaponOrder, targetShield, hitCounts[0]));
                }
                break;
        }
    }

    /// <summary>
    /// Self-destruct for a torpedo-type unit. The tile is cleared before any wait, so it no longer
    /// points at this troop while the animation runs. AddDestroyTp reports the loss with
    /// DestroyExp. Then the first sprite flashes, the explosion plays and the sprite is hidden
    /// before removal is scheduled.
    /// </summary>
    public IEnumerator TorpedoBlust()
    {
        //自爆
        if (battleCtrl.CheckPoint(point))
        {
            // The tile is touched only when point passes CheckPoint.
            MapTile myTile = battleCtrl.GetTile(point);
            myTile.troop = null;
        }
        isDestory = true;   //这个之后的伤害将不在结算
        battleCtrl.AddDestroyTp(side, DestroyExp);

        // The level display is hidden before the flash.
        level.gameObject.SetActive(false);
        yield return StartCoroutine(unitSprites[0].ShowWhite(dir));

        // Each model picks an explosion prefab and clip, and most are raised 0.08 above the
        // troop's origin. TorpedoPlus's pulseBomb keeps its prefab position and plays no clip. A
        // model not listed gets no effect but still plays the sound.
        switch (unit.Mold)
        {
            case UnitModels.Torpedo:
                {
                    GameObject gameObject2 = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/MapEffect/blustEffect"));
                    gameObject2.transform.SetParent(transform, false);
                    gameObject2.transform.localPosition = new Vector3(gameObject2.transform.localPosition.x, gameObject2.transform.localPosition.y + 0.08f, gameObject2.transform.localPosition.z);
                    gameObject2.GetComponent<Animator>().Play("unitBlust");
                }
                break;
            case UnitModels.Sludge_Torpedo:
                {
                    GameObject gameObject2 = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/MapEffect/blustEffect"));
                    gameObject2.transform.SetParent(transform, false);
                    gameObject2.transform.localPosition = new Vector3(gameObject2.transform.localPosition.x, gameObject2.transform.localPosition.y + 0.08f, gameObject2.transform.localPosition.z);
                    gameObject2.GetComponent<Animator>().Play("unitBlustP");
                }
                break;
            case UnitModels.TorpedoPlus:
                {
                    GameObject gameObject2 = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/pulseBomb"));
                    gameObject2.transform.SetParent(transform, false);
                }
                break;
            case UnitModels.C5_Torpedo:
                {
                    //效果
                    GameObject gameObject2 = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/vortex"));
                    gameObject2.transform.SetParent(transform, false);
                    gameObject2.transform.localPosition = new Vector3(gameObject2.transform.localPosition.x, gameObject2.transform.localPosition.y + 0.08f, gameObject2.transform.localPosition.z);
                    gameObject2.GetComponent<Animator>().Play("vortex");
                }
                break;
            case UnitModels.Horrors_Torpedo:
                {
                    GameObject gameObject2 = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/MapEffect/blustEffect"));
                    gameObject2.transform.SetParent(transform, false);
                    gameObject2.transform.localPosition = new Vector3(gameObject2.transform.localPosition.x, gameObject2.transform.localPosition.y + 0.08f, gameObject2.transform.localPosition.z);
                    gameObject2.GetComponent<Animator>().Play("unitBlustP");
                }
                break;
            case UnitModels.Abeery_Shield_Torpedo:
                {
                    GameObject gameObject2 = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/MapEffect/blustEffect"));
                    gameObject2.transform.SetParent(transform, false);
                    gameObject2.transform.localPosition = new Vector3(gameObject2.transform.localPosition.x, gameObject2.transform.localPosition.y + 0.08f, gameObject2.transform.localPosition.z);
                    gameObject2.GetComponent<Animator>().Play("unitBlustP");
                }
                break;
        }

        SoundController.Instance.PlaySound("Effect/Map/blust");


        yield return new WaitForSeconds(0.2f);

        // Only the first sprite's renderer is hidden, matching the single flash on unitSprites[0].
        unitSprites[0].GetComponent<SpriteRenderer>().enabled = false;
        // Here gameObject is the troop's own object, since no local hides it. IEnd gets 0.3 s as
        // its argument, and this coroutine ends without waiting for it.
        var destroyer = gameObject.AddComponent<SetDestroy>();
        StartCoroutine(destroyer.IEnd(0.3f));
    }
}
