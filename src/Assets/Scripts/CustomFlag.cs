using UnityEngine;

/// <summary>
/// A flag a custom faction can take (Data/custom_flags): the flag picture and the colour style of its ships.
/// </summary>
public class CustomFlag
{
	public int flag;
	public int color;
}
