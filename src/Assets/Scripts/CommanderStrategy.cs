using UnityEngine;
/// <summary>
/// 长官军略，0为自己1为全军2为友军1，3为友军2，4为友军3，5为友军4
/// </summary>
public class CommanderStrategy
{
	/// <summary>
	/// 军略的ID
	/// </summary>
	public int id;
	/// <summary>
	/// 军略的名字
	/// </summary>
	public int name;
	/// <summary>
	/// 军略的简述
	/// </summary>
	public int info;
	/// <summary>
	/// 军略目标类型，0为自己1为全军2为友军1，3为友军2，4为友军3，5为友军4
	/// </summary>
	public int targetType;
	/// <summary>
	/// 获得军略的范围，我们不做，默认为0
	/// </summary>
	public int range;
	/// <summary>
	/// 是否为主动军略
	/// </summary>
	public bool act;

	public CommanderStrategy()
	{
		id = 1;
		name = 1;
		info = 1;
		targetType = 0;
		range = 0;
		act = true;
	}
}
