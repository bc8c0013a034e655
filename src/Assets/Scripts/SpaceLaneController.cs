/*
 * Applies one side value to every lane in the list through SpaceLane.SetSprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpaceLaneController
{
    public List<SpaceLane> lanes;

    public void SetLanes(int side)
    {
        foreach (SpaceLane s in lanes)
        {
            s.SetSprite(side);
        }
    }
}
