/// <summary>
/// Plain data record; a new one has id 0, unit 1, need 0, needFaction 1, color 0 and commander 0.
/// </summary>
public class CollectionUnit
{
    public int id;
    public int unit;
    public int need;
    public int needFaction; //需要派系ID
    public int color; //图鉴会用到:总阵亡图(0)、非总阵亡图(1)
    public int commander; //需要的指挥官

    public CollectionUnit()
    {
        id = 0;
        unit = 1;
        need = 0;
        needFaction = 1;
        color = 0;
        commander = 0;
    }
}
