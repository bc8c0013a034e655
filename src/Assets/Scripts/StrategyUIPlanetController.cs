/*
 * Swaps an Image's sprite to the colors entry chosen by index.
 */
using UnityEngine;
using UnityEngine.UI;

public class StrategyUIPlanetController : MonoBehaviour
{
    public Image sr;
    public Sprite[] colors;

    public void SetColor(int num)
    {
        sr.sprite = colors[num];
    }
}
