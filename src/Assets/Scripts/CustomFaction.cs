using UnityEngine;

/// <summary>
/// A faction made in the scenario editor for one campaign (faction id 38..40).
/// leader is a custom commander slot (-1 = none); side, flag and policy are 1-based ids of
/// Data/custom_sides, custom_flags and custom_policies (0 = not chosen); prestige, gold, supply
/// and learningPoint are indexes 0..2 into the start options of StartSceneController.
/// </summary>
public class CustomFaction
{
	public int id;
	public string name = "";
	public int leader = -1;
	public string leaderTitle = "";
	public int side;
	public int flag;
	public int policy;
	public int planet;
	public int prestige;
	public int gold;
	public int supply;
	public int learningPoint;

	public CustomFaction()
	{
	}

	public CustomFaction(CustomFaction faction)
	{
		id = faction.id;
		name = faction.name;
		leader = faction.leader;
		leaderTitle = faction.leaderTitle;
		side = faction.side;
		flag = faction.flag;
		policy = faction.policy;
		planet = faction.planet;
		prestige = faction.prestige;
		gold = faction.gold;
		supply = faction.supply;
		learningPoint = faction.learningPoint;
	}
}
