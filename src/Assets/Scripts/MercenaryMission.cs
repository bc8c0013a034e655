/*
 * Holds a mercenary mission's terms as integers, either all zero or copied from an array.
 */
using UnityEngine;

public class MercenaryMission {

	public int planetId;
	public int fromFaction;
	public int timelimit;
	public int payment;
	public int paymentType;
	public int success;
	public int failure;

	public MercenaryMission(){
		planetId = 0;
		fromFaction = 0;
		timelimit = 0;
		payment = 0;
		paymentType = 0;
		success = 0;
		failure = 0;
	}

	/// <summary>
	/// Reads data[0] to data[6] into the fields in declared order, so the array needs at least
	/// seven entries.
	/// </summary>
	public MercenaryMission(int[] data){
		planetId = data [0];
		fromFaction = data [1];
		timelimit = data [2];
		payment = data [3];
		paymentType = data [4];
		success = data [5];
		failure = data [6];
	}

}
