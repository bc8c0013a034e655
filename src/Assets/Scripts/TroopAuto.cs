/*
 * Wraps a Unit for one battle, keeping the values that change during the fight (current power,
 * energy, morale, move, shield durability, timed effects, kills). Maximums and combat figures are
 * not stored; they are recomputed on each read from the unit, its commander, its faction's
 * available policies and the effect list. For an attack, CheckHit gives the hit chance, and it
 * asks the target's DodgeAdd with the attacker passed in. GetDamage then gives the amount, and
 * CheckDead classifies the outcome. Side and Faction can be overridden for the battle through
 * tempSide and tempFaction.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TroopAuto
{
	public Unit unit;
	/// <summary>
	/// Scanned by EffectListContain and by most getters on every read. Adding through AddEffect
	/// refreshes an existing entry instead of stacking a second one.
	/// </summary>
	public List<TroopEffect> effectList = new List<TroopEffect>();

	public int currentPower;
	public int currentEnergy;
	public int currentMorale;
	public int currentMove;

	private Sides side;
	/// <summary>
	/// While tempSide is anything but Sides.None, Side returns it and Faction returns tempFaction.
	/// Otherwise the constructor's side and the unit's own faction are used.
	/// </summary>
	public Sides tempSide;
	public int tempFaction;

	public List<TroopAuto> killTroops;

	public int currentShieldDurability;
	public bool reload;

	public TroopAuto(Unit setUnit, Sides setSide)
	{
		tempSide = Sides.None;
		tempFaction = 0;
		unit = setUnit;
		side = setSide;
		// FleetStatus 2 is tested first, so a unit holding both statuses gets only effect 20,
		// never 19 as well.
		if (unit.FleetStatus.Contains(2))
		{
			AddEffect(new TroopEffect(20, 99));
		}
		else if (unit.FleetStatus.Contains(1))
		{
			AddEffect(new TroopEffect(19, 99));
		}

		// The effects must be added before this point, because MaxMorale and MaxMove read
		// effectList; effect 20 here already lowers the starting morale by 50.
		currentPower = unit.power;
		currentEnergy = unit.energy;
		currentMorale = MaxMorale;
		currentMove = MaxMove;

		killTroops = new List<TroopAuto>();

		// Shield builds a new object on every read, so the durability that drops during battle is
		// tracked in this field rather than on the shield.
		if (Shield != null)
		{
			currentShieldDurability = Shield.shieldDurability;
		}
		reload = false;
	}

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
			// Effects 20 and 19 are exclusive (else-if), while policy 110 and the commander
			// bonuses add up. For example, a base B with effect 20 and one policy of +15 gives
			// B-35.
			int maxMorale = Informations.baseMorale;
			if (EffectListContain(20))
			{
				maxMorale -= 50;
			}
			else if (EffectListContain(19))
			{
				maxMorale -= 30;
			}
			List<Policy> list = Informations.Instance.GetFaction(Faction).GetAvailablePolicys();
			if (list.Count > 0)
			{
				for (int i = list.Count - 1; i >= 0; i--)
				{
					if (list[i].effectType == 110)
					{
						maxMorale += list[i].parameter1;
					}
				}
			}
			if (unit.Commander != null)
			{
				if (unit.Commander.talent == 41 && unit.Type == 6)
				{
					maxMorale += 20;
				}
				if (unit.Commander.SkillsContain(15))
				{
					maxMorale += 10;
				}
			}
			// Any total of zero or below becomes 10, so MaxMorale is always positive and
			// GetTemptRate's division by it cannot hit zero.
			if (maxMorale <= 0)
			{
				maxMorale = 10;
			}
			return maxMorale;
		}
	}

	public int MaxMove
	{
		get
		{
			int maxMove = unit.Move;
			// Bonuses are applied in list order, so the doubling effects 29 and 82 multiply only
			// what came before them. With Move 5, the order [25, 29] gives (5+4)*2=18, while [29,
			// 25] gives 5*2+4=14.
			foreach (TroopEffect effect in effectList)
			{
				if (effect.effect.id == 25)
				{
					maxMove += 4;
				}
				if (effect.effect.id == 29)
				{
					maxMove *= 2;
				}
				if (effect.effect.id == 32)
				{
					maxMove += 2;
				}
				if (effect.effect.id == 55 && unit.Type == 7)
				{
					maxMove += 2;
				}
				if (effect.effect.id == 61 && unit.Type == 6)
				{
					maxMove++;
				}
				if (effect.effect.id == 65)
				{
					maxMove++;
				}
				if (effect.effect.id == 73)
				{
					maxMove += 2;
				}
				if (effect.effect.id == 82 && unit.Type == 7)
				{
					maxMove *= 2;
				}
			}
			return maxMove;
		}
	}

	public int Agile
	{
		get
		{
			int agile = unit.Agile;
			// Effect 60 raises agility only on the flagship.
			if (EffectListContain(60) && unit.flagShip)
			{
				agile += 30;
			}
			if (EffectListContain(73))
			{
				agile += 20;
			}
			return agile;
		}
	}

	public Sides Side
	{
		get
		{
			if (tempSide == Sides.None)
			{
				return side;
			}
			else
			{
				return tempSide;
			}
		}
	}

	public int Faction
	{
		get
		{
			// The test is on tempSide, not tempFaction, so once tempSide is set, tempFaction is
			// returned even if it was left at 0.
			if (tempSide == Sides.None)
			{
				return unit.Faction;
			}
			else
			{
				return tempFaction;
			}
		}
	}

	public int Rank
	{
		get
		{
			return Informations.Instance.GetUnitTypeData(unit.Mold).rank;
		}
	}

	public int DestroyExp
	{
		get
		{
			return unit.DestoryExp;
		}
	}

	/// <summary>
	/// Builds one rate starting at 1.0 and ends with damage = (int)(weapon damage * rate). Additive
	/// terms come first: ambush or facing, attacker policies in hundredths, defender policies,
	/// effects on both sides, commander talent and skills, and low enemy morale. Shields then scale
	/// the whole rate. Example: 100 damage from an ambush (+0.3) on an enemy at morale 50 (+0.2)
	/// gives 1.5. A shield 46 with reduceDamage 20 makes it 1.5*0.8=1.2, so 120 damage.
	/// </summary>
	public int GetDamage(TroopAuto enemy, Weapon weapon, UnitWeapon enemyShield, bool countAttack, bool ambush, int autoFacing)
	{
		Faction attackFaction = Informations.Instance.GetFaction(Faction);
		Faction defenseFaction = Informations.Instance.GetFaction(enemy.Faction);

		int damage = weapon.ability.damage;
		double addDamageRate = 1D;

		List<Policy> attackAvailablePolicys = attackFaction.GetAvailablePolicys();
		List<Policy> defenseAvailablePolicys = defenseFaction.GetAvailablePolicys();

		// Damage type 7 returns before every other modifier and immunity. Only effect 57 scales
		// it, and the result is capped at the enemy's current energy.
		if (weapon.ability.damageType == 7)
		{
			if (EffectListContain(57))
			{
				addDamageRate += 0.5;
			}
			damage = (int)(damage * addDamageRate);
			if (enemy.currentEnergy < damage)
			{
				damage = enemy.currentEnergy;
			}
			return damage;
		}

		// Ambush takes the place of the facing bonus. Facing counts only when the enemy lacks
		// ability 18, autoFacing is above 0 and the weapon targets type 1; a value of 2 adds 0.3
		// and 1 adds 0.2. Policy 118 and effect 30 add to either case.
		if (ambush)
		{
			addDamageRate += 0.3;
			if (attackAvailablePolicys.Count > 0)
			{
				for (int i = attackAvailablePolicys.Count - 1; i >= 0; i--)
				{
					if (attackAvailablePolicys[i].effectType == 119)
					{
						addDamageRate += 0.01 * attackAvailablePolicys[i].parameter1;
					}
				}
			}
			if (EffectListContain(30))
			{
				addDamageRate += 0.6;
			}
		}
		else
		{
			if (!enemy.unit.AblityIds.Contains(18) && autoFacing > 0 && weapon.ability.target == 1)
			{
				if (autoFacing == 2)
				{
					addDamageRate += 0.3;
					if (attackAvailablePolicys.Count > 0)
					{
						for (int i = attackAvailablePolicys.Count - 1; i >= 0; i--)
						{
							if (attackAvailablePolicys[i].effectType == 118)
							{
								addDamageRate += 0.01 * attackAvailablePolicys[i].parameter1;
							}
						}
					}
					if (EffectListContain(30))
					{
						addDamageRate += 0.6;
					}
				}
				else if (autoFacing == 1)
				{
					addDamageRate += 0.2;
					if (attackAvailablePolicys.Count > 0)
					{
						for (int i = attackAvailablePolicys.Count - 1; i >= 0; i--)
						{
							if (attackAvailablePolicys[i].effectType == 118)
							{
								addDamageRate += 0.01 * attackAvailablePolicys[i].parameter1;
							}
						}
					}
					if (EffectListContain(30))
					{
						addDamageRate += 0.6;
					}
				}
			}
		}

		// These zero-damage cases come after the facing bonus but before the rest, so they
		// override every bonus.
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

		// Policy parameter1 is a percent, added as 0.01 per point. For types 89, 91, 103 and 148,
		// parameter1 is the value to match instead and parameter2 is the percent.
		if (attackAvailablePolicys.Count > 0)
		{
			for (int i = attackAvailablePolicys.Count - 1; i >= 0; i--)
			{
				if (attackAvailablePolicys[i].effectType == 84 && enemy.unit.Kind == 1)
				{
					addDamageRate += 0.01 * attackAvailablePolicys[i].parameter1;
				}
				if (attackAvailablePolicys[i].effectType == 85 && enemy.unit.Kind == 2)
				{
					addDamageRate += 0.01 * attackAvailablePolicys[i].parameter1;
				}
				if (attackAvailablePolicys[i].effectType == 86 && enemy.unit.Organism == 1)
				{
					addDamageRate += 0.01 * attackAvailablePolicys[i].parameter1;
				}
				if (attackAvailablePolicys[i].effectType == 87 && enemy.unit.Organism == 2)
				{
					addDamageRate += 0.01 * attackAvailablePolicys[i].parameter1;
				}
				if (attackAvailablePolicys[i].effectType == 88 && enemy.unit.flagShip)
				{
					addDamageRate += 0.01 * attackAvailablePolicys[i].parameter1;
				}
				if (attackAvailablePolicys[i].effectType == 89 && enemy.unit.Type == attackAvailablePolicys[i].parameter1)
				{
					addDamageRate += 0.01 * attackAvailablePolicys[i].parameter2;
				}
				if (attackAvailablePolicys[i].effectType == 90 && enemy.unit.Kind == 1 && unit.Type == 6)
				{
					addDamageRate += 0.01 * attackAvailablePolicys[i].parameter1;
				}
				if (attackAvailablePolicys[i].effectType == 91 && enemy.unit.Type == attackAvailablePolicys[i].parameter1 && unit.Type == 6)
				{
					addDamageRate += 0.01 * attackAvailablePolicys[i].parameter2;
				}
				if (attackAvailablePolicys[i].effectType == 92 && enemyShield != null && enemyShield.id == 45)
				{
					addDamageRate += 0.01 * attackAvailablePolicys[i].parameter1;
				}
				if (attackAvailablePolicys[i].effectType == 93 && enemy.Shield != null && enemy.Shield.id == 46 && !enemy.EffectListContain(9))
				{
					addDamageRate += 0.01 * attackAvailablePolicys[i].parameter1;
				}
				if (attackAvailablePolicys[i].effectType == 103 && defenseFaction.factionSide == attackAvailablePolicys[i].parameter1)
				{
					addDamageRate += 0.01 * attackAvailablePolicys[i].parameter2;
				}
				if (attackAvailablePolicys[i].effectType == 138 && countAttack)
				{
					addDamageRate += 0.01 * attackAvailablePolicys[i].parameter1;
				}
				if (attackAvailablePolicys[i].effectType == 148 && defenseFaction.factionSide != attackAvailablePolicys[i].parameter1)
				{
					addDamageRate += 0.01 * attackAvailablePolicys[i].parameter2;
				}
			}
		}
		if (defenseAvailablePolicys.Count > 0)
		{
			for (int i = defenseAvailablePolicys.Count - 1; i >= 0; i--)
			{
				if (defenseAvailablePolicys[i].effectType == 104 && weapon.ability.damageType == defenseAvailablePolicys[i].parameter1)
				{
					addDamageRate -= 0.01 * defenseAvailablePolicys[i].parameter2;
				}
				// Type 106 depends on this attacker's type being 6, even though it is the
				// defender's policy.
				if (unit.Type == 6 && defenseAvailablePolicys[i].effectType == 106 && weapon.ability.damageType == defenseAvailablePolicys[i].parameter1)
				{
					addDamageRate -= 0.01 * defenseAvailablePolicys[i].parameter2;
				}
			}
		}

		foreach (TroopEffect effect in effectList)
		{
			if (effect.effect.id == 21)
			{
				addDamageRate += 0.3;
			}
			if (effect.effect.id == 27 && unit.Type == 6)
			{
				addDamageRate += 0.5;
			}
			if (effect.effect.id == 32 && unit.Type == 6)
			{
				addDamageRate += 0.2;
			}
			if (effect.effect.id == 33 && unit.Type == 4)
			{
				addDamageRate += 0.5;
			}
			if (effect.effect.id == 34 && unit.Type == 6)
			{
				addDamageRate += 1;
			}
			if (effect.effect.id == 35 && weapon.ability.id == 1)
			{
				addDamageRate += 0.6;
			}
			if (effect.effect.id == 37 && unit.Type == 1)
			{
				addDamageRate += 0.5;
			}
			if (effect.effect.id == 38 && unit.Type == 2)
			{
				addDamageRate += 0.5;
			}
			if (effect.effect.id == 44)
			{
				addDamageRate += 1;
			}
			if (effect.effect.id == 49 && weapon.ability.damageType == 1)
			{
				addDamageRate += 0.5;
			}
			if (effect.effect.id == 52)
			{
				addDamageRate += 0.5;
			}
			if (effect.effect.id == 53)
			{
				addDamageRate += 0.2;
			}
			if (effect.effect.id == 55 && unit.Type == 7)
			{
				addDamageRate += 0.2;
			}
			if (effect.effect.id == 60 && unit.flagShip)
			{
				addDamageRate += 1;
			}
			if (effect.effect.id == 61 && unit.Type == 6)
			{
				addDamageRate += 0.3;
			}
			if (effect.effect.id == 62 && weapon.ability.damageType == 2)
			{
				addDamageRate += 0.5;
			}
			if (effect.effect.id == 64)
			{
				addDamageRate += 0.5;
			}
			if (effect.effect.id == 65)
			{
				addDamageRate += 0.2;
			}
			if (effect.effect.id == 78)
			{
				addDamageRate += 1;
			}
			if (effect.effect.id == 81 && enemy.unit.Organism > 0)
			{
				addDamageRate += 0.8;
			}
			if (effect.effect.id == 83 && unit.Type == 7)
			{
				addDamageRate += 0.5;
			}
			if (effect.effect.id == 85 && unit.Type == 7 && enemy.unit.Type == 7)
			{
				addDamageRate += 1;
			}
			if (effect.effect.id == 87 && weapon.ability.id == 4)
			{
				addDamageRate += 0.5;
			}
			if (effect.effect.id == 88 && weapon.ability.id == 12)
			{
				addDamageRate += 0.5;
			}
		}
		// Enemy effects can raise the rate as well as lower it; effect 34 on an enemy of type 6
		// adds 1.
		foreach (TroopEffect effect in enemy.effectList)
		{
			if (effect.effect.id == 26)
			{
				addDamageRate -= 0.3;
			}
			if (effect.effect.id == 34 && enemy.unit.Type == 6)
			{
				addDamageRate += 1;
			}
			if (effect.effect.id == 67 && countAttack)
			{
				addDamageRate -= 0.7;
			}
			if (effect.effect.id == 75 && enemy.unit.Type == 6)
			{
				addDamageRate -= 0.5;
			}
		}
		// Talents form an else-if chain, so only the first matching talent counts. Each skill
		// below is tested on its own and can add up with the talent.
		if (unit.Commander != null)
		{
			if (unit.Commander.talent == 21 && defenseFaction.factionSide == 3)
			{
				addDamageRate += 0.2;
			}
			else if (unit.Commander.talent == 13 && defenseFaction.factionSide == 4)
			{
				addDamageRate += 0.2;
			}
			else if ((unit.Commander.talent == 19 && (Side == Sides.PlayerAid || Side == Sides.EnemyAid)))
			{
				addDamageRate += 0.2;
			}
			else if (unit.Commander.talent == 30 && defenseFaction.factionSide == 1)
			{
				addDamageRate += 0.2;
			}
			else if (unit.Commander.talent == 33 && defenseFaction.factionSide == 10)
			{
				addDamageRate += 0.2;
			}
			else if (unit.Commander.talent == 82)
			{
				addDamageRate += 0.1;
			}
			else if (unit.Commander.talent == 93 && enemy.unit.Type == 6)
			{
				addDamageRate += 0.3;
			}
			if (unit.Commander.SkillsContain(9) && enemy.unit.Type == 8)
			{
				addDamageRate += 0.1;
			}
			if (unit.Commander.SkillsContain(10) && enemy.unit.Type == 6)
			{
				addDamageRate += 0.1;
			}
			if (unit.Commander.SkillsContain(11) && enemy.unit.Type == 1)
			{
				addDamageRate += 0.1;
			}
			if (unit.Commander.SkillsContain(12) && enemy.unit.Type == 2)
			{
				addDamageRate += 0.1;
			}
			if (unit.Commander.SkillsContain(13) && enemy.unit.Type == 5)
			{
				addDamageRate += 0.1;
			}
			if (unit.Commander.SkillsContain(14) && enemy.unit.Type == 7)
			{
				addDamageRate += 0.1;
			}
			if (unit.Commander.SkillsContain(61) && enemy.unit.Organism > 0)
			{
				addDamageRate += 0.1;
			}
			if (unit.Commander.SkillsContain(79) && enemy.unit.Type == 12)
			{
				addDamageRate += 0.2;
			}
			if (unit.Commander.SkillsContain(80) && enemy.unit.Type == 13)
			{
				addDamageRate += 0.2;
			}
		}
		if (enemy.unit.Commander != null && enemy.unit.Commander.SkillsContain(70))
		{
			if (weapon.ability.damageType == 8)
			{
				addDamageRate -= 0.2;
			}
		}
		// Enemy morale of 30 or less adds 0.4, and 31 to 70 adds 0.2. Ability 20 on the enemy
		// cancels this bonus.
		if (!enemy.unit.AblityIds.Contains(20))
		{
			if (enemy.currentMorale <= 30)
			{
				addDamageRate += 0.4;
			}
			else if (enemy.currentMorale <= 70)
			{
				addDamageRate += 0.2;
			}
		}
		// Shield 45 is read from the enemyShield argument and does nothing against damage type 2.
		// Shield 46 is read from enemy.Shield; effect 9 turns it off and effect 69 makes the
		// reduction total, so the rate becomes 0.
		if (enemyShield != null && enemyShield.id == 45 && weapon.ability.damageType != 2)
		{
			double reduceDamageRate = enemyShield.reduceDamage * 0.01D;
			addDamageRate = addDamageRate * (1 - reduceDamageRate);
		}
		if (enemy.Shield != null && enemy.Shield.id == 46 && !enemy.EffectListContain(9))
		{
			double reduceDamageRate = enemy.Shield.reduceDamage * 0.01D;
			if (enemy.EffectListContain(69))
			{
				reduceDamageRate = 1;
			}
			addDamageRate = addDamageRate * (1 - reduceDamageRate);
		}
		damage = (int)(damage * addDamageRate);
		// A team enemy hit by a type 1 target weapon takes at most MaxPower/3, rounded up:
		// MaxPower 200 gives 66 plus 1 for the remainder, so 67. A non-team enemy is capped at
		// MaxPower. A team hit by any other target type is not capped.
		if (enemy.unit.Team && weapon.ability.target == 1)
		{
			int maxDamage = enemy.MaxPower / 3;
			if (enemy.MaxPower % 3 > 0)
			{
				maxDamage += 1;
			}
			if (damage > maxDamage)
			{
				damage = maxDamage;
			}
		}
		else
		{
			if (!enemy.unit.Team && damage > enemy.MaxPower)
			{
				damage = enemy.MaxPower;
			}
		}
		// A rate pushed below zero by reductions would give negative damage, so it is floored
		// here.
		if (damage < 0)
		{
			damage = 0;
		}
		return damage;
	}

	/// <summary>
	/// Evaluated from the defender's side: CheckHit calls it on the target and passes in the
	/// attacker. Only a positive agility gap counts, halved with integer division, so 50 against 35
	/// adds 7. The result can go negative, which raises the attacker's hit.
	/// </summary>
	public int DodgeAdd(TroopAuto enemy, Weapon enemyWeapon)
	{
		int dodgeAdd = 0;
		int agileDiff = (Agile - enemy.Agile) / 2;
		if (agileDiff > 0)
		{
			dodgeAdd += agileDiff;
		}

		Faction faction = Informations.Instance.GetFaction(Faction);
		List<Policy> availablePolicys = faction.GetAvailablePolicys();
		if (availablePolicys.Count > 0)
		{
			for (int i = availablePolicys.Count - 1; i >= 0; i--)
			{
				if (availablePolicys[i].effectType == 105 && enemyWeapon.ability.damageType == availablePolicys[i].parameter1)
				{
					dodgeAdd += availablePolicys[i].parameter2;
				}
				if (unit.Type == 6 && availablePolicys[i].effectType == 107 && enemyWeapon.ability.damageType == availablePolicys[i].parameter1)
				{
					dodgeAdd += availablePolicys[i].parameter2;
				}
			}
		}

		if (EffectListContain(14))
		{
			dodgeAdd -= 20;
		}

		// The policy 144, talent 79 and skill 67 bonuses apply only when the unit has ability 27.
		if (unit.AblityIds.Contains(27))
		{
			dodgeAdd += 5;

			if (availablePolicys.Count > 0)
			{
				for (int i = availablePolicys.Count - 1; i >= 0; i--)
				{
					if (availablePolicys[i].effectType == 144)
					{
						dodgeAdd += availablePolicys[i].parameter2;
					}
				}
			}
			if (unit.Commander != null)
			{
				if (unit.Commander.talent == 79)
				{
					dodgeAdd += 5;
				}
				if (unit.Commander.SkillsContain(67))
				{
					dodgeAdd += 5;
				}
			}
		}

		if (unit.Commander != null)
		{
			if (unit.Commander.talent == 85)
			{
				dodgeAdd += 5;
			}
			if (unit.Commander.SkillsContain(54))
			{
				dodgeAdd += 5;
			}
			if (unit.Commander.SkillsContain(71) && enemyWeapon.ability.damageType == 8)
			{
				dodgeAdd += 15;
			}
		}
		// This penalty comes from the attacker's commander and applies when this troop's faction
		// side is 10.
		if (enemy.unit.Commander != null && enemy.unit.Commander.talent == 34 && faction.factionSide == 10)
		{
			dodgeAdd -= 15;
		}
		foreach (TroopEffect effect in effectList)
		{
			if (effect.effect.id == 24 && unit.Type == 7)
			{
				dodgeAdd += 30;
			}
			if (effect.effect.id == 86)
			{
				dodgeAdd += 15;
			}
			if (effect.effect.id == 89 && unit.Kind == 1)
			{
				dodgeAdd += 20;
			}
		}

		return dodgeAdd;
	}

	public int Vision
	{
		get
		{
			return unit.Vision;
		}
	}

	/// <summary>
	/// Returns a new two-slot array on each read. A slot with no weapon, or with weapon id 0, stays
	/// null, so callers must check each entry.
	/// </summary>
	public Weapon[] Weapons
	{
		get
		{
			Weapon[] weapons = new Weapon[2];

			if (unit.Weapons[0] != null)
			{
				if (unit.Weapons[0].id == 0)
				{
					weapons[0] = null;
				}
				else
				{
					weapons[0] = CheckWeapon(new Weapon(unit.Weapons[0], unit.WeaponCounts[0]));
				}
			}
			else
			{
				weapons[0] = null;
			}
			if (unit.Weapons[1] != null)
			{
				if (unit.Weapons[1].id == 0)
				{
					weapons[1] = null;
				}
				else
				{
					weapons[1] = CheckWeapon(new Weapon(unit.Weapons[1], unit.WeaponCounts[1]));
				}
			}
			else
			{
				weapons[1] = null;
			}
			return weapons;
		}
	}

	private Weapon CheckWeapon(Weapon weapon)
	{
		double damageRate = 1;
		int addHit = 0;
		int addRange = 0;

		weapon.ability.damage = (int)(weapon.ability.damage * damageRate);
		weapon.ability.hit += addHit;
		weapon.ability.rangeMax += addRange;

		// A team's weapon count is multiplied by GetNumber, so it fires fewer times as it loses
		// power.
		if (unit.Team)
		{
			weapon.count = weapon.count * GetNumber();
		}

		return weapon;
	}

	/// <summary>
	/// For a team, returns 3 above 66.7% power, 2 above 33.4%, and 1 otherwise. With MaxPower 300,
	/// 201 or more gives 3, 101 to 200 gives 2, and 100 or less gives 1. A unit that is not a team
	/// always gets 1.
	/// </summary>
	private int GetNumber()
	{
		int number = 1;
		if (unit.Team)
		{
			if (currentPower > MaxPower * 0.667f)
			{
				number = 3;
			}
			else if (currentPower > MaxPower * 0.334f)
			{
				number = 2;
			}
		}
		return number;
	}

	/// <summary>
	/// Returns a new object on each read, or null when the unit has no shield, so shields are
	/// compared by id, never by reference.
	/// </summary>
	public UnitWeapon Shield
	{
		get
		{
			UnitWeapon unitWeapon = new UnitWeapon();
			if (unit.Shield != null)
			{
				unitWeapon = new UnitWeapon(unit.Shield);
			}
			else
			{
				unitWeapon = null;
			}
			return unitWeapon;
		}
	}

	public List<UnitAbility> Ablitys
	{
		get
		{
			return unit.Ablitys;
		}
	}

	/// <summary>
	/// Returns 10000 when the unit has no ability with this id. The loop runs backward, so if the
	/// id appears twice, the entry with the lowest index wins.
	/// </summary>
	public int GetAblityEnergy(int id)
	{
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

	public bool EffectListContain(int id)
	{
		foreach (TroopEffect effect in effectList)
		{
			if (effect.effect.id == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Damage types 1, 2, 5, 6 and 7 always hit, even before the target's evasion effects are
	/// checked. After that come the zero-hit effects on the target, then the attacker's guaranteed
	/// hits, and only then the calculated chance. Example: hit 80, DodgeAdd 7 and effect 28 give
	/// 93, and the dodge flag lowers it to 83. The result is clamped to 0..100.
	/// </summary>
	public int CheckHit(TroopAuto target, Weapon weapon, bool dodge)
	{
		int hit;
		if (weapon.ability.damageType == 1 ||
		   weapon.ability.damageType == 2 ||
		   weapon.ability.damageType == 5 ||
		   weapon.ability.damageType == 6 ||
		   weapon.ability.damageType == 7)
		{
			return 100;
		}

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

		if (weapon.ability.id == 1 && EffectListContain(18))
		{
			return 100;
		}
		if (EffectListContain(74))
		{
			return 100;
		}

		if (EffectListContain(54) && unit.Type == 2)
		{
			return 100;
		}

		hit = weapon.ability.hit - target.DodgeAdd(this, weapon);

		foreach (TroopEffect effect in effectList)
		{
			if (effect.effect.id == 28)
			{
				hit += 20;
			}
			if (effect.effect.id == 39)
			{
				hit += 30;
			}
			if (effect.effect.id == 46 && unit.Type == 4)
			{
				hit += 30;
			}
			if (effect.effect.id == 53)
			{
				hit += 10;
			}
			if (effect.effect.id == 58)
			{
				hit -= 30;
			}
		}

		if (dodge)
		{
			hit -= 10;
			if (target.unit.Commander != null && target.unit.Commander.talent == 84)
			{
				hit -= 10;
			}
		}

		if (hit < 0)
		{
			hit = 0;
		}
		else if (hit > 100)
		{
			hit = 100;
		}
		return hit;
	}

	/// <summary>
	/// Power is checked first, so a troop with both power and morale at zero reports 1, not 2. A
	/// return of 0 means it is still fighting.
	/// </summary>
	public int CheckDead()
	{
		if (currentPower <= 0)
		{
			return 1;
		}
		else
		{
			if (currentMorale <= 0)
			{
				return 2;
			}
		}
		return 0;
	}

	/// <summary>
	/// Matches entries with == on the effect object, whereas EffectListContain matches by id. On a
	/// match, only the time is replaced.
	/// </summary>
	public void AddEffect(TroopEffect troopEffect)
	{
		bool haveEffect = false;
		foreach (TroopEffect effect in effectList)
		{
			if (effect.effect == troopEffect.effect)
			{
				haveEffect = true;
				effect.time = troopEffect.time;
			}
		}
		if (!haveEffect)
		{
			effectList.Add(troopEffect);
		}
	}

	/// <summary>
	/// Starts at 15 and adds up policies, talent (first match only), skill and effect 42. The
	/// low-power term is integer math: a target at 50 of 200 gives 20-1000/200=15. Unit Limit 1, 3
	/// or 5 subtracts 15, 10 or 5. The result is floored at 0 but has no upper clamp.
	/// </summary>
	public int GetAssassinRate(TroopAuto target)
	{
		int addRate = 15;
		Faction faction = Informations.Instance.GetFaction(Faction);
		Faction enemyFaction = Informations.Instance.GetFaction(target.Faction);
		List<Policy> availablePolicys = faction.GetAvailablePolicys();
		List<Policy> enemyAvailablePolicys = enemyFaction.GetAvailablePolicys();

		if (availablePolicys.Count > 0)
		{
			for (int i = availablePolicys.Count - 1; i >= 0; i--)
			{
				if (availablePolicys[i].effectType == 125)
				{
					addRate += availablePolicys[i].parameter1;
				}
			}
		}
		if (enemyAvailablePolicys.Count > 0)
		{
			for (int i = enemyAvailablePolicys.Count - 1; i >= 0; i--)
			{
				if (enemyAvailablePolicys[i].effectType == 127)
				{
					addRate -= enemyAvailablePolicys[i].parameter1;
				}
			}
		}
		if (unit.Commander != null)
		{
			if (unit.Commander.talent == 78)
			{
				addRate += 10;
			}
			else if (unit.Commander.talent == 89)
			{
				addRate += 10;
			}
			else if (unit.Commander.talent == 115)
			{
				addRate += 5;
			}
			if (unit.Commander.SkillsContain(59))
			{
				addRate += 5;
			}
		}
		if (EffectListContain(42))
		{
			addRate += 20;
		}
		int lowPower = 20 - target.currentPower * 20 / target.MaxPower;
		addRate += lowPower;
		if (target.unit.Limit == 1)
		{
			addRate -= 15;
		}
		else if (target.unit.Limit == 3)
		{
			addRate -= 10;
		}
		else if (target.unit.Limit == 5)
		{
			addRate -= 5;
		}
		if (addRate < 0)
		{
			addRate = 0;
		}

		return addRate;
	}

	public int GetTemptRate(TroopAuto target)
	{
		// Effect 43 returns 100 before any policy or target factor is read.
		if (EffectListContain(43))
		{
			return 100;
		}
		int addRate = 30;
		Faction faction = Informations.Instance.GetFaction(Faction);
		Faction enemyFaction = Informations.Instance.GetFaction(target.Faction);
		List<Policy> availablePolicys = faction.GetAvailablePolicys();
		List<Policy> enemyAvailablePolicys = enemyFaction.GetAvailablePolicys();

		if (availablePolicys.Count > 0)
		{
			for (int i = availablePolicys.Count - 1; i >= 0; i--)
			{
				if (availablePolicys[i].effectType == 126)
				{
					addRate += availablePolicys[i].parameter1;
				}
			}
		}
		if (enemyAvailablePolicys.Count > 0)
		{
			for (int i = enemyAvailablePolicys.Count - 1; i >= 0; i--)
			{
				if (enemyAvailablePolicys[i].effectType == 128)
				{
					addRate -= enemyAvailablePolicys[i].parameter1;
				}
			}
		}
		if (unit.Commander != null)
		{
			if (unit.Commander.talent == 76)
			{
				addRate += 15;
			}
			else if (unit.Commander.talent == 95)
			{
				addRate += 15;
			}
			else if (unit.Commander.talent == 116)
			{
				addRate += 10;
			}
			if (unit.Commander.SkillsContain(60))
			{
				addRate += 10;
			}
		}
		// Integer math: morale 40 of MaxMorale 100 gives 25-1000/100=15. The rate is floored at 0
		// below but has no upper clamp.
		int lowMorale = 25 - target.currentMorale * 25 / target.MaxMorale;
		addRate += lowMorale;
		if (target.unit.Limit == 1)
		{
			addRate -= 15;
		}
		else if (target.unit.Limit == 3)
		{
			addRate -= 10;
		}
		else if (target.unit.Limit == 5)
		{
			addRate -= 5;
		}
		if (addRate < 0)
		{
			addRate = 0;
		}

		return addRate;
	}

	/// <summary>
	/// Only units with ability 28 heal. The rate starts at 0.2 plus policy 145, talent 81 and skill
	/// 76. With talent 81, 100 damage heals (int)(100*0.35)=35, and the heal is trimmed so
	/// currentPower never passes MaxPower.
	/// </summary>
	private void BloodSuck(int damage)
	{
		if (unit.AblityIds.Contains(28))
		{
			double addRate = 0.2;
			List<Policy> availablePolicys = Informations.Instance.GetFaction(Faction).GetAvailablePolicys();
			if (availablePolicys.Count > 0)
			{
				for (int i = availablePolicys.Count - 1; i >= 0; i--)
				{
					if (availablePolicys[i].effectType == 145)
					{
						addRate += 0.01 * availablePolicys[i].parameter1;
					}
				}
			}
			if (unit.Commander != null)
			{
				if (unit.Commander.talent == 81)
				{
					addRate += 0.15;
				}
				if (unit.Commander.SkillsContain(76))
				{
					addRate += 0.10;
				}
			}
			int heal = (int)(damage * addRate);
			if (currentPower + heal > MaxPower)
			{
				heal = MaxPower - currentPower;
			}
			currentPower += heal;
		}
	}
}
