using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A policy tree a custom faction can take (Data/custom_policies), with the unique units shown for it.
/// </summary>
public class CustomPolicy
{
	public int name;
	public int policy;
	public List<int> uniqueUnits = new List<int>();
}
