/*
 * Shows a level badge by picking sprite num-1 from levelSprites for levels 1 to 6, and hides the
 * image otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitLevelController : MonoBehaviour
{
    public Image levelPic;
    public Sprite[] levelSprites;

    public void ShowLevel(int num)
    {
        if(num > 6 || num < 1)
        {
            levelPic.gameObject.SetActive(false);
            return;
        }
        levelPic.gameObject.SetActive(true);
        levelPic.sprite = levelSprites[num-1];
    }
}
