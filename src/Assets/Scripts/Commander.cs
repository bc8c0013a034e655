/*
 * Holds one commander's base attributes and progression state, and derives effective stats from
 * the imperial rank table. Experience comes in through GetCommanderExp, scaled by faction policies
 * and skill 41. CommanderLevelUp or SetStar then turns accumulated exp into stars using
 * Informations.commanderStarTable, and each star adds random and levelUpType-based points to
 * military, intellect and admin, capped at 99. Military, Intellect, Admin and FleetLimit add the
 * bonuses of the rank this commander's id holds in imperialRanks, if any.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 该类保存所有的长官基本信息
/// </summary>
public class Commander
{
	/// <summary>
	/// 长官个体的ID
	/// </summary>
	public int id;
	/// <summary>
	/// 长官名称
	/// </summary>
	public int name;
	/// <summary>
	/// 长官简介
	/// </summary>
	public int info;
	/// <summary>
	/// 战场立绘
	/// </summary>
	public int portrait;
	/// <summary>
	/// 详情立绘
	/// </summary>
	public int npc;
	/// <summary>
	/// 长官种族
	/// </summary>
	public int species;
	/// <summary>
	/// 长官性格
	/// </summary>
	public int personality;
	/// <summary>
	/// 长官获得必要声威
	/// </summary>
	public int needPrestige;
	/// <summary>
	/// 长官军事才能的初始值
	/// </summary>
	public int military;
	/// <summary>
	/// 长官智力才能的初始值
	/// </summary>
	public int intellect;
	/// <summary>
	/// 长官管理才能的初始值
	/// </summary>
	public int admin;
	/// <summary>
	/// 长官天赋
	/// </summary>
	public int talent;
	/// <summary>
	/// 长官被动技能ID
	/// </summary>
	public int strategy;
	/// <summary>
	/// 长官战术ID
	/// </summary>
	public int tactics;
	/// <summary>
	/// 长官升级悬赏类型0为军智管均衡1为军智倾向2为军管倾向3为智军倾向4为智管倾向5为管智倾向
	/// </summary>
	public int levelUpType;
	/// <summary>
	/// 长官是否有后代，0为无后代，1为有后代（天然孕育），2为人造人
	/// </summary>
	public int breeding;
	/// <summary>
	/// 长官的专属舰，异族默认为0
	/// </summary>
	public int flagUnit;
	/// <summary>
	/// 长官偏好舰船，0是驱逐1是轻巡2是重巡3是战列4是航母5是补给
	/// </summary>
	public int mostFaveourUnit;
	public int[] skills = new int[6];//长官战棋所用的高级技能，芯片技能
	public int[] favourUnits = new int[14];
	public int star = 1;
	public int strategySpeeking = 0;
	public int tacticsSpeaking = 0;
	public int exp = 0;

	public int NextExp {
        get
        {
			int next = 0;
            // commanderStarTable[star] is the exp needed for the next star. The result is the
            // remaining exp, floored at 0, and it is 0 at star 10 or above; for example, a table
            // value of 300 with exp 250 gives 50.
            if (star<10)
            {
				next = Informations.commanderStarTable[star] - exp;
				if (next <0)
				{
					next = 0;
				}
			}
			

			return next;
		}
    }

	/// <summary>
	/// 获得长官与玩家性格的差异值（0～50）玩家上长官下
	/// </summary>
	/// <returns></returns>
	public int PersonalityDValue(int commanderId)
	{
		int playerPersonality = Informations.Instance.GetCommander(commanderId).personality;
		int personalityDValue = Mathf.Abs(personality - playerPersonality);
		// Personality wraps around at 100: values 10 and 90 differ by 80, which folds to 20.
		// Results therefore stay in 0 to 50 when both values lie in 0 to 100.
		if (personalityDValue > 50)
		{
			personalityDValue = 100 - personalityDValue;
		}
		return personalityDValue;
	}

	public void GetCommanderExp(int add)
    {
		int extra = add;
		double exrate = 1;
		// If Faction finds no fleet for this commander it returns 0, and the policies of faction 0
		// are used.
		List<Policy> policys = Informations.Instance.GetFaction(Faction).GetAvailablePolicys();
		if (policys.Count > 0)
		{
			for (int i = policys.Count - 1; i >= 0; --i)
			{
				// Every available policy with effectType 124 adds parameter1 percent. For example,
				// policies of 10 and 5 plus skill 41 give a rate of 1.35, so adding 100 exp adds
				// 135, truncated toward zero.
				if (policys[i].effectType == 124)
				{
					exrate = exrate + 0.01 * policys[i].parameter1;
				}
			}
		}
		if (SkillsContain(41))
		{
			exrate = exrate + 0.2;

		}

		exp = exp + (int)(extra * exrate);
    }

	int Faction
	{
		get 
		{
			int f = 0;
			// Searches factions from the highest index down to 1 and never checks index 0. The
			// inner break only leaves the fleet loop, so the f > 0 check ends the outer loop.
			// Returns 0 when no fleet matches.
			for (int i = Informations.factionNum - 1; i > 0; i--)
			{
				Faction faction = Informations.Instance.GetFaction(i);
				if (faction.fleets.Count > 0)
				{
					foreach (Fleet fl in faction.fleets)
					{
						if (fl.commander == id)
						{
							f = i;
							break;
						}
					}
				}
				if (f > 0)
				{
					break;
				}
			}
			return f;
		}
	}

	public void SetStar(int targetStar)
    {
		// Outside 1 to 10 the exp is left unchanged. Stars are only ever raised, so a target below
		// the current star just resets exp. With an increasing table, targetStar 3 sets exp to
		// table[2] and raises star from 1 to 3.
		if (targetStar > 0 && targetStar <= 10)
		{
			exp = Informations.commanderStarTable[targetStar - 1];

		}
		while (star < 10 && exp >= Informations.commanderStarTable[star])
		{
			AIGetLevelUp();
		}
	}

	public void AIGetLevelUp()
    {
		star++;
		
		// Integer Random.Range excludes its maximum, and the division runs before rounding, so a
		// stat of 85 gives 0 or 1 (85/40 = 2). Military and Intellect include the rank bonus here,
		// while admin is the base value.
		int sumM = UnityEngine.Random.Range(0, Mathf.RoundToInt(Military / 40));
		int sumI = UnityEngine.Random.Range(0, Mathf.RoundToInt(Intellect / 40));
		int sumA = UnityEngine.Random.Range(0, Mathf.RoundToInt(admin / 40));
		// A levelUpType outside 0 to 5 adds no fixed points.
		switch (levelUpType)
		{
			case 0:
				sumM += 5;
				sumI += 5;
				sumA += 5;
				break;
			case 1:
				sumM += 3;
				sumI += 3;
				sumA += 3;
				break;
			case 2:
				sumM += 4;
				sumI += 3;
				sumA += 2;
				break;
			case 3:
				sumM += 3;
				sumI += 4;
				sumA += 2;
				break;
			case 4:
				sumM += 2;
				sumI += 3;
				sumA += 4;
				break;
			case 5:
				sumM += 2;
				sumI += 2;
				sumA += 2;
				break;
		}
		military = Mathf.Clamp(military + sumM, 0, 99);
		intellect = Mathf.Clamp(intellect + sumI, 0, 99);
		admin = Mathf.Clamp(admin + sumA, 0, 99);
		// Species 3 and above gain 2 breeding per star.
		if (species >= 3)
		{
			breeding = breeding + 2;
		}
	}

    /// <summary>
    /// 检测是否达到升级条件，
    /// </summary>
    public CommanderLevelUpReport CommanderLevelUp()
    {
		// Advances at most one star per call, so callers repeat the call to catch up. Returns null
		// at star 10 or when exp is short of the next threshold.
		if (star < 10 && exp >= Informations.commanderStarTable[star])
		{
			star++;
			CommanderLevelUpReport clur = new CommanderLevelUpReport();
			clur.commanderId = id;
			// Old values are read after star++ but before the stats change, and they include rank
			// bonuses.
			clur.oldMilitary = Military;
			clur.oldIntellect = Intellect;
			clur.oldAdmin = Admin;
			clur.oldBreeding = breeding;
			int sumM = UnityEngine.Random.Range(0, Mathf.RoundToInt(military / 40));
			int sumI = UnityEngine.Random.Range(0, Mathf.RoundToInt(intellect / 40));
			int sumA = UnityEngine.Random.Range(0, Mathf.RoundToInt(admin / 40));
			switch (levelUpType)
			{
				case 0:
					sumM += 5;
					sumI += 5;
					sumA += 5;
					break;
				case 1:
					sumM += 3;
					sumI += 3;
					sumA += 3;
					break;
				case 2:
					sumM += 4;
					sumI += 3;
					sumA += 2;
					break;
				case 3:
					sumM += 3;
					sumI += 4;
					sumA += 2;
					break;
				case 4:
					sumM += 2;
					sumI += 3;
					sumA += 4;
					break;
				case 5:
					sumM += 2;
					sumI += 2;
					sumA += 2;
					break;
			}
			if (species >= 3)
			{
				breeding = breeding + 2;
			}
			military = Mathf.Clamp(military + sumM, 0, 99);
			intellect = Mathf.Clamp(intellect + sumI, 0, 99);
			admin = Mathf.Clamp(admin + sumA, 0, 99);
			return clur;
			
		}
		return null;
    }

	public bool SkillsContain(int skill)
	{
		bool contain = false;
		// Checks all six slots; asking for 0 matches any slot that holds 0.
		for(int i = 0; i < 6; i++)
		{
			if(skills[i] == skill)
            {
				return true;
            }
		}
		return contain;
	}

	public int FleetLimit
	{
        get
        {
			int limit = 10;
			if (GetRank() >= 0)
			{
				Rank rank = Informations.Instance.GetRank(GetRank());
				limit = limit + rank.fleetLimit;
			}
			// Talent 69 sets the limit to exactly 15, replacing the base and the rank bonus rather
			// than adding to them.
			if (talent == 69)
				//长官天赋区分特化
			{
				limit = 15;
            }
				
			return limit;
        }
    }

	public int Military {
        get
        {
			int m = military;
			if (GetRank() >= 0)
			{
				Rank rank = Informations.Instance.GetRank(GetRank());
				m = m + rank.military;
            }
			return m;
		}
	} 
	public int Intellect {
		get
		{
			int i = intellect;
			if (GetRank() >= 0)
			{
				Rank rank = Informations.Instance.GetRank(GetRank());
				i = i + rank.intellect;
			}
			return i;
		}
	}
	public int Admin {
		get
		{
			int a = admin;
			if (GetRank() >= 0)
			{
				Rank rank = Informations.Instance.GetRank(GetRank());
				a = a + rank.admin;
			}
			return a;
		}
	}

	public int GetRank()
	{
		int rank = -1;
		// This id's position in imperialRanks is its rank index. The result is -1 when the id is
		// absent, which the stat getters treat as no bonus.
		for(int i = 0; i < Informations.rankNum; i++)
		{
			if (Informations.Instance.imperialRanks[i] == id)
			{
				rank = i;
				break;
			}
		}
		return rank;
	}

	public List<int> GetSoltChips()
	{
		List<int> chips = new List<int>(); ;
		// Keeps slot order and skips slots at 0 or below.
		for (int i = 0; i < 6; i++)
		{
			if(skills[i] > 0)
            {
				chips.Add(skills[i]);
            }
		}
		return chips;		
	}

}

/// <summary>
/// Filled by CommanderLevelUp with the values from before the stat increase.
/// </summary>
public class CommanderLevelUpReport
{
	public int commanderId;
	public int oldMilitary;
	public int oldIntellect;
	public int oldAdmin;
	public int oldBreeding;
}
