using UnityEngine;

public class CommanderTalent
{
	/// <summary>
	/// 天赋的ID
	/// </summary>
	public int id;
	/// <summary>
	/// 对应的纯文本文件中保存的天赋的名字
	/// </summary>
	public int name;
	/// <summary>
	/// 对应的纯文本文件中保存的天赋的简述
	/// </summary>
	public int info;
	public CommanderTalent()
	{
		id = 1;
		name = 1;
		info = 1;
	}
}
