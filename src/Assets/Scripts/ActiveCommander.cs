/// <summary>
/// Holds a commander id plus an activation flag and status, both starting cleared.
/// </summary>
public class ActiveCommander
{
    public int ccId;
    public bool isActived;
    public int status;

    public ActiveCommander(int from)
    {
        ccId = from;
        isActived = false;
        status = 0;
    }
}
