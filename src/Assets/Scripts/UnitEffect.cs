using UnityEngine;

/// <summary>
/// A battle effect (buff or debuff) on a troop (Data/effects).
/// </summary>
public class UnitEffect
{
	public int id;
	public int name;
	public bool badEffect;
	public int endType;
}
