/// <summary>
/// Indexes of Controller.historyEvents named in code.
/// </summary>
public static class HistoryEvents
{
	public const int StartBlackDragon = 16;
}
