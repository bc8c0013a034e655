/*
 * Holds a status record's id, name and info, each starting at 1.
 */
using UnityEngine;

public class FleetStatus {

	public int id;
	public int name;
	public int info;

	public FleetStatus(){
		id = 1;
		name = 1;
		info = 1;
	}

}
