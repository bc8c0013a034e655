/// <summary>
/// The kind of hover tip a HoverTipController shows (None: no tip).
/// </summary>
public enum TipType
{
	None,
	Help,
	Talent,
	Strategy,
	Tactics,
	Skill,
	UnitType,
	Weapon,
	Shield,
	Ablity,
	Status,
	Effect,
	Faction,
	UnitData,
	UnitWeapon,
	UnitShield,
	UnitAblity,
	Building,
	Rank,
	TroopShield,
	TextList
}
