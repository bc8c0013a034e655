/*
 * Pairs an id with a month, both set by the constructor from p1 and p2.
 */
using UnityEngine;
public class Rogue
{
	public int id;
	public int month;

	public Rogue(int p1 ,int p2)
	{
		id= p1;
		month = p2;
	}
}
