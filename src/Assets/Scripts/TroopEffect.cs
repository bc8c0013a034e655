/*
 * Pairs a unit effect, fetched by its number from Informations, with a count of turns kept in
 * time.
 */
using UnityEngine;

/// <summary>
/// 部队效果
/// </summary>
public class TroopEffect {
    public const int PhaseShield = 9;
    public UnitEffect effect;

    //回合数
    public int time;
    public TroopEffect(int unitEffect,int during)
    {
        effect = Informations.Instance.GetUnitEffect(unitEffect);
        time = during;
    }
}
