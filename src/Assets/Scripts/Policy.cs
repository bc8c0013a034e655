using UnityEngine;
using Rewired;
public class Policy
{
    public int id;                          // id
    public int name;                        // jméno
    public int icon;                        // icon
    public int needTime;                    // potřebný čas
    public int costType;                    // technologie xls->Tech
    public int cost;                        // cena pro start vývoje
    public Point pos;                       // pozice v Tech treee
    /// <summary>
    /// UnitTypeData matches effectType codes; parameter1 is then read as a percentage, or as a unit
    /// type with parameter2 as the percentage.
    /// </summary>
    public int effectType;
    public int parameter1;
    public int parameter2;
}
