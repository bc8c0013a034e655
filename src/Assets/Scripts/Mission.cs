/*
 * Holds a mission's settings as integers; the constructor assigns nothing, so every field stays 0
 * until set from outside.
 */
using UnityEngine;

public class Mission {

	public int id;
	public int missionName;
	public int needMission;
	public int needMissionResult;
	public int target;
	public int detail;
	public int targetCount;
	public int targetCount2;
	public int monthLimit;
	public int successType;
	public int successCount;
	public int failType;
	public int failCount;
	public int acceptDialogue;
	public int successDialogue;
	public int failDialogue;
	public int isEnding;

	public Mission(){
		
	}

}
