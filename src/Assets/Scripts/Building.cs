/*
 * Plain data record for one building type: integer references for name, info, icon and picture,
 * plus build cost, upgrade and removal values, resistances and monthly effects. Most per-month
 * effects are three-element arrays, while prestigeMonthly and nationOppositionMonthly are single
 * values.
 */
using UnityEngine;
public class Building
{
	public int id = 0;
	public int name;
	public int info;
	public int icon;
	public int picture;
	public int buildingType;//建筑类型决定用哪幅图
	public int unit;
	public int factionSide;
	public int limit;
	public bool isNeedAilen = false;
	public int buildGold;
	public int upgrade1;
	public int upgrade2;
	public int remove;
	public int assaultResist;
	public int bombingResist;
	/// <summary>
	/// Each of these arrays is allocated with exactly three slots, so any index used on them must
	/// stay within 0 to 2.
	/// </summary>
	public int[] defenseMax = new int[3];
	public int[] defenseMonthly = new int[3];
	public int[] growthMonthly = new int[3];
	public int[] oppositionMonthly = new int[3];
	public int[] goldMonthly = new int[3];
	public int[] supplyMonthly = new int[3];
	public int[] learningMonthly = new int[3];
	public int[] alienMonthly = new int[3];
	public int[] shipProductivity = new int[3];
	public int[] armProductivity = new int[3];
	public int[] tradeMonthly = new int[3];
	public int[] recruitCheaper = new int[3];
	public int prestigeMonthly = 0;
	public int nationOppositionMonthly = 0;
	public int[] vaules = new int[3];
	public int suggestWeight = 0;
	public int suggestNumber = 0;
}
