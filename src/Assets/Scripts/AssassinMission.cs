/*
 * Plain record of nine integer mission fields. The parameterless constructor zeroes them all, and
 * the array constructor copies them in declaration order.
 */
using UnityEngine;
public class AssassinMission
{
	public int targetFa = 0;
	public int targetCo = 0;
	public int targetRebel = 0;
	public int fromFaction = 0;
	public int timelimit = 0;
	public int payment = 0;
	public int paymentType = 0;
	public int success = 0;
	public int failure = 0;
	public AssassinMission()
	{
		targetFa = 0;
		targetCo = 0;
		targetRebel = 0;
		fromFaction = 0;
		timelimit = 0;
		payment = 0;
		paymentType = 0;
		success = 0;
		failure = 0;
	}
	/// <summary>
	/// Reads data[0] through data[8], so the array needs at least nine elements or an
	/// IndexOutOfRangeException is thrown.
	/// </summary>
	public AssassinMission(int[] data)
	{
		targetFa = data[0];
		targetCo = data[1];
		targetRebel = data[2];
		fromFaction = data[3];
		timelimit = data[4];
		payment = data[5];
		paymentType = data[6];
		success = data[7];
		failure = data[8];
	}
}
