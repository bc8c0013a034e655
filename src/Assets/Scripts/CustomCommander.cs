using UnityEngine;

/// <summary>
/// A commander made in the custom commander editor (saved in customCommander.cg2, 20 slots).
/// When a campaign starts, an active one becomes commander 220 + id.
/// figure 0 means the slot is empty.
/// </summary>
public class CustomCommander
{
	public int id;
	public int figure;
	public string name = "";
	public string info = "";
	public int personality = 50;
	public int levelUpType = 1;
	public int military;
	public int intellect;
	public int admin;
	public int talent = 1;
	public int strategy = 1;
	public int tactics = 1;
	public int flagUnit;
	public string stratgeySpeeking = "";
	public string tacticsSpeaking = "";
	public int faveourUnitFirst = 1;
	public int faveourUnitSecond = 2;

	public CustomCommander()
	{
		SetAttribute();
	}

	public CustomCommander(CustomCommander commander)
	{
		id = commander.id;
		figure = commander.figure;
		name = commander.name;
		info = commander.info;
		personality = commander.personality;
		levelUpType = commander.levelUpType;
		military = commander.military;
		intellect = commander.intellect;
		admin = commander.admin;
		talent = commander.talent;
		strategy = commander.strategy;
		tactics = commander.tactics;
		flagUnit = commander.flagUnit;
		stratgeySpeeking = commander.stratgeySpeeking;
		tacticsSpeaking = commander.tacticsSpeaking;
		faveourUnitFirst = commander.faveourUnitFirst;
		faveourUnitSecond = commander.faveourUnitSecond;
	}

	/// <summary>
	/// Prestige a faction needs to take this commander in.
	/// </summary>
	public int NeedPrestige
	{
		get
		{
			return (military + intellect + admin) * 2;
		}
	}

	/// <summary>
	/// The 14 unit types the commander recruits, the favourite first, then turn about.
	/// </summary>
	public int[] FavourUnits()
	{
		int[] units = new int[14];
		for (int i = 0; i < 14; i++)
		{
			units[i] = i % 2 == 0 ? faveourUnitFirst : faveourUnitSecond;
		}
		return units;
	}

	/// <summary>
	/// Rolls military, intellect and admin after the level-up type:
	/// 1 balanced, 2 military first, 3 intellect first, 4 admin first.
	/// </summary>
	public void SetAttribute()
	{
		switch (levelUpType)
		{
			case 2:
				military = Random.Range(65, 86);
				intellect = Random.Range(45, 61);
				admin = Random.Range(30, 46);
				break;
			case 3:
				military = Random.Range(45, 61);
				intellect = Random.Range(65, 86);
				admin = Random.Range(30, 46);
				break;
			case 4:
				military = Random.Range(30, 46);
				intellect = Random.Range(45, 61);
				admin = Random.Range(65, 86);
				break;
			default:
				military = Random.Range(48, 66);
				intellect = Random.Range(48, 66);
				admin = Random.Range(48, 66);
				break;
		}
	}
}
