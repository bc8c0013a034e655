/*
 * Planet choice button that shows the select sprite while hovered or selected; on exit it returns
 * to the stored selection. planetId is public and isn't set here.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomPlanetButton : BaseButton
{
    public Image image;
    public Sprite normalImage;
    public Sprite selectImage;

    bool isSelect = false;

    public int planetId;    

    public void Select(bool s)
    {
        isSelect = s;
        CheckSelect();
    }

    void CheckSelect()
    {
        if(isSelect)
        {
            image.sprite = selectImage;
        }
        else
        {
            image.sprite = normalImage;
        }
    }

    public override void ExitDo()
    {
        base.ExitDo();

        CheckSelect();
    }

    public override void EnterDo()
    {
        base.EnterDo();

        image.sprite = selectImage;
    }
}
