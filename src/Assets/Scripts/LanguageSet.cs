using UnityEngine;

/// <summary>
/// The text ids of one screen's fixed messages (Data/messages), e.g. DataLoader.lsMain.messages[5].
/// </summary>
public class LanguageSet
{
	public int[] messages = new int[0];
}
