using UnityEngine;
public class ChipSkill
{
	/// <summary>
	/// 芯片物品ID
	/// </summary>
	public int id;
	/// <summary>
	/// 芯片物品名
	/// </summary>
	public int name;
	/// <summary>
	/// 芯片物品简介
	/// </summary>
	public int info;
	/// <summary>
	/// 芯片类型，0是立绘1是儿童立绘2是少年立绘3是少女立绘
	/// </summary>
	public int chipType;
	/// <summary>
	/// 拆卸率，提供给外部接口使用该值
	/// </summary>
	public int retrieve;
	public ChipSkill()
	{
		id = 1;
		name = 1;
		info = 1;
		chipType = 1;
		retrieve = 50;
	}
}
