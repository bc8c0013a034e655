/*
 * Starting setup of one selectable faction: resources, unique units and initial planet ids.
 * GetCapital picks the planet with the highest feature-weighted production sum. If none scores
 * above 0, it falls back to GetGreatestPlanet, which picks by Planet.Value.
 */
using System.Collections.Generic;
using UnityEngine;
public class FactionSelect
{
	public int id = 0; 

	public int name = 0; //单词指针，帝国名=名+形容词

	public int info = 0;

	public int declaration = 0; //开局宣言

	public int factionSide = 0; //人王、宇宙、AI、异种族

	public int factionFlag = 0;

	public int colorStyle = 0; //界面色调预设
	public int leader = 0;
	public int prestige = 0;
	public int gold = 0;
	public int supply = 0;
	public int lifeGene = 0;
	public int essence = 0;
	public List<int> uniqueUnits = new List<int>();
	public int commanders = 0; //最多14个名将，按国家来排，不存在是0
	public List<int> planets = new List<int>(); //初始拥有的星球
	public int GetGreatestPlanet()
    {
		int planet = 0;
		int val = 0;
		for(int i = 0; i < planets.Count; i ++)
        {
			Planet p = Informations.Instance.GetPlanet(planets[i]);
			
			
			// The strict comparison keeps the earliest planet among ties. Returns 0 for an empty
			// list or when no value exceeds 0.
			if (val < p.Value)
			{
				val = p.Value;
				planet = planets[i];
            }
				
        }
		return planet;
    }
	public int GetCapital()
    {
		int planet = 0;
		int val = 0;
		// Iterates backward with a strict comparison, so on ties the later list entry wins.
		for (int i = (planets.Count - 1); i >= 0; --i)
		{
			Planet p = Informations.Instance.GetPlanet(planets[i]);

			// Features 12 through 20 each add a fixed bonus; for example, production 200 with
			// feature 16 scores 260.
			int point = p.ArmProductionMax + p.ShipProductionMax;
			double mult = 1;
			if (p.feature == 12)
			{
				mult = mult + 0.3;
			}
			if (p.feature == 13)
			{
				mult = mult + 0.05;
			}
			if (p.feature == 14)
			{
				mult = mult + 0.05;
			}
			if (p.feature == 15)
			{
				mult = mult + 0.1;
			}
			if (p.feature == 16)
			{
				mult = mult + 0.3;
			}
			if (p.feature == 17)
			{
				mult = mult + 0.1;
			}
			if (p.feature == 18)
			{
				mult = mult + 0.15;
			}
			if (p.feature == 19)
			{
				mult = mult + 0.1;
			}
			if (p.feature == 20)
            {
				mult = mult + 0.1;
            }
			point = (int)(point * mult);
			if (val < point)
			{
				val = point;
				planet = p.id;
			}
		}
		if(planet == 0)
        {
			planet = GetGreatestPlanet();
        }
		return planet;
    }
}
