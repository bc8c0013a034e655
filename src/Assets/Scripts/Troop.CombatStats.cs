/*
 * Works out a battle troop's live combat values and applies its changes at the start of each turn.
 * SetTroop fills the current power, energy, morale, move and shield values from the unit. The
 * Max*, Agile, Side and Faction getters recompute on every read from the unit, the troop's
 * effectList, the faction's available policies and the commander. GetDamage builds a multiplier
 * from those sources, applies it to the weapon's base damage and caps the result. CheckHit
 * subtracts the target's DodgeAdd from the weapon's hit and clamps the result. TurnCheck runs tile
 * recovery, ability repairs and damage-over-time effects, then the death checks, while ChangePow,
 * ChangeEn and ChangeMo apply outside changes clamped to the current maximums.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class Troop : MonoBehaviour
{
    //初始化
    public void SetTroop(Unit setUnit, Sides setSide)
    {
        // unit and side are assigned first because the MaxMorale and MaxMove reads below go
        // through unit, Faction and effectList, so effectList must already exist when this is
        // called.
        unit = setUnit;
        side = setSide;
        currentPower = unit.power;
        currentEnergy = unit.energy;
        currentMorale = MaxMorale;
        currentMove = MaxMove;
        // Fresh lists discard kills and sprites left from any earlier use of this troop object.
        killTroops = new List<Troop>();
        unitSprites = new List<TroopSpriteController>();
        // Shield durability is only seeded when the unit has a shield; otherwise
        // currentShieldDurability keeps whatever value it already had.
        if (Shield != null)
        {
            currentShieldDurability = Shield.shieldDurability;
        }
        
        // Removes leftover icons and texts. Unity's Destroy takes effect at the end of the frame,
        // so childCount and GetChild(i) still see every child while the loop runs.
        for (int i = ablityPanel.childCount - 1; i >= 0; i--)
        {
            Destroy(ablityPanel.GetChild(i).gameObject);
        }
        for (int i = textPanel.childCount - 1; i >= 0; i--)
        {
            Destroy(textPanel.GetChild(i).gameObject);
        }
        reload = false;
    }

    //显示基本数据
    public string Name
    {
        get
        {
            return unit.Name;
        }
    }
    public int MaxPower
    {
        get
        {
            return unit.PowerMax;
        }
    }
    public int MaxEnergy
    {
        get
        {
            return unit.EnergyMax;
        }
    }
    public int MaxMorale
    {
        get
        {
            // Effect 20 is tested before effect 19 in an else-if, so a troop with both loses only
            // 50, not 80.
            int m = Informations.baseMorale;
            if (EffectListContain(20))
            {
                m -= 50;
            }
            else if (EffectListContain(19))
            {
                m -= 30;
            }
            // Every policy of effect type 110 adds its parameter1, so several such policies add
            // up.
            List<Policy> pList = Informations.Instance.GetFaction(Faction).GetAvailablePolicys();
            if (pList.Count > 0)
            {
                for (int i = pList.Count - 1; i >= 0; i--)
                {
                    if (pList[i].effectType == 110)
                    {
                        m += pList[i].parameter1;
                    }
                }
            }

            // Talent 41 only counts for a type-6 unit, and talents 69 and 112 are exclusive of
            // each other. For example, with a base of 100, effect 19, one type-110 policy with
            // parameter1 15 and a commander with skill 15, the result is 100 - 30 + 15 + 10 = 95.
            if (unit.Commander != null)
            {
                if (unit.Commander.talent == 41 && unit.Type == 6)
                {
                    m += 20;
                }
                if (unit.Commander.SkillsContain(15))
                {
                    m += 10;
                }
                if (unit.Commander.talent == 69)
                {
                    m += 30;
                }
                else if (unit.Commander.talent == 112)
                {
                    m += 10;
                }
            }
            // Any total of zero or less becomes 10, so the morale cap is always positive and
            // clamping currentMorale to it never gives zero.
            if (m <= 0)
            {
                m = 10;
            }
            return m;
        }
    }

    public int MaxMove      //当前机动力上限
    {
        get
        {
            // Type-8 units ignore every effect and keep their base Move.
            int m = unit.Move;
            if (unit.Type != 8)
            {
                // Bonuses apply in effectList order, and effects 29 and 82 multiply, so order
                // changes the result. With Move 5, the list [25, 29] gives (5 + 4) * 2 = 18, but
                // [29, 25] gives 5 * 2 + 4 = 14. Duplicate entries stack.
                foreach (TroopEffect effect in effectList)
                {
                    if (effect.effect.id == 25)
                    {
                        m += 4;
                    }
                    if (effect.effect.id == 29)
                    {
                        m *= 2;
                    }
                    if (effect.effect.id == 32)
                    {
                        m += 2;
                    }
                    if(effect.effect.id==55)
                    {
                        if (unit.Type == 7)
                        {
                            m += 2;
                        }
                    }
                    if(effect.effect.id==61)
                    {
                        if(unit.Type==6)
                        {
                            m += 1;
                        }
                    }   
                    if(effect.effect.id==65)
                    {
                        m += 1;
                    }
                    if(effect.effect.id==73)
                    {
                        m += 2;
                    } 
                    if(effect.effect.id==82)
                    {
                        if(unit.Type==6)
                        {
                            m *= 2;
                        }
                    }
                    if(effect.effect.id==94)
                    {
                        m += 3;
                    }
                }
            }
            return m;
        }
    }
    public int Agile
    {
        get
        {
            // Effect 60 only helps a flagship; effect 73 adds 20 here and also adds 2 in MaxMove.
            int a = unit.Agile;
            if (EffectListContain(60))
            {
                if (unit.flagShip)
                {
                    a += 30;
                }
            }
            if (EffectListContain(73))
            {
                a += 20;
            }
            return a;
        }
    }
    public Sides Side
    {
        get
        {
            // A tempSide other than None overrides the stored side. Faction tests the same field,
            // so the side and the faction switch together.
            if (tempSide == Sides.None)
            {
                return side;
            }
            return tempSide;
        }
    }
    public int Faction
    {
        get
        {
            // The override uses tempFaction only while tempSide is set; otherwise the unit's own
            // faction applies.
            if (tempSide == Sides.None)
            {
                return unit.Faction;
            }
            return tempFaction;
        }
    }
    public int DestroyExp
    {
        get
        {
            return unit.DestoryExp;
        }
    }

    //伤害计算
    public int GetDamage(Troop enemy, Weapon weapon, UnitWeapon enemyShield = null, bool countAttack = false, bool ambush = false, int autoFacing = -1)
    {
        // d starts at the weapon's base damage and p starts at 1.0. Policies, effects, facing,
        // commander and morale add to or subtract from p, shields then scale p, and d is finally
        // truncated and capped.
        Faction fac = Informations.Instance.GetFaction(Faction);
        Faction enemyFac = Informations.Instance.GetFaction(enemy.Faction);
        int d = weapon.ability.damage;
        double p = 1;
        List<Policy> pList = fac.GetAvailablePolicys();
        List<Policy> ePList = enemyFac.GetAvailablePolicys();
        // Damage type 7 skips every other step: only effect 57 adds to p, and the result can never
        // exceed the target's currentEnergy. For example, 40 damage with effect 57 gives 60, which
        // is cut to 25 if the target has 25 energy.
        if (weapon.ability.damageType == 7)
        {
            if (EffectListContain(57))
            {
                p += 0.5;
            }
            d = (int)(d * p);
            if (enemy.currentEnergy < d)
            {
                d = enemy.currentEnergy;
            }
            return d;
        }
        // These full immunities return 0 before any multiplier is applied. The shield tests use
        // the enemyShield argument supplied by the caller, not enemy.Shield.
        if (enemy.EffectListContain(63))
        {
            return 0;
        }
        if (enemyShield != null && enemyShield.id == 47 && weapon.ability.damageType == 3)
        {
            return 0;
        }
        if (enemyShield != null && enemyShield.id == 48 && weapon.ability.damageType == 4)
        {
            return 0;
        }
        // An ambush replaces the facing check: it adds +0.3, plus each type-119 policy percentage,
        // plus 0.6 with effect 30.
        if (ambush)
        {
            p += 0.3;
            if (pList.Count > 0)
            {
                for (int j = pList.Count - 1; j >= 0; j--)
                {
                    if (pList[j].effectType == 119)
                    {
                        p += 0.01 * pList[j].parameter1;
                    }
                }
            }
            if (EffectListContain(30))
            {
                p += 0.6;
            }
        }
        else if (!enemy.unit.AblityIds.Contains(18) && autoFacing < 0 && weapon.ability.target == 1)
        {
            // Facing bonuses need an enemy without ability 18, a negative autoFacing and a weapon
            // whose target is 1. A hit from behind adds +0.3 and a hit from the side adds +0.2;
            // both also add type-118 policy percentages and effect 30. A frontal hit adds nothing.
            if (FacingsExtensions.GetFacing(this, enemy) == Facings.Back)
            {
                p += 0.3;
                if (pList.Count > 0)
                {
                    for (int j = pList.Count - 1; j >= 0; j--)
                    {
                        if (pList[j].effectType == 118)
                        {
                            p += 0.01 * pList[j].parameter1;
                        }
                    }
                }
                if (EffectListContain(30))
                {
                    p += 0.6;
                }
            }
            else if (FacingsExtensions.GetFacing(this, enemy) == Facings.Side)
            {
                p += 0.2;
                if (pList.Count > 0)
                {
                    for (int j = pList.Count - 1; j >= 0; j--)
                    {
                        if (pList[j].effectType == 118)
                        {
                            p += 0.01 * pList[j].parameter1;
                        }
                    }
                }
                if (EffectListContain(30))
                {
                    p += 0.6;
                }
            }
        }
        // These are the attacker's faction policies. Each matching policy adds parameter1 percent
        // of base damage, except types 89, 91, 103 and 148. Those compare parameter1 against the
        // enemy's type or faction side and use parameter2 as the percentage.
        if (pList.Count > 0)
        {
            for (int i = pList.Count - 1; i >= 0; i--)
            {
                if (pList[i].effectType == 84 && enemy.unit.Kind == 1)
                {
                    p += 0.01 * pList[i].parameter1;
                }
                if (pList[i].effectType == 85 && enemy.unit.Kind == 2)
                {
                    p += 0.01 * pList[i].parameter1;
                }
                if (pList[i].effectType == 86 && enemy.unit.Organism == 1)
                {
                    p += 0.01 * pList[i].parameter1;
                }
                if (pList[i].effectType == 87 && enemy.unit.Organism == 2)
                {
                    p += 0.01 * pList[i].parameter1;
                }
                if (pList[i].effectType == 88 && enemy.unit.flagShip)
                {
                    p += 0.01 * pList[i].parameter1;
                }
                if (pList[i].effectType == 89 && enemy.unit.Type == pList[i].parameter1)
                {
                    p += 0.01 * pList[i].parameter2;
                }
                // Types 90 and 91 also require the attacker itself to be type 6.
                if (pList[i].effectType == 90 && enemy.unit.Kind == 1 && unit.Type == 6)
                {
                    p += 0.01 * pList[i].parameter1;
                }
                if (pList[i].effectType == 91 && enemy.unit.Type == pList[i].parameter1 && unit.Type == 6)
                {
                    p += 0.01 * pList[i].parameter2;
                }
                if (pList[i].effectType == 92 && enemyShield != null && enemyShield.id == 45)
                {
                    p += 0.01 * pList[i].parameter1;
                }
                if (pList[i].effectType == 93 && enemy.Shield != null && enemy.Shield.id == 46 && !enemy.EffectListContain(9))
                {
                    p += 0.01 * pList[i].parameter1;
                }
                if(pList[i].effectType==103 && enemyFac.factionSide==pList[i].parameter1)
                {
                    p += 0.01 * pList[i].parameter2;
                }
                if (pList[i].effectType == 138 && countAttack)
                {
                    p += 0.01 * pList[i].parameter1;
                }
                if(pList[i].effectType==148 && enemyFac.factionSide!=pList[i].parameter1)
                {
                    p += 0.01 * pList[i].parameter2;
                }
            }
        }
        // These are the defender's faction policies. Types 104 and 106 subtract parameter2 percent
        // when the weapon's damage type equals parameter1, and type 106 only applies when the
        // attacker is type 6.
        if (ePList.Count > 0)
        {
            for (int i = ePList.Count - 1; i >= 0; i--)
            {
                if (ePList[i].effectType == 104 && weapon.ability.damageType == ePList[i].parameter1)
                {
                    p -= 0.01 * ePList[i].parameter2;
                }
                if (unit.Type == 6 && ePList[i].effectType == 106 && weapon.ability.damageType == ePList[i].parameter1)
                {
                    p -= 0.01 * ePList[i].parameter2;
                }
            }
        }

        // Each matching attacker effect adds to p, so duplicate entries stack; several bonuses
        // depend on the attacker's type or on the weapon's damage type or ability id.
        foreach (TroopEffect effect in effectList)
        {
            if (effect.effect.id == 21)
            {
                p += 0.3;
            }
            if (effect.effect.id == 27)
            {
                if (unit.Type == 6)
                {
                    p += 0.5;
                }
            }
            if (effect.effect.id == 32)
            {
                if (unit.Type == 6)
                {
                    p += 0.2;
                }
            }
            if (effect.effect.id == 33)
            {
                if (unit.Type == 4)
                {
                    p += 0.5;
                }
            }
            if (effect.effect.id == 34)
            {
                if (unit.Type == 6)
                {
                    p += 1;
                }
            }
            if (effect.effect.id == 35)
            {
                if (weapon.ability.id == 1)
                {
                    p += 0.6;
                }
            }
            if (effect.effect.id == 37)
            {
                if (unit.Type == 1)
                {
                    p += 0.5;
                }
            }
            if (effect.effect.id == 38)
            {
                if (unit.Type == 2)
                {
                    p += 0.5;
                }
            }
            if (effect.effect.id == 44)
            {
                p += 1;
            }
            if (effect.effect.id == 49)
            {
                if (weapon.ability.damageType == 1)
                {
                    p += 0.5;
                }
            }
            if (effect.effect.id == 52)
            {
                p += 0.5;
            }
            if (effect.effect.id == 53)
            {
                p += 0.2;
            }
            if (effect.effect.id == 55)
            {
                if (unit.Type == 7)
                {
                    p += 0.2;
                }
            }
            if (effect.effect.id == 60)
            {
                if (unit.flagShip)
                {
                    p += 1;
                }
            }
            if (effect.effect.id == 61)
            {
                if (unit.Type == 6)
                {
                    p += 0.3;
                }
            }
            if (effect.effect.id == 62)
            {
                if (weapon.ability.damageType == 2)
                {
                    p += 0.5;
                }
            }
            if (effect.effect.id == 64)
            {
                p += 0.5;
            }
            if (effect.effect.id == 65)
            {
                p += 0.2;
            }
            if (effect.effect.id == 78)
            {
                p += 1;
            }
            if (effect.effect.id == 81)
            {
                if (enemy.unit.Organism > 0)
                {
                    p += 0.8;
                }
            }
            if (effect.effect.id == 83)
            {
                if (unit.Type == 7)
                {
                    p += 0.5;
                }
            }
            if (effect.effect.id == 85)
            {
                if (enemy.unit.Type == 7)
                {
                    p += 1;
                }
            }
            if (effect.effect.id == 87)
            {
                if (weapon.ability.id == 4)
                {
                    p += 0.5;
                }
            }
            if (effect.effect.id == 88)
            {
                if (weapon.ability.id == 12)
                {
                    p += 0.5;
                }
            }
            if (effect.effect.id == 91)
            {
                if (weapon.ability.damageType == 1)
                {
                    p += 0.4;
                }
            }
            if (effect.effect.id == 92)
            {
                if (weapon.ability.damageType == 3)
                {
                    p += 0.4;
                }
            }
            if (effect.effect.id == 93)
            {
                if (weapon.ability.damageType == 4)
                {
                    p += 0.4;
                }
            }
        }
        // These are the defender's effects. Effect 34 raises damage taken by a type-6 defender,
        // mirroring the same id's bonus when the attacker is type 6. Effect 67 only cuts damage on
        // counterattacks, and effect 75 only protects a type-6 defender.
        foreach (TroopEffect effect in enemy.effectList)
        {
            if (effect.effect.id == 26)
            {
                p -= 0.3;
            }
            if (effect.effect.id == 34)
            {
                if (enemy.unit.Type == 6)
                {
                    p += 1;
                }
            }
            if (effect.effect.id == 67)
            {
                if (countAttack)
                {
                    p -= 0.7;
                }
            }
            if (effect.effect.id == 75)
            {
                if (enemy.unit.Type == 6)
                {
                    p -= 0.7;
                }
            }
        }
        // The talent checks form one else-if chain, so at most one talent bonus applies. The skill
        // checks after it are independent and can all add up.
        if (unit.Commander != null)
        {
            if (unit.Commander.talent == 21 && enemyFac.factionSide == 3)
            {
                p += 0.2;
            }
            else if (unit.Commander.talent == 13 && enemyFac.factionSide == 4)
            {
                p += 0.2;
            }
            else if (unit.Commander.talent == 19 && (Side == Sides.PlayerAid || Side == Sides.EnemyAid))
            {
                p += 0.2;
            }
            else if (unit.Commander.talent == 30 && enemyFac.factionSide == 1)
            {
                p += 0.2;
            }
            else if (unit.Commander.talent == 33 && enemyFac.factionSide == 10)
            {
                p += 0.2;
            }
            else if(unit.Commander.talent==82)
            {
                p += 0.1;
            }
            else if(unit.Commander.talent==93 && enemy.unit.Type==6)
            {
                p += 0.3;
            }
            if (unit.Commander.SkillsContain(9))
            {
                if (enemy.unit.Type == 8)
                {
                    p += 0.1;
                }
            }
            if (unit.Commander.SkillsContain(10))
            {
                if (enemy.unit.Type == 6)
                {
                    p += 0.1;
                }
            }
            if (unit.Commander.SkillsContain(11))
            {
                if (enemy.unit.Type == 1)
                {
                    p += 0.1;
                }
            }
            if (unit.Commander.SkillsContain(12))
            {
                if (enemy.unit.Type == 2)
                {
                    p += 0.1;
                }
            }
            if (unit.Commander.SkillsContain(13))
            {
                if (enemy.unit.Type == 5)
                {
                    p += 0.1;
                }
            }
            if (unit.Commander.SkillsContain(14))
            {
                if (enemy.unit.Type == 7)
                {
                    p += 0.1;
                }
            }
            if (unit.Commander.SkillsContain(61))
            {
                if (enemy.unit.Organism > 0)
                {
                    p += 0.1;
                }
            }
            if (unit.Commander.SkillsContain(79))
            {
                if (enemy.unit.Type == 12)
                {
                    p += 0.2;
                }
            }
            if (unit.Commander.SkillsContain(80))
            {
                if (enemy.unit.Type == 13)
                {
                    p += 0.2;
                }
            }
        }
        // A defending commander with skill 70 cuts damage of type 8 by 0.2.
        if (enemy.unit.Commander != null && enemy.unit.Commander.SkillsContain(70) && weapon.ability.damageType == 8)
        {
            p -= 0.2;
        }
        // Unless the enemy has ability 20, low morale makes it take more damage: +0.4 at 30 or
        // less, and +0.2 from 31 to 70.
        if (!enemy.unit.AblityIds.Contains(20))
        {
            if (enemy.currentMorale <= 30)
            {
                p += 0.4;
            }
            else if (enemy.currentMorale <= 70)
            {
                p += 0.2;
            }
        }
        // Shields multiply p after every additive term, so they scale all bonuses at once. For
        // example, p = 1.5 with reduceDamage 40 gives 1.5 * 0.6 = 0.9. Shield 45 comes from the
        // argument and is ignored for damage type 2.
        if (enemyShield != null && enemyShield.id == 45 && weapon.ability.damageType != 2)
        {
            double reduce = enemyShield.reduceDamage * 0.01;
            p *= 1 - reduce;

        }
        // Shield 46 is read from the enemy itself and is switched off by effect 9. With effect 69
        // the reduction becomes 1, which makes p zero.
        if (enemy.Shield != null && enemy.Shield.id == 46 && !enemy.EffectListContain(9))
        {
            double reduce = enemy.Shield.reduceDamage * 0.01;
            if (enemy.EffectListContain(69))
            {
                reduce = 1;
            }
            p *= 1 - reduce;

        }
        // The cast truncates toward zero, so 50 base damage at p = 0.9 gives 45.
        d = (int)(d * p);
        // Against a Team enemy with a target-1 weapon, damage is capped at MaxPower / 3 rounded
        // up; for example, MaxPower 100 gives 33 remainder 1, so the cap is 34. A non-Team enemy
        // is capped at its full MaxPower. A Team enemy hit by another kind of target is not capped
        // here.
        if (enemy.unit.Team && weapon.ability.target == 1)
        {
            int m = enemy.MaxPower / 3;
            if (enemy.MaxPower % 3 > 0)
            {
                m++;
            }
            if (d > m)
            {
                d = m;
            }
        }
        else if (!enemy.unit.Team)
        {
            if (d > enemy.MaxPower)
            {
                d = enemy.MaxPower;
            }
        }
        // The subtractions can push p below zero, which would give negative damage, so the result
        // is floored at 0.
        if (d < 0)
        {
            d = 0;
        }
        return d;
    }
    public int DodgeAdd(Troop enemy, Weapon enemyWeapon, bool auto)       //地形、机动加成
    {
        // Returns the points that CheckHit subtracts from a weapon's hit. The result can be
        // negative, and a negative value raises the hit chance.
        int d = 0;
        // Automatic resolution skips terrain. Otherwise the tile's fractional cover becomes
        // points, so 0.25 cover gives 25.
        if (!auto)
        {
            MapTile tempTile = battleCtrl.GetTile(point);
            if (tempTile.cover > 0)
            {
                d += (int)(tempTile.cover * 100);
            }
        }
        // Only a positive agility lead counts, halved with integer division: 55 against 50 gives
        // 2, and 50 against 55 gives nothing.
        int b = (Agile - enemy.Agile) / 2;
        if (b > 0)
        {
            d += b;
        }

        // The policies come from this troop's faction, which is the defender here. Types 105 and
        // 107 add parameter2 when the incoming damage type equals parameter1, and type 107
        // requires a type-6 unit.
        Faction fac = Informations.Instance.GetFaction(Faction);
        List<Policy> pList = fac.GetAvailablePolicys();
        if (pList.Count > 0)
        {
            for (int i = pList.Count - 1; i >= 0; i--)
            {
                if (pList[i].effectType == 105 && enemyWeapon.ability.damageType == pList[i].parameter1)
                {
                    d += pList[i].parameter2;
                }
                if (unit.Type == 6 && pList[i].effectType == 107 && enemyWeapon.ability.damageType == pList[i].parameter1)
                {
                    d += pList[i].parameter2;
                }
            }
        }
        if (EffectListContain(14))
        {
            d -= 20;
        }
        // Ability 27 adds a base 5, and type-144 policies and the listed commander traits only add
        // on top of it when the unit has this ability.
        if (unit.AblityIds.Contains(27))
        {
            d += 5;
            if (pList.Count > 0)
            {
                for (int i = pList.Count - 1; i >= 0; i--)
                {
                    if (pList[i].effectType == 144)
                    {
                        d += pList[i].parameter2;
                    }
                }
            }
            if (unit.Commander != null)
            {
                if (unit.Commander.talent == 79)
                {
                    d += 5;
                }
                if (unit.Commander.SkillsContain(67))
                {
                    d += 5;
                }
            }
        }
        if (unit.Commander != null)
        {
            if (unit.Commander.talent == 85)
            {
                d += 5;
            }
            if (unit.Commander.SkillsContain(54))
            {
                d += 5;
            }
            if (unit.Commander.SkillsContain(71) && enemyWeapon.ability.damageType == 8)
            {
                d += 15;
            }
        }
        // An attacking commander with talent 34 lowers dodge by 15 when this troop's faction side
        // is 10.
        if (enemy.unit.Commander != null && enemy.unit.Commander.talent == 34 && fac.factionSide == 10)
        {
            d -= 15;
        }

        foreach (TroopEffect effect in effectList)
        {
            if (effect.effect.id == 24)
            {
                if (unit.Type == 7)
                {
                    d += 30;
                }
            }
            if (effect.effect.id == 86)
            {
                d += 20;
            }
            if (effect.effect.id == 89)
            {
                if (unit.Kind == 1)
                {
                    d += 20;
                }
            }
            if(effect.effect.id==95)
            {
                d += 30;
            }
        }
        return d;
    }
    public int Vision       //该部队的视野距离
    {
        get
        {
            return unit.Vision;
        }
    }
    public Weapon[] Weapons     //两个武器，如果有的话
    {
        get
        {
            // A new array and new Weapon objects are built on every read, so changes to the
            // returned weapons are not kept on the unit. An empty slot gives null.
            Weapon[] w = new Weapon[2];
            if (unit.Weapons[0] != null)
            {
                w[0] = CheckWeapon(new Weapon(unit.Weapons[0], unit.WeaponCounts[0]));
            }
            else
            {
                w[0] = null;
            }
            if (unit.Weapons[1] != null)
            {
                w[1] = CheckWeapon(new Weapon(unit.Weapons[1], unit.WeaponCounts[1]));
            }
            else
            {
                w[1] = null;
            }
            return w;
        }
    }

    /// <summary>
    /// d, h and r are neutral values, so damage, hit and range pass through unchanged. Only Team
    /// units change, with the weapon count multiplied by GetNumber().
    /// </summary>
    private Weapon CheckWeapon(Weapon weapon)
    {
        double d = 1;
        int h = 0;
        int r = 0;
        weapon.ability.damage = (int)(weapon.ability.damage * d);
        weapon.ability.hit += h;
        weapon.ability.rangeMax += r;
        if (unit.Team)
        {
            weapon.count = weapon.count * GetNumber();
        }
        return weapon;
    }
    public UnitWeapon Shield        //该部队的护盾，如果有的话，没有就是null
    {
        get
        {
            // Returns the unit's shield object, or null when the unit has none.
            UnitWeapon s = new UnitWeapon();
            if (unit.Shield != null)
            {
                s = unit.Shield;
            }
            else
            {
                s = null;
            }
            return s;
        }
    }
    public List<UnitAbility> Ablitys        //技能列表
    {
        get
        {
            return unit.Ablitys;
        }
    }
    public int GetAblityEnergy(int id)      //获得技能的化能消耗
    {
        // 10000 is returned when no ability has the given id. The scan runs backward without
        // stopping, so if an id appears twice the entry with the lower index wins.
        int energy = 10000;
        for (int i = unit.Ablitys.Count - 1; i >= 0; i--)
        {
            if (unit.Ablitys[i].id == id)
            {
                energy = unit.Ablitys[i].energy;
            }
        }

        return energy;
    }
    public bool EffectListContain(int id)        //该部队身上是否有某个效果
    {
        // Linear scan that returns true on the first entry whose effect id matches.
        foreach (TroopEffect effect in effectList)
        {
            if (effect.effect.id == id)
            {
                return true;
            }
        }
        return false;
    }
    public int CheckHit(Troop target, Weapon weapon, bool dodge = false, bool auto = false)    //武器对目标的命中率计算
    {
        // Damage types 1, 2, 5, 6 and 7, and target-2 weapons, hit for 100 before any of the
        // target's immunities are checked, so effect 71 does not stop them.
        if (weapon.ability.damageType == 1 || weapon.ability.damageType == 2 || weapon.ability.damageType == 5 ||
            weapon.ability.damageType == 6 || weapon.ability.damageType == 7 || weapon.ability.target== 2)
        {
            return 100;
        }
        // These target states make the remaining weapons miss entirely; effects 66 and 47 only
        // apply to target types 3 and 7.
        if (target.EffectListContain(71))
        {
            return 0;
        }
        if (weapon.ability.damageType == 4 && target.EffectListContain(48))
        {
            return 0;
        }
        if (target.EffectListContain(66) && target.unit.Type == 3)
        {
            return 0;
        }
        if (target.EffectListContain(47) && target.unit.Type == 7)
        {
            return 0;
        }
        // The attacker's own effects 18 (with ability 1), 74, and 54 (for a type-2 unit) bypass
        // dodge and guarantee a hit.
        if (weapon.ability.id == 1 && EffectListContain(18))
        {
            if (weapon.ability.id == 1)
            {
                return 100;
            }
        }
        if (EffectListContain(74))
        {
            return 100;
        }
        if (EffectListContain(54) && unit.Type == 2)
        {
            return 100;
        }
        // Inside this method, point is a local hit score and hides the troop's map point field.
        // For example, hit 80 with DodgeAdd 35 and effect 28 gives 65, and the dodge flag makes it
        // 55.
        int point = weapon.ability.hit - target.DodgeAdd(this, weapon, auto);
        foreach (TroopEffect effect in effectList)
        {
            if (effect.effect.id == 28)
            {
                point += 20;
            }
            if (effect.effect.id == 39)
            {
                point += 30;
            }
            if (effect.effect.id == 53)
            {
                point += 10;
            }
            if (effect.effect.id == 58)
            {
                point -= 30;
            }
        }
        // A dodging target takes another 10 off, and 10 more if its commander has talent 84.
        if (dodge)
        {
            point -= 10;
            if (target.unit.Commander != null)
            {
                if (target.unit.Commander.talent == 84)
                {
                    point -= 10;
                }
            }
        }
        // The score is clamped to the range 0 to 100 so it can be used as a percentage.
        if (point < 0)
        {
            point = 0;
        }
        else if(point>100)
        {
            point = 100;
        }
        return point;
    }

    //等级检查
    public IEnumerator CheckLevelUp(int count)
    {
        // A retreated troop gains no experience, and effect 23 multiplies the gain by five.
        if (!isRetreat)
        {
            if (EffectListContain(23))
            {
                count *= 5;
            }
            // Comparing the level before and after AddExp detects a level-up. The old level is
            // shown, then the text, then the new level, once per call however many levels were
            // gained.
            int temp = unit.Level;
            unit.AddExp(count);
            if (unit.Level > temp)
            {
                SoundController.Instance.PlaySound("Effect/UI/success");
                level.ShowLevel(temp);
                yield return StartCoroutine(TextAnim(635, 0));
                level.ShowLevel(unit.Level);
            }
        }
    }

    //回合开始时调用的检查效果是否消失、修复等
    public IEnumerator TurnCheck()
    {
        int k;
        // Tile recovery is a fraction of the maximum: MaxPower 200 with ShipPowerRecover 0.25 adds
        // 50, clamped to MaxPower. The power animation and sprite refresh run even when nothing
        // changed, but the repair effect only plays on a real gain.
        MapTile tile = battleCtrl.GetTile(point);
        if (tile.ShipPowerRecover > 0 && unit.Kind == 1 && unit.Organism != 1)	//ShipPowerRecover舰船修复
        {
            int befPower = currentPower;
            currentPower += (int)(MaxPower * tile.ShipPowerRecover);
            if (currentPower > MaxPower)
            {
                currentPower = MaxPower;
            }
            if (befPower < currentPower)
            {
                StartCoroutine(IRepairShow());
            }
            yield return StartCoroutine(PowerAnim(befPower, currentPower));
            yield return StartCoroutine(SetSprite());
        }
        // The same as above for Kind 2 units, again excluding Organism 1.
        if (tile.ArmPowerRecover > 0 && unit.Kind == 2 && unit.Organism != 1)   //ArmPowerRecover甲壳类重组
        {
            int befPower = currentPower;
            currentPower += (int)(MaxPower * tile.ArmPowerRecover);
            if (currentPower > MaxPower)
            {
                currentPower = MaxPower;
            }
            if (befPower < currentPower)
            {
                StartCoroutine(IRepairShow());
            }
            yield return StartCoroutine(PowerAnim(befPower, currentPower));
            yield return StartCoroutine(SetSprite());
        }
        // Only Machine units take energy from the tile.
        if (tile.energyRecover > 0 && unit.Organism == Organism.Machine)			//energyRecover补给
        {
            int befEnergy = currentEnergy;
            currentEnergy += (int)(MaxEnergy * tile.energyRecover);
            if (currentEnergy > MaxEnergy)
            {
                currentEnergy = MaxEnergy;
            }
            if (befEnergy < currentEnergy)
            {
                StartCoroutine(ISupportShow());
            }
            yield return StartCoroutine(EnergyAnim(befEnergy, currentEnergy));
            yield return StartCoroutine(SetSprite());
        }
        // Inside a lead range, morale rises by the unit's LeadRecover, capped at MaxMorale, and
        // text and animation appear only when it actually rose.
        if (battleCtrl.InLeadRange(this))
        {
            battleCtrl.ShowLeadEffect(this);
            int befMorale = currentMorale;
            currentMorale += unit.LeadRecover;
            if (currentMorale > MaxMorale)
            {
                currentMorale = MaxMorale;
            }
            if (befMorale < currentMorale)
            {
                StartCoroutine(ShowStatusText(LanguageCollect.Instance.GetMenuName(630), 2));
                yield return StartCoroutine(MoraleAnim(befMorale, currentMorale));
            }
        }
        if (unit.flagShip)
        {
            battleCtrl.ClearMoveRange();
        }

        // Ability 15 removes every bad effect and refills the shield. The loop runs backward so
        // that Remove does not shift entries that have not been visited yet. Feedback plays only
        // if an effect was removed or durability rose.
        if (unit.AblityIds.Contains(15))		//shieldRestore扩散力场修复
        {
            bool loss = false;
            for (int i = effectList.Count - 1; i >= 0; i--)
            {
                TroopEffect effect = effectList[i];
                if (effect.effect.badEffect)
                {
                    effectList.Remove(effect);
                    loss = true;
                }
            }
            int befShield = currentShieldDurability;
            if (Shield != null)
            {
                currentShieldDurability = Shield.shieldDurability;
            }
            if (loss || befShield < currentShieldDurability)
            {
                StartCoroutine(IRepairShow());
                yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(15).name, 2));
                if (Shield != null)
                {
                    StartCoroutine(TextAnim(3443, 2));
                    yield return StartCoroutine(ShieldPointAnim(befShield, currentShieldDurability));
                }
            }
        }

        if (unit.AblityIds.Contains(23))		//shipRepair 舰船维护
        {
            // The heal is 10% of MaxPower, scaled by 1 plus each type-133 policy percentage and
            // 0.1 for skill 69. For example, MaxPower 300 gives 30, and one policy at 20 makes the
            // factor 1.2, so the heal is 36.
            int heal = (int)(MaxPower * 0.1f);
            double add = 1;
            List<Policy> pList = Informations.Instance.GetFaction(Faction).GetAvailablePolicys();
            if (pList.Count > 0)
            {
                for (int i = pList.Count - 1; i >= 0; i--)
                {
                    if (pList[i].effectType == 133)
                    {
                        add += 0.01 * pList[i].parameter1;
                    }
                }
            }
            if (unit.Commander != null && unit.Commander.SkillsContain(69))
            {
                add += 0.1;
            }
            heal = (int)(heal * add);
            int temp = currentPower;
            currentPower += heal;
            if (currentPower > MaxPower)
            {
                currentPower = MaxPower;
            }
            if (temp != currentPower)
            {
                StartCoroutine(IHealShow());
                StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(23).name, 2));
                yield return StartCoroutine(PowerAnim(temp, currentPower));
            }
            yield return StartCoroutine(SetSprite());
        }

        #region 效果检查
        // Effects 1 and 17 each take a flat 100 power, floored at 0. TeamCheckShow is given the
        // power before the loss.
        if (EffectListContain(1))       //burnRound 燃烧轮
        {
            k = currentPower;
            currentPower -= 100;
            if (currentPower < 0)
            {
                currentPower = 0;
            }
            StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(1).name, 1));
            yield return StartCoroutine(PowerAnim(k, currentPower));
            yield return StartCoroutine(TeamCheckShow(k));
        }
        // Effect 2 takes 10% of MaxPower. For Organism 2 units, a type-147 policy sets the factor
        // to 0.5, and more such policies still leave it at 0.5.
        if (EffectListContain(2))       //epidemicRound 传染病轮
        {
            int power = (int)(MaxPower * 0.1f);
            double add = 1;
            if (unit.Organism == 2)
            {
                List<Policy> pList = Informations.Instance.GetFaction(Faction).GetAvailablePolicys();
                if (pList.Count > 0)
                {
                    for (int i = pList.Count - 1; i >= 0; i--)
                    {
                        if (pList[i].effectType == 147)
                        {
                            add = 0.5;
                        }
                    }
                }
            }
            power = (int)(power * add);
            k = currentPower;
            currentPower -= power;
            if (currentPower < 0)
            {
                currentPower = 0;
            }
            StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(2).name, 1));
            yield return StartCoroutine(PowerAnim(k, currentPower));
            yield return StartCoroutine(TeamCheckShow(k));
        }
        if (EffectListContain(17))      //rot 腐烂
        {
            k = currentPower;
            currentPower -= 100;
            if (currentPower < 0)
            {
                currentPower = 0;
            }
            StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(17).name, 1));
            yield return StartCoroutine(PowerAnim(k, currentPower));
            yield return StartCoroutine(TeamCheckShow(k));
        }
        // Effect 45 takes 20 morale unless the unit's own faction has a type-10 policy; in that
        // case message 2587 is shown instead. This lookup uses unit.Faction, so tempFaction is
        // ignored.
        if (EffectListContain(45))      //rioting roundCheck  暴动
        {
            int befMorale = currentMorale;
            bool loss = true;
            List<Policy> pList = Informations.Instance.GetFaction(unit.Faction).GetAvailablePolicys();
            if (pList.Count > 0)
            {
                for (int i = pList.Count - 1; i >= 0; i--)
                {
                    if (pList[i].effectType == 10)
                    {
                        loss = false;
                        break;
                    }
                }
            }
            if (loss)
            {
                currentMorale -= 20;
                if (currentMorale < 0)
                {
                    currentMorale = 0;
                }
                StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(45).name, 1));
                yield return StartCoroutine(MoraleAnim(befMorale, currentMorale));
            }
            else
            {
                yield return StartCoroutine(TextAnim(2587, 0));
            }
        }
        #endregion

        int canContinue;
        // Result 1 is the case the existing comment marks as dead. Result 2 takes the same path
        // that ChangeMo follows after a morale loss.
        canContinue = CheckDead();                  //检查是否已经死亡
        //已经死亡的情况
        if (canContinue == 1)
        {
            // Effect 36 brings the troop back to 1 power. It is checked again because the troop
            // can still come back with result 2.
            if (EffectListContain(36))
            {
                currentPower = 1;
                yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(36).name, 0));
                if (CheckDead() == 2)
                {
                    if (unit.AblityIds.Contains(20))
                    {
                        yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
                    }
                    else
                    {
                        yield return StartCoroutine(DisapearShow());
                    }

                }
            }
            else
            {
                yield return StartCoroutine(DeadShow());
            }
        }
        else if (canContinue == 2)
        {
            if (unit.AblityIds.Contains(20))
            {
                yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
            }
            else
            {
                yield return StartCoroutine(DisapearShow());
            }
        }
        // Only a troop that is neither destroyed nor retreated reactivates, refreshes its sprites
        // and checks its bad buffs.
        if (!isDestory && !isRetreat)   //未溃散和撤退的情况下，回合计算
        {
            ReActive();//回合开始时检查炮台激活状态
            yield return StartCoroutine(SetSprite());
            CheckBadBuff();
            {//对贴身的隐藏对象解除隐藏
                // Checks the four neighbouring tiles, with CheckPoint run before GetTile. When an
                // enemy touches this troop, effect 15 is removed from whichever side has it,
                // without waiting for the coroutine.
                Point[] surPoints = new Point[] { point.Up, point.Down, point.Left, point.Right };
                for (int i = 0; i < 4; i++)
                {
                    if (battleCtrl.CheckPoint(surPoints[i]))
                    {
                        MapTile tile2 = battleCtrl.GetTile(surPoints[i]);
                        if (tile2.troop != null && CheckEnemy(tile2.troop))	
                        {
                            if (EffectListContain(15))
                            {
                                StartCoroutine(RemoveDive());
                            }
                            if (tile2.troop.EffectListContain(15))
                            {
                                StartCoroutine(tile2.troop.RemoveDive());
                            }
                        }
                    }
                }
            }
        }
        yield break;
    }

    public void CheckEnemyVisible()     //不可见的敌人单位
    {
        // Only enemy-side troops can be hidden; the player's own troops are never hidden by this
        // method.
        if (Side == Sides.Enemy || Side == Sides.EnemyAid)
        {
            if (!isDestory && !isRetreat)
            {
                MapTile tile = battleCtrl.GetTile(point);
                int count = GetNumber();
                // An undiscovered tile, or effect 15 on a discovered one, hides the sprites and
                // the canvas. This assumes unitSprites holds at least GetNumber() entries.
                if (!tile.discover)
                {
                    for (int i = 0; i < count; i++)
                    {
                        unitSprites[i].GetComponent<SpriteRenderer>().enabled = false;
                    }
                    canvas.enabled = false;
                }
                else
                {
                    if (EffectListContain(15))
                    {
                        for (int i = 0; i < count; i++)
                        {
                            unitSprites[i].GetComponent<SpriteRenderer>().enabled = false;
                        }
                        canvas.enabled = false;
                    }
                    else
                    {
                        for (int i = 0; i < count; i++)
                        {
                            unitSprites[i].GetComponent<SpriteRenderer>().enabled = true;
                        }
                        canvas.enabled = true;
                    }
                }
            }
        }
    }
    //部队等恢复、减少等操作
    public IEnumerator ChangePow(double recover)
    {
        int befPower = currentPower;
        // recover is a fraction of MaxPower: positive values heal and negative values damage. For
        // example, MaxPower 200 with -0.3 removes 60, clamped between 0 and MaxPower.
        int result = (int)(MaxPower * recover);
        currentPower += result;
        if (currentPower > MaxPower)
        {
            currentPower = MaxPower;
        }
        if (currentPower < 0)
        {
            currentPower = 0;
        }
        yield return StartCoroutine(TeamCheckShow(befPower));
        // When the power reaches the result-1 case, effect 61 keeps the troop at 1 power;
        // otherwise the death sequence plays. Result 2 is not handled here.
        if (CheckDead() == 1)
        {
            if (EffectListContain(61))
            {
                currentPower = 1;
                yield return StartCoroutine(PowerAnim(befPower, currentPower));
                yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(61).name, 0));
            }
            else
            {
                yield return StartCoroutine(PowerAnim(befPower, currentPower));
                yield return StartCoroutine(DeadShow());
            }
        }
        else
        {
            yield return StartCoroutine(PowerAnim(befPower, currentPower));
        }
        yield break;
    }

    public IEnumerator ChangeEn(double recover)
    {
        // A unit whose MaxEnergy is 0 is skipped, so no animation plays for it.
        if (MaxEnergy > 0)
        {
            int befEnergy = currentEnergy;
            int result = (int)(MaxEnergy * recover);
            currentEnergy += result;
            if (currentEnergy > MaxEnergy)
            {
                currentEnergy = MaxEnergy;
            }
            else if (currentEnergy < 0)
            {
                currentEnergy = 0;
            }
            yield return StartCoroutine(EnergyAnim(befEnergy, currentEnergy));

        }
        yield break;
    }

    public IEnumerator ChangeMo(int count)
    {
        int befMorale = currentMorale;
        // A type-10 policy only blocks morale losses; a count of zero or more always applies. A
        // blocked loss shows message 2587.
        bool loss = true;
        List<Policy> pList = Informations.Instance.GetFaction(unit.Faction).GetAvailablePolicys();
        if (pList.Count > 0)
        {
            for (int i = pList.Count - 1; i >= 0; i--)
            {
                if (pList[i].effectType == 10)
                {
                    loss = false;
                    break;
                }
            }
        }
        // For example, morale 40 with a count of -15 gives 25, clamped to 0 and MaxMorale. A
        // result-2 check then triggers either the ability-20 text or DisapearShow.
        if (loss || count >= 0)
        {
            currentMorale += count;
            if (currentMorale > MaxMorale)
            {
                currentMorale = MaxMorale;
            }
            if (currentMorale < 0)
            {
                currentMorale = 0;
            }
            yield return StartCoroutine(MoraleAnim(befMorale, currentMorale));
            if (CheckDead() == 2)
            {
                if (unit.AblityIds.Contains(20))
                {
                    yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
                }
                else
                {
                    yield return StartCoroutine(DisapearShow());
                }

            }
        }
        else
        {
            yield return StartCoroutine(TextAnim(2587, 0));
        }
        yield break;
    }

}
