/// <summary>
/// Plain data record; a new one has id 0, commander 1 and need 0.
/// </summary>
public class CollectionCommander
{
    public int id;
    public int commander;
    public int need;

    public CollectionCommander()
    {
        id = 0;
        commander = 1;
        need = 0;
    }
}
