/*
 * Resolves one weapon attack by this troop on a target as a chain of Unity coroutines. Each step
 * yields, so its animation finishes before the next state change. The steps are: spend energy,
 * count the landed hits from the per-mechanism list, break a carapace shield, then either drain
 * energy (weapon ability 5) or apply morale loss and power damage, resolve death, and finally
 * grant experience and decide whether the unit chases. AttackNormal rolls dodges, uses facing for
 * morale and takes a counter flag. Ambush first leaves dive, always uses the back-hit morale value
 * and passes an extra flag to GetDamage. Both read and write the current energy, power and morale
 * of both troops, plus killTroops and actionOver, and both check isRetreat.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Troop : MonoBehaviour {
    //战斗相关
    /// <summary>
    /// 正常攻击
    /// </summary>
    /// <param name="target"></param>
    /// <param name="weaponOrder"></param>
    /// <param name="isDodge"></param>
    /// <param name="counter"></param>
    /// <param name="hitCounts">可能存在的指向性武器判定列表</param>
    /// <returns></returns>
    public IEnumerator AttackNormal(Troop target, int weaponOrder, bool isDodge, bool counter, List<int> hitCounts)
    {
        // Collects kill experience and damage experience; it is only granted at the end, and only
        // when the unit is not retreating.
        int newExp = 0;
        // Set when the target is killed or vanishes and this unit has ability 11; at the end it
        // gives the unit another action instead of ending its turn.
        bool chase = false;
        // Energy is captured before the cost is paid so EnergyAnim can animate from the old value
        // to the new one.
        int beginEn = currentEnergy;
        Weapon weapon = Weapons[weaponOrder];
        currentEnergy -= weapon.Energy; //能量消耗
        // Not awaited, so the weapon name shows while the energy animation plays.
        StartCoroutine(ShowWeaponName(weapon));//炮械命名显示
        yield return StartCoroutine(EnergyAnim(beginEn, currentEnergy));//能量变化显示
        #region 指向性机制
        // The two flags below are set in an if/else on damageType, so at most one can be true and
        // at most one kind of roll happens per entry.
        bool disComing = false;
        bool railPunishment = false;
        if (weapon.ability.damageType == 1)//动能武器
        {
            if (target.unit.AblityIds.Contains(9))//单位是重型轨道金属,动能武器减伤
            {
                railPunishment = true;
            }
        }
        else if (weapon.ability.damageType == 4)//武器是不间断光束
        {
            if (target.unit.AblityIds.Contains(13))//单位是快速机动车辆，有几率躲开不间断光束
            {
                disComing = true;
            }
        }
        // hitCounts is changed in place, and IPointWeaponShow then gets the changed list. Each
        // entry equal to 1 either becomes 2 (beam dodged) or 3 (kinetic penalty), or is counted as
        // a hit. Entries with other values are skipped. Example: [1,1,0] with disComing, rolls 30
        // then 70, gives [2,1,0] and hitNum 1.
        int hitCount = hitCounts.Count;//目标单位有多少个指向性机制。
        int hitNum = 0;//额外机制躲开的个数
        for(int i = 0; i < hitCount; i++)
        {
            if (hitCounts[i] == 1)//若该指向性机制是被允许出现
            {
                // Each roll of Random.Range(0,100) succeeds with a 50% chance.
                if (disComing &&UnityEngine.Random.Range(0, 100) < 50)
                {//单位可以躲开不间断光束且判定成功
                    hitCounts[i] = 2;
                }
                else if (railPunishment && UnityEngine.Random.Range(0, 100) < 50)
                {//单位可以惩罚动能武器且判定也成功
                    hitCounts[i] = 3;
                }
                else
                {
                    hitNum++;
                }
            }
        }
        #endregion
        yield return StartCoroutine(IPointWeaponShow(target, weaponOrder,isDodge,hitCounts));//备命中武器显示
        yield return StartCoroutine(target.ShowHitCount(hitNum));//指向性机制命中数显示
        // These values are taken before any change so the later animations start from the
        // pre-attack values.
        int beginTargetPower = target.currentPower;//命中单位得到当前装甲值
        int beginTargetEnergy = target.currentEnergy;//命中单位能量值
        int beginTargetMorale = target.currentMorale;//命中单位当前的士气值
        // Damage per hit times the hits that landed, so zero hits means zero damage. Example:
        // GetDamage returns 12 and hitNum is 3, so damage is 36. It is computed before the
        // carapace break below, so that break does not change this attack's damage value.
        int damage = GetDamage(target, weapon, null, counter) * hitNum;//得到总伤害
        #region 装甲破甲
        if (hitNum>0 && target.Shield!=null)
        {
            // Only shield 46 that does not yet have effect 9 is checked; the landed hit count is
            // passed along.
            if(target.Shield.id == 46 && !(target.EffectListContain(9)))
            {//单位有碳氢涂层且未被破甲
                StartCoroutine(target.ShowShieldName(target.Shield));//护盾命名显示
                yield return StartCoroutine(target.CheckCarapaceBroken(hitNum));//碳氢涂层破甲
            }
        }
        #endregion
        // With weapon ability 5 the damage drains the target's energy instead of power, and only
        // for machines. This branch has no morale change, no damage record and no death check, and
        // CheckHitEffect runs even when hitNum is 0.
        if (weapon.ability.id == 5)//五号机的神之眼是几率致盲
        {
            if (target.unit.Organism == Organism.Machine)//非有机生物
            {
                target.currentEnergy -= damage;
                if (target.currentEnergy < 0)
                    target.currentEnergy = 0;//致盲【-能量】
                yield return StartCoroutine(target.EnergyAnim(beginTargetEnergy, target.currentEnergy));//致盲能量变化
            }
            else
            {
                yield return StartCoroutine(target.TextAnim(338, 0));//没有作用
            }
            yield return StartCoroutine(CheckHitEffect(weapon,target));
        }
        else//正常伤害
        {
            // Any available policy with effectType 10 in the target's faction cancels facing-based
            // morale loss; the scan runs from the end and stops at the first match.
            bool moraleEffect = true;
            List<Policy> policys = Informations.Instance.GetFaction(target.unit.Faction).GetAvailablePolicys();
            if (policys.Count>0)
            {
                for (int i = policys.Count-1; i >=0; i--)
                {
                    if (policys[i].effectType==10)
                    {
                        moraleEffect = false;
                        break;
                    }
                }
            }
            // Back hits subtract backHitMorale and side hits subtract sideHitMorale; any other
            // facing leaves morale unchanged. A target with ability 18 shows that ability's name
            // instead of losing morale.
            if (this.GetFacing(target)== Facings.Back)
            {
                if (!moraleEffect)//无视士气效果
                {
                    yield return StartCoroutine(target.TextAnim(2587, 0));
                }
                else
                {
                    if (target.unit.AblityIds.Contains(18))//钛铜
                    {
                        yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(18).name, 0));
                    }
                    else
                    {
                        // Morale is clamped at 0.
                        target.currentMorale -= Informations.backHitMorale;
                        if (target.currentMorale <= 0)
                            target.currentMorale = 0;
                        yield return StartCoroutine(target.TextAnim(551, 1));//背部击中士气降低
                    }
                }
            }
            else if (this.GetFacing(target)== Facings.Side)
            {
                if (!moraleEffect)//无视士气效果
                {
                    yield return StartCoroutine(target.TextAnim(2587, 0));
                }
                else
                {
                    if (target.unit.AblityIds.Contains(18))//钛铜
                    {
                        yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(18).name, 0));
                    }
                    else
                    {
                        target.currentMorale -= Informations.sideHitMorale;
                        if (target.currentMorale <= 0)
                            target.currentMorale = 0;
                        yield return StartCoroutine(target.TextAnim(550, 1));//侧面击中士气降低
                    }
                }
            }
            // Power is clamped at 0, and RecordSideDamage gets the full computed damage, not the
            // power actually removed.
            target.currentPower -= damage;//扣血
            if (target.currentPower < 0)
                target.currentPower = 0;
            RecordSideDamage(damage);
            // Lifesteal and assassination run only on positive damage, and before the power
            // animation.
            if (damage > 0)
            {
                yield return StartCoroutine(BloodSuck(damage));//吸血机制
                yield return StartCoroutine(Assassinate(target));//暗杀机制
            }
            // Not awaited, so morale and power animate together.
            StartCoroutine(target.MoraleAnim(beginTargetMorale, target.currentMorale));//士气变化
            yield return StartCoroutine(target.PowerAnim(beginTargetPower, target.currentPower));//扣血数值变化
            yield return StartCoroutine(target.TeamCheckShow(beginTargetPower));
            #region 死亡判定
            // 1 and 2 are handled below; any other result only applies hit effects, and only if
            // something hit.
            int ip = target.CheckDead();//检查死亡情况
            if (ip==1)//单位死亡或被打残
            {
                // Effect 36 keeps the target alive at 1 power and checks again. No kill is
                // recorded on this path, even when the target then vanishes.
                if (target.EffectListContain(36))//武器系统残留
                {
                    target.currentPower = 1;//保留1点生命
                    yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(36).name, 0));//重度受伤但武器系统残存
                    int ip2 = target.CheckDead();
                    if (ip2 == 2)
                    {
                        if (target.unit.AblityIds.Contains(20))//特殊结构选择不死亡惩罚
                        {
                            yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));//特殊构造!
                            yield return StartCoroutine(CheckHitEffect(weapon, target));
                        }
                        else
                        {
                            yield return StartCoroutine(target.DisapearShow());//消失
                            if (!isRetreat && unit.AblityIds.Contains(11))//若单位拥有快速机制则追击
                            {
                                chase = true;
                            }
                        }
                    }
                    else if (hitNum > 0)
                    {
                        yield return StartCoroutine(CheckHitEffect(weapon, target));
                    }
                }
                else
                {
                    // A real kill adds the target to killTroops, adds kill experience and plays
                    // the death.
                    killTroops.Add(target);
                    newExp += unit.GetKillExp(target);
                    yield return StartCoroutine(target.DeadShow());//死亡
                    // Ability 10 absorbs the target's leftover energy, clamped to MaxEnergy.
                    // Example: 30 own plus 50 leftover with MaxEnergy 60 gives 60, and the
                    // target's energy becomes 0.
                    if (!isRetreat &&unit.AblityIds.Contains(10))//需要能量再生
                    {
                        beginEn = currentEnergy;
                        currentEnergy = Mathf.Clamp(currentEnergy + target.currentEnergy, 0, MaxEnergy);//获得残余能量
                        target.currentEnergy = 0;//目标单位残余能量归零
                        StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(10).name, 0));//能量提取反应炉
                        yield return StartCoroutine(EnergyAnim(beginEn, currentEnergy));
                    }
                    if (!isRetreat && unit.AblityIds.Contains(11))//若有快速机制则追击
                    {
                        chase = true;
                    }
                }
            }
            else if (ip==2)//当前单位已被破坏(但残余能量可暴走)消失
            {
                // Ability 20 keeps the target in play and applies hit effects. Otherwise it
                // disappears with no kill experience.
                if (target.unit.AblityIds.Contains(20))//特殊构造不死亡反应炉不暴走
                {
                    yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));//特殊构造!
                    yield return StartCoroutine(CheckHitEffect(weapon, target));
                }
                else
                {
                    yield return StartCoroutine(target.DisapearShow());//消失
                    if (!isRetreat && unit.AblityIds.Contains(11))//若有快速机制则追击
                    {
                        chase = true;
                    }
                }
            }
            else if (hitNum > 0)
            {
                yield return StartCoroutine(CheckHitEffect(weapon, target));
            }
            #endregion
        }
        // A retreating unit gains no experience, skips the level and fault checks, and its turn
        // state is left unchanged.
        if (!isRetreat)
        {
            // Damage experience is added even when weapon ability 5 drained energy instead of
            // power.
            newExp += unit.GetDamageExp(damage);
            yield return StartCoroutine(CheckLevelUp(newExp));
            yield return StartCoroutine(CheckWeaponFault(weaponOrder));//武器可能出现故障
            // A counterattack never ends or restarts the attacker's own turn.
            if (!counter)
            {//若非反击状态
                if (chase)
                {
                    // Chasing ends the action without finishing the turn, then ReActive lets the
                    // unit act again; IReactShow runs alongside the ability name text.
                    ActionOver(false);
                    StartCoroutine(IReactShow());
                    yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(11).name, 0));//追击机制
                    ReActive();
                }
                else if (!actionOver)
                {
                    // The turn is ended only if it is not already over.
                    ActionOver(true);
                }
            }
        }
    }
    /// <summary>
    /// 攻击附近目标(电子干扰)
    /// </summary>
    /// <param name="target"></param>
    /// <param name="weaponOrder"></param>
    /// <param name="hitCounts">可能存在的指向性武器判定列表</param>
    /// <returns></returns>
    public IEnumerator Ambush(Troop target, int weaponOrder, List<int> hitCounts)
    {
        // Same roles as in AttackNormal: experience collected for the end, the chase flag, and
        // energy captured before the cost.
        int newExp = 0;
        bool chase = false;
        int beginEn = currentEnergy;
        // Leaving the dive state (effect 15) happens before the energy cost and any display.
        if (EffectListContain(15))
        {//单位是否是下潜状态
            yield return StartCoroutine(RemoveDive());//取消下潜状态
        }
        Weapon weapon = Weapons[weaponOrder];
        currentEnergy -= weapon.Energy;
        // Text 552 is shown on the target before the weapon name.
        yield return StartCoroutine(target.TextAnim(552, 0));
        StartCoroutine(ShowWeaponName(weapon));//炮械命名显示
        yield return StartCoroutine(EnergyAnim(beginEn, currentEnergy));//能量变化显示
        int beginTargetPower = target.currentPower;

        int beginTargetEnergy = target.currentEnergy;
        int beginTargetMorale = target.currentMorale;
        // The target display runs with isDodge false. Hits are then counted only as entries equal
        // to 1; there are no dodge or kinetic rolls here.
        yield return StartCoroutine(IPointWeaponShow(target, weaponOrder, false, hitCounts));//命中武器显示
        //得到命中数目
        int hitCount = 0;
        for(int i = hitCounts.Count - 1; i >= 0; i--)
        {
            if (hitCounts[i] == 1)
            {
                hitCount ++;
            }
        }
        yield return StartCoroutine(target.ShowHitCount(hitCount));//指向性机制命中数显示
        // Never a counterattack, and the extra true argument is passed to GetDamage.
        int damage = GetDamage(target, weapon, null, false, true) * hitCount;
        #region 靶标护盾破裂
        // Same carapace check as in AttackNormal, using the ambush hit count.
        if (hitCount>0 && target.Shield!=null)
        {
            if (target.Shield.id == 46 && !target.EffectListContain(9))
            {//单位有碳氢涂层且未被破甲
                StartCoroutine(target.ShowShieldName(target.Shield));//护盾命名显示
                yield return StartCoroutine(target.CheckCarapaceBroken(hitCount));//碳氢涂层破甲
            }
        }
        #endregion
        //有动摇效果
        bool moraleEffect = true;
        // The same policy scan decides whether morale is lost at all.
        List<Policy> policys = Informations.Instance.GetFaction(target.unit.Faction).GetAvailablePolicys();
        if (policys.Count > 0)
        {
            for (int i = policys.Count - 1; i >= 0; i--)
            {
                if (policys[i].effectType == 10)
                {
                    moraleEffect = false;
                    break;
                }
            }
        }
        // When allowed, morale always drops by backHitMorale whatever the facing, and ability 18
        // is not checked. This happens before the weapon branch, so an energy-draining attack also
        // lowers morale, although only the damage branch plays MoraleAnim.
        if (moraleEffect)
        {
            target.currentMorale -= Informations.backHitMorale;
            if (target.currentMorale <= 0)
                target.currentMorale = 0;
        }
        else
        {//无视士气效果
            yield return StartCoroutine(target.TextAnim(2587, 0));
        }
        // Same energy drain for machines as in AttackNormal; there is no power damage or death
        // check.
        if (weapon.ability.id == 5)//五号机的神之眼
        {
            if (target.unit.Organism == Organism.Machine)//非有机生物
            {
                target.currentEnergy -= damage;
                if (target.currentEnergy < 0)
                    target.currentEnergy = 0;//致盲【-能量】
                yield return StartCoroutine(target.EnergyAnim(beginTargetEnergy, target.currentEnergy));
            }
            else
            {
                yield return StartCoroutine(target.TextAnim(338, 0));//没有作用
            }
            yield return StartCoroutine(CheckHitEffect(weapon, target));
        }
        else
        {
            // Power damage follows the same order as in AttackNormal: clamp, record, lifesteal and
            // assassination, animations, then the death check.
            target.currentPower -= damage;//扣血
            if (target.currentPower <= 0)
                target.currentPower = 0;
            RecordSideDamage(damage);
            if (damage > 0)
            {
                yield return StartCoroutine(BloodSuck(damage));//吸血机制
                yield return StartCoroutine(Assassinate(target));//暗杀机制
            }
            StartCoroutine(target.MoraleAnim(beginTargetMorale, target.currentMorale));//士气变化
            yield return StartCoroutine(target.PowerAnim(beginTargetPower, target.currentPower));//扣血数值变化
            yield return StartCoroutine(target.TeamCheckShow(beginTargetPower));
            #region 死亡判定
            // Death handling matches AttackNormal: effect 36 keeps 1 power, a kill updates
            // killTroops, experience and the ability 10 energy gain, and ability 20 prevents
            // disappearing.
            int ip = target.CheckDead();
            if (ip == 1)//单位死亡或被打残
            {
                if (target.EffectListContain(36))//武器系统残留
                {
                    target.currentPower = 1;//保留1点生命
                    yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(36).name, 0));//重度受伤但武器系统残存
                    int ip2 = target.CheckDead();
                    if (ip2 == 2)
                    {
                        if (target.unit.AblityIds.Contains(20))//特殊结构选择不死亡惩罚
                        {
                            yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));//特殊构造!
                            yield return StartCoroutine(CheckHitEffect(weapon, target));
                        }
                        else
                        {
                            yield return StartCoroutine(target.DisapearShow());//消失
                            if (!isRetreat && unit.AblityIds.Contains(11))//若单位拥有快速机制则追击
                            {
                                chase = true;
                            }
                        }
                    }
                    else if (hitCount > 0)
                    {
                        yield return StartCoroutine(CheckHitEffect(weapon, target));
                    }
                }
                else
                {
                    killTroops.Add(target);//击杀单位列表增加
                    newExp += unit.GetKillExp(target);
                    yield return StartCoroutine(target.DeadShow());//死亡
                    if (!isRetreat && unit.AblityIds.Contains(10))//需要能量再生
                    {
                        beginEn = currentEnergy;
                        currentEnergy = Mathf.Clamp(currentEnergy + target.currentEnergy, 0, MaxEnergy);//获得残余能量
                        target.currentEnergy = 0;//目标单位残余能量归零
                        StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(10).name, 0));//能量提取反应炉
                        yield return StartCoroutine(EnergyAnim(beginEn, currentEnergy));
                    }
                    if (!isRetreat && unit.AblityIds.Contains(11))//若有快速机制则追击
                    {
                        chase = true;
                    }
                }
            }
            else if (ip == 2)//当前单位已被破坏(但残余能量可暴走)消失
            {
                if (target.unit.AblityIds.Contains(20))//特殊构造不死亡反应炉不暴走
                {
                    yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));//特殊构造!
                    yield return StartCoroutine(CheckHitEffect(weapon, target));
                }
                else
                {
                    yield return StartCoroutine(target.DisapearShow());//消失
                    if (!isRetreat && unit.AblityIds.Contains(11))//若有快速机制则追击
                    {
                        chase = true;
                    }
                }
            }
            else if (hitCount > 0)
            {
                yield return StartCoroutine(CheckHitEffect(weapon, target));
            }
            #endregion
        }
        // With no counter flag, the chase-or-end-turn choice is made on every ambush where the
        // unit is not retreating.
        if (!isRetreat)
        {
            newExp += unit.GetDamageExp(damage);
            yield return StartCoroutine(CheckLevelUp(newExp));
            yield return StartCoroutine(CheckWeaponFault(weaponOrder));//武器可能出现故障
            // The chase re-activates the unit; otherwise the turn ends if it is not already over.
            if (chase)
            {
                ActionOver(false);
                StartCoroutine(IReactShow());
                yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(11).name, 0));//追击机制
                ReActive();
            }
            else if (!actionOver)
            {
                ActionOver(true);
            }
        }
    }
}
