using UnityEngine;

/// <summary>
/// Map tile save data in Former TBS mode.
/// </summary>
public class MapTile {

    //是否海岛
    public bool isReef;

    public Point point = new Point(-1, -1);

    //预留轨道
    public bool orbit;

    //建筑类型
    public int building;

    //驻军
    public Troop troop;

    //护盾值
    public float cover;

    //能量恢复量
    public float energyRecover;

    //舰船能量恢复
    public float ShipPowerRecover;

    //机甲能量恢复
    public float ArmPowerRecover;

    public bool discover;

    public bool enemyDiscover;
}
