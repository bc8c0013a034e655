/// <summary>
/// Ability ids (UnitTypeData.ablitys) that give a troop an extra action button in battle.
/// They follow the ability ids that the battle code tests by number (1..34).
/// </summary>
public enum AblityType
{
	Attack = 35,
	Energize = 36,
	StrKill = 37,
	SweepAttack = 38,
	StrKillYH = 39,
	JqfAttack = 40,
	LianNu = 41,
	StrTCLH = 42,
	JqfDLL = 43,
	JqfGH = 44,
	JqfCLLL = 45,
	JqfZZAOT = 46,
	JqfZYYB = 47,
	JqfCLLY = 48
}
