/*
 * Holds a new UnitWeapon built from the given one, plus a count. Energy multiplies the per-weapon
 * energy by count. Name adds " ×count" when count exceeds 1. Effect returns the value set through
 * its setter, or the ability's hitEffect while that value is 0.
 */
using UnityEngine;

public class Weapon {
    public UnitWeapon ability;
    public int count;
    int newEffect;

    public Weapon(UnitWeapon wp,int num)
    {
        ability = new UnitWeapon(wp);
        count = num;
        newEffect = 0;
    }

    public int Energy
    {
        get
        {
            return ability.energy * count;
        }
    }

    public string Name
    {
        get
        {
            string name = LanguageCollect.Instance.GetMenuName(ability.name);
            if (count > 1)
                name = name + " ×" + count;
            return name;
        }
    }

    public int Effect
    {
        get
        {
            if (newEffect == 0)
                return ability.hitEffect;
            else
                return newEffect;
        }
        set
        {
            newEffect = value;
        }
    }
}
