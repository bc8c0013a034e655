public static class GameConst
{
	/// <summary>
	/// ActiveCommander.status while a scenario is edited: 0 idle, otherwise the faction id
	/// (custom factions 38..40 are StartEditFaction1 + the edited order).
	/// </summary>
	public enum CCStatus
	{
		Idle = 0,
		StartEditFaction1 = 38
	}
}
