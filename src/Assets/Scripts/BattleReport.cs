using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle log of all battles in former TBS mode.
/// </summary>
public class BattleReport
{
    public Fleet attackFleet;

    public Fleet defenceFleet;

    public Fleet attackAidFleet;

    public Fleet defenceAidFleet;

    public int planetId;

    public int result;

    public int noPlanetFleetType;

    /// <summary>
    /// Starts with four entries; any index outside 0 to 3 throws.
    /// </summary>
    public int[] fleetKillPower = new int[4];

}  
