/*
 * Carries out a troop's support abilities and its attacks on targets protected by a shield or
 * field, each as a Unity coroutine run on this MonoBehaviour. Each routine first changes the
 * numbers on this troop and the target: power, energy, morale, shield durability and effect lists.
 * It then plays names, sounds and bar animations. Coroutines started without yield run alongside
 * the next step, while yielded ones are waited on. Most routines end by passing gained experience
 * to CheckLevelUp and calling ActionOver; the attacks may instead reactivate the attacker for a
 * chase. Board occupancy lives in battleCtrl tiles, and killed troops are collected in killTroops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class Troop : MonoBehaviour
{
	/// <summary>
	/// Restores the target's power by 500 plus a tenth of this troop's own current power, scaled by
	/// faction policies and the commander. It also clears the target's bad effects and refills its
	/// shield. Experience comes from the amount actually healed after capping, so healing a troop
	/// already at full power passes 0 to GetHealExp.
	/// </summary>
	public IEnumerator Heal(Troop target)
	{
		int newExp = 0;
		int targetBeginPow = target.currentPower;
		// Integer truncation applies to the bonus: a healer at 3005 power gives 500 + 300 = 800.
		int healPow = 500 + (int)(currentPower * 0.1);
		double healRate = 1.0;
		// Every available policy of effect type 132 adds parameter1 percent to the rate; two such
		// policies with parameter1 10 and 20 make the rate 1.3.
		List<Policy> availablePolicys = Informations.Instance.GetFaction(Faction).GetAvailablePolicys();
		if (availablePolicys.Count > 0)
		{
			for (int i = availablePolicys.Count - 1; i >= 0; i--)
			{
				if (availablePolicys[i].effectType == 132)
				{
					healRate += 0.01 * availablePolicys[i].parameter1;
				}
			}
		}
		// Commander skill 68 adds a further flat 0.1 to the rate, so 800 at a rate of 1.4 becomes
		// 1120.
		if (unit.Commander != null && unit.Commander.SkillsContain(68))
		{
			healRate += 0.1;
		}
		// Walks the list from the end so that removing an entry does not shift the entries still
		// to be visited.
		for (int j = target.effectList.Count - 1; j >= 0; j--)
		{
			TroopEffect troopEffect = target.effectList[j];
			if (troopEffect.effect.badEffect)
			{
				target.effectList.Remove(troopEffect);
			}
		}
		// Runs after the removal so the target's bad-buff state reflects the emptied list.
		target.CheckBadBuff();
		healPow = (int)(healPow * healRate);
		// Caps healing at the missing power: a target at 9500 of 10000 receives 500, not 1120, and
		// that capped value also feeds the experience below.
		if (target.currentPower + healPow > target.MaxPower)
		{
			healPow = target.MaxPower - target.currentPower;
		}
		target.currentPower += healPow;
		// The healer's ability name is awaited first; the heal visual and text then start
		// together, and only the power bar animation is waited on.
		yield return StartCoroutine(ShowAblityName(22));
		StartCoroutine(target.IHealShow());
		StartCoroutine(target.TextAnim(2130, 2));
		yield return StartCoroutine(target.PowerAnim(targetBeginPow, target.currentPower));
		yield return StartCoroutine(target.SetSprite());
		newExp = unit.GetHealExp(healPow);
		// A shielded target has its durability reset to the shield's full value even when it was
		// not damaged.
		if (target.Shield != null)
		{
			int beginShield = target.currentShieldDurability;
			target.currentShieldDurability = target.Shield.shieldDurability;
			StartCoroutine(target.ShowStatusText(LanguageCollect.Instance.GetMenuName(3443), 2));
			yield return StartCoroutine(target.ShieldPointAnim(beginShield, target.currentShieldDurability));
		}
		yield return StartCoroutine(CheckLevelUp(newExp));
		ActionOver(over: false);
	}

	/// <summary>
	/// Spends this troop's ability 3 energy to strip bad effects from one target and top up its
	/// shield. The effect text plays only when an effect was removed. The repair visual is started
	/// at most once, by whichever of the two branches runs first.
	/// </summary>
	public IEnumerator Repair(Troop target)
	{
		int newExp = 0;
		int beginEn = currentEnergy;
		int ablityEnergy = GetAblityEnergy(3);
		currentEnergy -= ablityEnergy;
		bool changed = false;
		for (int i = target.effectList.Count - 1; i >= 0; i--)
		{
			TroopEffect troopEffect = target.effectList[i];
			if (troopEffect.effect.badEffect)
			{
				target.effectList.Remove(troopEffect);
				changed = true;
			}
		}
		// Experience is based on the energy spent, not on how many effects were removed, so it is
		// earned even when the target had nothing to repair.
		newExp = unit.GetActionExp(ablityEnergy);
		yield return StartCoroutine(ShowAblityName(3));
		yield return StartCoroutine(EnergyAnim(beginEn, currentEnergy));
		// The sound plays only when the caster's own tile is discovered.
		if (battleCtrl.GetTile(point).discover)
		{
			SoundController.Instance.PlaySound("Effect/Map/supply");
		}
		if (changed)
		{
			target.CheckBadBuff();
			StartCoroutine(target.IRepairShow());
			yield return StartCoroutine(target.TextAnim(2111, 2));
		}
		// Shield durability is refilled only when below its maximum, unlike Heal, which resets it
		// without checking.
		if (target.Shield != null && target.currentShieldDurability < target.Shield.shieldDurability)
		{
			int beginShield = target.currentShieldDurability;
			target.currentShieldDurability = target.Shield.shieldDurability;
			if (!changed)
			{
				StartCoroutine(target.IRepairShow());
			}
			StartCoroutine(target.ShowStatusText(LanguageCollect.Instance.GetMenuName(3443), 2));
			yield return StartCoroutine(target.ShieldPointAnim(beginShield, target.currentShieldDurability));
		}
		yield return StartCoroutine(CheckLevelUp(newExp));
		ActionOver(over: false);
	}

	/// <summary>
	/// Area version of Repair for allied machine troops in a circle around this troop, the caster's
	/// own tile included. Energy is paid once for the whole area.
	/// </summary>
	public IEnumerator Overhaul()
	{
		battleCtrl.ClearMoveRange();
		// This local copy shadows the field and keeps the energy from before payment, for the bar
		// animation.
		int currentEnergy = this.currentEnergy;
		// The ability's default entry is used unless the troop's own ability list holds an entry
		// with id 21; that entry's energy and range then take precedence.
		UnitAbility overhaul = Informations.Instance.GetUnitAbility(21);
		for (int i = Ablitys.Count - 1; i >= 0; i--)
		{
			if (Ablitys[i].id == 21)
			{
				overhaul = Ablitys[i];
				break;
			}
		}
		this.currentEnergy -= overhaul.energy;
		StartCoroutine(EnergyAnim(currentEnergy, this.currentEnergy));
		yield return StartCoroutine(ShowAblityName(21));
		if (battleCtrl.GetTile(point).discover)
		{
			SoundController.Instance.PlaySound("Effect/Map/radar");
		}
		List<Point> circle = battleCtrl.GetCircle(point, overhaul.effectRange, hasCenter: true);
		int newExp = 0;
		foreach (Point item in circle)
		{
			// Points rejected by CheckPoint are skipped before their tile is read.
			if (!battleCtrl.CheckPoint(item))
			{
				continue;
			}
			MapTile tile = battleCtrl.GetTile(item);
			// Only troops whose unit is a machine and that CheckEnemy does not report as an enemy
			// are affected; all others are passed over silently.
			if (tile.troop != null && tile.troop.unit.Organism == Organism.Machine && !CheckEnemy(tile.troop))
			{
				Troop target = tile.troop;
				bool changed = false;
				for (int j = target.effectList.Count - 1; j >= 0; j--)
				{
					TroopEffect troopEffect = target.effectList[j];
					if (troopEffect.effect.badEffect)
					{
						target.effectList.Remove(troopEffect);
						changed = true;
					}
				}
				if (changed)
				{
					target.CheckBadBuff();
					newExp = unit.GetActionExp(overhaul.energy);
					StartCoroutine(target.IRepairShow());
					// Each target's text animation is awaited, so targets are processed one after
					// another in the order GetCircle returns them.
					yield return StartCoroutine(target.TextAnim(overhaul.name, 2));
				}
				if (target.Shield != null && target.currentShieldDurability < target.Shield.shieldDurability)
				{
					int beginShield = target.currentShieldDurability;
					target.currentShieldDurability = target.Shield.shieldDurability;
					if (!changed)
					{
						StartCoroutine(target.IRepairShow());
					}
					StartCoroutine(target.ShowStatusText(LanguageCollect.Instance.GetMenuName(3443), 2));
					yield return StartCoroutine(target.ShieldPointAnim(beginShield, target.currentShieldDurability));
				}
			}
		}
		// newExp is set only when a target lost a bad effect. Shield refills alone leave it at
		// zero, and CheckLevelUp is then skipped while ActionOver still runs.
		if (newExp > 0)
		{
			yield return StartCoroutine(CheckLevelUp(newExp));
		}
		ActionOver(over: false);
	}

	/// <summary>
	/// Transfers energy from this troop to the target, up to the target's missing energy and no
	/// more than this troop holds. A target with MaxEnergy of zero or less makes the coroutine
	/// return at once, without animations, experience or ActionOver.
	/// </summary>
	public IEnumerator Supply(Troop target)
	{
		if (target.MaxEnergy > 0)
		{
			int newExp = 0;
			int beginEn = currentEnergy;
			int targetBeginEn = target.currentEnergy;
			// Example: a target at 30 of 100 needs 70. A supplier holding 50 gives 50 and drops to
			// 0; a supplier holding 90 gives 70 and keeps 20.
			int need = target.MaxEnergy - target.currentEnergy;
			if (need > 0)
			{
				if (currentEnergy < need)
				{
					need = currentEnergy;
				}
				currentEnergy -= need;
				target.currentEnergy += need;
			}
			yield return StartCoroutine(ShowAblityName(2));
			yield return StartCoroutine(EnergyAnim(beginEn, currentEnergy));
			if (battleCtrl.GetTile(point).discover)
			{
				SoundController.Instance.PlaySound("Effect/Map/supply");
			}
			StartCoroutine(target.ISupportShow());
			StartCoroutine(target.TextAnim(2110, 2));
			yield return StartCoroutine(target.EnergyAnim(targetBeginEn, target.currentEnergy));
			// Experience is computed from need after it has been capped by this troop's energy.
			newExp = unit.GetSupplyExp(need);
			yield return StartCoroutine(CheckLevelUp(newExp));
			ActionOver(over: false);
		}
	}

	/// <summary>
	/// Shares this troop's energy among allied machine troops around it, excluding its own tile, in
	/// the order GetCircle lists them. There is no separate ability cost: the only energy spent is
	/// what is handed over, and experience is summed over all targets.
	/// </summary>
	public IEnumerator Replenish()
	{
		battleCtrl.ClearMoveRange();
		// Range comes from the global ability 30 entry, not from this troop's own ability list as
		// in Overhaul.
		UnitAbility replenish = Informations.Instance.GetUnitAbility(30);
		List<Point> points = battleCtrl.GetCircle(point, replenish.effectRange, hasCenter: false);
		int newExp = 0;
		yield return StartCoroutine(ShowAblityName(30));
		foreach (Point p in points)
		{
			if (!battleCtrl.CheckPoint(p))
			{
				continue;
			}
			MapTile tile = battleCtrl.GetTile(p);
			if (tile.troop != null && tile.troop.unit.Organism == Organism.Machine && !CheckEnemy(tile.troop))
			{
				Troop target = tile.troop;
				// Once this troop's energy reaches zero, every later target is skipped. Example:
				// with 50 energy and neighbours missing 30 and 40, the first gets 30, the second
				// 20, and any further ones nothing.
				if (target.MaxEnergy <= 0 || currentEnergy <= 0)
				{
					continue;
				}
				int commanderEnegy = currentEnergy;
				int targetBeginEn = target.currentEnergy;
				int need = target.MaxEnergy - target.currentEnergy;
				if (need > 0)
				{
					if (currentEnergy < need)
					{
						need = currentEnergy;
					}
					currentEnergy -= need;
					target.currentEnergy += need;
				}
				newExp += unit.GetSupplyExp(need);
				yield return StartCoroutine(EnergyAnim(commanderEnegy, currentEnergy));
				StartCoroutine(target.ISupportShow());
				StartCoroutine(target.TextAnim(replenish.name, 2));
				yield return StartCoroutine(target.EnergyAnim(targetBeginEn, target.currentEnergy));
			}
		}
		// When the summed experience is zero, CheckLevelUp is skipped but ActionOver still runs.
		if (newExp > 0)
		{
			yield return StartCoroutine(CheckLevelUp(newExp));
		}
		ActionOver(over: false);
	}

	/// <summary>
	/// Chance-based instant kill, available only to units whose ability ids include 12;
	/// AttackShield calls it after a hit that dealt damage. Random.Range(0, 100) yields 0 to 99, so
	/// a rate of 25 succeeds on 25 of 100 rolls and a rate of 100 or more always succeeds. It calls
	/// neither CheckLevelUp nor ActionOver.
	/// </summary>
	public IEnumerator Assassinate(Troop target)
	{
		if (unit.AblityIds.Contains(12))
		{
			int assassinRate = GetAssassinRate(target);
			if (UnityEngine.Random.Range(0, 100) < assassinRate)
			{
				StartCoroutine(target.IAssassinateShow());
				yield return StartCoroutine(ShowAblityName(12));
				// Power is only set to zero here; the caller's following CheckDead call handles
				// the result.
				target.currentPower = 0;
				// Effect 79 on this troop adds ChangePow and ChangeEn, both started with 1.0 and
				// not waited on, alongside text 2221.
				if (EffectListContain(79))
				{
					StartCoroutine(ChangePow(1.0));
					StartCoroutine(ChangeEn(1.0));
					yield return StartCoroutine(TextAnim(2221, 0));
				}
			}
		}
	}

	/// <summary>
	/// Pays ability 14 energy. On a successful roll it puts the target under this troop's side and
	/// faction, through effect 16 and the temporary side fields, and reactivates it. Experience for
	/// the energy spent is earned even when the roll fails.
	/// </summary>
	public IEnumerator Tempt(Troop target)
	{
		int newExp = 0;
		int temptRate = GetTemptRate(target);
		int beginEn = currentEnergy;
		int reduce = GetAblityEnergy(14);
		currentEnergy -= reduce;
		StartCoroutine(EnergyAnim(beginEn, currentEnergy));
		yield return StartCoroutine(ShowAblityName(14));
		newExp = unit.GetActionExp(reduce);
		// The roll fails only when it is above the rate, so a rate of 30 succeeds on rolls 0 to
		// 30, 31 of the 100 outcomes.
		if (UnityEngine.Random.Range(0, 100) > temptRate)
		{
			yield return StartCoroutine(ActFail());
		}
		else
		{
			newExp += unit.GetTemptExp(target);
			StartCoroutine(target.ITemptShow());
			// Effect 16 lasts 2 by default; effect 84 on this troop raises the duration to 99.
			int time = 2;
			if (EffectListContain(84))
			{
				time = 99;
				StartCoroutine(target.TextAnim(2226, 0));
			}
			yield return StartCoroutine(target.TextAnim(2122, 1));
			yield return StartCoroutine(target.AddEffect(new TroopEffect(16, time)));
			// The temporary side and faction are written only after effect 16 has been added and
			// awaited.
			target.tempSide = Side;
			target.tempFaction = Faction;
			if (EffectListContain(77))
			{
				yield return StartCoroutine(target.TextAnim(2220, 1));
				yield return StartCoroutine(target.AddEffect(new TroopEffect(78, 1)));
			}
			// ReActive is called only after tempSide and tempFaction have been set.
			target.ReActive();
			yield return StartCoroutine(target.ShowDirect());
		}
		yield return StartCoroutine(CheckLevelUp(newExp));
		ActionOver(over: false);
	}

	/// <summary>
	/// Uses the same roll and control change as Tempt, but with no energy cost, a fixed duration of
	/// 2, no extra effects from the caster and no experience. ActionOver is called on both
	/// outcomes.
	/// </summary>
	public IEnumerator Hypnotize(Troop target)
	{
		int temptRate = GetTemptRate(target);
		yield return StartCoroutine(ShowAblityName(33));
		if (UnityEngine.Random.Range(0, 100) > temptRate)
		{
			yield return StartCoroutine(ActFail());
		}
		else
		{
			StartCoroutine(target.ITemptShow());
			yield return StartCoroutine(target.TextAnim(2141, 1));
			yield return StartCoroutine(target.AddEffect(new TroopEffect(16, 2)));
			target.tempSide = Side;
			target.tempFaction = Faction;
			target.ReActive();
			yield return StartCoroutine(target.ShowDirect());
		}
		ActionOver(over: false);
	}

	/// <summary>
	/// Removes the target outright by setting its power to zero. Unless the target is spared by its
	/// mold, this troop then moves onto the target's tile. The slide to the target is a 0.1 second
	/// tween followed by an equal wait, so the sprite arrives before the death show.
	/// </summary>
	public IEnumerator Devour(Troop target)
	{
		int newExp = 0;
		Point p = new Point(target.point.x, target.point.y);
		// The start position is kept so the sprite can slide back when the target does not die.
		Vector3 oldPos = new Vector3(base.transform.localPosition.x, base.transform.localPosition.y, base.transform.localPosition.z);
		Vector3 posToTween = BattleController.PointToPostion(p);
		yield return StartCoroutine(ShowAblityName(16));
		if (battleCtrl.GetTile(point).discover)
		{
			SoundController.Instance.PlaySound("Effect/Fight/daemonShout");
		}
		base.transform.MoveToLocal(posToTween, 0.1f);
		yield return new WaitForSeconds(0.1f);
		target.currentPower = 0;
		newExp += unit.GetKillExp(target);
		bool noDead = false;
		// A unit of mold 237 without effect 22 is not added to killTroops and keeps its tile, yet
		// GetKillExp experience has already been counted.
		if (target.unit.Mold == 237 && !target.EffectListContain(22))
		{
			noDead = true;
		}
		else
		{
			killTroops.Add(target);
		}
		yield return StartCoroutine(target.DeadShow());
		// When isRetreat is set, the tile change, the slide back, experience and ActionOver are
		// all skipped.
		if (!isRetreat)
		{
			if (noDead)
			{
				base.transform.MoveToLocal(oldPos, 0.1f);
				yield return new WaitForSeconds(0.1f);
			}
			else
			{
				// The old tile is cleared before point is overwritten, because GetTile(point) must
				// still address the previous position.
				battleCtrl.GetTile(point).troop = null;
				point = p;
				battleCtrl.GetTile(p).troop = this;
			}
			yield return StartCoroutine(CheckLevelUp(newExp));
			ActionOver(over: false);
		}
	}

	/// <summary>
	/// Works only on machine targets; any other target causes an immediate return, with no cost,
	/// animation or ActionOver. Otherwise it pays ability 19 energy and adds effect 3 with a
	/// duration of 1, or 2 when the commander's talent is 55.
	/// </summary>
	public IEnumerator Virus(Troop target)
	{
		if (target.unit.Organism == Organism.Machine)
		{
			int newExp = 0;
			int beginEn = currentEnergy;
			int reduce = GetAblityEnergy(19);
			currentEnergy -= reduce;
			yield return StartCoroutine(ShowAblityName(19));
			if (battleCtrl.GetTile(point).discover)
			{
				SoundController.Instance.PlaySound("Effect/Map/virus");
			}
			yield return StartCoroutine(EnergyAnim(beginEn, currentEnergy));
			newExp = unit.GetActionExp(reduce);
			yield return StartCoroutine(target.TextAnim(2145, 1));
			int reduceTime = 1;
			if (unit.Commander != null && unit.Commander.talent == 55)
			{
				reduceTime++;
			}
			yield return StartCoroutine(target.AddEffect(new TroopEffect(3, reduceTime)));
			yield return StartCoroutine(CheckLevelUp(newExp));
			ActionOver(over: false);
		}
	}

	/// <summary>
	/// Pays ability 24 energy and adds effect 14 with a duration of 1, showing that effect's name
	/// as text; experience comes from the energy spent.
	/// </summary>
	public IEnumerator Lock(Troop target)
	{
		int newExp = 0;
		int beginEn = currentEnergy;
		int reduce = GetAblityEnergy(24);
		currentEnergy -= reduce;
		yield return StartCoroutine(ShowAblityName(24));
		yield return StartCoroutine(EnergyAnim(beginEn, currentEnergy));
		if (battleCtrl.GetTile(point).discover)
		{
			SoundController.Instance.PlaySound("Effect/Map/lock");
		}
		newExp = unit.GetActionExp(reduce);
		yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(14).name, 1));
		yield return StartCoroutine(target.AddEffect(new TroopEffect(14, 1)));
		yield return StartCoroutine(CheckLevelUp(newExp));
		ActionOver(over: false);
	}

	/// <summary>
	/// Weapon attack on a target whose field absorbs the hits. No power damage is computed: the
	/// target pays its shield energy, CheckFieldFault receives the number of hits, and morale falls
	/// on back or side attacks. AttackMagneticField repeats this morale and defeat handling and
	/// differs only in passing 48 to IPointWeaponShow instead of 47.
	/// </summary>
	public IEnumerator AttackBeemField(Troop target, int weaponOrder, List<int> hitCounts)
	{
		int beginEn = currentEnergy;
		Weapon weapon = Weapons[weaponOrder];
		// Only entries equal to 1 count as hits; for example, hitCounts of 1, 0, 1 give a hitCount
		// of 2.
		int count = hitCounts.Count;
		int hitCount = 0;
		for (int i = 0; i < count; i++)
		{
			if (hitCounts[i] == 1)
			{
				hitCount++;
			}
		}
		currentEnergy -= weapon.Energy;
		StartCoroutine(ShowWeaponName(weapon));
		yield return StartCoroutine(EnergyAnim(beginEn, currentEnergy));
		yield return StartCoroutine(IPointWeaponShow(target, weaponOrder, isDodge: false, hitCounts, 47));
		int beginShiledEn = target.currentEnergy;
		// The target's energy drops once by its shield's energy per attack, however many hits
		// landed.
		target.currentEnergy -= target.Shield.energy;
		StartCoroutine(target.ShowShieldName(target.Shield));
		StartCoroutine(target.EnergyAnim(beginShiledEn, target.currentEnergy));
		yield return StartCoroutine(target.CheckFieldFault(hitCount));
		int beginMorale = target.currentMorale;
		bool canLoseMorale = true;
		// Morale loss is blocked when the target's faction, not this troop's, has any available
		// policy of effect type 10; the loop stops at the first one found.
		List<Policy> availablePolicys = Informations.Instance.GetFaction(target.unit.Faction).GetAvailablePolicys();
		if (availablePolicys.Count > 0)
		{
			for (int j = availablePolicys.Count - 1; j >= 0; j--)
			{
				if (availablePolicys[j].effectType == 10)
				{
					canLoseMorale = false;
					break;
				}
			}
		}
		// A back hit subtracts Informations.backHitMorale, a side hit subtracts sideHitMorale, and
		// any other facing leaves morale alone. Instead of a loss, policy 10 shows text 2587 and
		// target ability 18 shows its own name. Morale is floored at 0.
		if (this.GetFacing(target) == Facings.Back)
		{
			if (!canLoseMorale)
			{
				yield return StartCoroutine(target.TextAnim(2587, 0));
			}
			else if (target.unit.AblityIds.Contains(18))
			{
				yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(18).name, 0));
			}
			else
			{
				target.currentMorale -= Informations.backHitMorale;
				if (target.currentMorale < 0)
				{
					target.currentMorale = 0;
				}
				StartCoroutine(target.MoraleAnim(beginMorale, target.currentMorale));
				yield return StartCoroutine(target.TextAnim(551, 1));
			}
		}
		else if (this.GetFacing(target) == Facings.Side)
		{
			if (!canLoseMorale)
			{
				yield return StartCoroutine(target.TextAnim(2587, 0));
			}
			else if (target.unit.AblityIds.Contains(18))
			{
				yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(18).name, 0));
			}
			else
			{
				target.currentMorale -= Informations.sideHitMorale;
				if (target.currentMorale < 0)
				{
					target.currentMorale = 0;
				}
				StartCoroutine(target.MoraleAnim(beginMorale, target.currentMorale));
				yield return StartCoroutine(target.TextAnim(550, 1));
			}
		}
		bool chase = false;
		// Only state 2 from CheckDead is handled here. A target with ability 20 only shows that
		// name; any other target disappears, and an attacker with ability 11 then earns a chase.
		if (target.CheckDead() == 2)
		{
			if (target.unit.AblityIds.Contains(20))
			{
				yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
			}
			else
			{
				yield return StartCoroutine(target.DisapearShow());
				if (!isRetreat && unit.AblityIds.Contains(11))
				{
					chase = true;
				}
			}
		}
		// A retreating attacker skips the weapon fault check and ActionOver.
		if (!isRetreat)
		{
			yield return StartCoroutine(CheckWeaponFault(weaponOrder));
			// A chase ends the current action without finishing it and reactivates the attacker;
			// otherwise the action is marked over unless actionOver is already set.
			if (chase)
			{
				ActionOver(over: false);
				StartCoroutine(IReactShow());
				yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(11).name, 0));
				ReActive();
			}
			else if (!actionOver)
			{
				ActionOver(over: true);
			}
		}
	}

	/// <summary>
	/// Same sequence as AttackBeemField, with 48 as the last IPointWeaponShow argument; changes to
	/// the morale or defeat rules have to be made in both.
	/// </summary>
	public IEnumerator AttackMagneticField(Troop target, int weaponOrder, List<int> hitCounts)
	{
		int beginEn = currentEnergy;
		Weapon weapon = Weapons[weaponOrder];
		int count = hitCounts.Count;
		int hitCount = 0;
		for (int i = 0; i < count; i++)
		{
			if (hitCounts[i] == 1)
			{
				hitCount++;
			}
		}
		currentEnergy -= weapon.Energy;
		StartCoroutine(ShowWeaponName(weapon));
		yield return StartCoroutine(EnergyAnim(beginEn, currentEnergy));
		yield return StartCoroutine(IPointWeaponShow(target, weaponOrder, isDodge: false, hitCounts, 48));
		int beginShiledEn = target.currentEnergy;
		// As in the beam version, the shield's energy is taken from the target once per attack.
		target.currentEnergy -= target.Shield.energy;
		StartCoroutine(target.ShowShieldName(target.Shield));
		StartCoroutine(target.EnergyAnim(beginShiledEn, target.currentEnergy));
		yield return StartCoroutine(target.CheckFieldFault(hitCount));
		int beginMorale = target.currentMorale;
		bool canLoseMorale = true;
		List<Policy> availablePolicys = Informations.Instance.GetFaction(target.unit.Faction).GetAvailablePolicys();
		if (availablePolicys.Count > 0)
		{
			for (int j = availablePolicys.Count - 1; j >= 0; j--)
			{
				if (availablePolicys[j].effectType == 10)
				{
					canLoseMorale = false;
					break;
				}
			}
		}
		if (this.GetFacing(target) == Facings.Back)
		{
			if (!canLoseMorale)
			{
				yield return StartCoroutine(target.TextAnim(2587, 0));
			}
			else if (target.unit.AblityIds.Contains(18))
			{
				yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(18).name, 0));
			}
			else
			{
				target.currentMorale -= Informations.backHitMorale;
				if (target.currentMorale < 0)
				{
					target.currentMorale = 0;
				}
				StartCoroutine(target.MoraleAnim(beginMorale, target.currentMorale));
				yield return StartCoroutine(target.TextAnim(551, 1));
			}
		}
		else if (this.GetFacing(target) == Facings.Side)
		{
			if (!canLoseMorale)
			{
				yield return StartCoroutine(target.TextAnim(2587, 0));
			}
			else if (target.unit.AblityIds.Contains(18))
			{
				yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(18).name, 0));
			}
			else
			{
				target.currentMorale -= Informations.sideHitMorale;
				if (target.currentMorale < 0)
				{
					target.currentMorale = 0;
				}
				StartCoroutine(target.MoraleAnim(beginMorale, target.currentMorale));
				yield return StartCoroutine(target.TextAnim(550, 1));
			}
		}
		bool chase = false;
		// State 2 again decides between showing ability 20 and the disappearance that can start a
		// chase.
		if (target.CheckDead() == 2)
		{
			if (target.unit.AblityIds.Contains(20))
			{
				yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
			}
			else
			{
				yield return StartCoroutine(target.DisapearShow());
				if (!isRetreat && unit.AblityIds.Contains(11))
				{
					chase = true;
				}
			}
		}
		if (!isRetreat)
		{
			yield return StartCoroutine(CheckWeaponFault(weaponOrder));
			if (chase)
			{
				ActionOver(over: false);
				StartCoroutine(IReactShow());
				yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(11).name, 0));
				ReActive();
			}
			else if (!actionOver)
			{
				ActionOver(over: true);
			}
		}
	}

	/// <summary>
	/// Weapon attack on a shielded target that deals real damage. Each landing hit may be evaded or
	/// deflected, and the damage of one hit from GetDamage is multiplied by the remaining hits. The
	/// weapon then either drains energy or reduces power and morale, followed by defeat, kill and
	/// chase handling. Damage and kill experience are granted at the end unless the attacker is
	/// retreating.
	/// </summary>
	public IEnumerator AttackShield(Troop target, int weaponOrder, List<int> hitCounts)
	{
		int newExp = 0;
		int beginEn = currentEnergy;
		Weapon weapon = Weapons[weaponOrder];
		currentEnergy -= weapon.Energy;
		StartCoroutine(ShowWeaponName(weapon));
		yield return StartCoroutine(EnergyAnim(beginEn, currentEnergy));
		bool chase = false;
		bool canDeflect = false;
		bool canEvade = false;
		// Damage type 1 against target ability 9 enables deflection, and damage type 4 against
		// ability 13 enables evasion; no other combination changes the hits.
		if (weapon.ability.damageType == 1)
		{
			if (target.unit.AblityIds.Contains(9))
			{
				canDeflect = true;
			}
		}
		else if (weapon.ability.damageType == 4 && target.unit.AblityIds.Contains(13))
		{
			canEvade = true;
		}
		int count = hitCounts.Count;
		int hitCount = 0;
		for (int i = 0; i < count; i++)
		{
			if (hitCounts[i] != 1)
			{
				continue;
			}
			// Evasion is rolled before deflection, each at 50 percent. The caller's hitCounts list
			// is rewritten in place with 2 or 3 before it is passed to IPointWeaponShow, and
			// rewritten entries are not counted.
			if (canEvade && UnityEngine.Random.Range(0, 100) < 50)
			{
				hitCounts[i] = 2;
			}
			else if (canDeflect && UnityEngine.Random.Range(0, 100) < 50)
			{
				hitCounts[i] = 3;
			}
			else
			{
				hitCount++;
			}
		}
		int beginTargetPower = target.currentPower;
		int beginTargetEnergy = target.currentEnergy;
		int beginTargetMorale = target.currentMorale;
		yield return StartCoroutine(IPointWeaponShow(target, weaponOrder, isDodge: false, hitCounts, 45));
		yield return StartCoroutine(target.ShowHitCount(hitCount));
		target.currentEnergy -= target.Shield.energy;
		StartCoroutine(target.EnergyAnim(beginTargetEnergy, target.currentEnergy));
		StartCoroutine(target.ShowShieldName(target.Shield));
		// Example: 120 per hit with three hits landing, one of them evaded, gives 240.
		int dmg = GetDamage(target, weapon, target.Shield, false, false, -1);
		yield return StartCoroutine(target.CheckFieldFault(hitCount));
		dmg *= hitCount;
		if (battleCtrl.GetTile(point).discover)
		{
			SoundController.Instance.PlaySound("Effect/Map/hit");
		}
		// A weapon whose ability id is 5 drains energy instead of power. Machines lose energy,
		// floored at 0; other organisms only show text 338. Morale and power stay unchanged.
		if (weapon.ability.id == 5)
		{
			if (target.unit.Organism == Organism.Machine)
			{
				target.currentEnergy -= dmg;
				if (target.currentEnergy < 0)
				{
					target.currentEnergy = 0;
				}
				yield return StartCoroutine(target.EnergyAnim(beginTargetEnergy, target.currentEnergy));
			}
			else
			{
				yield return StartCoroutine(target.TextAnim(338, 0));
			}
			yield return StartCoroutine(CheckHitEffect(weapon, target));
		}
		else
		{
			// Same morale rules as the field attacks, except that the morale bar animation starts
			// only after the power change below.
			bool canLoseMorale = true;
			List<Policy> availablePolicys = Informations.Instance.GetFaction(target.unit.Faction).GetAvailablePolicys();
			if (availablePolicys.Count > 0)
			{
				for (int j = availablePolicys.Count - 1; j >= 0; j--)
				{
					if (availablePolicys[j].effectType == 10)
					{
						canLoseMorale = false;
						break;
					}
				}
			}
			if (this.GetFacing(target) == Facings.Back)
			{
				if (!canLoseMorale)
				{
					yield return StartCoroutine(target.TextAnim(2587, 0));
				}
				else if (target.unit.AblityIds.Contains(18))
				{
					yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(18).name, 0));
				}
				else
				{
					target.currentMorale -= Informations.backHitMorale;
					if (target.currentMorale < 0)
					{
						target.currentMorale = 0;
					}
					yield return StartCoroutine(target.TextAnim(551, 1));
				}
			}
			else if (this.GetFacing(target) == Facings.Side)
			{
				if (!canLoseMorale)
				{
					yield return StartCoroutine(target.TextAnim(2587, 0));
				}
				else if (target.unit.AblityIds.Contains(18))
				{
					yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(18).name, 0));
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
			// Power is floored at 0, and the damage is recorded for the side before any follow-up
			// effects.
			target.currentPower -= dmg;
			if (target.currentPower < 0)
			{
				target.currentPower = 0;
			}
			RecordSideDamage(dmg);
			// BloodSuck and Assassinate run only when the multiplied damage is positive.
			if (dmg > 0)
			{
				yield return StartCoroutine(BloodSuck(dmg));
				yield return StartCoroutine(Assassinate(target));
			}
			StartCoroutine(target.MoraleAnim(beginTargetMorale, target.currentMorale));
			yield return StartCoroutine(target.PowerAnim(beginTargetPower, target.currentPower));
			yield return StartCoroutine(target.TeamCheckShow(beginTargetPower));
			// State 1 is treated as a kill unless effect 36 holds the target at 1 power, after
			// which CheckDead is asked again. State 2 follows the same branch as in the field
			// attacks.
			int deadState = target.CheckDead();
			if (deadState == 1)
			{
				if (target.EffectListContain(36))
				{
					target.currentPower = 1;
					yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitEffect(36).name, 0));
					if (target.CheckDead() == 2)
					{
						if (target.unit.AblityIds.Contains(20))
						{
							yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
							yield return StartCoroutine(CheckHitEffect(weapon, target));
						}
						else
						{
							yield return StartCoroutine(target.DisapearShow());
							if (!isRetreat && unit.AblityIds.Contains(11))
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
					killTroops.Add(target);
					newExp += unit.GetKillExp(target);
					yield return StartCoroutine(target.DeadShow());
					if (!isRetreat && unit.AblityIds.Contains(10))
					{
						beginEn = currentEnergy;
						// Ability 10 takes the dead target's remaining energy, capped at
						// MaxEnergy: 40 of 100 plus 80 gives 100, and the target's energy is set
						// to 0.
						currentEnergy = Mathf.Clamp(currentEnergy + target.currentEnergy, 0, MaxEnergy);
						target.currentEnergy = 0;
						StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(10).name, 2));
						yield return StartCoroutine(EnergyAnim(beginEn, currentEnergy));
					}
					if (!isRetreat && unit.AblityIds.Contains(11))
					{
						chase = true;
					}
				}
			}
			else if (deadState == 2)
			{
				if (target.unit.AblityIds.Contains(20))
				{
					yield return StartCoroutine(target.TextAnim(Informations.Instance.GetUnitAbility(20).name, 0));
					yield return StartCoroutine(CheckHitEffect(weapon, target));
				}
				else
				{
					yield return StartCoroutine(target.DisapearShow());
					if (!isRetreat && unit.AblityIds.Contains(11))
					{
						chase = true;
					}
				}
			}
			else if (hitCount > 0)
			{
				// Hit effects are checked for a surviving target only when at least one hit
				// landed.
				yield return StartCoroutine(CheckHitEffect(weapon, target));
			}
		}
		if (!isRetreat)
		{
			// Damage experience is added for drain weapons too, where dmg went to energy rather
			// than power.
			newExp += unit.GetDamageExp(dmg);
			yield return StartCoroutine(CheckLevelUp(newExp));
			yield return StartCoroutine(CheckWeaponFault(weaponOrder));
			if (chase)
			{
				ActionOver(over: false);
				StartCoroutine(IReactShow());
				yield return StartCoroutine(TextAnim(Informations.Instance.GetUnitAbility(11).name, 0));
				ReActive();
			}
			else if (!actionOver)
			{
				ActionOver(over: true);
			}
		}
	}
}
