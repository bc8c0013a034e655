using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A faction side a custom faction can take (Data/custom_sides): what the faction is built from.
/// </summary>
public class CustomSide
{
	public int name;
	public int selectText;
	public int side;
	public int roomStyle;
	public int fleetModel;
	public int baseFort;
	public List<int> baseUnits = new List<int>();
	public int officer;
}
