/*
 * Swaps the frame between normalImage and selectImage. Select stores the state, hover shows
 * selectImage, and leaving restores the stored state through CheckSelect.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectFrameButton : BaseButton
{
    public Image image;

    public Sprite normalImage;
    public Sprite selectImage;

    private bool isSelect = false;

    public void Select(bool s)
    {
        isSelect = s;
        CheckSelect();
    }

    private void CheckSelect()
    {
        if (isSelect)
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
