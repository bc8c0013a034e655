/*
 * Computes a tempt success chance and drives the battle-map coroutines for one troop. These cover
 * fading between tiles, extra effects on hit, lifesteal healing, floating weapon, shield, ability
 * and status text, tweened power, energy, morale and shield bars, and short-lived effect prefabs.
 * Most visual coroutines share one gate: the troop's tile is discovered, and the troop is not an
 * enemy or enemy-aid troop carrying effect 15. Most also require that it is neither retreating nor
 * destroyed; otherwise they end at once. Game state such as tile occupancy, currentPower and
 * target effects changes before or between the waits, so callers that yield on these coroutines
 * see it settled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class Troop : MonoBehaviour
{
    /// <summary>
    /// Returns a percentage in 0..100. It returns 100 at once when this troop has effect 43.
    /// Otherwise it starts at 30, adds parameter1 of each own-faction policy of type 126 and
    /// subtracts parameter1 of each target-faction policy of type 128. It then adds commander
    /// bonuses, assassinBonus[2] and a morale term, and subtracts a penalty for the target unit's
    /// Limit. Example: talent 76 (+15), no policies, bonus 0, target morale 40 of 100 (+15) and
    /// Limit 3 (-10) gives 30+15+15-10 = 50.
    /// </summary>
    public int GetTemptRate(Troop target)
    {
        if (EffectListContain(43))
        {
            return 100;
        }
        int num = 30;
        Faction faction = Informations.Instance.GetFaction(Faction);
        Faction faction2 = Informations.Instance.GetFaction(target.Faction);
        List<Policy> availablePolicys = faction.GetAvailablePolicys();
        List<Policy> availablePolicys2 = faction2.GetAvailablePolicys();
        if (availablePolicys.Count > 0)
        {
            // Iteration order does not matter here; every matching policy's parameter is summed.
            for (int num2 = availablePolicys.Count - 1; num2 >= 0; num2--)
            {
                if (availablePolicys[num2].effectType == 126)
                {
                    num += availablePolicys[num2].parameter1;
                }
            }
        }
        if (availablePolicys2.Count > 0)
        {
            for (int num3 = availablePolicys2.Count - 1; num3 >= 0; num3--)
            {
                if (availablePolicys2[num3].effectType == 128)
                {
                    num -= availablePolicys2[num3].parameter1;
                }
            }
        }
        // The talent checks are exclusive, so only the first matching talent counts. Skill 60
        // stacks on top of any talent bonus.
        if (unit.Commander != null)
        {
            if (unit.Commander.talent == 76)
            {
                num += 15;
            }
            else if (unit.Commander.talent == 95)
            {
                num += 15;
            }
            else if (unit.Commander.talent == 116)
            {
                num += 10;
            }
            if (unit.Commander.SkillsContain(60))
            {
                num += 10;
            }
        }
        num += faction.assassinBonus[2];
        // Lower target morale raises the chance: full morale adds 0 and zero morale adds 25.
        // Multiplying before dividing keeps the integer truncation to one step, so 40 of 100 gives
        // 40*25/100 = 10 and then 25-10 = 15.
        int num4 = 25 - target.currentMorale * 25 / target.MaxMorale;
        num += num4;
        // Only Limit values 1, 3 and 5 carry a penalty, and lower values are penalised more; any
        // other Limit leaves the chance unchanged.
        if (target.unit.Limit == 1)
        {
            num -= 15;
        }
        else if (target.unit.Limit == 3)
        {
            num -= 10;
        }
        else if (target.unit.Limit == 5)
        {
            num -= 5;
        }
        // Policy sums and bonuses can push the total outside a percentage, so it is clamped. A sum
        // of 120 returns 100, and -5 returns 0.
        num = Mathf.Clamp(num, 0, 100);
        return num;
    }

    /// <summary>
    /// Fades the troop out, moves it to p, shows it again, and then updates camera, fog and
    /// visibility. The fade takes ten steps of 0.02 s, with alpha going 0.9, 0.8 … 0.0.
    /// </summary>
    public IEnumerator TroopTransfer(Point p)
    {
        // Only the first GetNumber() entries of unitSprites are faded and restored; later sprites
        // keep their colour.
        int number = GetNumber();
        for (int i = 9; i >= 0; i--)
        {
            float a = 0.1f * i;
            for (int j = 0; j < number; j++)
            {
                Color color = unitSprites[j].GetComponent<SpriteRenderer>().color;
                unitSprites[j].GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, a);
            }
            yield return new WaitForSeconds(0.02f);
        }
        // The old tile must be cleared before point is overwritten; after that the old position is
        // no longer known. The new tile then claims this troop, so the grid and point agree before
        // any later check runs.
        battleCtrl.GetTile(point).troop = null;
        point = p;
        battleCtrl.GetTile(p).troop = this;
        transform.localPosition = BattleController.PointToPostion(p);
        for (int k = 0; k < number; k++)
        {
            Color color2 = unitSprites[k].GetComponent<SpriteRenderer>().color;
            // The colour channels are kept and alpha is set to 1, so the troop snaps fully visible
            // at its new position.
            unitSprites[k].GetComponent<SpriteRenderer>().color = new Color(color2.r, color2.g, color2.b, 1f);
        }
        // Only the playing faction's moves pan the camera and refresh fog. The fog check waits
        // until the camera coroutine has finished.
        if (Faction == Controller.playFaction)
        {
            yield return StartCoroutine(battleCtrl.MoveCam(BattleController.PointToPostion(p)));
            battleCtrl.CheckFog();
        }
        // The born animation plays only if the destination tile is discovered. CheckEnemyVisible
        // runs in every case, after any animation.
        if (battleCtrl.GetTile(p).discover)
        {
            yield return StartCoroutine(TroopBornShow());
        }
        CheckEnemyVisible();
    }

    /// <summary>
    /// Applies extra effects to target after a hit, each announced with a floating name before it
    /// is added. It then runs the target's fire, thruster and cripple checks. These come last, so
    /// they run with every effect added here already on the target.
    /// </summary>
    public IEnumerator CheckHitEffect(Weapon weapon, Troop target)
    {
        if (weapon.Effect > 0)
        {
            // Weapon effects last 3 turns. They last 4 turns only when the weapon's effect is 2
            // and the commander has talent 73.
            int effectTurn = 3;
            if (unit.Commander != null && weapon.Effect == 2 && unit.Commander.talent == 73)
            {
                int num = effectTurn;
                effectTurn = num + 1;
            }
            yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(weapon.Effect).name, 1));
            yield return StartCoroutine(target.AddEffect(new TroopEffect(weapon.Effect, effectTurn)));
        }
        // These attacker effects add a different effect to the target than the one named in the
        // text. Effect 50 with damage type 1 adds effect 2 for 3 turns. Effect 51 with damage type
        // 4 adds effect 1 for 3 turns. Effect 80 on unit type 4 adds effect 5 for 1 turn. The
        // effects can stack in a single call.
        if (EffectListContain(50) && weapon.ability.damageType == 1)
        {
            yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(50).name, 1));
            yield return StartCoroutine(target.AddEffect(new TroopEffect(2, 3)));
        }
        if (EffectListContain(51) && weapon.ability.damageType == 4)
        {
            yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(51).name, 1));
            yield return StartCoroutine(target.AddEffect(new TroopEffect(1, 3)));
        }
        if (EffectListContain(80) && unit.Type == 4)
        {
            yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(80).name, 1));
            yield return StartCoroutine(target.AddEffect(new TroopEffect(5, 1)));
        }
        yield return StartCoroutine(target.CheckOnFire());
        yield return StartCoroutine(target.CheckThrusterFail());
        yield return StartCoroutine(target.CheckCripple());
        yield break;
    }

    /// <summary>
    /// Adds damage to battleCtrl.sideDamage, with slots 0 to 3 for Player, PlayerAid, Enemy and
    /// EnemyAid. Any other Sides value records nothing.
    /// </summary>
    public void RecordSideDamage(int damage)
    {
        switch (Side)
        {
            case Sides.Player:
                battleCtrl.sideDamage[0] += damage;
                break;
            case Sides.PlayerAid:
                battleCtrl.sideDamage[1] += damage;
                break;
            case Sides.Enemy:
                battleCtrl.sideDamage[2] += damage;
                break;
            case Sides.EnemyAid:
                battleCtrl.sideDamage[3] += damage;
                break;
        }
    }

    /// <summary>
    /// Heals currentPower by a share of damage dealt, but only for units with ability 28 and only
    /// for positive damage. The share starts at 20 percent. Each faction policy of type 145 adds
    /// parameter1 percent, and talent 81 adds 15 percent.
    /// </summary>
    public IEnumerator BloodSuck(int damage)
    {
        if (unit.AblityIds.Contains(28) && damage > 0)
        {
            // The power before healing is kept so PowerAnim can tween from the old value to the
            // new one.
            int tempt = currentPower;
            double rate = 0.2;
            List<Policy> factionPolicys = Informations.Instance.GetFaction(Faction).GetAvailablePolicys();
            if (factionPolicys.Count > 0)
            {
                for (int i = factionPolicys.Count - 1; i >= 0; i--)
                {
                    if (factionPolicys[i].effectType == 145)
                    {
                        rate += 0.01 * factionPolicys[i].parameter1;
                    }
                }
            }
            if (unit.Commander != null && unit.Commander.talent == 81)
            {
                rate += 0.15;
            }
            // The heal is truncated and then capped at the missing power. Example: 120 damage with
            // one policy of parameter 10 gives rate 0.3 and a heal of 36. At 90 of 100 power it is
            // capped to 10.
            int val = (int)(damage * rate);
            if (currentPower + val > MaxPower)
            {
                val = MaxPower - currentPower;
            }
            currentPower += val;
            // The heal effect and text are started without waiting, so they play alongside the
            // power bar. SetSprite runs only after the bar tween ends.
            StartCoroutine(IHealShow());
            StartCoroutine(TextAnim(2136, 2));
            yield return StartCoroutine(PowerAnim(tempt, currentPower));
            yield return StartCoroutine(SetSprite());
        }
        yield break;
    }

    /// <summary>
    /// Spawns the ability-text prefab under ablityPanel and waits for it to show weapon. SetParent
    /// with false keeps the prefab's local layout values.
    /// </summary>
    public IEnumerator ShowWeaponName(Weapon weapon)
    {
        if (!isRetreat && !isDestory)
        {
            if (battleCtrl.GetTile(point).discover)
            {
                // && binds tighter than ||. Non-enemy troops therefore always pass, and enemy or
                // enemy-aid troops pass only without effect 15.
                if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                {
                    GameObject troopAblityText = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Battle/troopAblityText"));
                    troopAblityText.transform.SetParent(ablityPanel, false);
                    yield return StartCoroutine(troopAblityText.GetComponent<TroopAblityText>().ShowWeapon(this, weapon));
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Same flow as ShowWeaponName, but calls ShowShield with the unit weapon instead.
    /// </summary>
    public IEnumerator ShowShieldName(UnitWeapon weapon)
    {
        if (!isRetreat && !isDestory)
        {
            if (battleCtrl.GetTile(point).discover)
            {
                if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                {
                    GameObject troopAblityText = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Battle/troopAblityText"));
                    troopAblityText.transform.SetParent(ablityPanel, false);
                    yield return StartCoroutine(troopAblityText.GetComponent<TroopAblityText>().ShowShield(this, weapon));
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Looks up the ability record by id and shows its name through the same ability-text prefab.
    /// </summary>
    private IEnumerator ShowAblityName(int ablityId)
    {
        if (!isRetreat && !isDestory)
        {
            if (battleCtrl.GetTile(point).discover)
            {
                if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                {
                    GameObject troopAblityText = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Battle/troopAblityText"));
                    troopAblityText.transform.SetParent(ablityPanel, false);
                    UnitAbility unitAbility = Informations.Instance.GetUnitAbility(ablityId);
                    yield return StartCoroutine(troopAblityText.GetComponent<TroopAblityText>().ShowAblity(this, unitAbility));
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Spawns a status-text prefab under textPanel, not ablityPanel, and waits while it shows
    /// statusNmae in colorType.
    /// </summary>
    public IEnumerator ShowStatusText(string statusNmae, int colorType)
    {
        if (!isRetreat && !isDestory)
        {
            if (battleCtrl.GetTile(point).discover)
            {
                if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                {
                    GameObject troopStatustext = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/Battle/troopStatusText"));
                    troopStatustext.transform.SetParent(textPanel, false);
                    yield return StartCoroutine(troopStatustext.GetComponent<TroopStatusText>().ShowStatus(statusNmae, colorType));
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Tweens the power bar width from previous to now. The width is 0 to 100 UI units and the
    /// height is fixed at 4. Nothing plays when the value is unchanged.
    /// </summary>
    public IEnumerator PowerAnim(int previous, int now)
    {
        if (!isRetreat && !isDestory)
        {
            if (battleCtrl.GetTile(point).discover)
            {
                if (previous != now)
                {
                    if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                    {
                        // The start width is the old fraction times 100. Example: 45 of 60 gives
                        // 4500/60.0 = 75.
                        int previousInt = (int)(100 * previous / (float)MaxPower);
                        pow.GetComponent<RectTransform>().sizeDelta = new Vector2(previousInt, 4f);
                        powBar.SetActive(true);
                        // Ten steps of 0.02 s each sample EaseInQuad at t = 0.1 … 1.0, so the last
                        // step lands exactly on now. The bar stays for another 0.1 s and is then
                        // hidden.
                        for (int i = 1; i <= 10; i++)
                        {
                            yield return new WaitForSeconds(0.02f);
                            int nowInt = (int)(EasingEquations.EaseInQuad(previous / (float)MaxPower, now / (float)MaxPower, i * 0.1f) * 100f);
                            pow.GetComponent<RectTransform>().sizeDelta = new Vector2(nowInt, 4f);
                        }
                        yield return new WaitForSeconds(0.1f);
                        powBar.SetActive(false);
                    }
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Works the same way as PowerAnim, for energy. Troops whose MaxEnergy is 0 show no energy bar,
    /// and the divisions below never get a zero divisor.
    /// </summary>
    public IEnumerator EnergyAnim(int previous, int now)
    {
        if (!isRetreat && !isDestory && MaxEnergy != 0)
        {
            if (battleCtrl.GetTile(point).discover)
            {
                if (previous != now)
                {
                    if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                    {
                        int previousInt = (int)(100 * previous / (float)MaxEnergy);
                        en.GetComponent<RectTransform>().sizeDelta = new Vector2(previousInt, 4f);
                        enBar.SetActive(true);
                        for (int i = 1; i <= 10; i++)
                        {
                            yield return new WaitForSeconds(0.02f);
                            int nowInt = (int)(EasingEquations.EaseInQuad(previous / (float)MaxEnergy, now / (float)MaxEnergy, i * 0.1f) * 100f);
                            en.GetComponent<RectTransform>().sizeDelta = new Vector2(nowInt, 4f);
                        }
                        yield return new WaitForSeconds(0.1f);
                        enBar.SetActive(false);
                    }
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Works the same way as PowerAnim, for morale, scaled against MaxMorale.
    /// </summary>
    public IEnumerator MoraleAnim(int previous, int now)
    {
        if (!isRetreat && !isDestory)
        {
            if (battleCtrl.GetTile(point).discover)
            {
                if (previous != now)
                {
                    if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                    {
                        int previousInt = (int)(100 * previous / (float)MaxMorale);
                        mo.GetComponent<RectTransform>().sizeDelta = new Vector2(previousInt, 4f);
                        moBar.SetActive(true);
                        for (int i = 1; i <= 10; i++)
                        {
                            yield return new WaitForSeconds(0.02f);
                            int nowInt = (int)(EasingEquations.EaseInQuad(previous / (float)MaxMorale, now / (float)MaxMorale, i * 0.1f) * 100f);
                            mo.GetComponent<RectTransform>().sizeDelta = new Vector2(nowInt, 4f);
                        }
                        yield return new WaitForSeconds(0.1f);
                        moBar.SetActive(false);
                    }
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Works the same way as PowerAnim, for the shield bar, scaled against the shield's
    /// shieldDurability. It needs an equipped Shield.
    /// </summary>
    public IEnumerator ShieldPointAnim(int previous, int now)
    {
        if (!isRetreat && !isDestory && Shield != null)
        {
            if (battleCtrl.GetTile(point).discover)
            {
                if (previous != now)
                {
                    if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                    {
                        int previousInt = (int)(100 * previous / (float)Shield.shieldDurability);
                        sd.GetComponent<RectTransform>().sizeDelta = new Vector2(previousInt, 4f);
                        sdBar.SetActive(true);
                        for (int i = 1; i <= 10; i++)
                        {
                            yield return new WaitForSeconds(0.02f);
                            int nowInt = (int)(EasingEquations.EaseInQuad(previous / (float)Shield.shieldDurability, now / (float)Shield.shieldDurability, i * 0.1f) * 100f);
                            sd.GetComponent<RectTransform>().sizeDelta = new Vector2(nowInt, 4f);
                        }
                        yield return new WaitForSeconds(0.1f);
                        sdBar.SetActive(false);
                    }
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Resolves textId to a localized menu string and shows it as status text. A textId of 0 or
    /// less shows nothing.
    /// </summary>
    public IEnumerator TextAnim(int textId, int colorType = 0)
    {
        if (!isRetreat && !isDestory)
        {
            if (textId > 0)
            {
                if (battleCtrl.GetTile(point).discover)
                {
                    if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                    {
                        yield return StartCoroutine(ShowStatusText(LanguageCollect.Instance.GetMenuName(textId), colorType));
                    }
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Jolts spriteBack sideways for a hit and then returns it. The Animator is switched off during
    /// the move and restored afterwards to whatever enabled state it had before.
    /// </summary>
    private IEnumerator HurtAnim()
    {
        if (battleCtrl.GetTile(point).discover)
        {
            if (!isRetreat && !isDestory)
            {
                if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                {
                    SoundController.Instance.PlaySound("Effect/Map/hit");
                    // Only y is saved. The return move targets x 0 and the saved y, not the
                    // earlier x.
                    float y = spriteBack.transform.localPosition.y;
                    bool anim = spriteBack.GetComponent<Animator>().enabled;
                    spriteBack.GetComponent<Animator>().enabled = false;
                    // Each facing gets its own diagonal nudge: 0.02 s to move, then a 0.05 s wait.
                    // A value outside the four directions skips the nudge but still runs the
                    // return move.
                    switch (dir)
                    {
                        case Directions.North:
                            {
                                spriteBack.transform.MoveToLocal(new Vector3(-0.1f, y - 0.05f, spriteBack.transform.localPosition.z), 0.02f);
                                yield return new WaitForSeconds(0.05f);
                                break;
                            }
                        case Directions.East:
                            {
                                spriteBack.transform.MoveToLocal(new Vector3(-0.1f, y + 0.05f, spriteBack.transform.localPosition.z), 0.02f);
                                yield return new WaitForSeconds(0.05f);
                                break;
                            }
                        case Directions.South:
                            {
                                spriteBack.transform.MoveToLocal(new Vector3(0.1f, y + 0.05f, spriteBack.transform.localPosition.z), 0.02f);
                                yield return new WaitForSeconds(0.05f);
                                break;
                            }
                        case Directions.West:
                            {
                                spriteBack.transform.MoveToLocal(new Vector3(0.1f, y - 0.05f, spriteBack.transform.localPosition.z), 0.02f);
                                yield return new WaitForSeconds(0.05f);
                                break;
                            }
                    }
                    spriteBack.transform.MoveToLocal(new Vector3(0f, y, spriteBack.transform.localPosition.z), 0.05f);
                    yield return new WaitForSeconds(0.1f);
                    spriteBack.GetComponent<Animator>().enabled = anim;
                }
            }
        }
    }

    /// <summary>
    /// Picks menu text 3441 for a hit count of 1 or less and 3442 for more. Both receive the count
    /// as a string.
    /// </summary>
    public IEnumerator ShowHitCount(int hitCount)
    {
        if (hitCount <= 1)
        {
            yield return StartCoroutine(ShowStatusText(LanguageCollect.Instance.GetMenuName(3441, hitCount.ToString()), 1));
        }
        else
        {
            yield return StartCoroutine(ShowStatusText(LanguageCollect.Instance.GetMenuName(3442, hitCount.ToString()), 1));
        }
        yield break;
    }

    /// <summary>
    /// Dodge animation with a 50/50 choice of which side the sprite swings to first. It then
    /// crosses to the opposite side and finally returns to x 0 and the saved y.
    /// </summary>
    public IEnumerator Miss()
    {
        if (battleCtrl.GetTile(point).discover)
        {
            if (!isRetreat && !isDestory)
            {
                if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                {
                    SoundController.Instance.PlaySound("Effect/Map/miss");
                    float y = spriteBack.transform.localPosition.y;
                    bool anim = spriteBack.GetComponent<Animator>().enabled;
                    spriteBack.GetComponent<Animator>().enabled = false;
                    bool rd = UnityEngine.Random.Range(0, 100) < 50;
                    // North and South share one pattern, and East and West share the mirrored one.
                    switch (dir)
                    {
                        case Directions.North:
                        case Directions.South:
                            {
                                if (rd)
                                {
                                    spriteBack.transform.MoveToLocal(new Vector3(0.2f, y - 0.1f, spriteBack.transform.localPosition.z), 0.02f);
                                    yield return new WaitForSeconds(0.05f);
                                    spriteBack.transform.MoveToLocal(new Vector3(-0.2f, y + 0.1f, spriteBack.transform.localPosition.z), 0.05f);
                                    yield return new WaitForSeconds(0.1f);
                                }
                                else
                                {
                                    spriteBack.transform.MoveToLocal(new Vector3(-0.2f, y + 0.1f, spriteBack.transform.localPosition.z), 0.02f);
                                    yield return new WaitForSeconds(0.05f);
                                    spriteBack.transform.MoveToLocal(new Vector3(0.2f, y - 0.1f, spriteBack.transform.localPosition.z), 0.05f);
                                    yield return new WaitForSeconds(0.1f);
                                }
                                break;
                            }
                        case Directions.East:
                        case Directions.West:
                            {
                                if (rd)
                                {
                                    spriteBack.transform.MoveToLocal(new Vector3(-0.2f, y - 0.1f, spriteBack.transform.localPosition.z), 0.02f);
                                    yield return new WaitForSeconds(0.05f);
                                    spriteBack.transform.MoveToLocal(new Vector3(0.2f, y + 0.1f, spriteBack.transform.localPosition.z), 0.05f);
                                    yield return new WaitForSeconds(0.1f);
                                }
                                else
                                {
                                    spriteBack.transform.MoveToLocal(new Vector3(0.2f, y + 0.1f, spriteBack.transform.localPosition.z), 0.02f);
                                    yield return new WaitForSeconds(0.05f);
                                    spriteBack.transform.MoveToLocal(new Vector3(-0.2f, y - 0.1f, spriteBack.transform.localPosition.z), 0.05f);
                                    yield return new WaitForSeconds(0.1f);
                                }
                                break;
                            }
                    }
                    spriteBack.transform.MoveToLocal(new Vector3(0f, y, spriteBack.transform.localPosition.z), 0.05f);
                    yield return new WaitForSeconds(0.1f);
                    spriteBack.GetComponent<Animator>().enabled = anim;
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// A shorter form of Miss: one swing to the randomly chosen side, then straight back, with no
    /// crossing to the other side.
    /// </summary>
    public IEnumerator MissFail()
    {
        if (battleCtrl.GetTile(point).discover)
        {
            if (!isRetreat && !isDestory)
            {
                if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                {
                    SoundController.Instance.PlaySound("Effect/Map/miss");
                    float y = spriteBack.transform.localPosition.y;
                    bool anim = spriteBack.GetComponent<Animator>().enabled;
                    spriteBack.GetComponent<Animator>().enabled = false;
                    bool rd = UnityEngine.Random.Range(0, 100) < 50;
                    switch (dir)
                    {
                        case Directions.North:
                        case Directions.South:
                            {
                                if (rd)
                                {
                                    spriteBack.transform.MoveToLocal(new Vector3(0.2f, y - 0.1f, spriteBack.transform.localPosition.z), 0.02f);
                                    yield return new WaitForSeconds(0.05f);
                                }
                                else
                                {
                                    spriteBack.transform.MoveToLocal(new Vector3(-0.2f, y + 0.1f, spriteBack.transform.localPosition.z), 0.02f);
                                    yield return new WaitForSeconds(0.05f);
                                }
                                break;
                            }
                        case Directions.East:
                        case Directions.West:
                            {
                                if (rd)
                                {
                                    spriteBack.transform.MoveToLocal(new Vector3(-0.2f, y - 0.1f, spriteBack.transform.localPosition.z), 0.02f);
                                    yield return new WaitForSeconds(0.05f);
                                }
                                else
                                {
                                    spriteBack.transform.MoveToLocal(new Vector3(0.2f, y + 0.1f, spriteBack.transform.localPosition.z), 0.02f);
                                    yield return new WaitForSeconds(0.05f);
                                }
                                break;
                            }
                    }
                    spriteBack.transform.MoveToLocal(new Vector3(0f, y, spriteBack.transform.localPosition.z), 0.05f);
                    yield return new WaitForSeconds(0.1f);
                    spriteBack.GetComponent<Animator>().enabled = anim;
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Plays the nuclearFly sound and shows menu text 634 in colour type 0.
    /// </summary>
    public IEnumerator ActFail()
    {
        if (battleCtrl.GetTile(point).discover)
        {
            if (!isRetreat && !isDestory)
            {
                if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                {
                    SoundController.Instance.PlaySound("Effect/Map/nuclearFly");
                    yield return StartCoroutine(ShowStatusText(LanguageCollect.Instance.GetMenuName(634), 0));
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Spawns the beemField prefab as a child of the troop, so it follows the troop, and starts its
    /// Animator. After 0.1 s it passes the object to a SetDestroy component with a 0.2 s delay.
    /// </summary>
    private IEnumerator BeemField()
    {
        if (battleCtrl.GetTile(point).discover)
        {
            if (!isRetreat && !isDestory)
            {
                if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                {
                    GameObject beemField = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/beemField"));
                    beemField.transform.SetParent(transform, false);
                    beemField.GetComponent<Animator>().enabled = true;
                    SoundController.Instance.PlaySound("Effect/Map/beamField");
                    yield return new WaitForSeconds(0.1f);
                    SetDestroy destroyScripts = beemField.AddComponent<SetDestroy>();
                    StartCoroutine(destroyScripts.IEnd(0.2f));
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Same sequence as BeemField, with the etherField prefab and the same beamField sound.
    /// </summary>
    private IEnumerator MagneticField()
    {
        if (battleCtrl.GetTile(point).discover)
        {
            if (!isRetreat && !isDestory)
            {
                if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                {
                    GameObject beemField = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/etherField"));
                    beemField.transform.SetParent(transform, false);
                    beemField.GetComponent<Animator>().enabled = true;
                    SoundController.Instance.PlaySound("Effect/Map/beamField");
                    yield return new WaitForSeconds(0.1f);
                    SetDestroy destroyScripts = beemField.AddComponent<SetDestroy>();
                    StartCoroutine(destroyScripts.IEnd(0.2f));
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Places a shield prefab on the side facing enemyPoint, using offsets stored per unit model.
    /// </summary>
    private IEnumerator IShieldShow(Point enemyPoint)
    {
        if (battleCtrl.GetTile(point).discover)
        {
            if (!isRetreat && !isDestory)
            {
                if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
                {
                    // This local dir points toward enemyPoint and hides the troop's own facing
                    // field, so the shield follows the attacker and not the troop's heading.
                    Directions dir = DirectionsExtensions.GetDirection(point, enemyPoint);
                    TroopAnimPoint animPoint = Informations.Instance.GetTroopAnim(unit.Model);
                    GameObject shield = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/shield"));
                    shield.transform.SetParent(transform, false);
                    // East and West mirror the sprite with an x scale of -1; North and South keep
                    // it unflipped.
                    switch (dir)
                    {
                        case Directions.North:
                            {
                                shield.transform.localPosition = animPoint.shieldPointN;
                                shield.transform.localScale = new Vector3(1f, 1f);
                                break;
                            }
                        case Directions.East:
                            {
                                shield.transform.localPosition = animPoint.shieldPointE;
                                shield.transform.localScale = new Vector3(-1f, 1f);
                                break;
                            }
                        case Directions.South:
                            {
                                shield.transform.localPosition = animPoint.shieldPointS;
                                shield.transform.localScale = new Vector3(1f, 1f);
                                break;
                            }
                        case Directions.West:
                            {
                                shield.transform.localPosition = animPoint.shieldPointW;
                                shield.transform.localScale = new Vector3(-1f, 1f);
                                break;
                            }
                    }
                    SoundController.Instance.PlaySound("Effect/Map/shield");
                    yield return new WaitForSeconds(0.1f);
                    SetDestroy destroyScripts = shield.AddComponent<SetDestroy>();
                    StartCoroutine(destroyScripts.IEnd(0.2f));
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Unlike the coroutines above, this one and the effect spawners after it check only discovery
    /// and effect 15, not retreat or destruction. The focus prefab sits 0.06 below the troop's
    /// origin.
    /// </summary>
    private IEnumerator IfocusShow()
    {
        if (battleCtrl.GetTile(point).discover)
        {
            if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
            {
                GameObject focus = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/focus"));
                focus.transform.SetParent(transform, false);
                focus.transform.localPosition = new Vector3(0f, -0.06f, 0f);
                SoundController.Instance.PlaySound("Effect/Map/focus");
                yield return new WaitForSeconds(0.1f);
                SetDestroy destroyScripts = focus.AddComponent<SetDestroy>();
                StartCoroutine(destroyScripts.IEnd(0.2f));
            }
        }
        yield break;
    }

    /// <summary>
    /// Same pattern as IfocusShow, with the react prefab and sound.
    /// </summary>
    public IEnumerator IReactShow()
    {
        if (battleCtrl.GetTile(point).discover)
        {
            if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
            {
                GameObject focus = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/react"));
                focus.transform.SetParent(transform, false);
                focus.transform.localPosition = new Vector3(0f, -0.06f, 0f);
                SoundController.Instance.PlaySound("Effect/Map/react");
                yield return new WaitForSeconds(0.1f);
                SetDestroy destroyScripts = focus.AddComponent<SetDestroy>();
                StartCoroutine(destroyScripts.IEnd(0.2f));
            }
        }
        yield break;
    }

    /// <summary>
    /// Same pattern as IfocusShow, with the heal prefab. BloodSuck starts it without waiting.
    /// </summary>
    private IEnumerator IHealShow()
    {
        if (battleCtrl.GetTile(point).discover)
        {
            if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
            {
                GameObject heal = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/heal"));
                heal.transform.SetParent(transform, false);
                heal.transform.localPosition = new Vector3(0f, -0.06f, 0f);
                SoundController.Instance.PlaySound("Effect/Map/heal");
                yield return new WaitForSeconds(0.1f);
                SetDestroy destroyScripts = heal.AddComponent<SetDestroy>();
                StartCoroutine(destroyScripts.IEnd(0.2f));
            }
        }
        yield break;
    }

    /// <summary>
    /// The repair prefab keeps its own local position because no offset is set here.
    /// </summary>
    private IEnumerator IRepairShow()
    {
        if (battleCtrl.GetTile(point).discover)
        {
            if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
            {
                GameObject repair = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/repair"));
                repair.transform.SetParent(transform, false);
                SoundController.Instance.PlaySound("Effect/Map/repair");
                yield return new WaitForSeconds(0.1f);
                SetDestroy destroyScripts = repair.AddComponent<SetDestroy>();
                StartCoroutine(destroyScripts.IEnd(0.2f));
            }
        }
        yield break;
    }

    /// <summary>
    /// Same as IRepairShow, with the support prefab and the supply sound.
    /// </summary>
    private IEnumerator ISupportShow()
    {
        if (battleCtrl.GetTile(point).discover)
        {
            if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
            {
                GameObject supply = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/support"));
                supply.transform.SetParent(transform, false);
                SoundController.Instance.PlaySound("Effect/Map/supply");
                yield return new WaitForSeconds(0.1f);
                SetDestroy destroyScripts = supply.AddComponent<SetDestroy>();
                StartCoroutine(destroyScripts.IEnd(0.2f));
            }
        }
        yield break;
    }

    /// <summary>
    /// Same pattern as IfocusShow, with the assassinate prefab placed at the 0.06 offset.
    /// </summary>
    private IEnumerator IAssassinateShow()
    {
        if (battleCtrl.GetTile(point).discover)
        {
            if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
            {
                GameObject supply = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/assassinate"));
                supply.transform.SetParent(transform, false);
                supply.transform.localPosition = new Vector3(0f, -0.06f, 0f);
                SoundController.Instance.PlaySound("Effect/Map/assassin");
                yield return new WaitForSeconds(0.1f);
                SetDestroy destroyScripts = supply.AddComponent<SetDestroy>();
                StartCoroutine(destroyScripts.IEnd(0.2f));
            }
        }
        yield break;
    }

    /// <summary>
    /// Same pattern as IfocusShow, with the tempt prefab.
    /// </summary>
    private IEnumerator ITemptShow()
    {
        if (battleCtrl.GetTile(point).discover)
        {
            if (Side != Sides.Enemy && Side != Sides.EnemyAid || !EffectListContain(15))
            {
                GameObject supply = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Battle/MapEffect/tempt"));
                supply.transform.SetParent(transform, false);
                supply.transform.localPosition = new Vector3(0f, -0.06f, 0f);
                SoundController.Instance.PlaySound("Effect/Map/tempt");
                yield return new WaitForSeconds(0.1f);
                SetDestroy destroyScripts = supply.AddComponent<SetDestroy>();
                StartCoroutine(destroyScripts.IEnd(0.2f));
            }
        }
        yield break;
    }
}
