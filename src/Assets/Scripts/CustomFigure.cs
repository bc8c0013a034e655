using UnityEngine;

/// <summary>
/// A portrait a custom commander can take (Data/custom_figures). historyCoId > 0 is the commander the portrait belongs to.
/// </summary>
public class CustomFigure
{
	public int id;
	public int portrait;
	public int model;
	public int sex;
	public int historyCoId;
	public int faveourUnitFirst;
	public int faveourUnitSecond;
}
