/*
 * Runs a troop's ram attack and the visual and state steps for a troop that spawns or leaves the
 * battle. AttackRam spends weapon energy, applies back or side morale loss, computes damage, then
 * resolves the hit by one case: target ability 18, the tile behind lying off the map, another
 * troop behind, a reef behind, or a free tile the target is shoved into. Each case ends in the
 * same death handling built on CheckDead, DeadShow, DisapearShow and CheckHitEffect. DeadShow and
 * DisapearShow clear the map tile and set isDestory or isRetreat before TroopDeadShow or
 * TroopDisapearShow plays and hands the troop to SetDestroy. Most coroutines are chained with
 * yield return so each animation finishes before the next state change; a few are started without
 * waiting so they play alongside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

/// <summary>
/// 基础Unit属性
/// </summary>
public partial class Troop : MonoBehaviour {

    /// <summary>
    /// 冲撞攻击
    /// </summary>
    /// <param name="target">目标</param>
    /// <returns></returns>
    public IEnumerator AttackRam(Troop target, bool counter)
    {
        // newExp collects the kill experience of every troop destroyed during this ram; experience
        // for the damage dealt is added once at the end, and the total is passed to CheckLevelUp.
        int newExp = 0;
        // beginEnergy is where the energy bar animation starts; it is reassigned later when
        // ability 10 absorbs a killed target's energy, so that second animation starts from the
        // current value.
        int beginEnergy = currentEnergy;
        //冲撞
        int weaponOrder = 0;
        // The ram uses Weapons[0] unless the second slot holds a weapon whose ability id is 28 or
        // 29; the chosen index is passed to CheckWeaponFault at the end.
        if (Weapons[1] != null)
        {
            if (Weapons[1].ability.id == 28 || Weapons[1].ability.id == 29)
            {
                weaponOrder = 1;
            }
        }
        Weapon weapon = Weapons[weaponOrder];
        //混沌能量消耗
        currentEnergy -= weapon.Energy;
        //展示武器名称
        StartCoroutine(ShowWeaponName(weapon));
        //展示能量
        yield return StartCoroutine(EnergyAnim(beginEnergy, currentEnergy));
        //获取冲撞位置
        Point otherPoint = new Point(2 * target.point.x - point.x, 2 * target.point.y - point.y);
        // chase becomes true in any branch where a troop is destroyed or routed while this
        // attacker has ability 11 and has not retreated; it decides at the end whether the
        // attacker acts again.
        bool chase = false;
        // otherPoint, computed just above, is the tile directly behind the target, the attacker's
        // position mirrored through the target: an attacker at (3,4) ramming a target at (4,4)
        // gives (5,4). The ram animation plays before any damage is applied.
        yield return StartCoroutine(IRamShow(target, otherPoint));
        // Power and morale are captured before the back or side morale loss and before damage, so
        // the later animations run from the pre-attack values to the final ones.
        int beginTargetPower = target.currentPower;
        int beginTargetMorale = target.currentMorale;
        //判定命中，伤害数
        int damage = GetDamage(target, weapon, null, counter, false);
        //攻击到的目标位置内有没有部队
        MapTile otherTile = battleCtrl.GetTile(otherPoint);
        //打击次数
        int hitCount = 1;
        // canHitBack turns false when any policy available to the target's faction has effectType
        // 10; it then cancels the extra morale loss of back and side hits.
        bool canHitBack = true;
        //冲撞穿透
        bool backOrSide = false;
        List<Policy> ps = Informations.Instance.GetFaction(target.unit.Faction).GetAvailablePolicys();
        // The loop stops at the first policy with effectType 10; only whether one exists matters,
        // so scanning from the end gives the same result as a forward scan.
        for (int i = ps.Count - 1; i >= 0; i--)
        {
            if (ps[i].effectType == 10)
            {
                canHitBack = false;
                break;
            }
        }
        //背面攻击
        if (FacingsExtensions.GetFacing(this, target) == Facings.Back)
        {
            // A back hit costs the target Informations.backHitMorale unless the faction policy or
            // target ability 18 cancels it; in those two cases only a text is shown.
            backOrSide = true;
            //多米诺骨牌链条
            if (!canHitBack)
            {
                // Text 2587 is shown in place of the morale loss when the target's faction policy
                // blocks it.
                yield return StartCoroutine(target.TextAnim(2587));
            }
            else if (target.unit.AblityIds.Contains(18))
            {
                yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(18).name));
            }
            else
            {
                // Morale is floored at 0: with morale 20 and a loss of 30 it becomes 0, which
                // makes CheckDead return 2 later if power is still above 0.
                target.currentMorale -= Informations.backHitMorale;
                if (target.currentMorale < 0)
                {
                    target.currentMorale = 0;
                }
                yield return StartCoroutine(target.TextAnim(551, 1));
            }
        }
        //侧面攻击
        else if (FacingsExtensions.GetFacing(this, target) == Facings.Side)
        {
            // The side check runs only when the hit is not from the back, so one ram never costs
            // both morale losses; it uses sideHitMorale and text 550.
            backOrSide = true;
            //多米诺骨牌链条
            if (!canHitBack)
            {
                yield return StartCoroutine(target.TextAnim(2587));
            }
            else if (target.unit.AblityIds.Contains(18))
            {
                yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(18).name));
            }
            else
            {
                target.currentMorale -= Informations.sideHitMorale;
                if (target.currentMorale < 0)
                {
                    target.currentMorale = 0;
                }
                yield return StartCoroutine(target.TextAnim(550, 1));
            }
        }
        //首尾专线
        if (target.unit.AblityIds.Contains(18))
        {
            //不存在上述状态
            if (!backOrSide)
            {
                // Ability 18 keeps the target in place: it takes plain damage with no knock-back,
                // no doubling and no reef check. Its name is shown here only when the back or side
                // branch has not already shown it.
                yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(18).name));
            }
            // Damage is applied and floored at 0 before the animations, so PowerAnim and CheckDead
            // both read the final value.
            target.currentPower -= damage;
            if (target.currentPower < 0)
            {
                target.currentPower = 0;
            }
            RecordSideDamage(damage);
            yield return StartCoroutine(target.ShowHitCount(hitCount));
            // The carapace check runs only for shield id 46 while effect 9 is absent, and it
            // receives this ram's hit count.
            if (target.Shield != null && target.Shield.id == 46 && !target.EffectListContain(9))
            {
                yield return StartCoroutine(target.ShowShieldName(target.Shield));
                yield return StartCoroutine(target.CheckCarapaceBroken(hitCount));
            }
            //吸血
            if (damage > 0)
            {
                // BloodSuck and Assassinate run only when some damage landed, and both finish
                // before the target's CheckDead is read.
                yield return StartCoroutine(BloodSuck(damage));
                yield return StartCoroutine(Assassinate(target));
            }
            // The morale animation is started without waiting so it plays alongside the awaited
            // power animation; both start from the values captured before the attack.
            StartCoroutine(target.MoraleAnim(beginTargetMorale, target.currentMorale));
            yield return StartCoroutine(target.PowerAnim(beginTargetPower, target.currentPower));
            yield return StartCoroutine(target.TeamCheckShow(beginTargetPower));
            // deadType follows CheckDead: 1 when power is 0 or less, 2 when only morale is 0 or
            // less, 0 otherwise. The same three-way block is repeated in every branch below.
            int deadType = target.CheckDead();
            //剔除战斗
            if (deadType == 1)
            {
                // Effect 36 keeps a troop that would be removed alive at 1 power. It is then
                // checked again: with morale at 0 it counts as routed, so ability 20 keeps it in
                // battle and otherwise it leaves through DisapearShow.
                if (target.EffectListContain(36))
                {
                    target.currentPower = 1;
                    yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(36).name));
                    if (target.CheckDead() == 2)
                    {
                        // Ability 20 lets a routed target stay on the field; the weapon's extra
                        // effects are then applied through CheckHitEffect instead of removing it.
                        if (target.unit.AblityIds.Contains(20))
                        {
                            yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name));
                            //检查附加效果
                            yield return StartCoroutine(CheckHitEffect(weapon, target));
                        }
                        else
                        {
                            yield return StartCoroutine(target.DisapearShow());
                            // A rout grants a chase only while this attacker has not itself
                            // retreated and has ability 11.
                            if (!isRetreat)
                            {
                                if (unit.AblityIds.Contains(11))
                                {
                                    chase = true;
                                }
                            }
                        }
                    }
                    else if (hitCount > 0)
                    {
                        //检查附加效果
                        yield return StartCoroutine(CheckHitEffect(weapon, target));
                    }
                }
                else
                {
                    // Without effect 36 the target is counted as killed: it goes into killTroops
                    // and its kill experience is added before DeadShow, which either revives a
                    // qualifying flagship or clears its tile and marks it destroyed.
                    killTroops.Add(target);
                    newExp += unit.GetKillExp(target);
                    yield return StartCoroutine(target.DeadShow());
                    //噬魂
                    if (!isRetreat)
                    {
                        if (unit.AblityIds.Contains(10))
                        {
                            // Ability 10 takes the killed target's remaining energy, capped at
                            // MaxEnergy: 40 current plus 30 taken with a maximum of 60 gives 60.
                            // The target's energy is set to 0 so it cannot be taken twice.
                            beginEnergy = currentEnergy;
                            currentEnergy = currentEnergy + target.currentEnergy;
                            currentEnergy = Mathf.Clamp(currentEnergy, 0, MaxEnergy);
                            target.currentEnergy = 0;
                            // The ability text is started without waiting so it plays during the
                            // energy animation.
                            StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(10).name));
                            yield return StartCoroutine(EnergyAnim(beginEnergy, currentEnergy));
                        }
                    }
                    //追击
                    if (!isRetreat)
                    {
                        if (unit.AblityIds.Contains(11))
                        {
                            chase = true;
                        }
                    }
                }
            }
            //已溃逃
            else if (deadType == 2)
            {
                // A routed target leaves the map unless ability 20 keeps it; only a target that
                // leaves can grant a chase.
                if (target.unit.AblityIds.Contains(20))
                {
                    yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name));
                    //检查附加效果
                    yield return StartCoroutine(CheckHitEffect(weapon, target));
                }
                else
                {
                    yield return StartCoroutine(target.DisapearShow());
                    if (!isRetreat)
                    {
                        if (unit.AblityIds.Contains(11))
                        {
                            chase = true;
                        }
                    }
                }
            }
            else
            {
                // hitCount starts at 1 and is only ever raised, so every target that stays on the
                // field in this block receives CheckHitEffect.
                if (hitCount > 0)
                {
                    //检查附加效果
                    yield return StartCoroutine(CheckHitEffect(weapon, target));
                }
            }
        }
        else
        {
            //冲撞到边界
            if (!battleCtrl.CheckPoint(otherPoint))
            {
                // The tile behind the target is off the map: the target takes the normal,
                // undoubled damage here and, if still on the field afterwards, is pushed out of
                // the battle below.
                target.currentPower -= damage;
                if (target.currentPower < 0)
                {
                    target.currentPower = 0;
                }
                RecordSideDamage(damage);
                yield return StartCoroutine(target.ShowHitCount(hitCount));
                if (target.Shield != null && target.Shield.id == 46 && !target.EffectListContain(9))
                {
                    yield return StartCoroutine(target.ShowShieldName(target.Shield));
                    yield return StartCoroutine(target.CheckCarapaceBroken(hitCount));
                }
                if (damage > 0)
                {
                    yield return StartCoroutine(BloodSuck(damage));
                    yield return StartCoroutine(Assassinate(target));
                }
                StartCoroutine(target.MoraleAnim(beginTargetMorale, target.currentMorale));
                yield return StartCoroutine(target.PowerAnim(beginTargetPower, target.currentPower));
                yield return StartCoroutine(target.TeamCheckShow(beginTargetPower));
                // Death handling matches the ability 18 branch; the off-map push follows only
                // after it.
                int deadType = target.CheckDead();
                //剔除战斗
                if (deadType == 1)
                {
                    if (target.EffectListContain(36))
                    {
                        target.currentPower = 1;
                        yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(36).name));
                        if (target.CheckDead() == 2)
                        {
                            if (target.unit.AblityIds.Contains(20))
                            {
                                yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name));
                                //检查附加效果
                                yield return StartCoroutine(CheckHitEffect(weapon, target));
                            }
                            else
                            {
                                yield return StartCoroutine(target.DisapearShow());
                                if (!isRetreat)
                                {
                                    if (unit.AblityIds.Contains(11))
                                    {
                                        chase = true;
                                    }
                                }
                            }
                        }
                        else if (hitCount > 0)
                        {
                            //检查附加效果
                            yield return StartCoroutine(CheckHitEffect(weapon, target));
                        }
                    }
                    else
                    {
                        killTroops.Add(target);
                        newExp += unit.GetKillExp(target);
                        yield return StartCoroutine(target.DeadShow());
                        //噬魂
                        if (!isRetreat)
                        {
                            if (unit.AblityIds.Contains(10))
                            {
                                beginEnergy = currentEnergy;
                                currentEnergy = currentEnergy + target.currentEnergy;
                                currentEnergy = Mathf.Clamp(currentEnergy, 0, MaxEnergy);
                                target.currentEnergy = 0;
                                StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(10).name));
                                yield return StartCoroutine(EnergyAnim(beginEnergy, currentEnergy));
                            }
                        }
                        //追击
                        if (!isRetreat)
                        {
                            if (unit.AblityIds.Contains(11))
                            {
                                chase = true;
                            }
                        }
                    }
                }
                //已溃逃
                else if (deadType == 2)
                {
                    if (target.unit.AblityIds.Contains(20))
                    {
                        yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name));
                        //检查附加效果
                        yield return StartCoroutine(CheckHitEffect(weapon, target));
                    }
                    else
                    {
                        yield return StartCoroutine(target.DisapearShow());
                        if (!isRetreat)
                        {
                            if (unit.AblityIds.Contains(11))
                            {
                                chase = true;
                            }
                        }
                    }
                }
                else
                {
                    if (hitCount > 0)
                    {
                        //检查附加效果
                        yield return StartCoroutine(CheckHitEffect(weapon, target));
                    }
                }
                //判断敌方，拒绝排斥
                if (!target.isRetreat && !target.isDestory)
                {
                    // A target still on the field after the hit is pushed off the map: this
                    // includes one kept at 1 power by effect 36, one kept by ability 20, or one
                    // revived by DeadShow. Text 3689 is shown, it leaves through DisapearShow, and
                    // that rout can grant a chase.
                    yield return StartCoroutine(target.TextAnim(3689, 1));
                    yield return StartCoroutine(target.DisapearShow());
                    if (!isRetreat)
                    {
                        if (unit.AblityIds.Contains(11))
                        {
                            chase = true;
                        }
                    }
                }
            }
            //碰到单位
            else if (otherTile.troop != null)
            {
                // Another troop stands behind the target: the target is crushed between them and
                // takes the damage twice, so 30 becomes 60 with hitCount 2. otherDamage keeps the
                // single amount as the base for the troop behind.
                hitCount++;
                int otherDamage = damage;
                damage += otherDamage;
                target.currentPower -= damage;
                if (target.currentPower < 0)
                {
                    target.currentPower = 0;
                }
                RecordSideDamage(damage);
                // The shield name is started without waiting here, and the carapace check receives
                // hitCount 2.
                if (target.Shield != null && target.Shield.id == 46 && !target.EffectListContain(9))
                {
                    StartCoroutine(target.ShowShieldName(target.Shield));
                    yield return StartCoroutine(target.CheckCarapaceBroken(hitCount));
                }
                // The rear troop's power is captured before its damage so its PowerAnim can start
                // from it.
                int otherBeginPow = otherTile.troop.currentPower;
                //混沌防御伤害修改
                double numMulti = 1;
                if (Shield != null && Shield.id == 46 && !EffectListContain(9))
                {
                    numMulti -= Shield.reduceDamage * 0.01;
                    if (EffectListContain(69))
                    {
                        // Effect 69 on an attacker carrying that shield, or effect 63 in the loop
                        // below, sets the rear troop's damage to 0 whatever numMulti ends up as.
                        otherDamage = 0;
                    }
                }
                foreach (TroopEffect te in effectList)
                {
                    //多米诺骨牌链条
                    if (te.effect.id == 26)
                    {
                        numMulti -= 0.30;
                    }
                    //反击伤害+100%
                    if (te.effect.id == 34 && unit.Type == 6)
                    {
                        numMulti += 1;
                    }
                    //免疫反弹
                    if (te.effect.id == 63)
                    {
                        otherDamage = 0;
                    }
                    //反击伤害-70%
                    if (te.effect.id == 75 && unit.Type == 6)
                    {
                        numMulti -= 0.7;
                    }
                }
                // Worked example: base 30, shield reduceDamage 20 and effect 26 give numMulti 1 -
                // 0.2 - 0.3 = 0.5, so the rear troop takes 15. The int cast truncates toward zero.
                otherDamage = (int)(otherDamage * numMulti);
                //反击最多33%
                if (otherTile.troop.unit.Team)
                {
                    // When the rear troop's unit.Team is true its damage is capped near a third of
                    // its MaxPower: with MaxPower 300 the cap is (int)100.2 = 100.
                    if (otherDamage > (int)(otherTile.troop.MaxPower * 0.334))
                    {
                        otherDamage = (int)(otherTile.troop.MaxPower * 0.334);
                    }
                }
                // The rear troop's power is floored at 0; its morale is not changed by this ram.
                otherTile.troop.currentPower -= otherDamage;
                if (otherTile.troop.currentPower < 0)
                {
                    otherTile.troop.currentPower = 0;
                }
                RecordSideDamage(otherDamage);
                //深潜被移除
                if (otherTile.troop.EffectListContain(15))
                {
                    // Effect 15 on the rear troop is removed through RemoveDive once it is struck.
                    yield return StartCoroutine(otherTile.troop.RemoveDive());
                }
                // The rear troop gets its own carapace check for shield id 46 without effect 9,
                // always with a count of 1.
                if (otherTile.troop.Shield != null && otherTile.troop.Shield.id == 46 && !otherTile.troop.EffectListContain(9))
                {
                    StartCoroutine(otherTile.troop.ShowShieldName(otherTile.troop.Shield));
                    yield return StartCoroutine(otherTile.troop.CheckCarapaceBroken(1));
                }
                // BloodSuck, and the damage experience at the end, use the doubled damage dealt to
                // the target, not the rear troop's share.
                if (damage > 0)
                {
                    yield return StartCoroutine(BloodSuck(damage));
                    yield return StartCoroutine(Assassinate(target));
                }
                // The target's hit count, morale and power animations play first, then the rear
                // troop's, which always shows one hit.
                yield return StartCoroutine(target.ShowHitCount(hitCount));
                StartCoroutine(target.MoraleAnim(beginTargetMorale, target.currentMorale));
                yield return StartCoroutine(target.PowerAnim(beginTargetPower, target.currentPower));
                yield return StartCoroutine(target.TeamCheckShow(beginTargetPower));
                yield return StartCoroutine(otherTile.troop.ShowHitCount(1));
                yield return StartCoroutine(otherTile.troop.PowerAnim(otherBeginPow, otherTile.troop.currentPower));
                yield return StartCoroutine(otherTile.troop.TeamCheckShow(otherBeginPow));
                // The target is resolved first with the same block as the other branches, and the
                // rear troop only after it.
                int deadType = target.CheckDead();
                //剔除战斗，撞击者
                if (deadType == 1)
                {
                    if (target.EffectListContain(36))
                    {
                        target.currentPower = 1;
                        yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(36).name));
                        if (target.CheckDead() == 2)
                        {
                            if (target.unit.AblityIds.Contains(20))
                            {
                                yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name));
                                //检查附加效果
                                yield return StartCoroutine(CheckHitEffect(weapon, target));
                            }
                            else
                            {
                                yield return StartCoroutine(target.DisapearShow());
                                if (!isRetreat)
                                {
                                    if (unit.AblityIds.Contains(11))
                                    {
                                        chase = true;
                                    }
                                }
                            }
                        }
                        else if (hitCount > 0)
                        {
                            //检查附加效果
                            yield return StartCoroutine(CheckHitEffect(weapon, target));
                        }
                    }
                    else
                    {
                        killTroops.Add(target);
                        newExp += unit.GetKillExp(target);
                        yield return StartCoroutine(target.DeadShow());
                        //噬魂
                        if (!isRetreat)
                        {
                            if (unit.AblityIds.Contains(10))
                            {
                                beginEnergy = currentEnergy;
                                currentEnergy = currentEnergy + target.currentEnergy;
                                currentEnergy = Mathf.Clamp(currentEnergy, 0, MaxEnergy);
                                target.currentEnergy = 0;
                                StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(10).name));
                                yield return StartCoroutine(EnergyAnim(beginEnergy, currentEnergy));
                            }
                        }
                        //追击
                        if (!isRetreat)
                        {
                            if (unit.AblityIds.Contains(11))
                            {
                                chase = true;
                            }
                        }
                    }
                }
                //已溃逃
                else if (deadType == 2)
                {
                    if (target.unit.AblityIds.Contains(20))
                    {
                        yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name));
                        //检查附加效果
                        yield return StartCoroutine(CheckHitEffect(weapon, target));
                    }
                    else
                    {
                        yield return StartCoroutine(target.DisapearShow());
                        if (!isRetreat)
                        {
                            if (unit.AblityIds.Contains(11))
                            {
                                chase = true;
                            }
                        }
                    }
                }
                else
                {
                    if (hitCount > 0)
                    {
                        //检查附加效果
                        yield return StartCoroutine(CheckHitEffect(weapon, target));
                    }
                }
                //剔除战斗，被撞者
                deadType = otherTile.troop.CheckDead();
                // For the rear troop only a result of 1 is handled: effect 36 keeps it at 1 power,
                // otherwise it is destroyed, counted in killTroops with its kill experience, and
                // can grant a chase. Ability 10 energy absorption is not applied to it.
                if (deadType == 1)
                {
                    if (otherTile.troop.EffectListContain(36))
                    {
                        otherTile.troop.currentPower = 1;
                        yield return StartCoroutine(otherTile.troop.TextAnim(Informations.Instance.GetUnitEffect(36).name));
                    }
                    else
                    {
                        killTroops.Add(otherTile.troop);
                        newExp += unit.GetKillExp(otherTile.troop);
                        yield return StartCoroutine(otherTile.troop.DeadShow());
                        //追击
                        if (!isRetreat)
                        {
                            if (unit.AblityIds.Contains(11))
                            {
                                chase = true;
                            }
                        }
                    }
                }
            }
            //不飘在海上的，碰到暗礁
            else if (!target.unit.AblityIds.Contains(UnitAbility.Sail) && otherTile.isReef)
            {
                // A reef behind a target without the Sail ability acts like a wall: the target
                // takes double damage with hitCount 2, nothing else is damaged, and the target
                // does not move.
                hitCount++;
                int otherDamage = damage;
                damage += otherDamage;
                target.currentPower -= damage;
                if (target.currentPower < 0)
                {
                    target.currentPower = 0;
                }
                RecordSideDamage(damage);
                if (target.Shield != null && target.Shield.id == 46 && !target.EffectListContain(9))
                {
                    StartCoroutine(target.ShowShieldName(target.Shield));
                    yield return StartCoroutine(target.CheckCarapaceBroken(hitCount));
                }
                if (damage > 0)
                {
                    yield return StartCoroutine(BloodSuck(damage));
                    yield return StartCoroutine(Assassinate(target));
                }
                yield return StartCoroutine(target.ShowHitCount(hitCount));
                StartCoroutine(target.MoraleAnim(beginTargetMorale, target.currentMorale));
                yield return StartCoroutine(target.PowerAnim(beginTargetPower, target.currentPower));
                yield return StartCoroutine(target.TeamCheckShow(beginTargetPower));
                // Death handling matches the crash branch for the target, with no rear troop to
                // resolve.
                int deadType = target.CheckDead();
                //剔除战斗，撞击者
                if (deadType == 1)
                {
                    if (target.EffectListContain(36))
                    {
                        target.currentPower = 1;
                        yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(36).name));
                        if (target.CheckDead() == 2)
                        {
                            if (target.unit.AblityIds.Contains(20))
                            {
                                yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name));
                                //检查附加效果
                                yield return StartCoroutine(CheckHitEffect(weapon, target));
                            }
                            else
                            {
                                yield return StartCoroutine(target.DisapearShow());
                                if (!isRetreat)
                                {
                                    if (unit.AblityIds.Contains(11))
                                    {
                                        chase = true;
                                    }
                                }
                            }
                        }
                        else if (hitCount > 0)
                        {
                            //检查附加效果
                            yield return StartCoroutine(CheckHitEffect(weapon, target));
                        }
                    }
                    else
                    {
                        killTroops.Add(target);
                        newExp += unit.GetKillExp(target);
                        yield return StartCoroutine(target.DeadShow());
                        //噬魂
                        if (!isRetreat)
                        {
                            if (unit.AblityIds.Contains(10))
                            {
                                beginEnergy = currentEnergy;
                                currentEnergy = currentEnergy + target.currentEnergy;
                                currentEnergy = Mathf.Clamp(currentEnergy, 0, MaxEnergy);
                                target.currentEnergy = 0;
                                StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(10).name));
                                yield return StartCoroutine(EnergyAnim(beginEnergy, currentEnergy));
                            }
                        }
                        //追击
                        if (!isRetreat)
                        {
                            if (unit.AblityIds.Contains(11))
                            {
                                chase = true;
                            }
                        }
                    }
                }
                //已溃逃
                else if (deadType == 2)
                {
                    if (target.unit.AblityIds.Contains(20))
                    {
                        yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name));
                        //检查附加效果
                        yield return StartCoroutine(CheckHitEffect(weapon, target));
                    }
                    else
                    {
                        yield return StartCoroutine(target.DisapearShow());
                        if (!isRetreat)
                        {
                            if (unit.AblityIds.Contains(11))
                            {
                                chase = true;
                            }
                        }
                    }
                }
                else
                {
                    if (hitCount > 0)
                    {
                        //检查附加效果
                        yield return StartCoroutine(CheckHitEffect(weapon, target));
                    }
                }
            }
            //其他情况
            else
            {
                // In the remaining case the tile behind is on the map, holds no troop and is not a
                // reef that stops this target, so the target takes normal damage and is moved into
                // that tile if it stays on the field.
                target.currentPower -= damage;
                if (target.currentPower < 0)
                {
                    target.currentPower = 0;
                }
                RecordSideDamage(damage);
                if (target.Shield != null && target.Shield.id == 46 && !target.EffectListContain(9))
                {
                    yield return StartCoroutine(target.ShowShieldName(target.Shield));
                    yield return StartCoroutine(target.CheckCarapaceBroken(hitCount));
                }
                if (damage > 0)
                {
                    yield return StartCoroutine(BloodSuck(damage));
                    yield return StartCoroutine(Assassinate(target));
                }
                yield return StartCoroutine(target.ShowHitCount(hitCount));
                yield return StartCoroutine(target.PowerAnim(beginTargetPower, target.currentPower));
                yield return StartCoroutine(target.TeamCheckShow(beginTargetPower));
                // The same death handling runs before the move, so a destroyed or routed target
                // never reaches the tile behind.
                int deadType = target.CheckDead();
                //剔除战斗
                if (deadType == 1)
                {
                    if (target.EffectListContain(36))
                    {
                        target.currentPower = 1;
                        yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(36).name));
                        if (target.CheckDead() == 2)
                        {
                            if (target.unit.AblityIds.Contains(20))
                            {
                                yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name));
                                //检查附加效果
                                yield return StartCoroutine(CheckHitEffect(weapon, target));
                            }
                            else
                            {
                                yield return StartCoroutine(target.DisapearShow());
                                if (!isRetreat)
                                {
                                    if (unit.AblityIds.Contains(11))
                                    {
                                        chase = true;
                                    }
                                }
                            }
                        }
                        else if (hitCount > 0)
                        {
                            //检查附加效果
                            yield return StartCoroutine(CheckHitEffect(weapon, target));
                        }
                    }
                    else
                    {
                        killTroops.Add(target);
                        newExp += unit.GetKillExp(target);
                        yield return StartCoroutine(target.DeadShow());
                        //噬魂
                        if (!isRetreat)
                        {
                            if (unit.AblityIds.Contains(10))
                            {
                                beginEnergy = currentEnergy;
                                currentEnergy = currentEnergy + target.currentEnergy;
                                currentEnergy = Mathf.Clamp(currentEnergy, 0, MaxEnergy);
                                target.currentEnergy = 0;
                                StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(10).name));
                                yield return StartCoroutine(EnergyAnim(beginEnergy, currentEnergy));
                            }
                        }
                        //追击
                        if (!isRetreat)
                        {
                            if (unit.AblityIds.Contains(11))
                            {
                                chase = true;
                            }
                        }
                    }
                }
                //已溃逃
                else if (deadType == 2)
                {
                    if (target.unit.AblityIds.Contains(20))
                    {
                        yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name));
                        //检查附加效果
                        yield return StartCoroutine(CheckHitEffect(weapon, target));
                    }
                    else
                    {
                        yield return StartCoroutine(target.DisapearShow());
                        if (!isRetreat)
                        {
                            if (unit.AblityIds.Contains(11))
                            {
                                chase = true;
                            }
                        }
                    }
                }
                else
                {
                    if (hitCount > 0)
                    {
                        //检查附加效果
                        yield return StartCoroutine(CheckHitEffect(weapon, target));
                    }
                }
                // Only a target still on the field moves. Its old tile is cleared before point
                // changes, because GetTile(target.point) would read the new position afterwards,
                // and the new tile then takes the target.
                if (!target.isDestory && !target.isRetreat)
                {
                    battleCtrl.GetTile(target.point).troop = null;
                    target.point = otherPoint;
                    battleCtrl.GetTile(otherPoint).troop = target;
                    yield return StartCoroutine(target.ShowDirect());
                    // After the move, every enemy of the target on the four orthogonal neighbours
                    // that has effect 15 loses it through RemoveDive, each started without
                    // waiting; neighbours off the map are skipped by CheckPoint.
                    Point[] near = new Point[] { otherPoint.Up, otherPoint.Down, otherPoint.Left, otherPoint.Right};
                    for(int i = 0; i < 4; i++)
                    {
                        if (battleCtrl.CheckPoint(near[i]))
                        {
                            MapTile newTile = battleCtrl.GetTile(near[i]);
                            if(newTile.troop != null && target.CheckEnemy(newTile.troop) && newTile.troop.EffectListContain(15))
                            {
                                StartCoroutine(newTile.troop.RemoveDive());
                            }
                        }
                    }
                    // CheckEnemyVisible runs only after the target holds its new point.
                    target.CheckEnemyVisible();
                }
            }
        }
        // All follow-up for the attacker is skipped if it retreated during the ram. Otherwise
        // damage experience is added to the kill experience, level-up and weapon fault are checked
        // for the slot used, and then the turn either continues or ends.
        if (!isRetreat)
        {
            //增加经验
            newExp += unit.GetDamageExp(damage);
            //升级检测
            yield return StartCoroutine(CheckLevelUp(newExp));
            //武器故障删除
            yield return StartCoroutine(CheckWeaponFault(weaponOrder));
            //追击
            if (chase)
            {
                // On a chase ActionOver(false) is called, the chase marker and the ability 11 name
                // are shown, and ReActive lets the troop act again.
                ActionOver(false);
                //追击标识
                StartCoroutine(IReactShow());
                yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(11).name));
                ReActive();
            }
            else if (!actionOver)
            {
                // Without a chase the action is closed with ActionOver(true), unless actionOver is
                // already set.
                ActionOver(true);
            }
        }

    }

    /// <summary>
    /// 检测死亡类型，1为剔除，2为逃跑
    /// </summary>
    public int CheckDead()
    {
        // Power is tested first, so a troop with both power and morale at 0 returns 1 and is
        // removed rather than routed. Values below 0 count as well.
        if (currentPower <= 0)
        {
            return 1;
        }
        else if (currentMorale <= 0)
        {
            return 2;

        }
        // 0 means the troop stays; AttackRam branches on exactly 1 and 2.
        return 0;
    }

    /// <summary>
    /// 根据上下位置关系调整图片渲染层级
    /// </summary>
    public void SortingOrder()
    {
        // Each of the GetNumber() sprites gets 4 * (x - y) - i: a troop at (5,2) with three
        // sprites gets 12, 11 and 10. Larger x - y draws on top, and the step of 4 keeps up to
        // four sprites per troop from sharing an order with the next diagonal.
        int number = GetNumber();
        for (int i = 0; i < number; i++)
        {
            unitSprites[i].GetComponent<SpriteRenderer>().sortingOrder = 4 * (point.x - point.y) - i;
        }
    }

    /// <summary>
    /// 地图出生显示
    /// </summary>
    public void BornShow()
    {
        // TroopBornShow is started without waiting, so the caller continues while the spawn effect
        // plays.
        StartCoroutine(TroopBornShow());
    }

    /// <summary>
    /// 出生显示
    /// </summary>
    /// <returns></returns>
    IEnumerator TroopBornShow()
    {
        MapTile beginTile = battleCtrl.GetTile(point);
        // The spawn effect runs only on a discovered tile; on an undiscovered tile nothing changes
        // and the sprites keep whatever enabled state they had.
        if (beginTile.discover)
        {
            int number = GetNumber();
            for (int i = 0; i < number; i++)
            {
                // Sprites and canvas are hidden while the effect plays and enabled again after 0.4
                // seconds; DeadShow relies on this to show a revived flagship whose sprites it
                // hid.
                unitSprites[i].GetComponent<SpriteRenderer>().enabled = false;
            }
            canvas.enabled = false;
            SoundController.Instance.PlaySound("Effect/Map/born");
            // The effect is parented without keeping its world position, placed 0.2 above the
            // troop's origin, and after the troop reappears it is handed to SetDestroy's IEnd with
            // 0.3.
            GameObject go = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/bornEffect") as GameObject);
            go.transform.SetParent(transform, false);
            go.transform.localPosition = new Vector3(0, 0.2f, 0);
            go.GetComponentInChildren<Animator>().enabled = true;
            yield return new WaitForSeconds(0.4f); ;
            for (int i = 0; i < number; i++)
            {
                unitSprites[i].GetComponent<SpriteRenderer>().enabled = true;
            }
            canvas.enabled = true;
            SetDestroy setDes = go.AddComponent<SetDestroy>();
            StartCoroutine(setDes.IEnd(0.3f));
        }
    }

    /// <summary>
    /// 是否死亡显示
    /// </summary>
    /// <returns></returns>
    public IEnumerator DeadShow()
    {
        //自爆复苏
        if (unit.Commander != null && unit.Commander.talent == 77 && unit.flagShip && !EffectListContain(22))
        {
            // Commander talent 77 on a flagship revives it once: effect 22 is added first, and
            // while that effect is present this branch is skipped on any later death.
            yield return StartCoroutine(AddEffect(new TroopEffect(22, 99)));
            MapTile tile = battleCtrl.GetTile(point);
            // The explosion and the hiding of sprites happen only on a discovered tile, the same
            // condition under which TroopBornShow enables them again.
            if (tile.discover)
            {
                GameObject go = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/blustEffect") as GameObject);
                go.transform.SetParent(transform, false);
                go.GetComponentInChildren<Animator>().enabled = true;
                go.GetComponentInChildren<Animator>().Play("unitBlustP");
                go.transform.localPosition = new Vector3(0, 0.2f, 0);
                SoundController.Instance.PlaySound("Effect/Map/blust");
                yield return new WaitForSeconds(0.1f);
                int number = GetNumber();
                for (int i = 0; i < number; i++)
                {
                    unitSprites[i].GetComponent<SpriteRenderer>().enabled = false;
                }
                SetDestroy setDes = go.AddComponent<SetDestroy>();
                StartCoroutine(setDes.IEnd(0.4f));
            }
            //主角对话
            yield return StartCoroutine(battleCtrl.dialogueCtrl.TalkShort(unit.Commander.id, LanguageCollect.Instance.GetMenuName(3472), true));
            //主角舰重生
            currentPower = MaxPower;
            // Power, energy and morale are all refilled to their maximums; the troop keeps its
            // tile and neither isDestory nor isRetreat is set.
            currentEnergy = MaxEnergy;
            currentMorale = MaxMorale;
            yield return StartCoroutine(TroopBornShow());
        }
        else
        {
            //旗舰死亡
            if (unit.flagShip)
            {
                // A flagship's fall line is spoken before any state changes.
                yield return StartCoroutine(battleCtrl.FlagShipFallSpeak(side));
            }
            // The tile is cleared only when point lies on the map; isDestory then marks the troop
            // gone and AddDestroyTp receives this side and DestroyExp.
            if (battleCtrl.CheckPoint(point))
            {
                battleCtrl.GetTile(point).troop = null;
            }
            isDestory = true;
            battleCtrl.AddDestroyTp(side, DestroyExp);
            // The flag and level displays are hidden before the explosion plays.
            flagUnit.SetActive(false);
            level.gameObject.SetActive(false);
            yield return StartCoroutine(TroopDeadShow());
        }
    }

    /// <summary>
    /// Plays the explosion on a discovered tile, with clip unitBlust for Machine organisms and
    /// unitBlustP for any other, hides the sprites after 0.1 seconds, then runs FlagShipFall for a
    /// flagship and hands the troop's own game object to SetDestroy.
    /// </summary>
    IEnumerator TroopDeadShow()
    {
        MapTile tile = battleCtrl.GetTile(point);
        if (tile.discover)
        {
            GameObject go = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/blustEffect") as GameObject);
            go.transform.SetParent(transform, false);
            go.GetComponentInChildren<Animator>().enabled = true;
            if (unit.Organism == Organism.Machine)
            {
                go.GetComponentInChildren<Animator>().Play("unitBlust");
            }
            else
            {
                go.GetComponentInChildren<Animator>().Play("unitBlustP");
            }
            go.transform.localPosition = new Vector3(0, 0.2f, 0);
            SoundController.Instance.PlaySound("Effect/Map/blust");
            yield return new WaitForSeconds(0.1f);
            int number = GetNumber();
            for (int i = 0; i < number; i++)
            {
                unitSprites[i].GetComponent<SpriteRenderer>().enabled = false;
            }
            SetDestroy setDes = go.AddComponent<SetDestroy>();
            StartCoroutine(setDes.IEnd(0.4f));
        }
        if (unit.flagShip)
        {
            //旗舰死亡
            yield return StartCoroutine(battleCtrl.FlagShipFall(side));
        }
        // SetDestroy is added to the troop itself only after FlagShipFall has been awaited, so the
        // flagship handling completes while this object still exists.
        SetDestroy setDelete = gameObject.AddComponent<SetDestroy>();
        StartCoroutine(setDelete.IEnd(0.2f));
    }

    /// <summary>
    /// Routs the troop: like DeadShow's removal path it speaks a flagship line, clears the tile and
    /// hides flag and level, but sets isRetreat instead of isDestory and does not call
    /// AddDestroyTp.
    /// </summary>
    public IEnumerator DisapearShow()
    {
        if (unit.flagShip)
        {
            yield return StartCoroutine(battleCtrl.FlagShipFallSpeak(side));
        }
        if (battleCtrl.CheckPoint(point))
        {
            battleCtrl.GetTile(point).troop = null;
        }
        // isRetreat is set before the fade, so checks in AttackRam that run after this call
        // already see the troop as gone.
        isRetreat = true;
        flagUnit.SetActive(false);
        level.gameObject.SetActive(false);
        yield return StartCoroutine(TroopDisapearShow());
    }

    /// <summary>
    /// 指挥官溃逃时的处理
    /// </summary>
    /// <returns></returns>
    IEnumerator TroopDisapearShow()
    {
        MapTile tile = battleCtrl.GetTile(point);
        if (tile.discover)
        {
            SoundController.Instance.PlaySound("Effect/Map/disappear");
            int number = GetNumber();
            // Text 632 is started without waiting so it plays during the fade.
            StartCoroutine(TextAnim(632, 1));
            // Alpha steps from 0.9 down to 0.0 in ten steps with 0.1 seconds between them, about
            // one second in all; only alpha changes, the colour is kept.
            for (int i = 9; i >= 0; i--)
            {
                float newAlpha = i * 0.1f;
                for (int j = 0; j < number; j++)
                {
                    Color m = unitSprites[j].GetComponent<SpriteRenderer>().color;
                    unitSprites[j].GetComponent<SpriteRenderer>().color = new Color(m.r, m.g, m.b, newAlpha);
                }
                yield return new WaitForSeconds(0.1f);
            }
        }
        // As in TroopDeadShow, FlagShipFall is awaited for a flagship before the troop's own game
        // object is handed to SetDestroy with 0.2.
        if (unit.flagShip)
        {
            yield return StartCoroutine(battleCtrl.FlagShipFall(side));
        }
        SetDestroy setDelete = gameObject.AddComponent<SetDestroy>();
        StartCoroutine(setDelete.IEnd(0.2f));
    }

    /// <summary>
    /// Ends the action with ActionOver(false) and, only when energy is below MaxEnergy, starts
    /// ChangeEn with 0.02 without waiting for it.
    /// </summary>
    public void Rest()
    {
        ActionOver(false);
        if (currentEnergy < MaxEnergy)
            StartCoroutine(ChangeEn(0.02));
    }
}
