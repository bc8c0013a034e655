/*
 * Sets the lane's sprite: side 1 shows the friend sprite, and any other value shows the normal
 * one.
 */
using UnityEngine;

public class SpaceLane : MonoBehaviour
{
    public SpriteRenderer sr;
    public Sprite friend;
    public Sprite normal;

    public void SetSprite(int side)
    {
        if (side == 1)
        {
            sr.sprite = friend;
        }
        else
        {
            sr.sprite = normal;
        }
    }
}
