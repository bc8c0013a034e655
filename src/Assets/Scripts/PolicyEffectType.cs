/// <summary>
/// Policy effect types (Policy.effectType) named in code; the others are compared by number.
/// </summary>
public enum PolicyEffectType
{
	AutoKillArray = 152
}
