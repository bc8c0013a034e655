/*
 * Partial Troop behaviour that runs a unit's turn-by-turn status effects, stealth, end-of-action
 * state, scans, random equipment faults and the damage taken from map weapons and torpedoes.
 * Effects live in effectList as TroopEffect entries with a remaining time. AddEffect is the single
 * entry point for adding them, and BuffPass ticks them down and removes them at turn begin or end.
 * Effect 15 is the stealth state added by Dive. Every routine that ends or restarts an action, or
 * passes a turn, strips it from this troop and from any orthogonally adjacent enemy. The damage
 * coroutines lower power, morale or energy, play animations and then branch on CheckDead to award
 * the attacker experience or remove the unit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class Troop : MonoBehaviour
{
    /// <summary>
    /// Ends this troop's action. Passing over as true lets a unit with ability 25 keep moving once,
    /// as long as it still has move points and has none of effects 4, 5 or 12 (4 comes from
    /// CheckThrusterFail and 12 from CheckCripple). Setting hitAndRun makes the next call with over
    /// true fall into the else branch, so the extra move is granted only once per activation.
    /// </summary>
    public void ActionOver(bool over = false)
    {
        actionOver = true;
        // Dropping the snapshot here means LoadBackUp can no longer undo a move once the action is
        // over.
        moveBackUp = null;
        int n = GetNumber();
        battleCtrl.CheckFog();
        battleCtrl.ClearMoveRange();
        faceSelect.SetActive(false);
        // Only the four orthogonal neighbours are checked, and only those that pass CheckPoint are
        // read. Standing next to an enemy breaks stealth (effect 15) on both sides.
        Point[] neighbours = { point.Up, point.Down, point.Left, point.Right };
        for (int i = 0; i < 4; i++)
        {
            if (battleCtrl.CheckPoint(neighbours[i]))
            {
                MapTile mapTile = battleCtrl.GetTile(neighbours[i]);
                if (mapTile.troop != null && CheckEnemy(mapTile.troop))
                {
                    if (EffectListContain(15))
                        StartCoroutine(RemoveDive());
                    if (mapTile.troop.EffectListContain(15))
                        StartCoroutine(mapTile.troop.RemoveDive());
                }
            }
        }
        if (over && unit.AblityIds.Contains(25) && currentMove > 0 && !hitAndRun && !EffectListContain(4) && !EffectListContain(5) && !EffectListContain(12))
        {
            hitAndRun = true;
            StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(25).name));
            for (int i = 0; i < n; i++)
                unitSprites[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, unitSprites[i].GetComponent<SpriteRenderer>().color.a);
            floatShow.enabled = true;
        }
        else
        {
            hitAndRun = false;
            for (int i = 0; i < n; i++)
                unitSprites[i].GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, unitSprites[i].GetComponent<SpriteRenderer>().color.a);
            floatShow.enabled = false;
        }
    }
    /// <summary>
    /// Undoes ActionOver for a fresh activation: it clears the undo snapshot and the hit-and-run
    /// flag, refills moves to MaxMove and restores full sprite colour. It then runs the same
    /// adjacent-enemy stealth check.
    /// </summary>
    public void ReActive()//使单位恢复行动
    {
        moveBackUp = null;
        actionOver = false;
        hitAndRun = false;
        floatShow.enabled = true;
        currentMove = MaxMove;
        int n = GetNumber();
        for (int i = 0; i < n; i++)
            unitSprites[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, unitSprites[i].GetComponent<SpriteRenderer>().color.a);
        Point[] neighbours = { point.Up, point.Down, point.Left, point.Right };
        for (int i = 0; i < 4; i++)
        {
            if (battleCtrl.CheckPoint(neighbours[i]))
            {
                MapTile mapTile = battleCtrl.GetTile(neighbours[i]);
                if (mapTile.troop != null && CheckEnemy(mapTile.troop))
                {
                    if (EffectListContain(15))
                        StartCoroutine(RemoveDive());
                    if (mapTile.troop.EffectListContain(15))
                        StartCoroutine(mapTile.troop.RemoveDive());
                }
            }
        }
    }
    /// <summary>
    /// Runs at turn begin (turnBegin true) or turn end. It ticks only the effects whose endType
    /// matches: 1 ticks at the start of a turn and 0 at the end. Effects with any other endType
    /// never count down here. Once an effect's time reaches 0 it is removed, and some ids trigger
    /// follow-ups after the loop.
    /// </summary>
    public IEnumerator BuffPass(bool turnBegin = false)//回合开始或结束时，检查effectList里的每一项特效
    {
        bool needMoraleTest = false;//需要进行士气判定
        bool deathMark = false;//死亡标记
        // Walks backwards so that removing an entry does not shift the ones still to be visited.
        for (int i = effectList.Count - 1; i >= 0; i--)
        {
            TroopEffect te = effectList[i];
            if ((te.effect.endType == 1 && turnBegin) || (te.effect.endType == 0 && !turnBegin))
            {
                te.time--;
                if (te.time <= 0)
                {
                    if (te.effect.id == 16 || te.effect.id == 17)
                    {
                        // Effects 16 and 17 carry a temporary side and faction (BeTorpedo weapon
                        // 44 sets them together with effect 17). When either expires, both are
                        // reset.
                        tempSide = Sides.None;
                        tempFaction = 0;
                    }
                    if (te.effect.id == 64)
                        needMoraleTest = true;
                    if (te.effect.id == 72)
                        deathMark = true;
                    effectList.Remove(te);
                }
            }
        }
        // The sprite refresh and visibility check come after removals, so the unit is drawn
        // without the effects that just ended.
        yield return StartCoroutine(SetSprite());
        CheckEnemyVisible();
        Point[] neighbours = { point.Up, point.Down, point.Left, point.Right };
        for (int i = 0; i < 4; i++)
        {
            if (battleCtrl.CheckPoint(neighbours[i]))
            {
                MapTile mapTile = battleCtrl.GetTile(neighbours[i]);
                if (mapTile.troop != null && CheckEnemy(mapTile.troop))
                {
                    if (EffectListContain(15))
                        yield return StartCoroutine(RemoveDive());
                    if (mapTile.troop.EffectListContain(15))
                        StartCoroutine(mapTile.troop.RemoveDive());
                }
            }
        }
        CheckBadBuff();
        // Move points are refilled on every pass, whether at turn begin or turn end.
        currentMove = MaxMove;
        if (needMoraleTest)
        {
            yield return StartCoroutine(battleCtrl.MoveCam(BattleController.PointToPostion(point)));
            // Expiry of effect 64 costs 30 morale, clamped at 0. For example, 25 morale goes to 0,
            // which then removes the unit through DisapearShow unless it has ability 20.
            int morale = currentMorale;
            currentMorale -= 30;
            if (currentMorale < 0)
                currentMorale = 0;
            StartCoroutine(TextAnim(1162));
            yield return StartCoroutine(MoraleAnim(morale, currentMorale));
            if(currentMorale <= 0)
            {
                if (unit.AblityIds.Contains(20))
                    yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(20).name));
                else
                    yield return StartCoroutine(DisapearShow());
            }
        }
        // Expiry of effect 72 sets power to 0 and kills the unit. A retreated unit is skipped, and
        // with effect 36 the unit is left at 1 power instead of DeadShow.
        if(!isRetreat && deathMark)
        {
            yield return StartCoroutine(battleCtrl.MoveCam(BattleController.PointToPostion(point)));
            StartCoroutine(TextAnim(2214));
            currentPower = 0;
            if (EffectListContain(36))
            {
                currentPower = 1;
                yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(20).name));
            }
            else
                yield return StartCoroutine(DeadShow());
        }
    }
    /// <summary>
    /// Adds an effect to this troop. A commander with skill 39 blocks effect 1, and one with skill
    /// 75 blocks effect 2; each shows its own text. If an entry whose effect matches with == is
    /// already present, only its time is reset to the new value, so repeats refresh rather than
    /// stack or add up.
    /// </summary>
    public IEnumerator AddEffect(TroopEffect troopEffect)
    {
        bool repeat = false;
        if (unit.Commander != null)
        {
            if (unit.Commander.SkillsContain(39) && troopEffect.effect.id == 1)
            {
                repeat = true;
                yield return StartCoroutine(TextAnim(1511));
            }
            if (unit.Commander.SkillsContain(75) && troopEffect.effect.id == 2)
            {
                repeat = true;
                yield return StartCoroutine(TextAnim(1547));
            }
        }
        // The commander check reuses repeat as a "skip" flag, so a blocked effect also skips the
        // duplicate scan.
        if (!repeat)
        {
            foreach (var te in effectList)
            {
                if (te.effect == troopEffect.effect)
                {
                    repeat = true;
                    te.time = troopEffect.time;
                }
            }
        }
        if (!repeat)
        {
            effectList.Add(troopEffect);
            // The bad-effect display flags are refreshed only when a new entry is actually
            // appended.
            CheckBadBuff();
        }
    }
    /// <summary>
    /// Puts the troop into stealth with effect 15 for 100 turns, then ends its action without the
    /// hit-and-run option.
    /// </summary>
    public IEnumerator Dive()//潜入
    {
        yield return StartCoroutine(AddEffect(new TroopEffect(15, 100)));
        // Player-side units stay visible to their owner through OnDive. Other units hide all
        // sprites and the canvas so the player cannot see them.
        if (Side == Sides.Player || Side == Sides.PlayerAid)
        {
            if (!diveShow)
                OnDive(true);
        }
        else
        {
            int num = GetNumber();
            for (int i = 0; i < num; i++)
                unitSprites[i].GetComponent<SpriteRenderer>().enabled = false;
            canvas.enabled = false;
        }
        // Sound and text play only when this tile is discovered, so diving unseen gives no hint.
        if (battleCtrl.GetTile(point).discover)
        {
            SoundController.Instance.PlaySound("Effect/Map/stealth");
            yield return StartCoroutine(TextAnim(2109));
        }
        ActionOver(false);
    }
    /// <summary>
    /// Removes the first effect 15 entry and stops there. Player-side units get full sprite fade
    /// (1) back at once. A hidden non-player unit on a discovered tile is revealed through the
    /// RemoveDiveShow animation.
    /// </summary>
    public IEnumerator RemoveDive()
    {
        for (int i = effectList.Count - 1; i >= 0; i--)
        {
            TroopEffect te = effectList[i];
            if (te.effect.id == 15)
            {
                effectList.Remove(te);
                if (Side == Sides.Player || Side == Sides.PlayerAid)
                {
                    if (diveShow)
                        OnDive(false);
                    int num = GetNumber();
                    for (int j = 0; j < num; j++)
                        unitSprites[j].GetComponent<SpriteRenderer>().material.SetFloat("_SpriteFade", 1);
                    SoundController.Instance.PlaySound("Effect/Map/stealthShow");
                }
                else if (battleCtrl.GetTile(point).discover)
                    yield return StartCoroutine(RemoveDiveShow());
                break;
            }
        }
    }
    /// <summary>
    /// Re-enables the hidden sprites at half fade and raises the fade in ten steps of 0.05 every
    /// 0.05 seconds. The fade goes 0.5, 0.55, … 0.95 over about half a second, after which
    /// SetSprite sets the final look.
    /// </summary>
    IEnumerator RemoveDiveShow()
    {
        SoundController.Instance.PlaySound("Effect/Map/stealthShow");
        int number = GetNumber();
        for (int i = 0; i < number; i++)
        {
            unitSprites[i].GetComponent<SpriteRenderer>().enabled = true;
            unitSprites[i].GetComponent<SpriteRenderer>().material.SetFloat("_SpriteFade", 0.5f);
        }
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < number; j++)
                unitSprites[j].GetComponent<SpriteRenderer>().material.SetFloat("_SpriteFade", 0.5f + i * 0.05f);
            yield return new WaitForSeconds(0.05f);
        }
        yield return StartCoroutine(SetSprite());
        // A unit that has already acted is greyed again, here at full alpha, because the reveal
        // re-enabled its sprites.
        if (actionOver)
        {
            for (int i = 0; i < number; i++)
                unitSprites[i].GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1);
        }
        canvas.enabled = true;
    }
    /// <summary>
    /// Stores position, facing, remaining moves and energy so a move can be undone with LoadBackUp
    /// before the action ends.
    /// </summary>
    public void SaveBackUp()
    {
        moveBackUp = new MoveBackUp(point, dir, currentMove, currentEnergy);
    }
    public void LoadBackUp()
    {
        // When no snapshot exists (none taken, or cleared by ActionOver or ReActive), nothing
        // happens.
        if (moveBackUp != null)
        {
            // The old tile must be cleared before point changes. Otherwise the troop would be left
            // registered on the tile it moved away from.
            battleCtrl.GetTile(point).troop = null;
            point = moveBackUp.point;
            dir = moveBackUp.dir;
            currentMove = moveBackUp.move;
            currentEnergy = moveBackUp.energy;
            moveBackUp = null;
            battleCtrl.GetTile(point).troop = this;
            StartCoroutine(ShowDirect());
            transform.localPosition = BattleController.PointToPostion(point);
            SortingOrder();
        }
    }
    /// <summary>
    /// Ends the action and spends the energy cost of ability 7, then removes stealth from every
    /// enemy inside the ability's effect range around this troop.
    /// </summary>
    public IEnumerator Radar()
    {
        ActionOver(false);
        battleCtrl.ClearMoveRange();
        int beginEnergy = currentEnergy;
        UnitAbility ua = Informations.Instance.GetUnitAbility(7);
        // Searches the troop's own abilities from the end, so the last entry with id 7 sets the
        // cost and range. The shared definition from Informations is used only when no such entry
        // exists.
        for (int i = Ablitys.Count - 1; i >= 0; i--)
        {
            if (Ablitys[i].id == 7)
            {
                ua = Ablitys[i];
                break;
            }
        }
        // Energy is subtracted with no floor here.
        currentEnergy -= ua.energy;
        StartCoroutine(EnergyAnim(beginEnergy, currentEnergy));
        StartCoroutine(ShowAblityName(7));
        yield return StartCoroutine(IRadarShow());

        List<Point> tempUnits = battleCtrl.GetCircle(point, ua.effectRange, false);
        foreach (Point p in tempUnits)
        {
            MapTile tile = battleCtrl.GetTile(p);
            if (tile.troop != null && CheckEnemy(tile.troop) && tile.troop.EffectListContain(15))
                yield return StartCoroutine(tile.troop.RemoveDive());
        }
    }
    /// <summary>
    /// Works like Radar, but the range is the fixed Informations.radarRange and no energy is spent.
    /// </summary>
    public IEnumerator Search()
    {
        ActionOver(false);
        battleCtrl.ClearMoveRange();
        UnitAbility ua = Informations.Instance.GetUnitAbility(32);
        StartCoroutine(ShowAblityName(32));
        yield return StartCoroutine(IRadarShow());

        List<Point> tempUnits = battleCtrl.GetCircle(point, Informations.radarRange, false);
        foreach (Point p in tempUnits)
        {
            MapTile tile = battleCtrl.GetTile(p);
            if (tile.troop != null && CheckEnemy(tile.troop) && tile.troop.EffectListContain(15))
                yield return StartCoroutine(tile.troop.RemoveDive());
        }
    }
    /// <summary>
    /// Ends the action, pays the energy cost of ability 8 (the troop's own entry is preferred, as
    /// in Radar) and applies effect 18 for 3 turns.
    /// </summary>
    public IEnumerator Focus()
    {
        ActionOver(false);
        battleCtrl.ClearMoveRange();
        int beginEnergy = currentEnergy;
        UnitAbility ua = Informations.Instance.GetUnitAbility(8);
        for (int i = Ablitys.Count - 1; i >= 0; i--)
        {
            if (Ablitys[i].id == 8)
            {
                ua = Ablitys[i];
                break;
            }
        }
        currentEnergy -= ua.energy;
        yield return StartCoroutine(IfocusShow());
        StartCoroutine(EnergyAnim(beginEnergy, currentEnergy));
        yield return StartCoroutine(ShowAblityName(8));
        yield return StartCoroutine(AddEffect(new TroopEffect(18, 3)));
    }
    /// <summary>
    /// Random.Range with ints excludes the upper bound, so values 0 to 99 are drawn and below 3
    /// gives a 3% chance. Only machine units that are not destroyed or retreated can roll. num 0
    /// applies effect 6 and num 1 applies effect 7, each for 3 turns. Any other num does nothing,
    /// even when the roll succeeds.
    /// </summary>
    public IEnumerator CheckWeaponFault(int num)//3%武器故障及破坏
    {
        if (!isDestory && !isRetreat && unit.Organism == Organism.Machine && Random.Range(0, 100) < 3)
        {
            if (num == 0)
            {
                yield return StartCoroutine(TextAnim(2148));
                yield return StartCoroutine(AddEffect(new TroopEffect(6, 3)));
            }
            else if (num == 1)
            {
                yield return StartCoroutine(TextAnim(2149));
                yield return StartCoroutine(AddEffect(new TroopEffect(7, 3)));
            }
        }
    }
    /// <summary>
    /// Lowers shield durability by one per hit, with a floor of 0. For example, 2 durability and 3
    /// hits gives 0. Shield 45 then applies effect 8, shield 47 effect 10 and shield 48 effect 11,
    /// each for 100 turns. Other shield ids only lose durability.
    /// </summary>
    public IEnumerator CheckFieldFault(int hitCount)//每次受到攻击按命中次数减少护盾耐久
    {
        if (Shield != null && currentShieldDurability > 0)
        {
            int beginDurability = currentShieldDurability;
            currentShieldDurability -= hitCount;
            if (currentShieldDurability <= 0)
                currentShieldDurability = 0;
            yield return StartCoroutine(ShieldPointAnim(beginDurability, currentShieldDurability));
            if (Shield != null && Shield.id == 45)//护盾
            {
                if (currentShieldDurability <= 0)
                {
                    SoundController.Instance.PlaySound("Effect/Map/break");
                    yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(8).name));
                    yield return StartCoroutine(AddEffect(new TroopEffect(8, 100)));
                }
            }
            else if (Shield != null && Shield.id == 47)//靶点偏移器
            {
                if (currentShieldDurability <= 0)
                {
                    SoundController.Instance.PlaySound("Effect/Map/break");
                    yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(10).name));
                    yield return StartCoroutine(AddEffect(new TroopEffect(10, 100)));
                }
            }
            else if (Shield != null && Shield.id == 48)//电子反制
            {
                if (currentShieldDurability <= 0)
                {
                    SoundController.Instance.PlaySound("Effect/Map/break");
                    yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(11).name));
                    yield return StartCoroutine(AddEffect(new TroopEffect(11, 100)));
                }
            }

        }
    }
    /// <summary>
    /// Does the same for shield 46 and applies effect 9 when durability reaches 0. Callers check
    /// for effect 9 before showing the shell and calling here again, so a broken shield stops
    /// absorbing. The sound and text play only on a discovered tile, but the effect is applied
    /// either way.
    /// </summary>
    public IEnumerator CheckCarapaceBroken(int hitCount)
    {
        if (Shield != null && Shield.id == 46 && currentShieldDurability > 0)
        {
            int beginDurability = currentShieldDurability;
            currentShieldDurability -= hitCount;
            if (currentShieldDurability <= 0)
                currentShieldDurability = 0;
            yield return StartCoroutine(ShieldPointAnim(beginDurability, currentShieldDurability));
            if (currentShieldDurability <= 0)
            {
                if (battleCtrl.GetTile(point).discover)
                {
                    SoundController.Instance.PlaySound("Effect/Map/break");
                    yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(9).name));
                }
                yield return StartCoroutine(AddEffect(new TroopEffect(9, 100)));
            }
        }
    }
    /// <summary>
    /// Machine units other than Type 5 have a 3% chance to gain effect 4 for 3 turns. Effect 4
    /// blocks hit-and-run in ActionOver.
    /// </summary>
    IEnumerator CheckThrusterFail()
    {
        if (unit.Organism == Organism.Machine && unit.Type != 5 && Random.Range(0, 100) < 3)
        {
            yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(4).name));
            yield return StartCoroutine(AddEffect(new TroopEffect(4, 3)));
        }
    }
    /// <summary>
    /// Any unit has a 3% chance to gain effect 1 for 3 turns. A commander with skill 39 can still
    /// block it in AddEffect.
    /// </summary>
    IEnumerator CheckOnFire()
    {
        if (Random.Range(0, 100) < 3)
        {
            yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(1).name));
            yield return StartCoroutine(AddEffect(new TroopEffect(1, 3)));
        }
    }
    /// <summary>
    /// Only units whose Organism value is above 0 can roll the 3% chance for effect 12, which also
    /// blocks hit-and-run.
    /// </summary>
    IEnumerator CheckCripple()
    {
        if (unit.Organism > 0 && Random.Range(0, 100) < 3)
        {
            yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(12).name));
            yield return StartCoroutine(AddEffect(new TroopEffect(12, 3)));
        }
    }
    /// <summary>
    /// Applies one map-weapon hit from attack to this troop. It breaks stealth, shows the hit only
    /// when this tile is discovered, then takes the damage from attack.GetDamage and the flat
    /// morale loss. It then handles shield 46, life drain and assassination by the attacker, and
    /// finally resolves death or survival and the attacker's experience. attack can be this same
    /// troop, and then drain, assassination and kill credit are skipped.
    /// </summary>
    public IEnumerator BeMapWeaponed(Troop attack, int weaponOrder)
    {
        if (EffectListContain(15))
        {
            yield return StartCoroutine(RemoveDive());
        }
        int number = GetNumber();
        if (battleCtrl.GetTile(point).discover)
        {
            for (int j = 0; j < number; j++)
                yield return StartCoroutine(unitSprites[j].ShowWhite(dir));
            yield return StartCoroutine(HurtAnim());
        }
        int newExp = 0;
        int beginPower = currentPower;
        int beginMorale = currentMorale;
        Weapon weapon = attack.Weapons[weaponOrder];
        // Damage is counted for the attacker's side before power is clamped at 0, so overkill is
        // included.
        int damage = attack.GetDamage(this, weapon, null, false, false, -1);
        currentPower -= damage;
        attack.RecordSideDamage(damage);
        if (currentPower < 0)
            currentPower = 0;
        bool missMoral = true;
        // Any available policy of this unit's faction with effectType 10 cancels the morale loss
        // and shows text 2587 instead.
        List<Policy> faPolicys = Informations.Instance.GetFaction(unit.Faction).GetAvailablePolicys();
        if (faPolicys.Count > 0)
        {
            for (int i = faPolicys.Count - 1; i >= 0; i--)
            {
                if (faPolicys[i].effectType == 10)
                {
                    missMoral = false;
                    break;
                }
            }
        }
        if (missMoral)
            currentMorale -= Informations.mapWeaponMorale;
        else
            yield return StartCoroutine(TextAnim(2587));
        if (currentMorale < 0)
            currentMorale = 0;
        // The shell visuals on each sub-unit are created only on a discovered tile, but the shield
        // always loses 1 durability while it is unbroken (effect 9 absent).
        if (Shield != null && Shield.id == 46 && !EffectListContain(9))
        {
            if (battleCtrl.GetTile(point).discover)
            {
                for (int j = 0; j < number; j++)
                {
                    GameObject e = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/shell")) as GameObject;
                    e.transform.SetParent(unitTransforms[j], false);
                }
                StartCoroutine(ShowShieldName(Shield));
            }
            yield return StartCoroutine(CheckCarapaceBroken(1));
        }
        if (this != attack && damage > 0 && !attack.isDestory && !attack.isRetreat)
        {
            yield return StartCoroutine(attack.BloodSuck(damage));
            yield return StartCoroutine(attack.Assassinate(this));
            newExp += attack.unit.GetDamageExp(damage);
        }
        StartCoroutine(MoraleAnim(beginMorale, currentMorale));
        yield return StartCoroutine(PowerAnim(beginPower, currentPower));
        yield return StartCoroutine(TeamCheckShow(beginPower));

        // CheckDead is read once. Result 1 leads to DeadShow and result 2 to DisapearShow (unless
        // ability 20), and any other value means the unit survived.
        int dCheck = CheckDead();
        if (dCheck == 1)
        {
            // Effect 36 leaves the unit at 1 power instead of dying. The attacker then gets only
            // damage experience, not kill experience, and the follow-up CheckDead can still return
            // 2 and remove the unit.
            if (EffectListContain(36))
            {
                if (!attack.isDestory && !attack.isRetreat)
                    yield return StartCoroutine(attack.CheckLevelUp(newExp));
                currentPower = 1;
                yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(36).name));
                if (CheckDead() == 2)
                {
                    if (unit.AblityIds.Contains(20))
                    {
                        yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(20).name));
                        yield return StartCoroutine(attack.CheckHitEffect(weapon, this));
                    }
                    else
                    {
                        yield return StartCoroutine(DisapearShow());
                    }
                }
                else
                    yield return StartCoroutine(attack.CheckHitEffect(weapon, this));
            }
            else
            {
                // On a real kill, the victim is recorded in killTroops and kill experience is
                // added before CheckLevelUp. Both happen only when the troop did not hit itself,
                // and the experience only while the attacker is still in play.
                if (this != attack)
                {
                    attack.killTroops.Add(this);
                    if (!attack.isDestory && !attack.isRetreat)
                        newExp += attack.unit.GetKillExp(this);
                }
                if (!attack.isDestory && !attack.isRetreat)
                    yield return StartCoroutine(attack.CheckLevelUp(newExp));
                yield return StartCoroutine(DeadShow());
            }
        }
        else if (dCheck == 2)
        {
            if (!attack.isDestory && !attack.isRetreat)
                yield return StartCoroutine(attack.CheckLevelUp(newExp));
            // With ability 20, the unit stays and shows the ability name, and the attacker's
            // on-hit effects still apply. Otherwise it is removed without the kill path.
            if (unit.AblityIds.Contains(20))
            {
                yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(20).name));
                yield return StartCoroutine(attack.CheckHitEffect(weapon, this));
            }
            else
                yield return StartCoroutine(DisapearShow());
        }
        else
        {
            if (!attack.isDestory && !attack.isRetreat)
                yield return StartCoroutine(attack.CheckLevelUp(newExp));
            yield return StartCoroutine(attack.CheckHitEffect(weapon, this));
        }
    }
    /// <summary>
    /// Resolves a torpedo-like weapon launched by enemyFather, looked up by weaponId. The
    /// attacker's side and faction are copied at the start because weapon 44 can move this troop to
    /// that side. Damage starts from weapon.damage and is scaled by a multiplier. The switch then
    /// decides whether power, energy or morale is hit and which effect is added.
    /// </summary>
    public IEnumerator BeTorpedo(int weaponId, Troop enemyFather)
    {
        UnitWeapon weapon = Informations.Instance.GetUnitWeapon(weaponId);
        int newExp = 0;
        Sides enemySide = enemyFather.Side;
        int enemyFaction = enemyFather.Faction;
        if (EffectListContain(15))
            yield return StartCoroutine(RemoveDive());
        int number = GetNumber();
        // Unlike BeMapWeaponed, the white flash plays here whether or not the tile is discovered.
        for (int j = 0; j < number; j++)
            yield return StartCoroutine(unitSprites[j].ShowWhite(dir));
        int beginPower = currentPower;
        int beginEnergy = currentEnergy;
        int beginMorale = currentMorale;
        int hitNum = weapon.damage;
        // Weapon 41 skips all reduction and uses the raw damage. For the others, the multiplier
        // starts at 1. For example, shield 46 with reduceDamage 40 gives 0.6, and effect 26 then
        // gives 0.3, so 50 damage becomes (int)(50 × 0.3) = 15.
        if (weapon.id != 41)
        {
            double reduceDamage = 1;
            if (Shield != null && Shield.id == 46 && !EffectListContain(9))
            {
                reduceDamage -= Shield.reduceDamage * 0.01;
                // Effect 69 zeroes the hit only while the unbroken shield 46 is present. Effect 63
                // zeroes it in all cases.
                if (EffectListContain(69))
                    hitNum = 0;
            }
            foreach (var te in effectList)
            {
                if (te.effect.id == 26)
                    reduceDamage -= 0.3;
                // For Type 6 units, effect 34 adds a full extra share (×2 alone) and effect 75
                // removes 0.7.
                if (te.effect.id == 34 && unit.Type == 6)
                    reduceDamage += 1;
                if (te.effect.id == 63)
                    hitNum = 0;
                if (te.effect.id == 75 && unit.Type == 6)
                    reduceDamage -= 0.7;
            }
            hitNum = (int)(hitNum * reduceDamage);
        }
        // Damage experience is based on the value after reduction, whatever the weapon does in the
        // switch below.
        newExp += enemyFather.unit.GetDamageExp(hitNum);

        switch (weapon.id)
        {
            case 39:
            case 40:
            case 43:
                currentPower -= hitNum;
                if (currentPower < 0)
                    currentPower = 0;
                StartCoroutine(HurtAnim());
                yield return StartCoroutine(TextAnim(weapon.name, 1));
                if (Shield != null && Shield.id == 46 && !EffectListContain(9))
                {
                    for (int j = 0; j < number; j++)
                    {
                        GameObject e = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/shell")) as GameObject;
                        e.transform.SetParent(unitTransforms[j], false);
                    }
                    StartCoroutine(ShowShieldName(Shield));
                    yield return StartCoroutine(CheckCarapaceBroken(1));
                }
                // Weapon 39 adds effect 1 for 3 turns, while 40 and 43 add effect 2. Both go
                // through AddEffect, so commander skills can block them.
                if (weapon.id == 39)
                    yield return StartCoroutine(AddEffect(new TroopEffect(1, 3)));
                else
                    yield return StartCoroutine(AddEffect(new TroopEffect(2, 3)));
                yield return StartCoroutine(PowerAnim(beginPower, currentPower));
                yield return StartCoroutine(TeamCheckShow(beginPower));
                break;
            case 41:
                // Weapon 41 drains energy from machine units only, clamped at 0. Other units only
                // show text 338.
                if (unit.Organism == Organism.Machine)
                {
                    currentEnergy -= hitNum;
                    if (currentEnergy < 0)
                        currentEnergy = 0;
                    StartCoroutine(HurtAnim());
                    yield return StartCoroutine(TextAnim(weapon.name, 1));
                    GameObject e = Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/hit")) as GameObject;
                    e.transform.SetParent(transform, false);
                    e.GetComponent<Animator>().enabled = true;
                    e.GetComponent<Animator>().Play("hitPluse");
                    SoundController.Instance.PlaySound("Effect/Map/pulseHit");
                    yield return StartCoroutine(EnergyAnim(beginEnergy, currentEnergy));
                }
                else
                    yield return StartCoroutine(TextAnim(338));
                break;
            // Weapon 42 damages power like 39, 40 and 43, but it also costs morale as a map weapon
            // does, with the same effectType 10 policy exemption, and it adds no status effect.
            case 42:
                currentPower -= hitNum;
                if (currentPower < 0)
                    currentPower = 0;
                StartCoroutine(HurtAnim());
                yield return StartCoroutine(TextAnim(weapon.name, 1));
                if (Shield != null && Shield.id == 46 && !EffectListContain(9))
                {
                    for (int j = 0; j < number; j++)
                    {
                        GameObject e = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/shell")) as GameObject;
                        e.transform.SetParent(unitTransforms[j], false);
                    }
                    StartCoroutine(ShowShieldName(Shield));
                    yield return StartCoroutine(CheckCarapaceBroken(1));
                }
                bool missMoral = true;
                List<Policy> faPolicys = Informations.Instance.GetFaction(unit.Faction).GetAvailablePolicys();
                if (faPolicys.Count > 0)
                {
                    for (int i = faPolicys.Count - 1; i >= 0; i--)
                    {
                        if (faPolicys[i].effectType == 10)
                        {
                            missMoral = false;
                            break;
                        }
                    }
                }
                if (missMoral)
                    currentMorale -= Informations.mapWeaponMorale;
                else
                    yield return StartCoroutine(TextAnim(2587));
                if (currentMorale < 0)
                    currentMorale = 0;
                StartCoroutine(MoraleAnim(beginMorale, currentMorale));
                yield return StartCoroutine(PowerAnim(beginPower, currentPower));
                yield return StartCoroutine(TeamCheckShow(beginPower));
                break;
        }
        // Weapon 44 has no case in the switch, so it does no damage. Against a different faction
        // it adds effect 17 and moves the troop to the attacker's side and faction until that
        // effect ends in BuffPass. ReActive then lets the troop act again right away.
        if (weapon.id == 44 && Faction != enemyFaction)
        {
            yield return StartCoroutine(ITemptShow());
            yield return StartCoroutine(AddEffect(new TroopEffect(17, 3)));
            tempSide = enemySide;
            tempFaction = enemyFaction;
            ReActive();
            yield return StartCoroutine(ShowDirect());
            newExp += enemyFather.unit.GetTemptExp(this);
        }
        // The result of CheckDead drives the same branches as in BeMapWeaponed. Here, though, kill
        // credit is also given when an effect 36 survivor is then removed by the recheck without
        // ability 20, and the attacker's on-hit effects are not used.
        int c = CheckDead();
        if (c == 1)
        {
            if (EffectListContain(36))
            {
                currentPower = 1;
                yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitEffect(36).name));
                if (CheckDead() == 2)
                {
                    if (unit.AblityIds.Contains(20))
                    {
                        yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(20).name));
                        if (!enemyFather.isDestory && !enemyFather.isRetreat)
                            yield return StartCoroutine(enemyFather.CheckLevelUp(newExp));
                    }
                    else
                    {
                        enemyFather.killTroops.Add(this);
                        if (!enemyFather.isDestory && !enemyFather.isRetreat)
                        {
                            newExp += enemyFather.unit.GetKillExp(this);
                            yield return StartCoroutine(enemyFather.CheckLevelUp(newExp));
                        }
                        yield return StartCoroutine(DisapearShow());
                    }
                }
                else if (!enemyFather.isDestory && !enemyFather.isRetreat)
                    yield return StartCoroutine(enemyFather.CheckLevelUp(newExp));
            }
            else
            {
                enemyFather.killTroops.Add(this);
                if (!enemyFather.isDestory && !enemyFather.isRetreat)
                {
                    newExp += enemyFather.unit.GetKillExp(this);
                    yield return StartCoroutine(enemyFather.CheckLevelUp(newExp));
                }
                yield return StartCoroutine(DeadShow());
            }
        }
        else if (c == 2)
        {
            if (unit.AblityIds.Contains(20))
            {
                yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(20).name));
                if (!enemyFather.isDestory && !enemyFather.isRetreat)
                    yield return StartCoroutine(enemyFather.CheckLevelUp(newExp));
            }
            else
            {
                if (!enemyFather.isDestory && !enemyFather.isRetreat)
                    yield return StartCoroutine(enemyFather.CheckLevelUp(newExp));
                yield return StartCoroutine(DisapearShow());
            }
        }
        else if (!enemyFather.isDestory && !enemyFather.isRetreat)
            yield return StartCoroutine(enemyFather.CheckLevelUp(newExp));
    }
    /// <summary>
    /// Sets the fire, poison and warning display flags from the current bad effects: effect 1 means
    /// fire, 2 means poison, and any other bad effect means warning. The flags are only set in the
    /// loop. They are cleared together, with the timer and the sprite tint reset, only when no bad
    /// effect remains.
    /// </summary>
    public void CheckBadBuff()
    {
        bool have = false;
        foreach (var te in effectList)
        {
            if (te.effect.badEffect)
            {
                have = true;
                if (te.effect.id == 1)
                    onFireShow = true;
                else if (te.effect.id == 2)
                    onPoisonShow = true;
                else
                    onWarningShow = true;
            }
        }
        if (!have)
        {
            onPoisonShow = false;
            onFireShow = false;
            onWarningShow = false;
            badEffectTime = 0;
            int num = GetNumber();
            for (int j = 0; j < num; j++)
                unitSprites[j].GetComponent<SpriteRenderer>().material.SetColor("_ColorRGBA_Color_1", new Color(0, 0, 0, 0));
        }
    }
    /// <summary>
    /// Player and PlayerAid count as enemies of Enemy and EnemyAid. Any other side of this troop,
    /// None included, counts only the two player sides as enemies. Allied sides never count as
    /// enemies of each other.
    /// </summary>
    public bool CheckEnemy(Troop target)//目标为敌人
    {
        if (Side == Sides.Player || Side == Sides.PlayerAid)
        {
            if (target.Side == Sides.Enemy || target.Side == Sides.EnemyAid)
                return true;
        }
        else
        {
            if (target.Side == Sides.Player || target.Side == Sides.PlayerAid)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the percent chance, between 0 and 100, that this troop assassinates target. It
    /// starts at 15 and adds this faction's policies with effectType 125, subtracts the target
    /// faction's policies with effectType 127, then adds commander talent and skill bonuses, effect
    /// 42 and this faction's assassinBonus[1].
    /// </summary>
    public int GetAssassinRate(Troop target)
    {
        int rate = 15;
        Faction ff = Informations.Instance.GetFaction(Faction);
        Faction ft = Informations.Instance.GetFaction(target.Faction);
        List<Policy> ffPolicys = ff.GetAvailablePolicys();
        List<Policy> ftPolicys = ft.GetAvailablePolicys();
        if (ffPolicys.Count > 0)
        {
            for (int i = ffPolicys.Count - 1; i >= 0; i--)
            {
                if (ffPolicys[i].effectType == 125)
                    rate += ffPolicys[i].parameter1;
            }
        }
        if (ftPolicys.Count > 0)
        {
            for (int i = ftPolicys.Count - 1; i >= 0; i--)
            {
                if (ftPolicys[i].effectType == 127)
                    rate -= ftPolicys[i].parameter1;
            }
        }
        if (unit.Commander != null)
        {
            if (unit.Commander.talent == 78)
                rate += 10;
            else if (unit.Commander.talent == 89)
                rate += 10;
            else if (unit.Commander.talent == 115)
                rate += 5;
            if (unit.Commander.SkillsContain(59))
                rate += 5;
        }
        if (EffectListContain(42))
            rate += 20;
        rate += ff.assassinBonus[1];
        // Integer division: a target at 30 of 100 power gives 20 − 600/100 = 14, and one at full
        // power gives 0. This assumes MaxPower is not 0.
        int a = 20 - target.currentPower * 20 / target.MaxPower;
        rate += a;
        // Targets with Limit 1, 3 or 5 are harder to assassinate, by 15, 10 and 5 points. Other
        // Limit values change nothing.
        if (target.unit.Limit == 1)
            rate -= 15;
        else if (target.unit.Limit == 3)
            rate -= 10;
        else if (target.unit.Limit == 5)
            rate -= 5;
        rate = Mathf.Clamp(rate, 0, 100);
        return rate;
    }
}
