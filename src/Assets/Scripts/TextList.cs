/*
 * Keeps name/info pairs in the order added; Clear empties the same list for reuse.
 */
using System.Collections.Generic;

// Name/value lines for a TextListTip.
public class TextList
{
	public List<TextTeam> list = new List<TextTeam>();

	public void Add(string name, string info)
	{
		list.Add(new TextTeam(name, info));
	}

	public void Clear()
	{
		list.Clear();
	}
}
