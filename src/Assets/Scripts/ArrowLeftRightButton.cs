/*
 * Gives an arrow button sprite feedback only. Pressing, long-pressing or hovering shows the down
 * sprite, and releasing or leaving shows the normal sprite. BaseButton supplies the pointer
 * events, and the able flag set through Enable blocks every sprite swap while the button is off.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ArrowLeftRightButton : BaseButton {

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
    public override void ExitDo()
    {
        if (able)
        {
            image.sprite = normalImage;
        }
        base.ExitDo();
    }
    public override void EnterDo()
    {
        if (able)
        {
            image.sprite = downImage;
        }
        base.EnterDo();
    }
    /// <summary>
    /// Disabling greys the image to 127 at alpha 220 and resets the sprite, which clears any down
    /// look left from a press.
    /// </summary>
    public override void Enable(bool data)
    {
        base.Enable(data);
        if (data)
        {
            image.color = new Color32(255, 255, 255, 220);
            image.sprite = normalImage;
        }
        else
        {
            image.color = new Color32(127, 127, 127, 220);
            image.sprite = normalImage;
        }
    }
    /// <summary>
    /// Runs the visual click only when enabled: down sprite, then normal sprite after 0.2 seconds.
    /// </summary>
    public override void Click()
    {
        if (able)
        {
            StartCoroutine(ClickShow());
            base.Click();
        }
    }
    IEnumerator ClickShow()
    {
        PressDownDo();
        yield return new WaitForSeconds(0.2f);
        PressUpDo();
    }    
} 
