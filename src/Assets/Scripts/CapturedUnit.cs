/*
 * Wraps a unit type id and its experience. Level and supply are derived from that type's data,
 * with supply growing 20% per level, so 100 at level 3 gives 160.
 */
using UnityEngine;

public class CapturedUnit
{
	
	public int id; //5位代码ABCXX，1234为战舰类型，X为流水作号。A繁殖母舰、支援、扩张舰、工作舰，B战列舰、巡洋舰、驱逐舰、空母舰，C炮台；空母舰为110+，战列舰为130+，巡洋舰为150+，驱逐舰170+，扩张工作支援舰为190+，炮台为210+；0神州-天晨级、1共和-光芒级、2高卢-勇气级、3京唐-飞天级、4东域一期-龙羽级、5东域二期-龙羽级、6东欧-英雄级,7自由阵线-汤姆斯级、8东欧自由镇南-REX级、EXT外星舰
									
	public int exp;
	
	public CapturedUnit(int i,int e) 
      {
		id = i;
		exp = e;
      }
	public int GetLevel()
	{
		UnitTypeData unitdata = Informations.Instance.GetUnitTypeData(id);
		int level = 0;
		// The highest threshold met wins, and meeting none gives 0.
		for(int i = 5;i>=0;i--)
		{
			if(exp>=unitdata.UnitExpTable[i])
			{
				level = i+1;
				break;
			}
		}
		return level;
	}
		public int GetSupply()
	{
		return (int)(Informations.Instance.GetUnitTypeData(id).disbandSupply*(1+GetLevel()*0.2));
	}
	

}
