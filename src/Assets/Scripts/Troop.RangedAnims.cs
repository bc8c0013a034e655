/*
 * Plays the visuals and sounds of a troop's ranged attacks as Unity coroutines, with the attacker
 * as `this` and the defender as `target`. INormalRangeShow spawns one muzzle effect per shot,
 * placed and mirrored by facing direction and weapon slot, then plays the target's dodge,
 * hit-number and hurt animations. IMissleShow also spawns a flying projectile per shot and starts
 * a target-side coroutine (IPulseHitShow or IMissle) for it without waiting, so projectiles fly
 * while later shots launch. Both show methods do nothing unless the attacker's or the target's
 * tile is discovered. Team troops fire once per member and per weapon count; other troops fire
 * Weapons[weaponOrder].count shots from unitTransforms[0].
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public partial class Troop : MonoBehaviour
{
    // 일반 원거리 공격
    IEnumerator INormalRangeShow(Troop target, int weaponOrder, bool isDodge, int targetShield, List<int> hitCounts)
    {
        // 둘 중 하나라도 발각된 상태면
        if (battleCtrl.GetTile(point).discover || battleCtrl.GetTile(target.point).discover)
        {
            // The anim point set for this unit's model holds local offsets per direction and per
            // weapon slot. The lists are indexed by shot number (j in the team branch, i in the
            // other), so each list in use must have at least as many entries as the shots fired
            // per transform.
            TroopAnimPoint animPoint = Informations.Instance.GetTroopAnim(unit.Model);

            // hitTrue ends up true when any entry of hitCounts is positive. It gates the
            // MissFail/Miss choice and the IHurtShow call further down.
            bool hitTrue = false;
            // hurtTrue ends up true only when some entry equals exactly 1, and it gates
            // target.HurtAnim. For example, {0,2,0} gives hitTrue true and hurtTrue false, {0,1}
            // gives both true, and {0,0} or an empty list leaves both false.
            bool hurtTrue = false;

            // The scan covers the whole list and never stops early, so the flags depend only on
            // which values appear, not on where they are.
            for (int i = 0; i < hitCounts.Count; i++)
            {
                if (hitCounts[i] > 0)
                {
                    hitTrue = true;
                    if (hitCounts[i] == 1)
                    {
                        hurtTrue = true;
                    }
                }
            }
            // weaponName is the muzzle effect prefab file name under Prefabs/Battle/WeaponEffect.
            // Only ids 1, 7, 8, 10, 12, 16 and 17 assign a name here.
            string weaponName = "";

            // The same ability id selects the prefab here, the animator state and scale in each
            // direction switch below, and the sound after placement. A new ranged weapon id
            // therefore needs a case in every switch on ability.id in this method, in both the
            // team and non-team branches.
            switch (Weapons[weaponOrder].ability.id)
            {
                case 0:
                    break;
                case 1: // Beam
                    // Id 1 uses the "lance" prefab. Its animator state is picked per shot below
                    // from effectRange.
                    weaponName = "lance";
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    break;
                case 5: // pulse
                    break;
                case 6:
                    break;
                case 7: // cannon
                    weaponName = "cannon";
                    break;
                case 8: // assault gun
                    weaponName = "assaultGun";
                    break;
                case 9: // lock missile
                    break;
                case 10: // fort gun
                    weaponName = "fortGun";
                    break;
                case 11:
                    break;
                case 12: // wave gun
                    weaponName = "waveGun";
                    break;
                case 13:
                    break;
                case 14:
                    break;
                case 15:
                    break;
                case 16: // poison shot
                    // The resource name is used exactly as spelled here and must match the prefab
                    // file name.
                    weaponName = "poisionGun";
                    break;
                case 17: // bone gun
                    weaponName = "boneGun";
                    break;
            }

            // unit.Team picks the layout. Team troops have several member transforms, and each
            // member fires its own volley. Other troops fire every shot from the single transform
            // at index 0.
            if (unit.Team)
            {
                // GetNumber() decides how many member transforms fire. Each member index i is used
                // directly as an index into unitTransforms, so that array needs at least this many
                // entries.
                int number = GetNumber();
                // weaponCount never drops below 1, even when the stored count is 0 or negative.
                // For example, WeaponCounts[weaponOrder] = 3 gives 3 shots per member, while 0 or
                // 1 gives 1.
                int weaponCount = 1;
                if (unit.WeaponCounts[weaponOrder] > 1)
                {
                    weaponCount = unit.WeaponCounts[weaponOrder];
                }

                // Total shots = members × weaponCount, each followed by a 0.1 s wait. For example,
                // 4 members with weaponCount 2 spawn 8 effects over about 0.8 s before the dodge
                // step begins.
                for (int i = 0; i < number; i++)
                {
                    for (int j = 0; j < weaponCount; j++)
                    {
                        // Resources.Load returns an Object, so the instantiated copy is cast to
                        // GameObject before its transform is used.
                        GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/" + weaponName));
                        // worldPositionStays is false, so the localPosition assigned next is an
                        // offset inside the firing member's transform rather than a world
                        // coordinate.
                        effect.transform.SetParent(unitTransforms[i], false);

                        // The facing direction picks two things: which point list gives the muzzle
                        // offset, and the scale signs that mirror the effect sprite toward the
                        // target.
                        switch (dir)
                        {
                            case Directions.South:
                                // weaponOrder 0 reads the weapon1 point lists, and every other
                                // value reads the weapon2 lists. Only two weapon slots have their
                                // own anchor points.
                                if (weaponOrder == 0)
                                {
                                    effect.transform.localPosition = animPoint.weapon1PointS[j];
                                }
                                else
                                {
                                    effect.transform.localPosition = animPoint.weapon2PointS[j];
                                }

                                // South keeps the prefab unmirrored at scale (1,1). The other
                                // directions mirror it with negative scale components instead of
                                // using separate art.
                                switch (Weapons[weaponOrder].ability.id)
                                {
                                    case 0:
                                        break;
                                    case 1: // Beam
                                        // For the beam, effectRange equal to 4 selects the "long"
                                        // animator state, and any other value selects "normal".
                                        // The same test is repeated in every direction case.
                                        if (Weapons[weaponOrder].ability.effectRange == 4)
                                        {
                                            effect.GetComponent<Animator>().Play("long");
                                        }
                                        else
                                        {
                                            effect.GetComponent<Animator>().Play("normal");
                                        }
                                        // Scale sign pattern for most ids: South (1,1), East
                                        // (-1,1), North (-1,-1), West (1,-1). A negative x mirrors
                                        // left-right, and a negative y mirrors top-bottom.
                                        effect.transform.localScale = new Vector3(1, 1);
                                        break;
                                    case 2:
                                        break;
                                    case 3:
                                        break;
                                    case 4:
                                        break;
                                    case 5: // pulse
                                        break;
                                    case 6:
                                        break;
                                    case 7: // cannon
                                        // The cannon, assault gun, fort gun and poison shot cases
                                        // only set the mirror scale. Their prefabs keep whatever
                                        // animator state they start with.
                                        effect.transform.localScale = new Vector3(1, 1);
                                        break;
                                    case 8: // assault gun
                                        effect.transform.localScale = new Vector3(1, 1);
                                        break;
                                    case 9: // lock missile
                                        break;
                                    case 10: // fort gun
                                        effect.transform.localScale = new Vector3(1, 1);
                                        break;
                                    case 11:
                                        break;
                                    case 12: // wave gun
                                        // The wave gun and bone gun do not mirror vertically.
                                        // South and East play the "down" state, North and West
                                        // play "up", and only the x sign changes by direction.
                                        effect.GetComponent<Animator>().Play("down");
                                        effect.transform.localScale = new Vector3(1, 1);
                                        break;
                                    case 13:
                                        break;
                                    case 14:
                                        break;
                                    case 15:
                                        break;
                                    case 16: // poison shot
                                        effect.transform.localScale = new Vector3(1, 1);
                                        break;
                                    case 17: // bone gun
                                        effect.GetComponent<Animator>().Play("down");
                                        effect.transform.localScale = new Vector3(1, 1);
                                        break;

                                }
                                break;
                            case Directions.East:
                                if (weaponOrder == 0)
                                {
                                    effect.transform.localPosition = animPoint.weapon1PointE[j];
                                }
                                else
                                {
                                    effect.transform.localPosition = animPoint.weapon2PointE[j];
                                }

                                switch (Weapons[weaponOrder].ability.id)
                                {
                                    case 0:
                                        break;
                                    case 1: // Beam
                                        if (Weapons[weaponOrder].ability.effectRange == 4)
                                        {
                                            effect.GetComponent<Animator>().Play("long");
                                        }
                                        else
                                        {
                                            effect.GetComponent<Animator>().Play("normal");
                                        }
                                        // East flips x only, so the prefab keeps its vertical
                                        // orientation.
                                        effect.transform.localScale = new Vector3(-1, 1);
                                        break;
                                    case 2:
                                        break;
                                    case 3:
                                        break;
                                    case 4:
                                        break;
                                    case 5: // pulse
                                        break;
                                    case 6:
                                        break;
                                    case 7: // cannon
                                        effect.transform.localScale = new Vector3(-1, 1);
                                        break;
                                    case 8: // assault gun
                                        effect.transform.localScale = new Vector3(-1, 1);
                                        break;
                                    case 9: // lock missile
                                        break;
                                    case 10: // fort gun
                                        effect.transform.localScale = new Vector3(-1, 1);
                                        break;
                                    case 11:
                                        break;
                                    case 12: // wave gun
                                        effect.GetComponent<Animator>().Play("down");
                                        effect.transform.localScale = new Vector3(-1, 1);
                                        break;
                                    case 13:
                                        break;
                                    case 14:
                                        break;
                                    case 15:
                                        break;
                                    case 16: // poison shot
                                        effect.transform.localScale = new Vector3(-1, 1);
                                        break;
                                    case 17: // bone gun
                                        effect.GetComponent<Animator>().Play("down");
                                        effect.transform.localScale = new Vector3(-1, 1);
                                        break;
                                }
                                break;
                            case Directions.North:
                                if (weaponOrder == 0)
                                {
                                    effect.transform.localPosition = animPoint.weapon1PointN[j];
                                }
                                else
                                {
                                    effect.transform.localPosition = animPoint.weapon2PointN[j];
                                }

                                switch (Weapons[weaponOrder].ability.id)
                                {
                                    case 0:
                                        break;
                                    case 1: // Beam
                                        if (Weapons[weaponOrder].ability.effectRange == 4)
                                        {
                                            effect.GetComponent<Animator>().Play("long");
                                        }
                                        else
                                        {
                                            effect.GetComponent<Animator>().Play("normal");
                                        }
                                        // North negates both axes, which turns the 2D sprite half
                                        // a turn from its South orientation.
                                        effect.transform.localScale = new Vector3(-1, -1);
                                        break;
                                    case 2:
                                        break;
                                    case 3:
                                        break;
                                    case 4:
                                        break;
                                    case 5: // pulse
                                        break;
                                    case 6:
                                        break;
                                    case 7: // cannon
                                        effect.transform.localScale = new Vector3(-1, -1);
                                        break;
                                    case 8: // assault gun
                                        effect.transform.localScale = new Vector3(-1, -1);
                                        break;
                                    case 9: // lock missile
                                        break;
                                    case 10: // fort gun
                                        effect.transform.localScale = new Vector3(-1, -1);
                                        break;
                                    case 11:
                                        break;
                                    case 12: // wave gun
                                        effect.GetComponent<Animator>().Play("up");
                                        // In the north case the wave gun uses the separate "up"
                                        // state with scale (-1,1) instead of negating y. This
                                        // keeps its vertical look under the animator's control.
                                        effect.transform.localScale = new Vector3(-1, 1);
                                        break;
                                    case 13:
                                        break;
                                    case 14:
                                        break;
                                    case 15:
                                        break;
                                    case 16: // poison shot
                                        effect.transform.localScale = new Vector3(-1, -1);
                                        break;
                                    case 17: // bone gun
                                        effect.GetComponent<Animator>().Play("up");
                                        effect.transform.localScale = new Vector3(-1, 1);
                                        break;
                                }
                                break;
                            case Directions.West:
                                if (weaponOrder == 0)
                                {
                                    effect.transform.localPosition = animPoint.weapon1PointW[j];
                                }
                                else
                                {
                                    effect.transform.localPosition = animPoint.weapon2PointW[j];
                                }

                                switch (Weapons[weaponOrder].ability.id)
                                {
                                    case 0:
                                        break;
                                    case 1: // Beam
                                        if (Weapons[weaponOrder].ability.effectRange == 4)
                                        {
                                            effect.GetComponent<Animator>().Play("long");
                                        }
                                        else
                                        {
                                            effect.GetComponent<Animator>().Play("normal");
                                        }
                                        // West negates only y. Together with East's x-only flip,
                                        // the four directions cover every sign combination.
                                        effect.transform.localScale = new Vector3(1, -1);
                                        break;
                                    case 2:
                                        break;
                                    case 3:
                                        break;
                                    case 4:
                                        break;
                                    case 5: // pulse
                                        break;
                                    case 6:
                                        break;
                                    case 7: // cannon
                                        effect.transform.localScale = new Vector3(1, -1);
                                        break;
                                    case 8: // assault gun
                                        effect.transform.localScale = new Vector3(1, -1);
                                        break;
                                    case 9: // lock missile
                                        break;
                                    case 10: // fort gun
                                        effect.transform.localScale = new Vector3(1, -1);
                                        break;
                                    case 11:
                                        break;
                                    case 12: // wave gun
                                        effect.GetComponent<Animator>().Play("up");
                                        // West wave gun plays "up" with no mirroring at all,
                                        // matching the bone gun case below.
                                        effect.transform.localScale = new Vector3(1, 1);
                                        break;
                                    case 13:
                                        break;
                                    case 14:
                                        break;
                                    case 15:
                                        break;
                                    case 16: // poison shot
                                        effect.transform.localScale = new Vector3(1, -1);
                                        break;
                                    case 17: // bone gun
                                        effect.GetComponent<Animator>().Play("up");
                                        effect.transform.localScale = new Vector3(1, 1);
                                        break;
                                }
                                break;
                        }

                        // One sound is played per spawned effect. With many members and weapons,
                        // the same clip may start every 0.1 s. Ids without a case here fire
                        // silently.
                        switch (Weapons[weaponOrder].ability.id)
                        {
                            case 0:
                                break;
                            case 1: // Beam
                                // Sound paths are resource names passed to SoundController. The
                                // clip names need not match the prefab names: id 16 uses
                                // "poisonShoot" while its prefab is "poisionGun".
                                SoundController.Instance.PlaySound("Effect/Map/beam");
                                break;
                            case 2:
                                break;
                            case 3:
                                break;
                            case 4:
                                break;
                            case 5: // pulse
                                break;
                            case 6:
                                break;
                            case 7: // cannon
                                SoundController.Instance.PlaySound("Effect/Map/cannon");
                                break;
                            case 8: // assault gun
                                SoundController.Instance.PlaySound("Effect/Map/assaultGun");

                                break;
                            case 9: // lock missile
                                break;
                            case 10: // fort gun
                                SoundController.Instance.PlaySound("Effect/Map/fortGun");
                                break;
                            case 11:
                                break;
                            case 12: // wave gun
                                SoundController.Instance.PlaySound("Effect/Map/waveGun");
                                break;
                            case 13:
                                break;
                            case 14:
                                break;
                            case 15:
                                break;
                            case 16: // poison gun
                                SoundController.Instance.PlaySound("Effect/Map/poisonShoot");
                                break;
                            case 17: // bone gun
                                SoundController.Instance.PlaySound("Effect/Map/boneGun");
                                break;

                        }
                        // The pause spaces out successive shots so the effects appear one after
                        // another instead of in a single frame.
                        yield return new WaitForSeconds(0.1f);
                    }
                }
            }
            else
            {
                // For non-team troops the shot count comes straight from the weapon's count, with
                // no minimum of 1. A count of 0 spawns nothing and goes directly to the dodge and
                // hit step.
                int weaponCount = Weapons[weaponOrder].count;
                for (int i = 0; i < weaponCount; i++)
                {
                    GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/" + weaponName));
                    // Every non-team shot is parented to unitTransforms[0]. Shots differ only by
                    // the weapon point index i, so the point list must have count entries.
                    effect.transform.SetParent(unitTransforms[0], false);

                    switch (dir)
                    {
                        case Directions.South:
                            if (weaponOrder == 0)
                            {
                                // Here the loop index i indexes the point list, where the team
                                // branch uses the per-member weapon index j.
                                effect.transform.localPosition = animPoint.weapon1PointS[i];
                            }
                            else
                            {
                                effect.transform.localPosition = animPoint.weapon2PointS[i];
                            }

                            switch (Weapons[weaponOrder].ability.id)
                            {
                                case 0:
                                    break;
                                case 1: // Beam
                                    if (Weapons[weaponOrder].ability.effectRange == 4)
                                    {
                                        effect.GetComponent<Animator>().Play("long");
                                    }
                                    else
                                    {
                                        effect.GetComponent<Animator>().Play("normal");
                                    }
                                    effect.transform.localScale = new Vector3(1, 1);
                                    break;
                                case 2:
                                    break;
                                case 3:
                                    break;
                                case 4:
                                    break;
                                case 5: // pulse
                                    break;
                                case 6:
                                    break;
                                case 7: // cannon
                                    effect.transform.localScale = new Vector3(1, 1);
                                    break;
                                case 8: // assault gun
                                    effect.transform.localScale = new Vector3(1, 1);
                                    break;
                                case 9: // lock missile
                                    break;
                                case 10: // fort gun
                                    effect.transform.localScale = new Vector3(1, 1);
                                    break;
                                case 11:
                                    break;
                                case 12: // wave gun
                                    effect.GetComponent<Animator>().Play("down");
                                    effect.transform.localScale = new Vector3(1, 1);
                                    break;
                                case 13:
                                    break;
                                case 14:
                                    break;
                                case 15:
                                    break;
                                case 16: // poison shot
                                    effect.transform.localScale = new Vector3(1, 1);
                                    break;
                                case 17: // bone gun
                                    effect.GetComponent<Animator>().Play("down");
                                    effect.transform.localScale = new Vector3(1, 1);
                                    break;

                            }
                            break;
                        case Directions.East:
                            if (weaponOrder == 0)
                            {
                                effect.transform.localPosition = animPoint.weapon1PointE[i];
                            }
                            else
                            {
                                effect.transform.localPosition = animPoint.weapon2PointE[i];
                            }

                            switch (Weapons[weaponOrder].ability.id)
                            {
                                case 0:
                                    break;
                                case 1: // Beam
                                    if (Weapons[weaponOrder].ability.effectRange == 4)
                                    {
                                        effect.GetComponent<Animator>().Play("long");
                                    }
                                    else
                                    {
                                        effect.GetComponent<Animator>().Play("normal");
                                    }
                                    effect.transform.localScale = new Vector3(-1, 1);
                                    break;
                                case 2:
                                    break;
                                case 3:
                                    break;
                                case 4:
                                    break;
                                case 5: // pulse
                                    break;
                                case 6:
                                    break;
                                case 7: // cannon
                                    effect.transform.localScale = new Vector3(-1, 1);
                                    break;
                                case 8: // assault gun
                                    effect.transform.localScale = new Vector3(-1, 1);
                                    break;
                                case 9: // lock missile
                                    break;
                                case 10: // fort gun
                                    effect.transform.localScale = new Vector3(-1, 1);
                                    break;
                                case 11:
                                    break;
                                case 12: // wave gun
                                    effect.GetComponent<Animator>().Play("down");
                                    effect.transform.localScale = new Vector3(-1, 1);
                                    break;
                                case 13:
                                    break;
                                case 14:
                                    break;
                                case 15:
                                    break;
                                case 16: // poison shot
                                    effect.transform.localScale = new Vector3(-1, 1);
                                    break;
                                case 17: // bone gun
                                    effect.GetComponent<Animator>().Play("down");
                                    effect.transform.localScale = new Vector3(-1, 1);
                                    break;
                            }
                            break;
                        case Directions.North:
                            if (weaponOrder == 0)
                            {
                                effect.transform.localPosition = animPoint.weapon1PointN[i];
                            }
                            else
                            {
                                effect.transform.localPosition = animPoint.weapon2PointN[i];
                            }

                            switch (Weapons[weaponOrder].ability.id)
                            {
                                case 0:
                                    break;
                                case 1: // Beam
                                    if (Weapons[weaponOrder].ability.effectRange == 4)
                                    {
                                        effect.GetComponent<Animator>().Play("long");
                                    }
                                    else
                                    {
                                        effect.GetComponent<Animator>().Play("normal");
                                    }
                                    effect.transform.localScale = new Vector3(-1, -1);
                                    break;
                                case 2:
                                    break;
                                case 3:
                                    break;
                                case 4:
                                    break;
                                case 5: // pulse
                                    break;
                                case 6:
                                    break;
                                case 7: // cannon
                                    effect.transform.localScale = new Vector3(-1, -1);
                                    break;
                                case 8: // assault gun
                                    effect.transform.localScale = new Vector3(-1, -1);
                                    break;
                                case 9: // lock missile
                                    break;
                                case 10: // fort gun
                                    effect.transform.localScale = new Vector3(-1, -1);
                                    break;
                                case 11:
                                    break;
                                case 12: // wave gun
                                    effect.GetComponent<Animator>().Play("up");
                                    effect.transform.localScale = new Vector3(-1, 1);
                                    break;
                                case 13:
                                    break;
                                case 14:
                                    break;
                                case 15:
                                    break;
                                case 16: // poison shot
                                    effect.transform.localScale = new Vector3(-1, -1);
                                    break;
                                case 17: // bone gun
                                    effect.GetComponent<Animator>().Play("up");
                                    effect.transform.localScale = new Vector3(-1, 1);
                                    break;
                            }
                            break;
                        case Directions.West:
                            if (weaponOrder == 0)
                            {
                                effect.transform.localPosition = animPoint.weapon1PointW[i];
                            }
                            else
                            {
                                effect.transform.localPosition = animPoint.weapon2PointW[i];
                            }

                            switch (Weapons[weaponOrder].ability.id)
                            {
                                case 0:
                                    break;
                                case 1: // Beam
                                    if (Weapons[weaponOrder].ability.effectRange == 4)
                                    {
                                        effect.GetComponent<Animator>().Play("long");
                                    }
                                    else
                                    {
                                        effect.GetComponent<Animator>().Play("normal");
                                    }
                                    effect.transform.localScale = new Vector3(1, -1);
                                    break;
                                case 2:
                                    break;
                                case 3:
                                    break;
                                case 4:
                                    break;
                                case 5: // pulse
                                    break;
                                case 6:
                                    break;
                                case 7: // cannon
                                    effect.transform.localScale = new Vector3(1, -1);
                                    break;
                                case 8: // assault gun
                                    effect.transform.localScale = new Vector3(1, -1);
                                    break;
                                case 9: // lock missile
                                    break;
                                case 10: // fort gun
                                    effect.transform.localScale = new Vector3(1, -1);
                                    break;
                                case 11:
                                    break;
                                case 12: // wave gun
                                    effect.GetComponent<Animator>().Play("up");
                                    effect.transform.localScale = new Vector3(1, 1);
                                    break;
                                case 13:
                                    break;
                                case 14:
                                    break;
                                case 15:
                                    break;
                                case 16: // poison shot
                                    effect.transform.localScale = new Vector3(1, -1);
                                    break;
                                case 17: // bone gun
                                    effect.GetComponent<Animator>().Play("up");
                                    effect.transform.localScale = new Vector3(1, 1);
                                    break;
                            }
                            break;
                    }

                    // Same id-to-sound mapping as the team branch, again one clip per shot.
                    switch (Weapons[weaponOrder].ability.id)
                    {
                        case 0:
                            break;
                        case 1: // Beam
                            SoundController.Instance.PlaySound("Effect/Map/beam");

                            break;
                        case 2:
                            break;
                        case 3:
                            break;
                        case 4:
                            break;
                        case 5: // pulse
                            break;
                        case 6:
                            break;
                        case 7: // cannon
                            SoundController.Instance.PlaySound("Effect/Map/cannon");
                            break;
                        case 8: // assault gun
                            SoundController.Instance.PlaySound("Effect/Map/assaultGun");
                            break;
                        case 9: // lock missile
                            break;
                        case 10: // fort gun
                            SoundController.Instance.PlaySound("Effect/Map/fortGun");
                            break;
                        case 11:
                            break;
                        case 12: // wave gun
                            SoundController.Instance.PlaySound("Effect/Map/waveGun");
                            break;
                        case 13:
                            break;
                        case 14:
                            break;
                        case 15:
                            break;
                        case 16: // poison gun
                            SoundController.Instance.PlaySound("Effect/Map/poisonShoot");
                            break;
                        case 17: // bone gun
                            SoundController.Instance.PlaySound("Effect/Map/boneGun");
                            break;
                    }

                    // Same 0.1 s spacing as the team branch, so count shots take about count × 0.1
                    // s.
                    yield return new WaitForSeconds(0.1f);
                }
            }

            // Dodge resolution runs only after every shot has spawned. If the target was meant to
            // dodge but some hit landed, it plays MissFail; if nothing landed, it plays Miss. Both
            // are awaited before numbers are shown.
            if (isDodge)
            {
                if (hitTrue)
                {
                    // StartCoroutine is called on the attacker, so the target's MissFail routine
                    // is hosted by the attacker's MonoBehaviour. Yielding on it pauses this
                    // coroutine until it finishes.
                    yield return StartCoroutine(target.MissFail());
                }
                else
                {
                    yield return StartCoroutine(target.Miss());
                }
            }
            else
            {
                // Without a dodge check there is only a short fixed pause between the last shot
                // and the damage display.
                yield return new WaitForSeconds(0.1f);
            }

            if (hitTrue)
            {
                // IHurtShow gets the attacker's point, the target shield value and the full
                // hitCounts list. The final flag is true only for ability id 16 and false for
                // every other weapon.
                yield return StartCoroutine(target.IHurtShow(point, targetShield, hitCounts, (Weapons[weaponOrder].ability.id == 16)));
            }

            if (hurtTrue)
            {
                // HurtAnim runs only when some shot's count is exactly 1, and it starts after
                // IHurtShow finishes because both calls are yielded in order.
                yield return StartCoroutine(target.HurtAnim());
            }
        }
    }

    // 미사일 원거리 공격
    IEnumerator IMissleShow(Troop target, int weaponOrder, bool isDodge, int targetShield, List<int> hitCounts)
    {
        // 둘 중 하나라도 발각된 상태면
        if (battleCtrl.GetTile(point).discover || battleCtrl.GetTile(target.point).discover)
        {
            // Same anim point lookup as the normal attack. Both the launch effect and the flying
            // object are placed from these lists.
            TroopAnimPoint animPoint = Informations.Instance.GetTroopAnim(unit.Model);

            // Same flag rule as the normal attack. Here hitTrue drives only the dodge result,
            // because this method does not call IHurtShow.
            bool hitTrue = false;
            bool hurtTrue = false;

            for (int i = 0; i < hitCounts.Count; i++)
            {
                if (hitCounts[i] > 0)
                {
                    hitTrue = true;
                    if (hitCounts[i] == 1)
                    {
                        hurtTrue = true;
                    }
                }
            }
            // weaponName here is only the launch effect, set for pulse (5) and rail gun (11). Lock
            // missile (9) spawns no launch effect, only its flying object.
            string weaponName = "";

            switch (Weapons[weaponOrder].ability.id)
            {
                case 5: // pulse
                {
                    weaponName = "pulseShoot";
                    break;
                }
                case 11: // rail gun
                {
                    weaponName = "railGunShoot";
                    break;
                }
            }

            // The Team split mirrors the normal attack: several member transforms with per-member
            // weapon counts, or one transform firing count shots.
            if (unit.Team)
            {
                int number = GetNumber();
                int weaponCount = 1;
                if (unit.WeaponCounts[weaponOrder] > 1)
                {
                    weaponCount = unit.WeaponCounts[weaponOrder];
                }
                // hitCount is a running index into hitCounts across all members and weapons, in
                // firing order. For example, 3 members × 2 weapons read hitCounts[0] through
                // hitCounts[5], so the list needs at least members × weaponCount entries.
                int hitCount = 0;
                for (int i = 0; i < number; i++)
                {
                    for (int j = 0; j < weaponCount; j++)
                    {
                        // 이펙트 생성
                        if (Weapons[weaponOrder].ability.id == 5 || Weapons[weaponOrder].ability.id == 11) // pulse ship or rail gun
                        {
                            // The launch effect is parented to the firing member and stays with
                            // it. The projectile below is a separate object that later leaves this
                            // transform.
                            GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/" + weaponName));
                            effect.transform.SetParent(unitTransforms[i], false);

                            switch (dir)
                            {
                                case Directions.South:
                                    if (weaponOrder == 0)
                                    {
                                        effect.transform.localPosition = animPoint.weapon1PointS[j];
                                    }
                                    else
                                    {
                                        effect.transform.localPosition = animPoint.weapon2PointS[j];
                                    }

                                    if (Weapons[weaponOrder].ability.id == 5) // pulse ship
                                    {
                                        // For the pulse, South and East play the "down" state and
                                        // North and West play "up". The rail gun launch has no
                                        // state change and uses scale signs only.
                                        effect.GetComponent<Animator>().Play("down");
                                        effect.transform.localScale = new Vector3(1, 1);
                                    }
                                    else
                                    {
                                        effect.transform.localScale = new Vector3(1, 1);
                                    }
                                    break;
                                case Directions.East:
                                    if (weaponOrder == 0)
                                    {
                                        effect.transform.localPosition = animPoint.weapon1PointE[j];
                                    }
                                    else
                                    {
                                        effect.transform.localPosition = animPoint.weapon2PointE[j];
                                    }

                                    if (Weapons[weaponOrder].ability.id == 5) // pulse ship
                                    {
                                        effect.GetComponent<Animator>().Play("down");
                                        effect.transform.localScale = new Vector3(-1, 1);
                                    }
                                    else
                                    {
                                        effect.transform.localScale = new Vector3(-1, 1);
                                    }
                                    break;
                                case Directions.North:
                                    if (weaponOrder == 0)
                                    {
                                        effect.transform.localPosition = animPoint.weapon1PointN[j];
                                    }
                                    else
                                    {
                                        effect.transform.localPosition = animPoint.weapon2PointN[j];
                                    }

                                    if (Weapons[weaponOrder].ability.id == 5) // pulse ship
                                    {
                                        effect.GetComponent<Animator>().Play("up");
                                        // North pulse mirrors x only and relies on the "up" state,
                                        // while the rail gun launch negates both axes like the
                                        // normal-attack weapons.
                                        effect.transform.localScale = new Vector3(-1, 1);
                                    }
                                    else
                                    {
                                        effect.transform.localScale = new Vector3(-1, -1);
                                    }
                                    break;
                                case Directions.West:
                                    if (weaponOrder == 0)
                                    {
                                        effect.transform.localPosition = animPoint.weapon1PointW[j];
                                    }
                                    else
                                    {
                                        effect.transform.localPosition = animPoint.weapon2PointW[j];
                                    }

                                    if (Weapons[weaponOrder].ability.id == 5) // pulse ship
                                    {
                                        effect.GetComponent<Animator>().Play("up");
                                        effect.transform.localScale = new Vector3(1, 1);
                                    }
                                    else
                                    {
                                        effect.transform.localScale = new Vector3(1, -1);
                                    }
                                    break;
                            }
                        }

                        // flyName is the projectile prefab for this shot. It is set only for ids
                        // 5, 9 and 11.
                        string flyName = "";
                        switch (Weapons[weaponOrder].ability.id)
                        {
                            case 5: // pulse ship
                                flyName = "pulseFly";
                                break;
                            case 9: // lock missile
                                flyName = "missle";
                                break;
                            case 11: //rail gun
                                flyName = "railGunfly";
                                break;
                        }

                        // The projectile starts at the same weapon point as the launch effect, in
                        // the firing member's local space. The target-side coroutine reparents it
                        // before moving it.
                        GameObject fly = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/" + flyName));
                        fly.transform.SetParent(unitTransforms[i], false);

                        switch (dir)
                        {
                            case Directions.South:
                                if (weaponOrder == 0)
                                {
                                    fly.transform.localPosition = animPoint.weapon1PointS[j];
                                }
                                else
                                {
                                    fly.transform.localPosition = animPoint.weapon2PointS[j];
                                }
                                break;
                            case Directions.East:
                                if (weaponOrder == 0)
                                {
                                    fly.transform.localPosition = animPoint.weapon1PointE[j];
                                }
                                else
                                {
                                    fly.transform.localPosition = animPoint.weapon2PointE[j];
                                }
                                break;
                            case Directions.North:
                                if (weaponOrder == 0)
                                {
                                    fly.transform.localPosition = animPoint.weapon1PointN[j];
                                }
                                else
                                {
                                    fly.transform.localPosition = animPoint.weapon2PointN[j];
                                }
                                break;
                            case Directions.West:

                                if (weaponOrder == 0)
                                {
                                    fly.transform.localPosition = animPoint.weapon1PointW[j];
                                }
                                else
                                {
                                    fly.transform.localPosition = animPoint.weapon2PointW[j];
                                }
                                break;
                        }

                        // The projectile coroutine is started on the attacker but runs the
                        // target's iterator, so inside it `this` is the target. It is not yielded
                        // on, so each projectile flies while the next shot launches 0.1 s later.
                        switch (Weapons[weaponOrder].ability.id)
                        {
                            case 5: // pulse ship
                                // Each projectile receives only its own shot's entry of hitCounts.
                                // That value decides in IPulseHitShow whether it hits or
                                // overshoots.
                                StartCoroutine(target.IPulseHitShow(fly, hitCounts[hitCount]));
                                SoundController.Instance.PlaySound("Effect/Map/pulse");

                                break;
                            case 9: // lock missile
                                StartCoroutine(target.IMissle(fly, hitCounts[hitCount]));
                                SoundController.Instance.PlaySound("Effect/Map/missile");

                                break;
                            case 11: // rail gun
                                // Rail gun projectiles go through the same IMissle routine as lock
                                // missiles, and only the prefab and sound differ.
                                StartCoroutine(target.IMissle(fly, hitCounts[hitCount]));
                                SoundController.Instance.PlaySound("Effect/Map/railFly");

                                break;
                        }
                        // The index advances once per projectile, whichever weapon id fired it,
                        // keeping hitCounts aligned with firing order.
                        hitCount += 1;
                        yield return new WaitForSeconds(0.1f);
                    }
                }
            }
            else
            {
                // For non-team troops hitCount holds the number of shots, and each shot reads
                // hitCounts[i] directly. The list must therefore have at least
                // Weapons[weaponOrder].count entries.
                int hitCount = Weapons[weaponOrder].count;
                for (int i = 0; i < hitCount; i++)
                {
                    // 이펙트 생성
                    if (Weapons[weaponOrder].ability.id == 5 || Weapons[weaponOrder].ability.id == 11) // pulseship or rail gun
                    {
                        GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/" + weaponName));
                        // As in the normal attack, every non-team launch effect sits on
                        // unitTransforms[0] and is told apart only by weapon point i.
                        effect.transform.SetParent(unitTransforms[0], false);

                        switch (dir)
                        {
                            case Directions.South:
                                if (weaponOrder == 0)
                                {
                                    effect.transform.localPosition = animPoint.weapon1PointS[i];
                                }
                                else
                                {
                                    effect.transform.localPosition = animPoint.weapon2PointS[i];
                                }

                                if (Weapons[weaponOrder].ability.id == 5) // pulse ship
                                {
                                    effect.GetComponent<Animator>().Play("down");
                                    effect.transform.localScale = new Vector3(1, 1);
                                }
                                else
                                {
                                    effect.transform.localScale = new Vector3(1, 1);
                                }
                                break;
                            case Directions.East:
                                if (weaponOrder == 0)
                                {
                                    effect.transform.localPosition = animPoint.weapon1PointE[i];
                                }
                                else
                                {
                                    effect.transform.localPosition = animPoint.weapon2PointE[i];
                                }

                                if (Weapons[weaponOrder].ability.id == 5) // pulse ship
                                {
                                    effect.GetComponent<Animator>().Play("down");
                                    effect.transform.localScale = new Vector3(-1, 1);
                                }
                                else
                                {
                                    effect.transform.localScale = new Vector3(-1, 1);
                                }
                                break;
                            case Directions.North:
                                if (weaponOrder == 0)
                                {
                                    effect.transform.localPosition = animPoint.weapon1PointN[i];
                                }
                                else
                                {
                                    effect.transform.localPosition = animPoint.weapon2PointN[i];
                                }

                                if (Weapons[weaponOrder].ability.id == 5) // pulse ship
                                {
                                    effect.GetComponent<Animator>().Play("up");
                                    effect.transform.localScale = new Vector3(-1, 1);
                                }
                                else
                                {
                                    effect.transform.localScale = new Vector3(-1, -1);
                                }
                                break;
                            case Directions.West:
                                if (weaponOrder == 0)
                                {
                                    effect.transform.localPosition = animPoint.weapon1PointW[i];
                                }
                                else
                                {
                                    effect.transform.localPosition = animPoint.weapon2PointW[i];
                                }

                                if (Weapons[weaponOrder].ability.id == 5) // pulse ship
                                {
                                    effect.GetComponent<Animator>().Play("up");
                                    effect.transform.localScale = new Vector3(1, 1);
                                }
                                else
                                {
                                    effect.transform.localScale = new Vector3(1, -1);
                                }
                                break;
                        }
                    }

                    // Same projectile prefab choice as the team branch.
                    string flyName = "";
                    switch (Weapons[weaponOrder].ability.id)
                    {
                        case 5: // pulse ship
                            flyName = "pulseFly";
                            break;
                        case 9: // lock missile
                            flyName = "missle";
                            break;
                        case 11: // rail gun
                            flyName = "railGunfly";
                            break;
                    }

                    GameObject fly = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/" + flyName));
                    // The projectile starts inside unitTransforms[0] at the chosen weapon point.
                    fly.transform.SetParent(unitTransforms[0], false);

                    switch (dir)
                    {
                        case Directions.South:
                            if (weaponOrder == 0)
                            {
                                fly.transform.localPosition = animPoint.weapon1PointS[i];
                            }
                            else
                            {
                                fly.transform.localPosition = animPoint.weapon2PointS[i];
                            }
                            break;
                        case Directions.East:
                            if (weaponOrder == 0)
                            {
                                fly.transform.localPosition = animPoint.weapon1PointE[i];
                            }
                            else
                            {
                                fly.transform.localPosition = animPoint.weapon2PointE[i];
                            }
                            break;
                        case Directions.North:
                            if (weaponOrder == 0)
                            {
                                fly.transform.localPosition = animPoint.weapon1PointN[i];
                            }
                            else
                            {
                                fly.transform.localPosition = animPoint.weapon2PointN[i];
                            }

                            break;
                        case Directions.West:
                            if (weaponOrder == 0)
                            {
                                fly.transform.localPosition = animPoint.weapon1PointW[i];
                            }
                            else
                            {
                                fly.transform.localPosition = animPoint.weapon2PointW[i];
                            }
                            break;
                    }
                    // The same handoff as the team branch: one unawaited target coroutine per
                    // projectile plus a launch sound.
                    switch (Weapons[weaponOrder].ability.id)
                    {
                        case 5: // pulse ship
                        {
                            StartCoroutine(target.IPulseHitShow(fly, hitCounts[i]));
                            SoundController.Instance.PlaySound("Effect/Map/pulse");

                            break;
                        }
                        case 9: // lock missile
                        {
                            StartCoroutine(target.IMissle(fly, hitCounts[i]));
                            SoundController.Instance.PlaySound("Effect/Map/missile");

                            break;
                        }
                        case 11: // rail gun
                        {
                            StartCoroutine(target.IMissle(fly, hitCounts[i]));
                            SoundController.Instance.PlaySound("Effect/Map/railFly");

                            break;
                        }
                    }

                    // Launch spacing of 0.1 s. The total launch time is count × 0.1 s, independent
                    // of how long each projectile flies.
                    yield return new WaitForSeconds(0.1f);
                }
            }

            // The dodge result uses hitTrue from the whole list. It is decided once after all
            // launches, not per projectile.
            if (isDodge)
            {
                if (hitTrue)
                {
                    yield return StartCoroutine(target.MissFail());
                }
                else
                {
                    yield return StartCoroutine(target.Miss());
                }
            }
            else
            {
                // When there was no dodge check, the target shield value picks an extra reaction.
                // 48 awaits the target's MagneticField routine, 45 starts IShieldShow with the
                // attacker's point without waiting for it, and any other value adds nothing.
                if (targetShield == 48) // 자성 필드 생성기
                {
                    yield return StartCoroutine(target.MagneticField());
                }
                else if (targetShield == 45) // 실드
                {
                    StartCoroutine(target.IShieldShow(point));
                }
            }

            // The projectile coroutines are not awaited, so HurtAnim can start while projectiles
            // launched last are still in flight. Their flight time depends on distance.
            if (hurtTrue)
            {
                yield return StartCoroutine(target.HurtAnim());
            }
        }
    }

    /// <summary>
    /// Runs with the struck troop as `this`, started by the attacker's IMissleShow. pulse is the
    /// projectile object, and hitReport is the hit value for this one shot: 0 sends it past the
    /// target, and a positive value plays a hit.
    /// </summary>
    IEnumerator IPulseHitShow(GameObject pulse, int hitReport)
    {
        // Only this troop's own tile is checked here. When it is not discovered, the projectile is
        // destroyed at once with no flight, sound or flash.
        if (battleCtrl.GetTile(point).discover)
        {
            // minDis is the aim point and starts at (0,0). dis is the search radius, so a
            // candidate replaces the aim point only if it is closer than 10 local units; if none
            // qualifies, the projectile heads to (0,0) in its new parent's space.
            Vector2 minDis = new Vector2(0, 0);
            float dis = 10.0f;
            // Hurt points come from this troop's model, so the aim depends on the defender's
            // layout, not the attacker's.
            TroopAnimPoint animPoint = Informations.Instance.GetTroopAnim(unit.Model);
            if (unit.Team)
            {
                // worldPositionStays is true, so the projectile keeps its on-screen spot while its
                // localPosition is re-expressed under spriteBack before the distance checks.
                pulse.transform.SetParent(spriteBack.transform, true);
                int number = GetNumber();
                for (int i = 0; i < number; i++)
                {
                    // Picks the nearest member by strict less-than, so on a tie the earlier index
                    // wins. Example: members at (1,0) and (3,0) with the projectile at (2.5,0)
                    // give distances 1.5 and 0.5, and the aim becomes (3,0).
                    if (Vector2.Distance(pulse.transform.localPosition, unitTransforms[i].localPosition) < dis)
                    {
                        dis = Vector2.Distance(pulse.transform.localPosition, unitTransforms[i].localPosition);
                        minDis = unitTransforms[i].localPosition;
                    }
                }
            }
            else
            {
                // Non-team troops aim at fixed hurt points for the current facing, measured in
                // unitTransforms[0]'s space after a position-keeping reparent.
                pulse.transform.SetParent(unitTransforms[0], true);
                // The loop bound comes from the South list and is reused for every direction, so
                // the E, N and W hurt point lists need at least that many entries.
                int hurtCount = animPoint.hurtPointS.Count;
                switch (dir)
                {
                    case Directions.South:
                        for (int i = 0; i < hurtCount; i++)
                        {
                            if (Vector2.Distance(pulse.transform.localPosition, animPoint.hurtPointS[i]) < dis)
                            {
                                dis = Vector2.Distance(pulse.transform.localPosition, animPoint.hurtPointS[i]);
                                minDis = animPoint.hurtPointS[i];
                            }
                        }
                        break;
                    case Directions.East:
                        for (int i = 0; i < hurtCount; i++)
                        {
                            if (Vector2.Distance(pulse.transform.localPosition, animPoint.hurtPointE[i]) < dis)
                            {
                                dis = Vector2.Distance(pulse.transform.localPosition, animPoint.hurtPointE[i]);
                                minDis = animPoint.hurtPointE[i];
                            }
                        }
                        break;
                    case Directions.North:
                        for (int i = 0; i < hurtCount; i++)
                        {
                            if (Vector2.Distance(pulse.transform.localPosition, animPoint.hurtPointN[i]) < dis)
                            {
                                dis = Vector2.Distance(pulse.transform.localPosition, animPoint.hurtPointN[i]);
                                minDis = animPoint.hurtPointN[i];
                            }
                        }
                        break;
                    case Directions.West:
                        for (int i = 0; i < hurtCount; i++)
                        {
                            if (Vector2.Distance(pulse.transform.localPosition, animPoint.hurtPointW[i]) < dis)
                            {
                                dis = Vector2.Distance(pulse.transform.localPosition, animPoint.hurtPointW[i]);
                                minDis = animPoint.hurtPointW[i];
                            }
                        }
                        break;
                }
            }

            // On a miss the aim point is pushed a fifth of the gap further along the line from the
            // projectile, so it flies past. Example: projectile at (0,0) aiming at (5,0) gets a
            // new aim of (6,0).
            if (hitReport == 0)
            {
                minDis.x += (minDis.x - pulse.transform.localPosition.x) / 5;
                minDis.y += (minDis.y - pulse.transform.localPosition.y) / 5;
            }

            // 무기 날라가도록
            float time = Vector2.Distance(pulse.transform.localPosition, minDis) / 5;
            // Flight time is distance divided by 5, a fixed speed of 5 local units per second. A
            // 6-unit path takes 1.2 s. The same time is given to the move and to the wait below.
            pulse.transform.MoveToLocal(minDis, time);
            // Waiting for the full flight time keeps the hit effect, sound and flash from playing
            // before the projectile arrives.
            yield return new WaitForSeconds(time);

            // Only a positive hit report plays the impact. A miss just ends at the overshoot point
            // and is destroyed.
            if (hitReport > 0)
            {
                // 충돌처리
                GameObject effect = (GameObject)Instantiate(Resources.Load("Prefabs/Battle/WeaponEffect/hit"));
                // worldPositionStays is false, so the hit effect sits at the troop root's origin
                // plus the prefab's own local offset.
                effect.transform.SetParent(transform, false);
                // The Animator is enabled before Play is called, and the state name "hitPluse"
                // must match the prefab's state exactly.
                effect.GetComponent<Animator>().enabled = true;
                effect.GetComponent<Animator>().Play("hitPluse");
                SoundController.Instance.PlaySound("Effect/Map/pulseHit");

                // Each member's white flash is awaited in turn, so the total hit display grows
                // with the member count before the trailing 0.1 s pause.
                int number = GetNumber();
                for (int i = 0; i < number; i++)
                {
                    yield return StartCoroutine(unitSprites[i].ShowWhite(dir));
                }
                yield return new WaitForSeconds(0.1f);
            }
            // The projectile is destroyed after flight on both hits and misses. The spawned hit
            // effect is not destroyed here.
            Destroy(pulse);
        }
        else
        {
            // Undiscovered target: the projectile still has to be removed, because nothing else in
            // this flow destroys it.
            Destroy(pulse);
        }
    }
}
