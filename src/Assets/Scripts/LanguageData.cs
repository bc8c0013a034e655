/// <summary>
/// One text in the four languages of the game.
/// </summary>
public class LanguageData
{
    public string EN;
    public string CN;
    public string TC;
    public string JP;
}
