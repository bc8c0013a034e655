/*
 * Turns the starFalsh object on or off from the flag passed to ShowLevelUp.
 */
using UnityEngine;

public class StarController : MonoBehaviour
{
    public GameObject starFalsh;

    public void ShowLevelUp(bool s)
    {
        this.starFalsh.SetActive(s);
    }
}
