/// <summary>
/// Plain data record; a new one has id 0, and name, desc and info all set to 1.
/// </summary>
public class CollectionEvent
{
    public int id;
    public int name;
    public int desc;
    public int info;

    public CollectionEvent()
    {
        id = 0;
        name = 1;
        desc = 1;
        info = 1;
    }
}
