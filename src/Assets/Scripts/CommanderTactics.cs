using UnityEngine;
public class CommanderTactics
{
	/// <summary>
	/// 战术的ID
	/// </summary>
	public int id;
	/// <summary>
	/// 对应的纯文本文件中保存的战术的名字
	/// </summary>
	public int name;
	/// <summary>
	/// 对应的纯文本文件中保存的战术的简述
	/// </summary>
	public int info;
	public CommanderTactics()
	{
		id = 1;
		name = 1;
		info = 1;
	}
}
