/*
 * Holds a lane id and two planet ids, all left at 0 by the constructor.
 */
using UnityEngine;

public class Lane {

	public int id;
	public int planet1;
	public int planet2;

	public Lane(){
		
	}

}
