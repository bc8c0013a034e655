/// <summary>
/// The four sides of a battle (the index of BattleController.sideDamage) and None (no side).
/// </summary>
public enum Sides
{
	Player = 0,
	PlayerAid = 1,
	Enemy = 2,
	EnemyAid = 3,
	None = 4
}
