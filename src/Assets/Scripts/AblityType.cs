/// <summary>
/// Ability ids (UnitTypeData.ablitys) that give a troop an extra action button in battle: the ids that
/// BattlePlayerTroopControlState and the AI look for (dive 1, supply 2, repair 3, radar 7, focus 8, ...).
/// </summary>
public enum AblityType
{
	Attack = 1,
	Energize = 2,
	StrKill = 3,
	SweepAttack = 7,
	StrKillYH = 8,
	JqfAttack = 14,
	LianNu = 16,
	StrTCLH = 19,
	JqfDLL = 21,
	JqfGH = 22,
	JqfCLLL = 24,
	JqfZZAOT = 30,
	JqfZYYB = 32,
	JqfCLLY = 33
}
