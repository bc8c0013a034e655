/*
 * A plain button that swaps to downImage while pressed and back to normalImage on release, while
 * the inherited able flag is set. Click plays a 0.2 second press through a coroutine. Enable
 * resets the sprite and tints the image white or grey 127 at alpha 220.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NumberButton : BaseButton
{
    public Image image;

    public Sprite normalImage;
    public Sprite downImage;

    public override void LongPressDo()
    {
        base.LongPressDo();
        PressDownDo();
    }
    public override void PressDownDo()
    {
        base.PressDownDo();
        if (able)
        {
            image.sprite = downImage;
        }
    }
    public override void PressUpDo()
    {
        base.PressUpDo();
        if (able)
        {
            image.sprite = normalImage;
        }
    }

    public override void Enable(bool data)
    {
        base.Enable(data);
        image.sprite = normalImage;
        // The tint follows able as it stands after base.Enable has run.
        if (able)
        {
            image.color = new Color32(255, 255, 255, 220);
        }
        else
        {
            image.color = new Color32(127, 127, 127, 220);
        }
    }

    public override void Click()
    {
        if (able)
        {
            base.Click();
            StartCoroutine(ClickShow());
        }
    }
    IEnumerator ClickShow()
    {
        PressDownDo();
        yield return new WaitForSeconds(0.2f);
        PressUpDo();
    }
}
