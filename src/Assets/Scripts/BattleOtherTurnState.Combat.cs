/*
 * Resolves combat and special weapons for troops acting during another side's turn on the battle
 * grid. GetTroopAct gathers candidate tiles for a troop and scores each through GetPointAct. An
 * attack exchange goes through AIFight, where the defender's response is picked by fixed rules, or
 * through AIAttackPlayer and AIAttackAct, where the player picks it in a dialog. Both first set
 * the shared fields attackTroop, defenceTroop and attackWeaponOrder, which AttackCounter,
 * AttackShield, AttackDodge and AIAmbush read to roll hits per shot. Torpedo, AttackRam and
 * DragonFire run map weapons, and the waiting flag holds AIAttackPlayer until AIAttackAct
 * completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleOtherTurnState : BattleState
{
    private TroopAIAct GetTroopAct(Troop troop)
    {
        // Every candidate is passed to act.Check, which starts from a value of -100, and whatever
        // act holds after the last check is returned.
        var act = new TroopAIAct(-100);
        bool needClose = false;
        // The troop's own tile is always a candidate, so standing still is scored even when no
        // move is possible.
        List<Point> points = new List<Point>();
        points.Add(troop.point);
        // A unit with ability id 16 that has an enemy on a tile from GetCircle(point, 1) keeps
        // needClose set and is scored only on its current tile.
        if (troop.unit.AblityIds.Contains(16))
        {
            foreach (var p in owner.GetCircle(troop.point, 1, false))
            {
                if (owner.GetTile(p).troop != null && troop.CheckEnemy(owner.GetTile(p).troop))
                {
                    needClose = true;
                    break;
                }
            }
        }
        if (!needClose)
        {
            // Example: a troop with 5 reachable empty tiles and no blocking neighbour ends up with
            // 6 candidates, its own tile first.
            points.AddRange(owner.GetMoveAreaNoTroop(troop));
        }
        // Troops with hitAndRun score every candidate with mode 2, and this skips the unit type 4
        // handling below.
        if (troop.hitAndRun)
        {
            for (int i = 0; i < points.Count; i++)
            {
                act.Check(GetPointAct(troop, points[i], 2));
            }
        }
        else
        {
            bool needClock = false;
            int attackStart = 0;
            // Unit type 4 gets one extra score of its own tile with mode 1. The exception is when
            // its faction has an available policy with effectType 9: then the extra score is
            // dropped and all candidates use mode 1 instead of 0.
            if (troop.unit.Type == 4)
            {
                needClock = true;
                var policys = Informations.Instance.GetFaction(troop.Faction).GetAvailablePolicys();
                if (policys.Count > 0)
                {

                    // Only the presence of a matching policy matters, so the loop stops at the
                    // first one it finds, scanning from the end of the list.
                    for (int a = policys.Count - 1; a >= 0; a--)
                    {
                        if (policys[a].effectType == 9)
                        {
                            needClock = false;
                            attackStart = 1;
                            break;
                        }
                    }
                }
            }
            if (needClock)
            {
                act.Check(GetPointAct(troop, troop.point, 1));
            }
            for (int i = 0; i < points.Count; i++)
            {
                act.Check(GetPointAct(troop, points[i], attackStart));
            }
        }
        return act;
    }

    /// <summary>
    /// Plays one AI-versus-AI attack. The defender's reaction is chosen by a fixed priority:
    /// ambush, then shields 47, 48 and 45, then counterattack with weapon 0, then weapon 1, then
    /// dodge. A bonus follow-up attack may come after it.
    /// </summary>
    private IEnumerator AIFight(Troop attack, int weaponOrder, Troop defence)
    {
        // These fields must be set before any of the helper coroutines below start, because those
        // helpers read them and take no parameters.
        attackWeaponOrder = weaponOrder;
        attackTroop = attack;
        defenceTroop = defence;
        attack.dir = attack.point.GetDirection(defence.point);
        yield return StartCoroutine(attack.ShowDirect());
        yield return new WaitForSeconds(0.1f);
        // enemySelect slides from the attacker to the defender over 0.2 s, and the 0.3 s wait lets
        // the slide finish before it is hidden.
        owner.enemySelect.localPosition = BattleController.PointToPostion(attack.point);
        owner.enemySelect.gameObject.SetActive(true);
        owner.enemySelect.MoveToLocal(BattleController.PointToPostion(defence.point), 0.2f);
        yield return new WaitForSeconds(0.3f);
        owner.enemySelect.gameObject.SetActive(false);

        Facings face = attack.GetFacing(defence);
        // An ambush bypasses every defender reaction. Effect 31 triggers one only for a weapon
        // with target 1 and rangeMax above 1, so a range-1 weapon under effect 31 falls through to
        // the shield and counter checks.
        if (attack.EffectListContain(15) || (attack.EffectListContain(31) && attack.Weapons[weaponOrder].ability.target == 1 && attack.Weapons[weaponOrder].ability.rangeMax > 1))
        {
            yield return StartCoroutine(AIAmbush());
        }
        else if (attack.Weapons[weaponOrder].ability.damageType == 3 && defence.Shield != null && defence.Shield.id == 47 && !defence.EffectListContain(10) && defence.currentEnergy >= defence.Shield.energy)
        {
            yield return StartCoroutine(AttackShield());
        }
        else if (attack.Weapons[weaponOrder].ability.damageType == 4 && defence.Shield != null && defence.Shield.id == 48 && !defence.EffectListContain(11) && defence.currentEnergy >= defence.Shield.energy)
        {
            yield return StartCoroutine(AttackShield());
        }
        else if (attack.Weapons[weaponOrder].ability.damageType != 2 && defence.Shield != null && defence.Shield.id == 45 && !defence.EffectListContain(8) && defence.currentEnergy >= defence.Shield.energy)
        {
            yield return StartCoroutine(AttackShield());
        }
        else if (
        ((attack.Weapons[weaponOrder].ability.damageType != 2 && defence.Weapons[0] != null && defence.Weapons[0].ability.target == 1 && defence.currentEnergy >= defence.Weapons[0].Energy && !defence.EffectListContain(3) && !defence.EffectListContain(5) && !defence.EffectListContain(6) && !defence.EffectListContain(12))
        && ((face != Facings.Back || defence.unit.AblityIds.Contains(18))))
        && owner.GetWeaponRange(defence, defence.Weapons[0].ability, true).Contains(attack.point)
        && (defence.Weapons[0].ability.damageType != 7 || attack.unit.EnergyMax != 0))
        {
            yield return StartCoroutine(AttackCounter(0));
        }
        else if (((attack.Weapons[weaponOrder].ability.damageType != 2 && defence.Weapons[1] != null && defence.Weapons[1].ability.target == 1 && defence.currentEnergy >= defence.Weapons[1].Energy && !defence.EffectListContain(3) && !defence.EffectListContain(5) && !defence.EffectListContain(7) && !defence.EffectListContain(12))
        && ((face != Facings.Back || defence.unit.AblityIds.Contains(18))))
        && owner.GetWeaponRange(defence, defence.Weapons[1].ability, true).Contains(attack.point)
        && (defence.Weapons[1].ability.damageType != 7 || attack.unit.EnergyMax != 0))
        {
            yield return StartCoroutine(AttackCounter(1));
        }
        else
        {
            yield return StartCoroutine(AttackDodge());
        }

        // A follow-up attack happens only if both troops are still on the field and the attacker
        // can pay for the same weapon again.
        if (!attack.isDestory && !attack.isRetreat && !defence.isDestory && !defence.isRetreat && attack.currentEnergy >= attack.Weapons[weaponOrder].Energy)
        {
            // The follow-up also needs the weapon not blocked by effects 6, 7 or 12 and the
            // defender still in range. It also needs one of the listed effect/unit/weapon
            // combinations. Effects 70 and 76 qualify on their own.
            if ((weaponOrder != 0 || !attack.EffectListContain(6)) && (weaponOrder != 1 || !attack.EffectListContain(7))
        && !attack.EffectListContain(12) && owner.GetWeaponRange(attack, attack.Weapons[weaponOrder].ability, true).Contains(defence.point)
        && ((attack.EffectListContain(40) && attack.Weapons[weaponOrder].ability.damageType == 4)
        || (attack.EffectListContain(41) && attack.Weapons[weaponOrder].ability.damageType == 1 && attack.unit.Type == 6)
        || (attack.EffectListContain(56) && attack.unit.Type == 7)
        || (attack.EffectListContain(59) && attack.Weapons[weaponOrder].ability.id == 5)
        || (attack.EffectListContain(68) && attack.Weapons[weaponOrder].ability.damageType == 1 && attack.unit.Organism > 0)
        || attack.EffectListContain(70)
        || attack.EffectListContain(76)))
            {
                owner.enemySelect.gameObject.SetActive(true);
                owner.enemySelect.localPosition = BattleController.PointToPostion(attack.point);
                owner.enemySelect.MoveToLocal(BattleController.PointToPostion(defence.point), 0.2f);
                yield return new WaitForSeconds(0.3f);
                owner.enemySelect.gameObject.SetActive(false);

                // The follow-up is never countered or shielded: it is either an ambush or a plain
                // dodge exchange.
                if (attack.EffectListContain(15) || (attack.EffectListContain(31) && attack.Weapons[weaponOrder].ability.target == 1 && attack.Weapons[weaponOrder].ability.rangeMax > 1))
                {
                    yield return StartCoroutine(AIAmbush());
                }
                else
                {
                    yield return StartCoroutine(AttackDodge());
                }
                // After a follow-up, effect 70 costs the attacker 0.2 through ChangePow. Otherwise
                // effect 76 shows the name of unit effect 1 and applies TroopEffect(1, 3) to the
                // attacker.
                if (attack.EffectListContain(70))
                {
                    yield return StartCoroutine(attack.ChangePow(-0.2));
                }
                else if (attack.EffectListContain(76))
                {
                    yield return StartCoroutine(attack.TextAnim(Informations.Instance.GetUnitEffect(1).name, 1));
                    yield return StartCoroutine(attack.AddEffect(new TroopEffect(1, 3)));
                }
            }
        }
    }

    /// <summary>
    /// Starts an AI attack on a player troop and opens the fight dialog so the player can choose
    /// how to respond. The coroutine does not finish until AIAttackAct clears waiting, so the
    /// caller resumes only after the whole exchange.
    /// </summary>
    private IEnumerator AIAttackPlayer(Troop attack, int weaponOrder, Troop targetTroop)
    {
        yield return StartCoroutine(owner.MoveCam(BattleController.PointToPostion(attack.point)));
        owner.enemySelect.localPosition = BattleController.PointToPostion(attack.point);
        owner.enemySelect.gameObject.SetActive(true);
        owner.enemySelect.MoveToLocal(BattleController.PointToPostion(targetTroop.point), 0.2f);
        yield return new WaitForSeconds(0.3f);
        owner.enemySelect.gameObject.SetActive(false);

        // The ambush flag is passed to the dialog so the preview can reflect an ambush; it uses
        // the same rule as AIFight.
        bool ambush = false;
        if (attack.EffectListContain(15) || (attack.EffectListContain(31) && attack.Weapons[weaponOrder].ability.target == 1 && attack.Weapons[weaponOrder].ability.rangeMax > 1))
        {
            ambush = true;
        }

        owner.fightCheckCtrl.gameObject.SetActive(true);
        owner.fightCheckCtrl.CounterShow(attack, targetTroop, attack.Weapons[weaponOrder], 0, ambush, true);
        // Old listeners are removed first, so repeated attacks do not stack handlers that would
        // start several exchanges from one click.
        owner.fightCheckCtrl.fightButton.onClick.RemoveAllListeners();
        owner.fightCheckCtrl.fightButton.onClick.AddListener(delegate ()
        {
            StartCoroutine(AIAttackAct());
        });
        // The shared fields are set here in the same frame as the listener, before any click can
        // come, so AIAttackAct reads this attack's troops.
        attackTroop = attack;
        attackWeaponOrder = weaponOrder;
        defenceTroop = targetTroop;
        waiting = true;
        yield return new WaitUntil(delegate ()
        {
            return !waiting;
        });
    }

    /// <summary>
    /// Runs the exchange after the player confirms the dialog, and releases AIAttackPlayer by
    /// setting waiting back to false at the end.
    /// </summary>
    private IEnumerator AIAttackAct()
    {
        // Listeners are cleared at once so a second click during the 0.2 s wait cannot start
        // another exchange.
        owner.fightCheckCtrl.fightButton.onClick.RemoveAllListeners();
        SoundController.Instance.PlaySound("Effect/UI/buttonH");
        // counterOrder maps to the reaction: 0 dodge, 1 counter with weapon 0, 2 counter with
        // weapon 1, 3 shield. Any other value plays no exchange, although the follow-up check
        // still runs.
        playerAction = owner.fightCheckCtrl.counterOrder;
        yield return new WaitForSeconds(0.2f);
        owner.fightCheckCtrl.gameObject.SetActive(false);

        yield return StartCoroutine(owner.MoveCloseCam(attackTroop.point));
        attackTroop.dir = attackTroop.point.GetDirection(defenceTroop.point);
        yield return StartCoroutine(attackTroop.ShowDirect());

        bool ambush = false;
        if (attackTroop.EffectListContain(15) || (attackTroop.EffectListContain(31) && attackTroop.Weapons[attackWeaponOrder].ability.target == 1 && attackTroop.Weapons[attackWeaponOrder].ability.rangeMax > 1))
        {
            ambush = true;
        }
        // An ambush overrides whatever the player picked.
        if (ambush)
        {
            yield return StartCoroutine(AIAmbush());
        }
        else
        {
            switch (playerAction)
            {
                case 0:
                    {
                        yield return StartCoroutine(AttackDodge());
                    }
                    break;
                case 1:
                    {
                        yield return StartCoroutine(AttackCounter(0));
                    }
                    break;
                case 2:
                    {
                        yield return StartCoroutine(AttackCounter(1));
                    }
                    break;

                case 3:
                    {
                        yield return StartCoroutine(AttackShield());
                    }
                    break;
            }
        }
        // Same follow-up rule as in AIFight: both troops still present, energy for the weapon, no
        // blocking effect, target in range, and one of the qualifying effect combinations.
        if (!attackTroop.isDestory && !attackTroop.isRetreat && !defenceTroop.isDestory && !defenceTroop.isRetreat && attackTroop.currentEnergy >= attackTroop.Weapons[attackWeaponOrder].Energy)
        {
            if ((attackWeaponOrder != 0 || !attackTroop.EffectListContain(6))
            && (attackWeaponOrder != 1 || !attackTroop.EffectListContain(7))
            && !attackTroop.EffectListContain(12) && owner.GetWeaponRange(attackTroop, attackTroop.Weapons[attackWeaponOrder].ability, true).Contains(defenceTroop.point)
            && ((attackTroop.EffectListContain(40) && attackTroop.Weapons[attackWeaponOrder].ability.damageType == 4)
            || (attackTroop.EffectListContain(41) && attackTroop.Weapons[attackWeaponOrder].ability.damageType == 1 && attackTroop.unit.Type == 6)
            || (attackTroop.EffectListContain(56) && attackTroop.unit.Type == 7)
            || (attackTroop.EffectListContain(59) && attackTroop.Weapons[attackWeaponOrder].ability.id == 5)
            || (attackTroop.EffectListContain(68) && attackTroop.Weapons[attackWeaponOrder].ability.damageType == 1 && attackTroop.unit.Organism > 0)
            || attackTroop.EffectListContain(70)
            || attackTroop.EffectListContain(76)))
            {
                owner.enemySelect.localPosition = BattleController.PointToPostion(attackTroop.point);
                owner.enemySelect.gameObject.SetActive(true);
                owner.enemySelect.MoveToLocal(BattleController.PointToPostion(defenceTroop.point), 0.2f);
                yield return new WaitForSeconds(0.3f);
                owner.enemySelect.gameObject.SetActive(false);
                if (ambush)
                {
                    yield return StartCoroutine(AIAmbush());
                }
                else
                {
                    yield return StartCoroutine(AttackDodge());
                }
                if (attackTroop.EffectListContain(70))
                {
                    yield return StartCoroutine(attackTroop.ChangePow(-0.2));
                }
                else if (attackTroop.EffectListContain(76))
                {
                    yield return StartCoroutine(attackTroop.TextAnim(Informations.Instance.GetUnitEffect(1).name, 1));
                    yield return StartCoroutine(attackTroop.AddEffect(new TroopEffect(1, 3)));
                }
            }
        }
        // Sets the main camera's orthographic size back to 2 after the close-up from MoveCloseCam,
        // then checks whether the battle is over before releasing the waiting attacker.
        Camera.main.orthographicSize = 2f;
        CheckBattleEnd();
        waiting = false;
    }

    /// <summary>
    /// The attacker fires first, then the defender answers with weapon index num if it is still
    /// able. Example: a 3-shot weapon with CheckHit 70 and rolls 12, 85, 40 gives hitCounts [1, 0,
    /// 1].
    /// </summary>
    private IEnumerator AttackCounter(int num)
    {
        List<int> hitCounts = new List<int>();
        for (var i = 0; i < attackTroop.Weapons[attackWeaponOrder].count; i++)
        {
            // Random.Range(0, 100) with ints yields 0..99, so a CheckHit value of 70 means each
            // shot hits with a 70 % chance, and 100 or more always hits.
            if (UnityEngine.Random.Range(0, 100) < attackTroop.CheckHit(defenceTroop, attackTroop.Weapons[attackWeaponOrder], false, false))
            {
                hitCounts.Add(1);
            }
            else
            {
                hitCounts.Add(0);
            }
        }
        yield return StartCoroutine(attackTroop.AttackNormal(defenceTroop, attackWeaponOrder, false, false, hitCounts));
        // The return fire is checked again after the first strike, because that strike may have
        // destroyed the defender, made it retreat, or left it too little energy.
        if (!defenceTroop.isDestory && !defenceTroop.isRetreat && !defenceTroop.EffectListContain(12) && defenceTroop.currentEnergy >= defenceTroop.Weapons[num].Energy)
        {
            defenceTroop.dir = defenceTroop.point.GetDirection(attackTroop.point);
            yield return StartCoroutine(defenceTroop.SetSprite());
            owner.enemySelect.MoveToLocal(BattleController.PointToPostion(attackTroop.point), 0.2f);
            yield return new WaitForSeconds(0.3f);

            // The list is reused for the defender's shots, so it must be cleared or the attacker's
            // results would be counted again.
            hitCounts.Clear();
            for (var i = 0; i < defenceTroop.Weapons[num].count; i++)
            {
                if (UnityEngine.Random.Range(0, 100) < defenceTroop.CheckHit(attackTroop, defenceTroop.Weapons[num], false, false))
                {
                    hitCounts.Add(1);
                }
                else
                {
                    hitCounts.Add(0);
                }
            }

            // A weapon with damage type 2 returns fire through AttackRam, which does not use the
            // rolled hitCounts.
            if (defenceTroop.Weapons[num].ability.damageType == 2)
            {
                yield return StartCoroutine(defenceTroop.AttackRam(attackTroop, true));
            }
            else
            {
                yield return StartCoroutine(defenceTroop.AttackNormal(attackTroop, num, false, true, hitCounts));
            }
        }
    }

    /// <summary>
    /// Rolls the attacker's shots like a counter exchange, then hands them to the attack routine
    /// that matches the defender's shield id. A shield id other than 47, 48 or 45 plays nothing
    /// after the roll.
    /// </summary>
    private IEnumerator AttackShield()
    {
        List<int> hitCounts = new List<int>();
        for (var i = 0; i < attackTroop.Weapons[attackWeaponOrder].count; i++)
        {
            if (UnityEngine.Random.Range(0, 100) < attackTroop.CheckHit(defenceTroop, attackTroop.Weapons[attackWeaponOrder], false, false))
            {
                hitCounts.Add(1);
            }
            else
            {
                hitCounts.Add(0);
            }
        }
        if (defenceTroop.Shield.id == 47)
        {
            yield return StartCoroutine(attackTroop.AttackBeemField(defenceTroop, attackWeaponOrder, hitCounts));
        }
        else if (defenceTroop.Shield.id == 48)
        {
            yield return StartCoroutine(attackTroop.AttackMagneticField(defenceTroop, attackWeaponOrder, hitCounts));
        }
        else if (defenceTroop.Shield.id == 45)
        {
            yield return StartCoroutine(attackTroop.AttackShield(defenceTroop, attackWeaponOrder, hitCounts));
        }
    }

    /// <summary>
    /// Shots are rolled from the selected weapon's count and hit chance, with the third CheckHit
    /// argument set to true. The index passed to AttackNormal is 1 when Weapons[1] has the same
    /// ability id as the selected weapon, and 0 otherwise.
    /// </summary>
    private IEnumerator AttackDodge()
    {
        List<int> hitCounts = new List<int>();
        int num = 0;
        // Example: with attackWeaponOrder 1 the ids always match, so num becomes 1. With order 0
        // and an empty second slot, num stays 0.
        if (attackTroop.Weapons[1] != null && attackTroop.Weapons[1].ability.id == attackTroop.Weapons[attackWeaponOrder].ability.id)
        {
            num = 1;
        }
        for (var i = 0; i < attackTroop.Weapons[attackWeaponOrder].count; i++)
        {
            if (UnityEngine.Random.Range(0, 100) < attackTroop.CheckHit(defenceTroop, attackTroop.Weapons[attackWeaponOrder], true, false))
            {
                hitCounts.Add(1);
            }
            else
            {
                hitCounts.Add(0);
            }
        }
        yield return StartCoroutine(attackTroop.AttackNormal(defenceTroop, num, true, false, hitCounts));
    }

    /// <summary>
    /// Same weapon-index rule and per-shot roll as AttackDodge, but CheckHit gets false for its
    /// third argument, and the result goes to Ambush instead of AttackNormal.
    /// </summary>
    private IEnumerator AIAmbush()
    {
        List<int> hitCounts = new List<int>();
        int num = 0;
        if (attackTroop.Weapons[1] != null && attackTroop.Weapons[1].ability.id == attackTroop.Weapons[attackWeaponOrder].ability.id)
        {
            num = 1;
        }
        for (var i = 0; i < attackTroop.Weapons[attackWeaponOrder].count; i++)
        {
            if (UnityEngine.Random.Range(0, 100) < attackTroop.CheckHit(defenceTroop, attackTroop.Weapons[attackWeaponOrder], false, false))
            {
                hitCounts.Add(1);
            }
            else
            {
                hitCounts.Add(0);
            }
        }
        yield return StartCoroutine(attackTroop.Ambush(defenceTroop, num, hitCounts));
    }
    /// <summary>
    /// Launches a torpedo one tile ahead of the troop. If the tile is occupied, it blows up there
    /// at once; if it is empty, a torpedo unit is placed on it and advances up to two more tiles.
    /// The launcher always pays the energy and reloads, and its action ends if it is still present.
    /// </summary>
    public IEnumerator Torpedo(Troop troop)
    {
        var target = new Point(troop.point.x, troop.point.y);
        // A direction other than these four leaves target on the troop's own tile.
        switch (troop.dir)
        {
            case Directions.South:
                target.y -= 1;
                break;
            case Directions.East:
                target.x += 1;
                break;
            case Directions.North:
                target.y += 1;
                break;
            case Directions.West:
                target.x -= 1;
                break;
        }

        // The launcher's weapon ability id picks the torpedo unit to spawn. Ids 37 and 38 also
        // pass false to ITorpedoShow; unlisted ids keep unit 129 and true.
        var unitId = 129;
        var weaponId = troop.Weapons[0].ability.id;
        var up = true;
        switch (weaponId)
        {
            case 33:
                unitId = 129;
                break;
            case 34:
                unitId = 130;
                break;
            case 35:
                unitId = 131;
                break;
            case 36:
                unitId = 132;
                break;
            case 37:
                unitId = 148;
                up = false;
                break;
            case 38:
                unitId = 149;
                up = false;
                break;
        }

        Fleet unitFleet = owner.enemyFleet;
        // The torpedo unit belongs to the fleet of the side whose turn it is; the enemy fleet is
        // used if that side is not listed.
        switch (owner.sideTurn[owner.currentSide])
        {
            case Sides.Player:
                unitFleet = owner.playerFleet;
                break;
            case Sides.PlayerAid:
                unitFleet = owner.playerAidFleet;
                break;
            case Sides.Enemy:
                unitFleet = owner.enemyFleet;
                break;
            case Sides.EnemyAid:
                unitFleet = owner.enemyAidFleet;
                break;
        }
        var lastEnergy = troop.currentEnergy;
        // Energy is spent before the animation and whether or not the target tile is on the map.
        // EnergyAnim is started without waiting, so it plays alongside the launch show.
        troop.currentEnergy -= troop.Weapons[0].Energy;
        StartCoroutine(troop.EnergyAnim(lastEnergy, troop.currentEnergy));
        yield return StartCoroutine(troop.ITorpedoShow(up));
        troop.reload = true;
        yield return StartCoroutine(troop.SetSprite());
        // A target off the map spawns nothing, and only the launcher's action is ended.
        if (owner.CheckPoint(target))
        {
            if (owner.GetTile(target).troop != null)
            {
                yield return StartCoroutine(owner.MoveCloseCam(target));
                // The torpedo is settled at (-10, -10) and only moved visually onto the target, so
                // it does not take over the occupied tile.
                var torpedo = owner.SettleUnit(new Unit(unitId, 0, unitFleet, false), new Point(-10, -10), troop.dir, owner.sideTurn[owner.currentSide], false);
                torpedo.launchTroop = troop;
                var targetTroop = owner.GetTile(target).troop;
                torpedo.transform.localPosition = targetTroop.transform.localPosition;
                // Example: a target at (5, 2) gives a sorting order of 4 * (5 - 2) = 12.
                torpedo.unitSprites[0].GetComponent<SpriteRenderer>().sortingOrder = 4 * (target.x - target.y);

                var doubleId = torpedo.Weapons[0].ability.id;
                yield return StartCoroutine(torpedo.TorpedoBlust());
                // Ability 42 hits every troop on the tiles from GetCircle(target, 1, true); any
                // other id hits only the troop on the target tile.
                if (doubleId == 42)
                {
                    var troops = owner.GetCircle(target, 1, true);
                    foreach (var p in troops)
                    {
                        if (owner.GetTile(p).troop != null)
                        {
                            yield return StartCoroutine(owner.GetTile(p).troop.BeTorpedo(doubleId, torpedo.launchTroop));
                        }
                    }
                }
                else
                {
                    yield return StartCoroutine(targetTroop.BeTorpedo(doubleId, torpedo.launchTroop));
                }
                if (!targetTroop.isDestory && !targetTroop.isRetreat)
                {
                    // A surviving target of unit type 9, 10 or 11 blows up in turn, using its own
                    // weapon 0 id. Only id 42 spreads this second blast to nearby troops.
                    if (targetTroop.unit.Type == 9 || targetTroop.unit.Type == 10 || targetTroop.unit.Type == 11)
                    {
                        var targetType = targetTroop.Weapons[0].ability.id;
                        yield return StartCoroutine(targetTroop.TorpedoBlust());
                        if (targetType == 42)
                        {
                            var troops = owner.GetCircle(target, 1, true);
                            foreach (var p in troops)
                            {
                                if (owner.GetTile(p).troop != null)
                                {
                                    yield return StartCoroutine(owner.GetTile(p).troop.BeTorpedo(targetType, torpedo.launchTroop));
                                }
                            }
                        }
                    }
                }
                Camera.main.orthographicSize = 2f;
            }
            else
            {
                // The empty tile gets a real torpedo unit, so it occupies the tile and moves
                // through AISaveMoveTo like a troop.
                var targetTroop = owner.SettleUnit(new Unit(unitId, 0, unitFleet, false), target, troop.dir, troop.Side, false);
                targetTroop.launchTroop = troop;
                var doubleId = targetTroop.Weapons[0].ability.id;
                // Example: launched from (2, 2) facing East, the torpedo spawns at (3, 2) and then
                // tries (4, 2) and (5, 2). If both are empty, it stops at (5, 2) and ends its
                // action.
                for (var a = 1; a <= 2; a++)
                {
                    // target is recomputed from the torpedo's current point each step, which
                    // AISaveMoveTo updates after each move.
                    target = new Point(targetTroop.point.x, targetTroop.point.y);
                    switch (targetTroop.dir)
                    {
                        case Directions.South:
                            target.y -= 1;
                            break;
                        case Directions.East:
                            target.x += 1;
                            break;
                        case Directions.North:
                            target.y += 1;
                            break;
                        case Directions.West:
                            target.x -= 1;
                            break;
                    }
                    if (owner.CheckPoint(target))
                    {
                        if (owner.GetTile(target).troop != null)
                        {
                            yield return StartCoroutine(owner.MoveCloseCam(target));

                            var targetTroop2 = owner.GetTile(target).troop;
                            var distance = Vector3.Distance(targetTroop.transform.localPosition, targetTroop2.transform.localPosition);
                            // Each of the five steps covers 20 % of the starting distance, so the
                            // torpedo reaches the struck troop's position on the last step.
                            for (var i = 0; i < 5; i++)
                            {
                                targetTroop.transform.localPosition = Vector3.MoveTowards(targetTroop.transform.localPosition, targetTroop2.transform.localPosition, distance * 0.2f);
                                yield return new WaitForSeconds(0.01f);
                            }
                            yield return StartCoroutine(targetTroop.TorpedoBlust());
                            if (doubleId == 42)
                            {
                                var troops = owner.GetCircle(target, 1, true);
                                foreach (var p in troops)
                                {
                                    if (owner.GetTile(p).troop != null)
                                    {
                                        yield return StartCoroutine(owner.GetTile(p).troop.BeTorpedo(doubleId, targetTroop.launchTroop));
                                    }
                                }
                            }
                            else
                            {
                                yield return StartCoroutine(targetTroop2.BeTorpedo(doubleId, targetTroop.launchTroop));
                            }
                            if (!targetTroop2.isDestory && !targetTroop2.isRetreat)
                            {
                                if (targetTroop2.unit.Type == 9 || targetTroop2.unit.Type == 10 || targetTroop2.unit.Type == 11)
                                {
                                    var targetType = targetTroop2.Weapons[0].ability.id;
                                    yield return StartCoroutine(targetTroop2.TorpedoBlust());
                                    if (targetType == 42)
                                    {
                                        var troops = owner.GetCircle(target, 1, true);
                                        foreach (var p in troops)
                                        {
                                            if (owner.GetTile(p).troop != null)
                                            {
                                                yield return StartCoroutine(owner.GetTile(p).troop.BeTorpedo(targetType, targetTroop.launchTroop));
                                            }
                                        }
                                    }
                                }
                            }
                            Camera.main.orthographicSize = 2f;
                            // After a hit the loop stops, so a torpedo strikes at most one troop
                            // directly.
                            break;
                        }
                        else
                        {
                            yield return StartCoroutine(AISaveMoveTo(targetTroop, target));
                        }
                    }
                    else
                    {
                        // Leaving the map plays the disappear show and ends the advance.
                        yield return StartCoroutine(targetTroop.DisapearShow());
                        break;
                    }
                }
                // A torpedo that blew up is expected to be destroyed; one that is still present
                // ends its action here.
                if (!targetTroop.isDestory && !targetTroop.isRetreat)
                {
                    targetTroop.ActionOver(false);
                }
            }
        }
        if (!troop.isDestory && !troop.isRetreat)
        {
            troop.ActionOver(false);
        }
    }
    /// <summary>
    /// Moves a troop straight to one point, updating both tiles. It does not check the path or
    /// whether the destination is free, so callers must pass an empty tile on the map.
    /// </summary>
    private IEnumerator AISaveMoveTo(Troop troop, Point point)
    {
        if (point == troop.point)
        {
            yield break;
        }
        else
        {
            troop.dir = troop.point.GetDirection(point);
            yield return StartCoroutine(troop.ShowDirect());
            owner.GetAIMoveArea(troop);
            MapTile newTile = owner.GetTile(point);
            var original = BattleController.PointToPostion(troop.point);
            var target = BattleController.PointToPostion(point);
            // The slide is animated only if the start or end tile is discovered; otherwise the
            // troop jumps straight to the target position.
            if (owner.GetTile(troop.point).discover || owner.GetTile(point).discover)
            {
                var distance = Vector3.Distance(original, target);
                for (var i = 0; i < 5; i++)
                {
                    troop.transform.localPosition = Vector3.MoveTowards(troop.transform.localPosition, target, distance * 0.2f);
                    yield return new WaitForSeconds(0.01f);
                }
            }
            else
            {
                troop.transform.localPosition = target;
            }
            // The old tile must be cleared while troop.point still holds the old position.
            // Swapping these lines would clear the new tile instead.
            owner.GetTile(troop.point).troop = null;
            troop.point = point;
            newTile.troop = troop;
            yield return StartCoroutine(troop.ShowDirect());
        }
    }
    /// <summary>
    /// Shows the selection slide from the attacker to the target, then plays a ram with false as
    /// the second argument; a counter ram passes true.
    /// </summary>
    private IEnumerator AttackRam(Troop troop, Troop target)
    {
        yield return StartCoroutine(owner.MoveCloseCam(troop.point));
        owner.enemySelect.localPosition = BattleController.PointToPostion(troop.point);
        owner.enemySelect.gameObject.SetActive(true);
        owner.enemySelect.MoveToLocal(BattleController.PointToPostion(target.point), 0.2f);
        yield return new WaitForSeconds(0.3f);
        owner.enemySelect.gameObject.SetActive(false);
        yield return StartCoroutine(troop.AttackRam(target, false));
        Camera.main.orthographicSize = 2f;
    }
    /// <summary>
    /// Fires a map weapon at every troop on the tiles in its range. Its energy may be refilled from
    /// destroyed targets, and it may act again.
    /// </summary>
    private IEnumerator DragonFire(Troop troop)
    {
        yield return StartCoroutine(owner.MoveCloseCam(troop.point));
        var lastEnergy = troop.currentEnergy;
        var index = 0;
        // Weapon 1 is used only when it holds ability 18; otherwise weapon 0 is used.
        if (troop.Weapons[1] != null && troop.Weapons[1].ability.id == 18)
        {
            index = 1;
        }
        var points = owner.GetWeaponRange(troop, troop.Weapons[index].ability, false);
        // The targets are collected before the animation, so the list holds exactly the troops
        // that were in range when the weapon fired.
        var targetTroops = new List<Troop>();
        MapTile tempTile;
        foreach (var p in points)
        {
            tempTile = owner.GetTile(p);
            if (tempTile.troop != null)
            {
                targetTroops.Add(tempTile.troop);
            }
        }

        // The cost is paid up front, before any target is hit.
        troop.currentEnergy -= troop.Weapons[index].Energy;
        StartCoroutine(troop.ShowWeaponName(troop.Weapons[index]));
        yield return StartCoroutine(troop.EnergyAnim(lastEnergy, troop.currentEnergy));
        owner.ShowDirectDamageArea(troop, troop.Weapons[index].ability);
        yield return StartCoroutine(troop.IDragonFireShow());
        owner.ClearActionRange();
        var reAct = false;
        var deadEnergy = 0;
        if (targetTroops.Count > 0)
        {
            // Targets already destroyed or retreated still set reAct, but add no energy.
            for (var i = targetTroops.Count - 1; i >= 0; i--)
            {
                var target = targetTroops[i];
                if (!target.isDestory && !target.isRetreat)
                {
                    yield return StartCoroutine(target.BeMapWeaponed(troop, index));
                    // The energy of a target that is knocked out is added to deadEnergy and then
                    // zeroed, so it is counted only once.
                    if (target.isDestory || target.isRetreat)
                    {
                        reAct = true;
                        deadEnergy += target.currentEnergy;
                        target.currentEnergy = 0;
                    }
                }
                else
                {
                    reAct = true;
                }
            }
        }
        if (troop.unit.AblityIds.Contains(10) && deadEnergy > 0)
        {
            lastEnergy = troop.currentEnergy;
            // Example: current 40, deadEnergy 50, MaxEnergy 80 gives 80, because the sum is
            // clamped to the range 0..MaxEnergy.
            troop.currentEnergy = Mathf.Clamp(troop.currentEnergy + deadEnergy, 0, troop.MaxEnergy);
            StartCoroutine(troop.TextAnim(Informations.Instance.GetUnitAbility(10).name, 0));
            yield return StartCoroutine(troop.EnergyAnim(lastEnergy, troop.currentEnergy));
        }
        // With ability 11, knocking out at least one target lets the troop act again: its action
        // ends without the true flag and it is then reactivated. Otherwise the action ends with
        // true.
        if (troop.unit.AblityIds.Contains(11) && reAct)
        {
            troop.ActionOver(false);
            StartCoroutine(troop.IReactShow());
            yield return StartCoroutine(troop.TextAnim(2119, 0));
            troop.ReActive();
        }
        else
        {
            troop.ActionOver(true);
        }
        Camera.main.orthographicSize = 2f;
    }
}
