using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One unit of a fleet: its unit type (Mold), its experience and its current power and energy.
/// Everything else is derived from the unit type, its level, and the fleet's commander and faction.
/// </summary>
public class Unit
{
	public Fleet fleet;
	public bool flagShip;
	public int power;
	public int energy;
	private int exp;

	public Unit(int mold, int exp, Fleet fleet, bool flagShip = false)
	{
		Mold = mold;
		this.exp = exp;
		this.fleet = fleet;
		this.flagShip = flagShip;
		power = PowerMax;
		energy = EnergyMax;
	}

	public int Mold { get; private set; }

	public int Exp
	{
		get { return exp; }
	}

	private UnitTypeData Data
	{
		get { return Informations.Instance.GetUnitTypeData(Mold); }
	}

	public string Name
	{
		get { return LanguageCollect.Instance.GetMenuName(Data.name); }
	}

	public int Type
	{
		get { return Data.type; }
	}

	public int Kind
	{
		get { return Data.kind; }
	}

	public int Organism
	{
		get { return Data.organism; }
	}

	public int Model
	{
		get { return Data.model; }
	}

	public bool Team
	{
		get { return Data.team; }
	}

	public int Limit
	{
		get { return Data.limit; }
	}

	public int Cost
	{
		get { return Data.cost; }
	}

	// Level 0..6: the number of UnitExpTable thresholds that the experience has reached
	public int Level
	{
		get
		{
			int[] table = Data.UnitExpTable;
			int level = 0;
			while (level < table.Length && exp >= table[level])
			{
				level++;
			}
			return level;
		}
	}

	// Each level adds 10% power and energy and 2 agility
	public int PowerMax
	{
		get { return Data.power * (10 + Level) / 10; }
	}

	public int EnergyMax
	{
		get { return Data.energy * (10 + Level) / 10; }
	}

	public int Agile
	{
		get { return Data.agile + 2 * Level; }
	}

	public int Move
	{
		get { return Data.move; }
	}

	public int Vision
	{
		get { return Data.vision; }
	}

	public int Assault
	{
		get { return Data.assault; }
	}

	public int Bombing
	{
		get { return Data.bombardment; }
	}

	// Weapon slots 0 and 1, null where the unit type has none
	public UnitWeapon[] Weapons
	{
		get
		{
			UnitWeapon[] result = new UnitWeapon[2];
			for (int i = 0; i < 2; i++)
			{
				if (Data.weapons[i, 0] > 0)
				{
					result[i] = Informations.Instance.GetUnitWeapon(Data.weapons[i, 0]);
				}
			}
			return result;
		}
	}

	public int[] WeaponCounts
	{
		get { return new int[] { Data.weapons[0, 1], Data.weapons[1, 1] }; }
	}

	public UnitWeapon Shield
	{
		get
		{
			if (Data.shield > 0)
			{
				return Informations.Instance.GetUnitWeapon(Data.shield);
			}
			return null;
		}
	}

	public List<int> AblityIds
	{
		get
		{
			List<int> ids = new List<int>();
			foreach (int id in Data.ablitys)
			{
				if (id > 0)
				{
					ids.Add(id);
				}
			}
			return ids;
		}
	}

	public List<UnitAbility> Ablitys
	{
		get
		{
			List<UnitAbility> abilities = new List<UnitAbility>();
			foreach (int id in AblityIds)
			{
				abilities.Add(Informations.Instance.GetUnitAbility(id));
			}
			return abilities;
		}
	}

	public Commander Commander
	{
		get { return Informations.Instance.GetCommander(fleet.commander); }
	}

	public int Faction
	{
		get { return fleet.faction; }
	}

	public List<int> FleetStatus
	{
		get { return fleet.status; }
	}

	public int LeadRange
	{
		get { return fleet.CommandRange; }
	}

	public int LeadRecover
	{
		get { return fleet.CommandRecover; }
	}

	public int Upkeep
	{
		get { return Data.Maintenance(fleet); }
	}

	// Bio units (except type 102) are disbanded into life gene, the others into supply
	public int Disband
	{
		get
		{
			if (Organism == 1 && Mold != 102)
			{
				return Data.disbandGene;
			}
			return Data.disbandSupply;
		}
	}

	public int BuildGold
	{
		get { return Data.BuildGold(fleet); }
	}

	public int BuildSupply
	{
		get { return Data.BuildSupply(fleet); }
	}

	public int BuildGene
	{
		get { return Data.BuildGene(fleet); }
	}

	// The experience this unit is worth when it is destroyed
	public int DestoryExp
	{
		get { return Data.value * (Level + 1); }
	}

	public void AddExp(int add)
	{
		exp += add;
	}

	public void SetExp(int value)
	{
		exp = value;
	}

	public int GetKillExp(Troop target)
	{
		return target.unit.DestoryExp;
	}

	public int GetKillExp(TroopAuto target)
	{
		return target.unit.DestoryExp;
	}

	// A tempted unit only changes sides for a while: half of a kill
	public int GetTemptExp(Troop target)
	{
		return target.unit.DestoryExp / 2;
	}

	public int GetTemptExp(TroopAuto target)
	{
		return target.unit.DestoryExp / 2;
	}

	// Power taken from the enemy, power repaired, energy supplied and energy spent on an ability
	// count one to one as experience
	public int GetDamageExp(int damage)
	{
		return damage;
	}

	public int GetHealExp(int heal)
	{
		return heal;
	}

	public int GetSupplyExp(int supply)
	{
		return supply;
	}

	public int GetActionExp(int energySpent)
	{
		return energySpent;
	}
}
