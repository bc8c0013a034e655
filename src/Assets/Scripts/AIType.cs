/// <summary>
/// How a computer-led side plays a battle.
/// </summary>
public enum AIType
{
	None,
	NormalAttack,
	ActiveDefence,
	NormalDefence
}
