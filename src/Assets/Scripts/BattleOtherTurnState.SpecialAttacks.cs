/*
 * Runs a troop's special weapon attacks as coroutines during another side's turn: area strikes, a
 * self-destruct, and a multi-shot bombard on one tile, plus a reload step and two selection
 * helpers. The area attacks share one order of steps. Each moves the camera to the attacker and
 * picks weapon slot 0 or 1 by checking slot 1's ability id. It then collects the troops on the
 * affected tiles before anything changes, pays and animates the energy cost, shows the area and
 * plays the effect, and resolves every collected target. An attacker that survives then runs
 * CheckWeaponFault, may absorb the energy of defeated targets, and either re-activates or ends its
 * action. HammerFall and Bombard can fire a second time when effect 40 is present and the weapon
 * is still usable on the same point. Every attack coroutine ends by setting the main camera's
 * orthographic size back to 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class BattleOtherTurnState : BattleState
{
	/// <summary>
	/// Hits every troop on the tiles that GetWeaponRange returns for the attacker, rather than a
	/// chosen point. No side check is made when collecting, so any troop standing on those tiles is
	/// gathered.
	/// </summary>
	private IEnumerator StarKiller(Troop troop)
	{
		// Waits for the camera move to finish so the following animations play in view of the
		// attacker.
		yield return StartCoroutine(owner.MoveCloseCam(troop.point));
		// Keeps the energy from before the cost is paid so EnergyAnim can run from the old value
		// to the new one. The variable is reused later as the start value of the ability 10 refund
		// animation.
		int targetPower = troop.currentEnergy;
		int num = 0;
		// Slot 1 is chosen only when it holds a weapon whose ability id is 2; otherwise slot 0 is
		// used. For example, an empty slot 1 gives num = 0.
		if (troop.Weapons[1] != null && troop.Weapons[1].ability.id == 2)
		{
			num = 1;
		}
		List<Point> pointsInWeaponRange = owner.GetWeaponRange(troop, troop.Weapons[num].ability, false);
		// The targets are collected before any damage is dealt, so the resolve loop below works on
		// this snapshot of the range.
		List<Troop> targetTroops = new List<Troop>();
		foreach (Point targetPoint in pointsInWeaponRange)
		{
			MapTile tile2 = owner.GetTile(targetPoint);
			if (tile2.troop != null)
			{
				targetTroops.Add(tile2.troop);
			}
		}
		// The cost is subtracted before any animation, so the EnergyAnim that follows plays from
		// targetPower down to the reduced value.
		troop.currentEnergy -= troop.Weapons[num].Energy;
		// When the attacker carries effect 15, RemoveDive finishes before the weapon is shown.
		if (troop.EffectListContain(15))
		{
			yield return StartCoroutine(troop.RemoveDive());
		}
		// Not awaited, so the weapon name shows while the energy bar animates.
		StartCoroutine(troop.ShowWeaponName(troop.Weapons[num]));
		yield return StartCoroutine(troop.EnergyAnim(targetPower, troop.currentEnergy));
		owner.ShowDirectDamageArea(troop, troop.Weapons[num].ability);
		yield return StartCoroutine(troop.IStarkillerShow());
		owner.ClearActionRange();
		// flag becomes true when any collected target is destroyed or retreated, including targets
		// that already were. num2 pools the energy taken from targets that this attack defeats.
		bool flag = false;
		int num2 = 0;
		if (targetTroops.Count > 0)
		{
			// Walks the snapshot from the last entry to the first, which sets the order in which
			// the damage plays.
			for (int i = targetTroops.Count - 1; i >= 0; i--)
			{
				Troop targetTroop2 = targetTroops[i];
				// Targets that are already destroyed or retreated take no damage but still set
				// flag, so they can also trigger re-activation.
				if (!targetTroop2.isDestory && !targetTroop2.isRetreat)
				{
					yield return StartCoroutine(targetTroop2.BeMapWeaponed(troop, num));
					if (targetTroop2.isDestory || targetTroop2.isRetreat)
					{
						flag = true;
						// The defeated target's energy moves into the pool and is zeroed so it
						// cannot be counted again. For example, defeating targets with 30 and 20
						// energy gives num2 = 50.
						num2 += targetTroop2.currentEnergy;
						targetTroop2.currentEnergy = 0;
					}
				}
				else
				{
					flag = true;
				}
			}
		}
		// The follow-up steps run only if the attacker is neither destroyed nor retreated after
		// the damage pass.
		if (!troop.isDestory && !troop.isRetreat)
		{
			yield return StartCoroutine(troop.CheckWeaponFault(num));
			if (troop.unit.AblityIds.Contains(10) && num2 > 0)
			{
				targetPower = troop.currentEnergy;
				// The refund is clamped to the range 0 to MaxEnergy. For example, 80 current
				// energy plus a pool of 50 with a maximum of 100 gives 100.
				troop.currentEnergy = Mathf.Clamp(troop.currentEnergy + num2, 0, troop.MaxEnergy);
				StartCoroutine(troop.TextAnim(Informations.Instance.GetUnitAbility(10).name));
				yield return StartCoroutine(troop.EnergyAnim(targetPower, troop.currentEnergy));
			}
			// With ability 11 and at least one defeated target, ActionOver(false) followed by
			// ReActive lets the troop act again. In every other case ActionOver(true) ends its
			// action.
			if (troop.unit.AblityIds.Contains(11) && flag)
			{
				troop.ActionOver(false);
				StartCoroutine(troop.IReactShow());
				yield return StartCoroutine(troop.TextAnim(2119));
				troop.ReActive();
			}
			else
			{
				troop.ActionOver(true);
			}
		}
		// The zoom is reset whether or not the attacker survived.
		Camera.main.orthographicSize = 2f;
	}

	/// <summary>
	/// Damages every other troop in a circle centred on the attacker, then destroys the attacker's
	/// GameObject. No energy refund or re-activation step follows.
	/// </summary>
	private IEnumerator SelfDestruct(Troop troop)
	{
		yield return StartCoroutine(owner.MoveCloseCam(troop.point));
		int targetPower = troop.currentEnergy;
		int num = 0;
		// Slot 1 is used only when its ability id is 6.
		if (troop.Weapons[1] != null && troop.Weapons[1].ability.id == 6)
		{
			num = 1;
		}
		// The circle is centred on the attacker's own tile, and its radius is the weapon's
		// effectRange.
		List<Point> circle = owner.GetCircle(troop.point, troop.Weapons[num].ability.effectRange, true);
		List<Troop> targetTroops = new List<Troop>();
		foreach (Point targetPoint in circle)
		{
			MapTile tile2 = owner.GetTile(targetPoint);
			if (tile2.troop != null)
			{
				targetTroops.Add(tile2.troop);
			}
		}
		troop.currentEnergy -= troop.Weapons[num].Energy;
		if (troop.EffectListContain(15))
		{
			yield return StartCoroutine(troop.RemoveDive());
		}
		StartCoroutine(troop.ShowWeaponName(troop.Weapons[num]));
		yield return StartCoroutine(troop.EnergyAnim(targetPower, troop.currentEnergy));
		owner.ShowDamageArea(troop.point, troop.Weapons[num].ability);
		yield return StartCoroutine(troop.ISelfNuclearAnim());
		owner.ClearActionRange();
		if (targetTroops.Count != 0)
		{
			for (int i = targetTroops.Count - 1; i >= 0; i--)
			{
				Troop targetTroop = targetTroops[i];
				// The attacker's own tile can be collected in the circle, so this check keeps it
				// from damaging itself.
				if (targetTroop != troop && !targetTroop.isDestory && !targetTroop.isRetreat)
				{
					yield return StartCoroutine(targetTroop.BeMapWeaponed(troop, num));
				}
			}
		}
		// Unity's Object.Destroy takes effect at the end of the current frame, after all targets
		// have been resolved.
		UnityEngine.Object.Destroy(troop.gameObject);
		Camera.main.orthographicSize = 2f;
	}

	/// <summary>
	/// Works like StarKiller, except that the area is a circle of effectRange around the chosen
	/// target point and slot 1 needs ability id 3.
	/// </summary>
	private IEnumerator NuclearBomb(Troop troop, Point target)
	{
		yield return StartCoroutine(owner.MoveCloseCam(troop.point));
		// beginEn holds the energy from before the cost so EnergyAnim can run from it. It is
		// reused as the start value of the refund animation.
		int beginEn = troop.currentEnergy;
		int num = 0;
		if (troop.Weapons[1] != null && troop.Weapons[1].ability.id == 3)
		{
			num = 1;
		}
		List<Point> circle = owner.GetCircle(target, troop.Weapons[num].ability.effectRange, true);
		List<Troop> targetTroops = new List<Troop>();
		foreach (Point targetPoint in circle)
		{
			MapTile tile2 = owner.GetTile(targetPoint);
			if (tile2.troop != null)
			{
				targetTroops.Add(tile2.troop);
			}
		}
		troop.currentEnergy -= troop.Weapons[num].Energy;
		if (troop.EffectListContain(15))
		{
			yield return StartCoroutine(troop.RemoveDive());
		}
		StartCoroutine(troop.ShowWeaponName(troop.Weapons[num]));
		yield return StartCoroutine(troop.EnergyAnim(beginEn, troop.currentEnergy));
		owner.ShowDamageArea(target, troop.Weapons[num].ability);
		yield return StartCoroutine(troop.INuclearAnim(target));
		// Recentres the camera on the impact point after the animation, so the damage displays
		// play there rather than at the attacker.
		owner.SetCam(target);
		owner.ClearActionRange();
		bool flag = false;
		int num2 = 0;
		// The resolve pass is the same as in StarKiller: skipped targets set flag, and defeated
		// targets give their energy to num2.
		if (targetTroops.Count > 0)
		{
			for (int i = targetTroops.Count - 1; i >= 0; i--)
			{
				Troop targetTroop2 = targetTroops[i];
				if (!targetTroop2.isDestory && !targetTroop2.isRetreat)
				{
					yield return StartCoroutine(targetTroop2.BeMapWeaponed(troop, num));
					if (targetTroop2.isDestory || targetTroop2.isRetreat)
					{
						flag = true;
						num2 += targetTroop2.currentEnergy;
						targetTroop2.currentEnergy = 0;
					}
				}
				else
				{
					flag = true;
				}
			}
		}
		if (!troop.isDestory && !troop.isRetreat)
		{
			yield return StartCoroutine(troop.CheckWeaponFault(num));
			if (troop.unit.AblityIds.Contains(10) && num2 > 0)
			{
				beginEn = troop.currentEnergy;
				// Clamped to the range 0 to MaxEnergy, the same as the other refunds.
				troop.currentEnergy = Mathf.Clamp(troop.currentEnergy + num2, 0, troop.MaxEnergy);
				StartCoroutine(troop.TextAnim(Informations.Instance.GetUnitAbility(10).name));
				yield return StartCoroutine(troop.EnergyAnim(beginEn, troop.currentEnergy));
			}
			if (troop.unit.AblityIds.Contains(11) && flag)
			{
				troop.ActionOver(false);
				StartCoroutine(troop.IReactShow());
				yield return StartCoroutine(troop.TextAnim(2119));
				troop.ReActive();
			}
			else
			{
				troop.ActionOver(true);
			}
		}
		Camera.main.orthographicSize = 2f;
	}

	/// <summary>
	/// Works the same way as NuclearBomb, with slot 1 needing ability id 4. It also slides a
	/// selection marker from the attacker to the target before the effect plays.
	/// </summary>
	private IEnumerator BlackHole(Troop troop, Point target)
	{
		yield return StartCoroutine(owner.MoveCloseCam(troop.point));
		int beginEn = troop.currentEnergy;
		int num = 0;
		if (troop.Weapons[1] != null && troop.Weapons[1].ability.id == 4)
		{
			num = 1;
		}
		List<Point> circle = owner.GetCircle(target, troop.Weapons[num].ability.effectRange, true);
		List<Troop> targetTroops = new List<Troop>();
		foreach (Point targetPoint in circle)
		{
			MapTile tile2 = owner.GetTile(targetPoint);
			if (tile2.troop != null)
			{
				targetTroops.Add(tile2.troop);
			}
		}
		troop.currentEnergy -= troop.Weapons[num].Energy;
		if (troop.EffectListContain(15))
		{
			yield return StartCoroutine(troop.RemoveDive());
		}
		StartCoroutine(troop.ShowWeaponName(troop.Weapons[num]));
		yield return StartCoroutine(troop.EnergyAnim(beginEn, troop.currentEnergy));
		// The enemySelect marker is placed on the attacker, shown, and moved to the target over
		// 0.2 s. The 0.3 s wait lets that move finish before the marker is hidden again.
		owner.enemySelect.localPosition = BattleController.PointToPostion(troop.point);
		owner.enemySelect.gameObject.SetActive(value: true);
		owner.enemySelect.MoveToLocal(BattleController.PointToPostion(target), 0.2f);
		yield return new WaitForSeconds(0.3f);
		owner.enemySelect.gameObject.SetActive(value: false);
		// The damage area is drawn only after the marker is hidden, so the two displays do not
		// overlap.
		owner.ShowDamageArea(target, troop.Weapons[num].ability);
		yield return StartCoroutine(troop.IBlackHoleAnim(target));
		owner.ClearActionRange();
		bool flag = false;
		int num2 = 0;
		if (targetTroops.Count > 0)
		{
			for (int i = targetTroops.Count - 1; i >= 0; i--)
			{
				Troop targetTroop2 = targetTroops[i];
				if (!targetTroop2.isDestory && !targetTroop2.isRetreat)
				{
					yield return StartCoroutine(targetTroop2.BeMapWeaponed(troop, num));
					if (targetTroop2.isDestory || targetTroop2.isRetreat)
					{
						flag = true;
						num2 += targetTroop2.currentEnergy;
						targetTroop2.currentEnergy = 0;
					}
				}
				else
				{
					flag = true;
				}
			}
		}
		if (!troop.isDestory && !troop.isRetreat)
		{
			yield return StartCoroutine(troop.CheckWeaponFault(num));
			if (troop.unit.AblityIds.Contains(10) && num2 > 0)
			{
				beginEn = troop.currentEnergy;
				troop.currentEnergy = Mathf.Clamp(troop.currentEnergy + num2, 0, troop.MaxEnergy);
				StartCoroutine(troop.TextAnim(Informations.Instance.GetUnitAbility(10).name));
				yield return StartCoroutine(troop.EnergyAnim(beginEn, troop.currentEnergy));
			}
			if (troop.unit.AblityIds.Contains(11) && flag)
			{
				troop.ActionOver(false);
				StartCoroutine(troop.IReactShow());
				yield return StartCoroutine(troop.TextAnim(2119));
				troop.ReActive();
			}
			else
			{
				troop.ActionOver(true);
			}
		}
		Camera.main.orthographicSize = 2f;
	}

	/// <summary>
	/// Strikes a circle around the target, with slot 1 needing ability id 15. It can strike a
	/// second time against the same collected troops.
	/// </summary>
	private IEnumerator HammerFall(Troop troop, Point target)
	{
		yield return StartCoroutine(owner.MoveCloseCam(troop.point));
		int targetPower = troop.currentEnergy;
		int num = 0;
		if (troop.Weapons[1] != null && troop.Weapons[1].ability.id == 15)
		{
			num = 1;
		}
		List<Point> circle = owner.GetCircle(target, troop.Weapons[num].ability.effectRange, true);
		List<Troop> targetTroops = new List<Troop>();
		foreach (Point targetPoint in circle)
		{
			MapTile tile2 = owner.GetTile(targetPoint);
			if (tile2.troop != null)
			{
				targetTroops.Add(tile2.troop);
			}
		}
		troop.currentEnergy -= troop.Weapons[num].Energy;
		if (troop.EffectListContain(15))
		{
			yield return StartCoroutine(troop.RemoveDive());
		}
		StartCoroutine(troop.ShowWeaponName(troop.Weapons[num]));
		yield return StartCoroutine(troop.EnergyAnim(targetPower, troop.currentEnergy));
		// The same marker slide as in BlackHole, from the attacker to the target.
		owner.enemySelect.localPosition = BattleController.PointToPostion(troop.point);
		owner.enemySelect.gameObject.SetActive(value: true);
		owner.enemySelect.MoveToLocal(BattleController.PointToPostion(target), 0.2f);
		yield return new WaitForSeconds(0.3f);
		owner.enemySelect.gameObject.SetActive(value: false);
		owner.ShowDamageArea(target, troop.Weapons[num].ability);
		yield return StartCoroutine(troop.IHammerAnim(target));
		owner.ClearActionRange();
		// flag and num2 collect results from both strikes, so the refund and re-activation step
		// below covers defeats from either strike.
		bool flag = false;
		int num2 = 0;
		if (targetTroops.Count > 0)
		{
			for (int i = targetTroops.Count - 1; i >= 0; i--)
			{
				Troop targetTroop = targetTroops[i];
				if (!targetTroop.isDestory && !targetTroop.isRetreat)
				{
					yield return StartCoroutine(targetTroop.BeMapWeaponed(troop, num));
					if (targetTroop.isDestory || targetTroop.isRetreat)
					{
						flag = true;
						num2 += targetTroop.currentEnergy;
						targetTroop.currentEnergy = 0;
					}
				}
				else
				{
					flag = true;
				}
			}
		}
		if (!troop.isDestory && !troop.isRetreat)
		{
			// Weapon fault is checked after each strike, not once at the end.
			yield return StartCoroutine(troop.CheckWeaponFault(num));
		}
		// The second strike needs all of these: the attacker survived, it still has at least the
		// weapon's cost in energy, it is not blocked by effect 6 on slot 0 or effect 7 on slot 1,
		// the target point is still in range, and effect 40 is present. For example, 30 energy
		// against a cost of 20 passes the energy check and leaves 10 after the strike.
		if (!troop.isDestory && !troop.isRetreat && troop.currentEnergy >= troop.Weapons[num].Energy && !((num == 0 && troop.EffectListContain(6)) || (num == 1 && troop.EffectListContain(7))) && owner.GetWeaponRange(troop, troop.Weapons[num].ability, true).Contains(target) && troop.EffectListContain(40))
		{
			targetPower = troop.currentEnergy;
			troop.currentEnergy -= troop.Weapons[num].Energy;
			StartCoroutine(troop.ShowWeaponName(troop.Weapons[num]));
			yield return StartCoroutine(troop.EnergyAnim(targetPower, troop.currentEnergy));
			// No new area scan is made; the strike reuses the snapshot from the first strike, and
			// any troop defeated there is skipped but still sets flag.
			yield return StartCoroutine(troop.IHammerAnim(target));
			if (targetTroops.Count > 0)
			{
				for (int i = targetTroops.Count - 1; i >= 0; i--)
				{
					Troop targetTroop2 = targetTroops[i];
					if (!targetTroop2.isDestory && !targetTroop2.isRetreat)
					{
						yield return StartCoroutine(targetTroop2.BeMapWeaponed(troop, num));
						if (targetTroop2.isDestory || targetTroop2.isRetreat)
						{
							flag = true;
							num2 += targetTroop2.currentEnergy;
							targetTroop2.currentEnergy = 0;
						}
					}
					else
					{
						flag = true;
					}
				}
			}
			if (!troop.isDestory && !troop.isRetreat)
			{
				yield return StartCoroutine(troop.CheckWeaponFault(num));
			}
		}
		// The refund and the re-activation choice run only once, after both strikes.
		if (!troop.isDestory && !troop.isRetreat)
		{
			if (troop.unit.AblityIds.Contains(10) && num2 > 0)
			{
				targetPower = troop.currentEnergy;
				troop.currentEnergy = Mathf.Clamp(troop.currentEnergy + num2, 0, troop.MaxEnergy);
				StartCoroutine(troop.TextAnim(Informations.Instance.GetUnitAbility(10).name));
				yield return StartCoroutine(troop.EnergyAnim(targetPower, troop.currentEnergy));
			}
			if (troop.unit.AblityIds.Contains(11) && flag)
			{
				troop.ActionOver(false);
				StartCoroutine(troop.IReactShow());
				yield return StartCoroutine(troop.TextAnim(2119));
				troop.ReActive();
			}
			else
			{
				troop.ActionOver(true);
			}
		}
		Camera.main.orthographicSize = 2f;
	}

	/// <summary>
	/// Fires a counted volley of shots at one tile, with a hit roll for each shot. It then applies
	/// damage, morale loss, on-kill effects and experience, and can repeat the volley once under
	/// the same conditions as HammerFall.
	/// </summary>
	private IEnumerator Bombard(Troop troop, Point target)
	{
		yield return StartCoroutine(owner.MoveCloseCam(troop.point));
		int num = 0;
		// Slot 1 is used when its ability id is 13 or 14.
		if (troop.Weapons[1] != null && (troop.Weapons[1].ability.id == 13 || troop.Weapons[1].ability.id == 14))
		{
			num = 1;
		}
		// newExp adds up the experience from kills across both volleys and is joined with the
		// damage experience at the end.
		int newExp = 0;
		Weapon weapon = troop.Weapons[num];
		int beginEn = troop.currentEnergy;
		troop.currentEnergy -= weapon.Energy;
		if (troop.EffectListContain(15))
		{
			yield return StartCoroutine(troop.RemoveDive());
		}
		StartCoroutine(troop.ShowWeaponName(weapon));
		yield return StartCoroutine(troop.EnergyAnim(beginEn, troop.currentEnergy));
		// chase is set when the target is defeated or disappears and the attacker has ability 11.
		// num2 totals all damage dealt, which GetDamageExp uses at the end.
		bool chase = false;
		int num2 = 0;
		owner.enemySelect.localPosition = BattleController.PointToPostion(troop.point);
		owner.enemySelect.gameObject.SetActive(value: true);
		owner.enemySelect.MoveToLocal(BattleController.PointToPostion(target), 0.2f);
		yield return new WaitForSeconds(0.3f);
		owner.enemySelect.gameObject.SetActive(value: false);
		// list holds one entry per shot, 1 for a hit and 0 for a miss, and IBombardAnim uses it to
		// animate each shot. num3 counts the hits.
		List<int> list = new List<int>();
		int num3 = 0;
		// If the tile is empty, no shots are rolled and list stays empty, but the animation still
		// plays.
		if (owner.GetTile(target).troop != null)
		{
			for (int i = 0; i < troop.Weapons[num].count; i++)
			{
				// Random.Range(0, 100) returns 0 to 99, so a CheckHit value of 60 gives a 60%
				// chance per shot. For example, 3 shots can give list {1,0,1} and num3 = 2.
				if (UnityEngine.Random.Range(0, 100) < troop.CheckHit(owner.GetTile(target).troop, troop.Weapons[num]))
				{
					list.Add(1);
					num3++;
				}
				else
				{
					list.Add(0);
				}
			}
		}
		owner.ShowDamageArea(target, troop.Weapons[num].ability);
		yield return StartCoroutine(troop.IBombardAnim(target, num, list));
		owner.ClearActionRange();
		// The target is read from the tile again after the animation, not carried over from before
		// it.
		if (owner.GetTile(target).troop != null)
		{
			Troop targetTroop = owner.GetTile(target).troop;
			// The hit count is shown even when it is zero.
			yield return StartCoroutine(targetTroop.ShowHitCount(num3));
			if (num3 > 0)
			{
				// A shield with id 46 on a target without effect 9 runs CheckCarapaceBroken with
				// the number of hits.
				if (targetTroop.Shield != null && targetTroop.Shield.id == 46 && !targetTroop.EffectListContain(9))
				{
					StartCoroutine(targetTroop.ShowShieldName(targetTroop.Shield));
					yield return StartCoroutine(targetTroop.CheckCarapaceBroken(num3));
				}
				int num4 = targetTroop.currentPower;
				int num5 = targetTroop.currentMorale;
				// The total is the per-shot damage times the hits. For example, GetDamage of 12
				// with 3 hits gives 36.
				int num6 = troop.GetDamage(targetTroop, weapon) * num3;
				num2 += num6;
				bool flag2 = true;
				// If the target's faction has any available policy with effectType 10, the morale
				// loss is skipped and text 2587 is shown instead.
				List<Policy> availablePolicys = Informations.Instance.GetFaction(targetTroop.unit.Faction).GetAvailablePolicys();
				if (availablePolicys.Count > 0)
				{
					for (int num7 = availablePolicys.Count - 1; num7 >= 0; num7--)
					{
						if (availablePolicys[num7].effectType == 10)
						{
							flag2 = false;
							break;
						}
					}
				}
				if (flag2)
				{
					// Morale drops by the fixed Informations.mapWeaponMorale, and the floor below
					// keeps it at 0 or more.
					targetTroop.currentMorale -= Informations.mapWeaponMorale;
					if (targetTroop.currentMorale < 0)
					{
						targetTroop.currentMorale = 0;
					}
				}
				else
				{
					yield return StartCoroutine(targetTroop.TextAnim(2587));
				}
				// Power is floored at 0 so CheckDead and PowerAnim never see a negative value.
				targetTroop.currentPower -= num6;
				if (targetTroop.currentPower < 0)
				{
					targetTroop.currentPower = 0;
				}
				troop.RecordSideDamage(num6);
				// BloodSuck and Assassinate run only when positive damage was dealt.
				if (num6 > 0)
				{
					yield return StartCoroutine(troop.BloodSuck(num6));
					yield return StartCoroutine(troop.Assassinate(targetTroop));
				}
				// Not awaited, so the morale bar animates together with the power bar.
				StartCoroutine(targetTroop.MoraleAnim(num5, targetTroop.currentMorale));
				yield return StartCoroutine(targetTroop.PowerAnim(num4, targetTroop.currentPower));
				yield return StartCoroutine(targetTroop.TeamCheckShow(num4));
				// A CheckDead result of 1 leads to the defeat path, 2 to the disappear path, and
				// any other value leaves the target in play.
				switch (targetTroop.CheckDead())
				{
				case 1:
					// With effect 36, the target is set back to 1 power and checked again, so no
					// kill is recorded and no kill experience is given.
					if (targetTroop.EffectListContain(36))
					{
						targetTroop.currentPower = 1;
						yield return StartCoroutine(targetTroop.TextAnim(Informations.Instance.GetUnitEffect(36).name));
						if (targetTroop.CheckDead() == 2)
						{
							if (targetTroop.unit.AblityIds.Contains(20))
							{
								yield return StartCoroutine(targetTroop.TextAnim(Informations.Instance.GetUnitAbility(20).name));
								yield return StartCoroutine(troop.CheckHitEffect(weapon, targetTroop));
							}
							else
							{
								yield return StartCoroutine(targetTroop.DisapearShow());
								if (!troop.isRetreat && troop.unit.AblityIds.Contains(11))
								{
									chase = true;
								}
							}
						}
						else if (num3 > 0)
						{
							yield return StartCoroutine(troop.CheckHitEffect(weapon, targetTroop));
						}
						break;
					}
					// The kill is recorded and experience is added before DeadShow plays.
					troop.killTroops.Add(targetTroop);
					newExp += troop.unit.GetKillExp(targetTroop);
					yield return StartCoroutine(targetTroop.DeadShow());
					if (!troop.isRetreat && troop.unit.AblityIds.Contains(10))
					{
						beginEn = troop.currentEnergy;
						// With ability 10, the attacker takes the defeated target's energy,
						// clamped to MaxEnergy, and the target's energy is set to zero.
						troop.currentEnergy = Mathf.Clamp(troop.currentEnergy + targetTroop.currentEnergy, 0, troop.MaxEnergy);
						targetTroop.currentEnergy = 0;
						StartCoroutine(targetTroop.TextAnim(Informations.Instance.GetUnitAbility(10).name));
						yield return StartCoroutine(troop.EnergyAnim(beginEn, troop.currentEnergy));
					}
					if (!troop.isRetreat && troop.unit.AblityIds.Contains(11))
					{
						chase = true;
					}
					break;
				case 2:
					// With ability 20 the target stays and only the hit effects apply. Otherwise
					// it disappears, and an attacker with ability 11 gets to chase.
					if (targetTroop.unit.AblityIds.Contains(20))
					{
						yield return StartCoroutine(targetTroop.TextAnim(Informations.Instance.GetUnitAbility(20).name));
						yield return StartCoroutine(troop.CheckHitEffect(weapon, targetTroop));
					}
					else
					{
						yield return StartCoroutine(targetTroop.DisapearShow());
						if (!troop.isRetreat && troop.unit.AblityIds.Contains(11))
						{
							chase = true;
						}
					}
					break;
				default:
					if (num3 > 0)
					{
						yield return StartCoroutine(troop.CheckHitEffect(weapon, targetTroop));
					}
					break;
				}
			}
		}
		if (!troop.isDestory && !troop.isRetreat)
		{
			yield return StartCoroutine(troop.CheckWeaponFault(num));
		}
		// The second volley uses the same gate as HammerFall: survival, enough energy, no blocking
		// effect 6 or 7, the target still in range, and effect 40.
		if (!troop.isDestory && !troop.isRetreat && troop.currentEnergy >= troop.Weapons[num].Energy && !((num == 0 && troop.EffectListContain(6)) || (num == 1 && troop.EffectListContain(7))) && owner.GetWeaponRange(troop, troop.Weapons[num].ability, true).Contains(target) && troop.EffectListContain(40))
		{
			beginEn = troop.currentEnergy;
			troop.currentEnergy -= weapon.Energy;
			StartCoroutine(troop.ShowWeaponName(weapon));
			yield return StartCoroutine(troop.EnergyAnim(beginEn, troop.currentEnergy));
			// The shot list and hit count are reset so the second volley's rolls do not mix with
			// the first.
			list.Clear();
			num3 = 0;
			if (owner.GetTile(target).troop != null)
			{
				for (int i = 0; i < troop.Weapons[num].count; i++)
				{
					if (UnityEngine.Random.Range(0, 100) < troop.CheckHit(owner.GetTile(target).troop, troop.Weapons[num]))
					{
						list.Add(1);
						num3++;
					}
					else
					{
						list.Add(0);
					}
				}
			}
			yield return StartCoroutine(troop.IBombardAnim(target, num, list));
			if (owner.GetTile(target).troop != null)
			{
				Troop targetTroop2 = owner.GetTile(target).troop;
				yield return StartCoroutine(targetTroop2.ShowHitCount(num3));
				if (num3 > 0)
				{
					if (targetTroop2.Shield != null && targetTroop2.Shield.id == 46 && !targetTroop2.EffectListContain(9))
					{
						StartCoroutine(targetTroop2.ShowShieldName(targetTroop2.Shield));
						yield return StartCoroutine(targetTroop2.CheckCarapaceBroken(num3));
					}
					int num8 = targetTroop2.currentPower;
					int num9 = targetTroop2.currentMorale;
					int num10 = troop.GetDamage(targetTroop2, weapon) * num3;
					// The damage from the second volley adds to the same num2 total used for
					// damage experience.
					num2 += num10;
					bool flag3 = true;
					List<Policy> availablePolicys2 = Informations.Instance.GetFaction(targetTroop2.unit.Faction).GetAvailablePolicys();
					if (availablePolicys2.Count > 0)
					{
						for (int num11 = availablePolicys2.Count - 1; num11 >= 0; num11--)
						{
							if (availablePolicys2[num11].effectType == 10)
							{
								flag3 = false;
								break;
							}
						}
					}
					if (flag3)
					{
						targetTroop2.currentMorale -= Informations.mapWeaponMorale;
						if (targetTroop2.currentMorale < 0)
						{
							targetTroop2.currentMorale = 0;
						}
					}
					else
					{
						yield return StartCoroutine(targetTroop2.TextAnim(2587));
					}
					targetTroop2.currentPower -= num10;
					if (targetTroop2.currentPower < 0)
					{
						targetTroop2.currentPower = 0;
					}
					troop.RecordSideDamage(num10);
					if (num10 > 0)
					{
						yield return StartCoroutine(troop.BloodSuck(num10));
						yield return StartCoroutine(troop.Assassinate(targetTroop2));
					}
					StartCoroutine(targetTroop2.MoraleAnim(num9, targetTroop2.currentMorale));
					yield return StartCoroutine(targetTroop2.PowerAnim(num8, targetTroop2.currentPower));
					yield return StartCoroutine(targetTroop2.TeamCheckShow(num8));
					switch (targetTroop2.CheckDead())
					{
					case 1:
						if (targetTroop2.EffectListContain(36))
						{
							targetTroop2.currentPower = 1;
							yield return StartCoroutine(targetTroop2.TextAnim(Informations.Instance.GetUnitEffect(36).name));
							if (targetTroop2.CheckDead() == 2)
							{
								if (targetTroop2.unit.AblityIds.Contains(20))
								{
									yield return StartCoroutine(targetTroop2.TextAnim(Informations.Instance.GetUnitAbility(20).name));
									yield return StartCoroutine(troop.CheckHitEffect(weapon, targetTroop2));
								}
								else
								{
									yield return StartCoroutine(targetTroop2.DisapearShow());
									if (!troop.isRetreat && troop.unit.AblityIds.Contains(11))
									{
										chase = true;
									}
								}
							}
							else if (num3 > 0)
							{
								yield return StartCoroutine(troop.CheckHitEffect(weapon, targetTroop2));
							}
							break;
						}
						troop.killTroops.Add(targetTroop2);
						newExp += troop.unit.GetKillExp(targetTroop2);
						yield return StartCoroutine(targetTroop2.DeadShow());
						if (!troop.isRetreat && troop.unit.AblityIds.Contains(10))
						{
							beginEn = troop.currentEnergy;
							troop.currentEnergy = Mathf.Clamp(troop.currentEnergy + targetTroop2.currentEnergy, 0, troop.MaxEnergy);
							targetTroop2.currentEnergy = 0;
							StartCoroutine(targetTroop2.TextAnim(Informations.Instance.GetUnitAbility(10).name));
							yield return StartCoroutine(troop.EnergyAnim(beginEn, troop.currentEnergy));
						}
						if (!troop.isRetreat && troop.unit.AblityIds.Contains(11))
						{
							chase = true;
						}
						break;
					case 2:
						if (targetTroop2.unit.AblityIds.Contains(20))
						{
							yield return StartCoroutine(targetTroop2.TextAnim(Informations.Instance.GetUnitAbility(20).name));
							yield return StartCoroutine(troop.CheckHitEffect(weapon, targetTroop2));
						}
						else
						{
							yield return StartCoroutine(targetTroop2.DisapearShow());
							if (!troop.isRetreat && troop.unit.AblityIds.Contains(11))
							{
								chase = true;
							}
						}
						break;
					default:
						if (num3 > 0)
						{
							yield return StartCoroutine(troop.CheckHitEffect(weapon, targetTroop2));
						}
						break;
					}
				}
			}
			if (!troop.isDestory && !troop.isRetreat)
			{
				yield return StartCoroutine(troop.CheckWeaponFault(num));
			}
		}
		if (!troop.isDestory && !troop.isRetreat)
		{
			// Damage experience from both volleys is added to any kill experience before
			// CheckLevelUp runs.
			newExp += troop.unit.GetDamageExp(num2);
			yield return StartCoroutine(troop.CheckLevelUp(newExp));
			if (chase)
			{
				troop.ActionOver(false);
				StartCoroutine(troop.IReactShow());
				yield return StartCoroutine(troop.TextAnim(Informations.Instance.GetUnitAbility(11).name));
				troop.ReActive();
			}
			else if (!troop.actionOver)
			{
				troop.ActionOver(true);
			}
		}
		Camera.main.orthographicSize = 2f;
	}

	/// <summary>
	/// Clears the reload flag, refreshes the sprite, and sets ActionOver(false), then waits 0.1 s
	/// before returning.
	/// </summary>
	private IEnumerator IReload(Troop troop)
	{
		troop.reload = false;
		yield return StartCoroutine(troop.SetSprite());
		troop.ActionOver(false);
		yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// Scans every tile for the closest troop that CheckEnemy marks as an enemy and that lacks
	/// effect 15. If none is found, it returns (-1, -1).
	/// </summary>
	private Point FindNearTarget(Troop troop)
	{
		Point result = new Point(-1, -1);
		// The starting bound is 100, so targets at a distance of 100 or more are never chosen.
		// Because the test is strict, a tie keeps the first tile found in the order of the tiles'
		// Keys.
		int num = 100;
		foreach (Point key in owner.tiles.Keys)
		{
			MapTile mapTile = owner.GetTile(key);
			if (mapTile.troop != null && mapTile.troop.CheckEnemy(troop) && !mapTile.troop.EffectListContain(15) && troop.point.Distance(key) < num)
			{
				num = troop.point.Distance(key);
				result = key;
			}
		}
		return result;
	}

	/// <summary>
	/// Lists the troops that can still act for the current side: in bigTroops, not destroyed or
	/// retreated, and either not finished with their action or flagged hitAndRun.
	/// </summary>
	private List<Troop> GetActroops()
	{
		List<Troop> list = new List<Troop>();
		foreach (Troop bigTroop in bigTroops)
		{
			// The side is read as owner.sideTurn[owner.currentSide], so only troops whose Side
			// matches the active entry are included.
			if (!bigTroop.isDestory && !bigTroop.isRetreat && (!bigTroop.actionOver || bigTroop.hitAndRun) && bigTroop.Side == owner.sideTurn[owner.currentSide])
			{
				list.Add(bigTroop);
			}
		}
		return list;
	}
}
