/*
 * Holds one weapon or shield as public int fields. Because every field is a value type, the copy
 * constructor gives a separate object that can be changed without touching the weapon it came
 * from.
 */
using UnityEngine;

/// <summary>
/// A weapon or shield of a unit type (Data/weapons).
/// </summary>
public class UnitWeapon
{
	public int id;
	public int name;
	public int info;
	public int damageType;
	public int rangeType;
	public int rangeMin;
	public int rangeMax;
	public int damage;
	public int hit;
	public int energy;
	public int target;
	public int effectRange;
	public int reduceDamage;
	public int shieldDurability;
	public int hitEffect;

	public UnitWeapon()
	{
	}

	/// <summary>
	/// Copies all fifteen fields one by one, so a field added to the class must also be added here.
	/// </summary>
	public UnitWeapon(UnitWeapon weapon)
	{
		id = weapon.id;
		name = weapon.name;
		info = weapon.info;
		damageType = weapon.damageType;
		rangeType = weapon.rangeType;
		rangeMin = weapon.rangeMin;
		rangeMax = weapon.rangeMax;
		damage = weapon.damage;
		hit = weapon.hit;
		energy = weapon.energy;
		target = weapon.target;
		effectRange = weapon.effectRange;
		reduceDamage = weapon.reduceDamage;
		shieldDurability = weapon.shieldDurability;
		hitEffect = weapon.hitEffect;
	}
}
