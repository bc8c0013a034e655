/*
 * Coroutines on the partial Troop class that play a weapon's or a hit's visual and sound effects
 * on the battle map. Most of them follow one pattern: check that the relevant tile is discovered,
 * create a prefab from Resources, parent it under the troop or one of its unit transforms, and
 * place and mirror it from the model's TroopAnimPoint data for the current facing dir. They then
 * play an Animator clip and a sound, wait briefly, and attach a SetDestroy component whose IEnd
 * coroutine is started with a delay. Weapons[0].ability.effectRange selects the larger clip
 * variant in the starkiller, nuclear and black-hole effects. Callers that yield on these
 * coroutines get back control after the short wait, while the effect object keeps animating until
 * SetDestroy ends it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Troop : MonoBehaviour
{
    #region 雷达
    /// <summary>
    /// Plays the radar pulse under this troop, but only when its tile is discovered. On an
    /// undiscovered tile nothing is created and the coroutine ends at once.
    /// </summary>
    private IEnumerator IRadarShow()
    {

        if (battleCtrl.GetTile(point).discover)
        {
            // Enemy and enemy-aid troops that carry list effect 15 skip the pulse entirely, so no
            // object and no sound are produced for them.
            if ((Side == Sides.Enemy || Side == Sides.EnemyAid) && EffectListContain(15))
            {
                yield break;
            }
            GameObject show = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/radar")) as GameObject;
            show.transform.SetParent(transform, false);
            // The pulse is a child of the troop itself, not of a unit sprite, and sits 0.12 units
            // below the troop's origin.
            show.transform.localPosition = new Vector3(0, -0.12f, 0);
            show.GetComponent<Animator>().enabled = true;
            SoundController.Instance.PlaySound("Effect/Map/radar");
            // The caller waits only 0.1 s here. The object is scheduled for SetDestroy with a
            // further 0.2 s, so it outlives the yield.
            yield return new WaitForSeconds(0.1f);
            SetDestroy sd = show.AddComponent<SetDestroy>();
            StartCoroutine(sd.IEnd(0.2f));
        }
    }
    #endregion
    #region 攻击者特效
    /// <summary>
    /// Shows the starkiller muzzle effect at weapon point 0 of the first unit transform. It does
    /// not check tile discovery, so it also runs on tiles the player cannot see.
    /// </summary>
    public IEnumerator IStarkillerShow()
    {
        GameObject show = Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/starKillerEffect")) as GameObject;
        TroopAnimPoint point = Informations.Instance.GetTroopAnim(unit.Model);
        show.transform.SetParent(unitTransforms[0], false);
        // The scale mirrors one sprite for each facing: South (1,1) is unchanged, East flips x,
        // North flips both axes and West flips y. Any other dir value leaves the prefab's default
        // position and scale.
        switch (dir)
        {
            case Directions.South:
                show.transform.localPosition = point.weapon1PointS[0];
                show.transform.localScale = new Vector3(1, 1);
                break;
            case Directions.East:
                show.transform.localPosition = point.weapon1PointE[0];
                show.transform.localScale = new Vector3(-1, 1);
                break;
            case Directions.North:
                show.transform.localPosition = point.weapon1PointN[0];
                show.transform.localScale = new Vector3(-1, -1);
                break;
            case Directions.West:
                show.transform.localPosition = point.weapon1PointW[0];
                show.transform.localScale = new Vector3(1, -1);
                break;
        }
        // An effectRange of exactly 5 plays the "long" beam. Every other range, including 0, plays
        // "normal".
        if (Weapons[0].ability.effectRange == 5)
        {
            show.GetComponent<Animator>().Play("long");
        }
        else
        {
            show.GetComponent<Animator>().Play("normal");
        }
        SoundController.Instance.PlaySound("Effect/Map/starKiller");
        // The caller resumes after 0.2 s, and SetDestroy receives a further 0.4 s for the visual.
        yield return new WaitForSeconds(0.2f);
        SetDestroy sd = show.AddComponent<SetDestroy>();
        StartCoroutine(sd.IEnd(0.4f));
    }
    #endregion
    #region 核平自己
    /// <summary>
    /// Removes this troop from the board and plays its own nuclear blast. The removal steps come
    /// first and do not depend on visibility, so a troop that self-destructs on a hidden tile is
    /// still cleared and counted.
    /// </summary>
    public IEnumerator ISelfNuclearAnim()
    {
        // The tile's troop reference is cleared only when CheckPoint accepts point. The later
        // GetTile(point) call on the discover check still runs without that guard.
        if (battleCtrl.CheckPoint(point))
        {
            battleCtrl.GetTile(point).troop = null;
        }
        // isDestory is set before any visual, so IHurtShow called after this point exits at once
        // for this troop.
        isDestory = true;
        // The destroy is reported to battleCtrl for this side along with DestroyExp before the
        // animation, so it is recorded even when nothing is shown.
        battleCtrl.AddDestroyTp(side, DestroyExp);

        // The level badge is hidden immediately, in both the visible and the hidden case.
        level.gameObject.SetActive(false);
        if (battleCtrl.GetTile(point).discover)
        {
            // The white flash on unit 0 finishes before the bomb appears, because it is yielded
            // rather than only started.
            yield return StartCoroutine(unitSprites[0].ShowWhite(dir));
            GameObject show = Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/nuclearBomb")) as GameObject;
            // The blast is parented to battleCtrl.effectRoof, not to the troop, and
            // PointToPostion(point) is assigned directly as its local position under that parent.
            show.transform.SetParent(battleCtrl.effectRoof, false);
            show.transform.localPosition = BattleController.PointToPostion(point);

            // effectRange 2 selects the "big" blast. Every other value selects "normal". The same
            // rule is used in INuclearAnim and IBlackHoleAnim.
            if (Weapons[0].ability.effectRange == 2)
            {
                show.GetComponent<Animator>().Play("big");
            }
            else
            {
                show.GetComponent<Animator>().Play("normal");
            }
            SoundController.Instance.PlaySound("Effect/Map/nuclearBomb");
            yield return new WaitForSeconds(0.3f);
            // The unit sprite is hidden 0.3 s into the blast, so the blast covers it as it
            // disappears.
            unitSprites[0].GetComponent<SpriteRenderer>().enabled = false;
            SetDestroy sd = show.AddComponent<SetDestroy>();
            StartCoroutine(sd.IEnd(0.5f));
        }
    }
    #endregion
    #region 核弹发射动画
    /// <summary>
    /// Animates a nuclear launch from this troop, a missile arcing to target, and the detonation
    /// there. It runs when either end is discovered, so a visible attacker firing into fog still
    /// shows the full flight.
    /// </summary>
    public IEnumerator INuclearAnim(Point target)
    {
        if (battleCtrl.GetTile(point).discover || battleCtrl.GetTile(target).discover)
        {
            // Inside this block, point names the model's TroopAnimPoint data and hides the troop's
            // grid point field used in the check above.
            TroopAnimPoint point = Informations.Instance.GetTroopAnim(unit.Model);
            // The target's world position is converted into unit 0's local space, so the flight
            // below can be written in the same coordinates as the launch point.
            Vector3 end = unitTransforms[0].InverseTransformPoint(BattleController.PointToPostion(target));
            // The launch flash plays "down" for South and East and "up" for North and West. Only
            // East and North flip x.
            GameObject launch = Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/launch")) as GameObject;//发射
            launch.transform.SetParent(unitTransforms[0], false);
            switch (dir)
            {
                case Directions.South:
                    launch.transform.localPosition = point.weapon1PointS[0];
                    launch.GetComponent<Animator>().Play("down");
                    launch.transform.localScale = new Vector3(1, 1);
                    break;
                case Directions.East:
                    launch.transform.localPosition = point.weapon1PointE[0];
                    launch.GetComponent<Animator>().Play("down");
                    launch.transform.localScale = new Vector3(-1, 1);
                    break;
                case Directions.North:
                    launch.transform.localPosition = point.weapon1PointN[0];
                    launch.GetComponent<Animator>().Play("up");
                    launch.transform.localScale = new Vector3(-1, 1);
                    break;
                case Directions.West:
                    launch.transform.localPosition = point.weapon1PointW[0];
                    launch.GetComponent<Animator>().Play("up");
                    launch.transform.localScale = new Vector3(1, 1);
                    break;
            }
            yield return new WaitForSeconds(0.1f);
            GameObject show = Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/nuclearBomb")) as GameObject;//核弹
            show.transform.SetParent(unitTransforms[0], false);
            // The missile starts at the launch flash's local position. Both share the
            // unitTransforms[0] parent, so no conversion is needed.
            show.transform.localPosition = launch.transform.localPosition;

            float beginX = show.transform.localPosition.x;
            float beginY = show.transform.localPosition.y;
            // length and height are the total x and y displacement that the ten steps below split
            // into equal tenths.
            float length = end.x - beginX;
            float height = end.y - beginY;
            show.GetComponent<Animator>().Play("fly");
            SoundController.Instance.PlaySound("Effect/Map/nuclearFly");
            // Each step waits 1% of the straight-line distance in seconds. For a distance of 3
            // units, each step waits 0.03 s and the flight lasts 0.3 s. At distance 0 the steps do
            // not pause.
            float stepTime = Vector3.Distance(show.transform.localPosition, end) * 0.01f;
            for (int i = 1; i <= 10; ++i)
            {
                // h is a triangular lift added on top of the straight line: 10 - |2i - 10| gives
                // 2, 4, 6, 8, 10, 8, 6, 4, 2, 0 for i = 1 to 10. The peak at i = 5 is half of
                // |height|, and at i = 10 the lift is 0, so the missile lands exactly on end. A
                // purely horizontal shot, with height 0, flies flat.
                float h = Mathf.Abs(height) * 0.05f * (10 - Mathf.Abs(2 * i - 10));
                show.transform.localPosition = new Vector3(beginX + length * i * 0.1f, beginY + height * i * 0.1f + h, 0);
                yield return new WaitForSeconds(stepTime);
            }
            if (Weapons[0].ability.effectRange == 2)
            {
                show.GetComponent<Animator>().Play("big");
            }
            else
            {
                show.GetComponent<Animator>().Play("normal");
            }
            // The blast animation starts 0.2 s before its sound, and the caller resumes 0.2 s
            // after the sound.
            yield return new WaitForSeconds(0.2f);
            SoundController.Instance.PlaySound("Effect/Map/nuclearBomb");
            yield return new WaitForSeconds(0.2f);
            SetDestroy sd = show.AddComponent<SetDestroy>();
            StartCoroutine(sd.IEnd(0.5f));
        }
    }
    #endregion
    #region 黑洞发射动画
    /// <summary>
    /// Fires the black-hole weapon: a launch flash at the weapon point, then the black hole at the
    /// target tile. There is no travelling projectile. Like the nuclear version, it runs if either
    /// tile is discovered.
    /// </summary>
    public IEnumerator IBlackHoleAnim(Point target)
    {
        if (battleCtrl.GetTile(point).discover || battleCtrl.GetTile(target).discover)
        {
            TroopAnimPoint point = Informations.Instance.GetTroopAnim(unit.Model);
            GameObject launch = Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/blackHoleShoot")) as GameObject;//发射
            launch.transform.SetParent(unitTransforms[0], false);
            switch (dir)
            {
                case Directions.South:
                    launch.transform.localPosition = point.weapon1PointS[0];
                    launch.GetComponent<Animator>().Play("down");
                    launch.transform.localScale = new Vector3(1, 1);
                    break;
                case Directions.East:
                    launch.transform.localPosition = point.weapon1PointE[0];
                    launch.GetComponent<Animator>().Play("down");
                    launch.transform.localScale = new Vector3(-1, 1);
                    break;
                case Directions.North:
                    launch.transform.localPosition = point.weapon1PointN[0];
                    launch.GetComponent<Animator>().Play("up");
                    launch.transform.localScale = new Vector3(-1, 1);
                    break;
                case Directions.West:
                    launch.transform.localPosition = point.weapon1PointW[0];
                    launch.GetComponent<Animator>().Play("up");
                    launch.transform.localScale = new Vector3(1, 1);
                    break;
            }
            yield return new WaitForSeconds(0.1f);
            // The black hole is parented to the troop's own transform. Its position is the
            // target's world position converted into that local space, so it appears over the
            // target tile.
            GameObject show = Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/blackHole")) as GameObject;//黑洞
            show.transform.SetParent(transform, false);
            show.transform.localPosition = transform.InverseTransformPoint(BattleController.PointToPostion(target));
            if (Weapons[0].ability.effectRange == 2)
            {
                show.GetComponent<Animator>().Play("big");
            }
            else
            {
                show.GetComponent<Animator>().Play("normal");
            }
            SoundController.Instance.PlaySound("Effect/Map/blackHole");
            // The caller waits 0.3 s, and the black hole then gets SetDestroy with 0.8 s, the
            // longest lifetime among these effects.
            yield return new WaitForSeconds(0.3f);
            SetDestroy sd = show.AddComponent<SetDestroy>();
            StartCoroutine(sd.IEnd(0.8f));
        }
    }
    #endregion
    #region 攻击名为Hammer的武器
    /// <summary>
    /// Plays the Hammer weapon: a hammerFall flash at this troop's weapon point, then a "hitHammer"
    /// impact over the target tile. It runs when either tile is discovered.
    /// </summary>
    public IEnumerator IHammerAnim(Point target)
    {
        if (battleCtrl.GetTile(point).discover || battleCtrl.GetTile(target).discover)
        {
            TroopAnimPoint point = Informations.Instance.GetTroopAnim(unit.Model);
            GameObject launch = Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/hammerFall")) as GameObject;
            launch.transform.SetParent(unitTransforms[0], false);
            switch (dir)
            {
                case Directions.South:
                    launch.transform.localPosition = point.weapon1PointS[0];
                    launch.GetComponent<Animator>().Play("down");
                    launch.transform.localScale = new Vector3(1, 1);
                    break;
                case Directions.East:
                    launch.transform.localPosition = point.weapon1PointE[0];
                    launch.GetComponent<Animator>().Play("down");
                    launch.transform.localScale = new Vector3(-1, 1);
                    break;
                case Directions.North:
                    launch.transform.localPosition = point.weapon1PointN[0];
                    launch.GetComponent<Animator>().Play("up");
                    launch.transform.localScale = new Vector3(-1, 1);
                    break;
                case Directions.West:
                    launch.transform.localPosition = point.weapon1PointW[0];
                    launch.GetComponent<Animator>().Play("up");
                    launch.transform.localScale = new Vector3(1, 1);
                    break;
            }
            yield return new WaitForSeconds(0.1f);
            GameObject show = Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/hit")) as GameObject;
            show.transform.SetParent(transform, false);
            // As with the black hole, the impact is converted from the target's world position
            // into the troop's local space.
            show.transform.localPosition = transform.InverseTransformPoint(BattleController.PointToPostion(target));
            // The impact is then raised by 0.16 units in y. Only y changes, so x and z keep the
            // converted values.
            show.transform.localPosition = new Vector3(show.transform.localPosition.x, show.transform.localPosition.y + 0.16f, show.transform.localPosition.z);
            show.GetComponent<Animator>().Play("hitHammer");
            SoundController.Instance.PlaySound("Effect/Map/hammer");
            yield return new WaitForSeconds(0.2f);
            SetDestroy sd = show.AddComponent<SetDestroy>();
            StartCoroutine(sd.IEnd(0.5f));
        }
    }
    #endregion
    #region 龙息效果
    /// <summary>
    /// Shows the dragon-fire breath at weapon point 0. It mirrors sprites the same way as the
    /// starkiller effect and does not check discovery.
    /// </summary>
    public IEnumerator IDragonFireShow()
    {
        GameObject show = Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/dragonFire")) as GameObject;
        TroopAnimPoint point = Informations.Instance.GetTroopAnim(unit.Model);
        show.transform.SetParent(unitTransforms[0], false);
        switch (dir)
        {
            case Directions.South:
                show.transform.localPosition = point.weapon1PointS[0];
                show.transform.localScale = new Vector3(1, 1);
                break;
            case Directions.East:
                show.transform.localPosition = point.weapon1PointE[0];
                show.transform.localScale = new Vector3(-1, 1);
                break;
            case Directions.North:
                show.transform.localPosition = point.weapon1PointN[0];
                show.transform.localScale = new Vector3(-1, -1);
                break;
            case Directions.West:
                show.transform.localPosition = point.weapon1PointW[0];
                show.transform.localScale = new Vector3(1, -1);
                break;
        }
        SoundController.Instance.PlaySound("Effect/Map/dragonFire");
        yield return new WaitForSeconds(0.2f);
        SetDestroy sd = show.AddComponent<SetDestroy>();
        StartCoroutine(sd.IEnd(0.4f));
    }
    #endregion
    #region 发射鱼雷
    /// <summary>
    /// Plays only the launch flash for a torpedo, or for a spore shot when isTorpedo is false. Both
    /// cases use the same torpedo sound and a 0.1 s pause.
    /// </summary>
    public IEnumerator ITorpedoShow(bool isTorpedo)
    {
        // The torpedo shares the "launch" prefab with the nuclear missile's launch flash.
        string s = "Prefabs/Battle/WeaponEffect/launch";
        if (!isTorpedo)
        {
            s = "Prefabs/Battle/WeaponEffect/sporeLaunch";
        }
        GameObject show = Instantiate(Resources.Load(s)) as GameObject;
        TroopAnimPoint point = Informations.Instance.GetTroopAnim(unit.Model);
        show.transform.SetParent(unitTransforms[0], false);
        switch (dir)
        {
            case Directions.South:
                show.transform.localPosition = point.weapon1PointS[0];
                show.GetComponent<Animator>().Play("down");
                show.transform.localScale = new Vector3(1, 1);
                break;
            case Directions.East:
                show.transform.localPosition = point.weapon1PointE[0];
                show.GetComponent<Animator>().Play("down");
                show.transform.localScale = new Vector3(-1, 1);
                break;
            case Directions.North:
                show.transform.localPosition = point.weapon1PointN[0];
                show.GetComponent<Animator>().Play("up");
                show.transform.localScale = new Vector3(-1, 1);
                break;
            case Directions.West:
                show.transform.localPosition = point.weapon1PointW[0];
                show.GetComponent<Animator>().Play("up");
                show.transform.localScale = new Vector3(1, 1);
                break;
        }
        SoundController.Instance.PlaySound("Effect/Map/torpedo");
        // No SetDestroy is attached here, and no projectile or impact object is created in this
        // coroutine.
        yield return new WaitForSeconds(0.1f);
    }
    #endregion
    /// <summary>
    /// 显示受伤效果，会停顿
    /// </summary>
    /// <param name="isPoison">是否放毒，有毒时伤害动画不同</param>
    private IEnumerator IHurtShow(Point enemyPoint, int targetShield, List<int> hitCounts, bool isPoison)
    {
        // The damage display is skipped when the troop's tile is hidden, or when it is retreating
        // or already destroyed. Each entry of hitCounts describes one incoming hit and is shown in
        // order.
        if (!battleCtrl.GetTile(point).discover || isRetreat || isDestory)
        {
            yield break;
        }
        // animPoint supplies the hurt points, one list for each facing, where hit sparks are
        // placed.
        TroopAnimPoint animPoint = Informations.Instance.GetTroopAnim(unit.Model);
        // Shield ids 47 and 48 replace the whole hit display with the BeemField or MagneticField
        // coroutine, which is awaited before returning.
        if (targetShield == 47)
        {
            yield return StartCoroutine(BeemField());
            yield break;
        }
        if (targetShield == 48)
        {
            yield return StartCoroutine(MagneticField());
            yield break;
        }
        // Shield id 45 starts IShieldShow without waiting, so the shield effect plays alongside
        // the hit sparks below.
        if (targetShield == 45)
        {
            StartCoroutine(IShieldShow(enemyPoint));
        }
        #region 队伍伤害
        // Team units spread hits across their members, each member having its own unitTransforms
        // and unitSprites entry. Other units put every spark on unit 0 at varying hurt points.
        if (unit.Team)
        {
            // teamHurts is rebuilt on every call and ends up holding the distinct member indices
            // that took a hit of any kind in this display.
            teamHurts = new List<int>();
            // number is the size of the member pool drawn from. Every index in 0..number-1 must
            // have an entry in unitTransforms and unitSprites.
            int number = GetNumber();
            List<int> numbers = new List<int>();
            for (int i = 0; i < hitCounts.Count; ++i)
            {
                // The pool is refilled only when empty, so members are drawn without repeats until
                // each has been picked once. With 3 members and 5 hits, the first three hits land
                // on members 0, 1 and 2 in random order, then the pool refills for the last two.
                // The refill happens for every kind of entry, including kinds that draw no member.
                if (numbers.Count == 0)
                {
                    for (int a = 0; a < number; ++a)
                    {
                        int b = a;
                        numbers.Add(b);
                    }
                }
                int number1;
                if (hitCounts[i] == 1)
                {
                    // Random.Range with int arguments excludes the upper bound, so the pick is
                    // always a valid index into numbers.
                    number1 = numbers[UnityEngine.Random.Range(0, numbers.Count)];
                    if (!teamHurts.Contains(number1))
                    {
                        teamHurts.Add(number1);
                    }
                    // Remove deletes the drawn value. Values in the pool are distinct, so exactly
                    // that member leaves the pool.
                    numbers.Remove(number1);
                    GameObject go = Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/hit")) as GameObject;
                    go.transform.SetParent(unitTransforms[number1], false);
                    // Each member uses hurt point 0 of the current facing, because every member
                    // has the same layout relative to its own transform.
                    switch (dir)
                    {
                        case Directions.South:
                            go.transform.localPosition = animPoint.hurtPointS[0];
                            break;
                        case Directions.East:
                            go.transform.localPosition = animPoint.hurtPointE[0];
                            break;
                        case Directions.North:
                            go.transform.localPosition = animPoint.hurtPointN[0];
                            break;
                        case Directions.West:
                            go.transform.localPosition = animPoint.hurtPointW[0];
                            break;
                    }
                    // Poison takes priority over the organism check. An organic unit, with
                    // Organism above 0, gets "hitP" and any other unit gets "hitS".
                    if (isPoison)
                    {
                        go.GetComponent<Animator>().Play("hitPG");
                    }
                    else if (unit.Organism > 0)
                    {
                        go.GetComponent<Animator>().Play("hitP");
                    }
                    else
                    {
                        go.GetComponent<Animator>().Play("hitS");
                    }
                    // The member's white flash is awaited, so hits are shown one after another
                    // rather than all at once.
                    yield return StartCoroutine(unitSprites[number1].ShowWhite(dir));
                    // With shield 46 and no list effect 9, a shell sprite is left at the spark's
                    // position on that member.
                    if (Shield != null && Shield.id == 46 && !EffectListContain(9))
                    {
                        GameObject shell = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/shell")) as GameObject;
                        shell.transform.SetParent(unitTransforms[number1], false);
                        shell.transform.localPosition = go.transform.localPosition;
                    }
                }
                else if (hitCounts[i] == 2)
                {
                    number1 = numbers[UnityEngine.Random.Range(0, numbers.Count)];
                    if (!teamHurts.Contains(number1))
                    {
                        teamHurts.Add(number1);
                    }
                    numbers.Remove(number1);
                    // Kind 2 shows the name of unit ability 13 and runs the member's
                    // ITeamCombatWeapon before the spark. The spark sits at a fixed offset for
                    // each facing, ±0.16 in x and ±0.12 in y.
                    yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(13).name, 0));
                    yield return StartCoroutine(ITeamCombatWeapon(number1));
                    GameObject go = Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/hit")) as GameObject;
                    go.transform.SetParent(unitTransforms[number1], false);
                    // These offsets are mirrored across the four facings: x is negative for South
                    // and West and y is negative for South and East.
                    switch (dir)
                    {
                        case Directions.South:
                            go.transform.localPosition = new Vector2(-0.16f, -0.12f);
                            break;
                        case Directions.East:
                            go.transform.localPosition = new Vector2(0.16f, -0.12f);
                            break;
                        case Directions.North:
                            go.transform.localPosition = new Vector2(0.16f, 0.12f);
                            break;
                        case Directions.West:
                            go.transform.localPosition = new Vector2(-0.16f, 0.12f);
                            break;
                    }
                    // This branch chooses only between poison and "hitS", with no organism check.
                    if (isPoison)
                    {
                        go.GetComponent<Animator>().Play("hitPG");
                    }
                    else
                    {
                        go.GetComponent<Animator>().Play("hitS");
                    }
                }
                else if (hitCounts[i] == 3)
                {
                    number1 = numbers[UnityEngine.Random.Range(0, numbers.Count)];
                    if (!teamHurts.Contains(number1))
                    {
                        teamHurts.Add(number1);
                    }
                    numbers.Remove(number1);
                    // Kind 3 shows the name of unit ability 9 and plays ShowHiden on the drawn
                    // member. It creates no spark.
                    yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(9).name, 0));
                    yield return StartCoroutine(unitSprites[number1].ShowHiden(dir));
                }
                // A 0.1 s pause follows every entry, including values other than 1, 2 or 3, which
                // otherwise show nothing.
                yield return new WaitForSeconds(0.1f);
            }
        }
        #endregion
        #region 单体伤害
        else
        {
            // For a single unit, the pool holds hurt-point indices, sized from the South list. The
            // list for the current facing must have at least that many entries.
            int number = animPoint.hurtPointS.Count;
            List<int> numbers = new List<int>();
            for (int i = 0; i < hitCounts.Count; ++i)
            {
                if (hitCounts[i] == 1)
                {
                    // Here the pool is refilled only inside kind 1, so kind 2 and kind 3 entries
                    // never consume hurt points. With 4 South hurt points, four ordinary hits land
                    // on four different spots before any spot repeats.
                    if (numbers.Count == 0)
                    {
                        for (int a = 0; a < number; ++a)
                        {
                            int b = a;
                            numbers.Add(b);
                        }
                    }
                    // c chooses the spark position within the current facing's hurt-point list.
                    // The spark is still parented to unit 0.
                    int c = numbers[UnityEngine.Random.Range(0, numbers.Count)];
                    numbers.Remove(c);
                    GameObject go = Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/hit")) as GameObject;
                    go.transform.SetParent(unitTransforms[0], false);
                    switch (dir)
                    {
                        case Directions.South:
                            go.transform.localPosition = animPoint.hurtPointS[c];
                            break;
                        case Directions.East:
                            go.transform.localPosition = animPoint.hurtPointE[c];
                            break;
                        case Directions.North:
                            go.transform.localPosition = animPoint.hurtPointN[c];
                            break;
                        case Directions.West:
                            go.transform.localPosition = animPoint.hurtPointW[c];
                            break;
                    }
                    if (isPoison)
                    {
                        go.GetComponent<Animator>().Play("hitPG");
                    }
                    else if (unit.Organism > 0)
                    {
                        go.GetComponent<Animator>().Play("hitP");
                    }
                    else
                    {
                        go.GetComponent<Animator>().Play("hitS");
                    }
                    // Every ordinary hit flashes unit 0 and waits for the flash, so a single unit
                    // flashes once for each entry of kind 1.
                    yield return StartCoroutine(unitSprites[0].ShowWhite(dir));
                    if (Shield != null && Shield.id == 46 && !EffectListContain(9))
                    {
                        GameObject shell = Instantiate(Resources.Load("Prefabs/Battle/MapEffect/shell")) as GameObject;
                        shell.transform.SetParent(unitTransforms[0], false);
                        shell.transform.localPosition = go.transform.localPosition;
                    }
                }
                else if (hitCounts[i] == 2)
                {
                    // Kind 2 on a single unit shows ability 13's name and runs IBigCombatWeapon.
                    // The spark offset, ±0.32 by ±0.2, is larger than the team version and is
                    // mirrored across the facings in the same pattern.
                    yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(13).name, 0));
                    yield return StartCoroutine(IBigCombatWeapon());
                    GameObject go = Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/hit")) as GameObject;
                    go.transform.SetParent(unitTransforms[0], false);
                    switch (dir)
                    {
                        case Directions.South:
                            go.transform.localPosition = new Vector2(-0.32f, -0.2f);
                            break;
                        case Directions.East:
                            go.transform.localPosition = new Vector2(0.32f, -0.2f);
                            break;
                        case Directions.North:
                            go.transform.localPosition = new Vector2(0.32f, 0.2f);
                            break;
                        case Directions.West:
                            go.transform.localPosition = new Vector2(-0.32f, 0.2f);
                            break;
                    }
                    if (isPoison)
                    {
                        go.GetComponent<Animator>().Play("hitPG");
                    }
                    else if (unit.Organism > 0)
                    {
                        go.GetComponent<Animator>().Play("hitP");
                    }
                    else
                    {
                        go.GetComponent<Animator>().Play("hitS");
                    }
                }
                else if (hitCounts[i] == 3)
                {
                    // Kind 3 shows ability 9's name and runs ShowHiden on unit 0, with no spark
                    // and no flash.
                    yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(9).name, 0));
                    yield return StartCoroutine(unitSprites[0].ShowHiden(dir));
                }
                // This pause spaces out consecutive entries. The whole display therefore lasts at
                // least 0.1 s per entry in hitCounts.
                yield return new WaitForSeconds(0.1f);
            }
        }
        #endregion
    }
}
