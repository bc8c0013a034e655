/*
 * Per-model anchor data for attack animations, with one value per facing (S, E, N, W). It covers
 * effect positions for two weapon slots, hurt points, combat distances and shield points.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using IL.TarodevController;

public class TroopAnimPoint
{
    /// <summary>
    /// IBigCombatWeapon and IRamShow read only index 0 of these lists.
    /// </summary>
    public List<Vector3> weapon1PointS;
    public List<Vector3> weapon1PointE;
    public List<Vector3> weapon1PointN;
    public List<Vector3> weapon1PointW;
    public List<Vector3> weapon2PointS;
    public List<Vector3> weapon2PointE;
    public List<Vector3> weapon2PointN;
    public List<Vector3> weapon2PointW;

    public List<Vector3> hurtPointS;
    public List<Vector3> hurtPointE;
    public List<Vector3> hurtPointN;
    public List<Vector3> hurtPointW;

    public Vector3 combatDistanceS;
    public Vector3 combatDistanceE;
    public Vector3 combatDistanceN;
    public Vector3 combatDistanceW;

    public Vector3 shieldPointS;
    public Vector3 shieldPointE;
    public Vector3 shieldPointN;
    public Vector3 shieldPointW;
}
