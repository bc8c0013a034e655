/*
 * Data record for one dialogue entry; nextId refers to a following entry.
 */
using UnityEngine;
public class Dialogue
{
    public int id;
    public int speaker;
    public int dialogue;
    public int nextId;
    public int type;
	public int[] roomData = new int[6];
}
