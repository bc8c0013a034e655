/*
 * Text button that swaps text and outline colours to show its state. Pressed or hovered shows a
 * back panel with dark text and a light outline. Normal hides the panel and uses light text with a
 * dark outline.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TextOutlineButton : BaseButton
{
    public GameObject textBack;
    public Text menuText;
    public ToJOutline outline;

    /// <summary>
    /// A long press reuses the pressed look.
    /// </summary>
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
            textBack.SetActive(true);
            menuText.color = new Color32(30, 30, 30, 255);
            outline.effectColor = new Color32(254,254,254,255);
        }
    }

    public override void PressUpDo()
    {
        base.PressUpDo();
        if (able)
        {
            textBack.SetActive(false);
            menuText.color = new Color32(254, 254, 254, 255);
            outline.effectColor = new Color32(30, 30, 30, 255);
        }
    }

    /// <summary>
    /// Unlike the other handlers, this runs without checking able, so leaving always paints the
    /// enabled normal colours.
    /// </summary>
    public override void ExitDo()
    {
        textBack.SetActive(false);
        menuText.color = new Color32(254, 254, 254, 255);
        outline.effectColor = new Color32(30, 30, 30, 255);
        base.ExitDo();
    }

    public override void EnterDo()
    {
        if (able)
        {
            textBack.SetActive(true);
            menuText.color = new Color32(30, 30, 30, 255);
            outline.effectColor = new Color32(254, 254, 254, 255);
        }
        base.EnterDo();
    }

    public override void Enable(bool data)
    {
        base.Enable(data);
        if (data)
        {
            textBack.SetActive(false);
            menuText.color = new Color32(254, 254, 254, 255);
            outline.effectColor = new Color32(30,30,30,255);
        }
        else
        {
            // Disabled look: no back panel, grey translucent text and a light outline.
            textBack.SetActive(false);
            menuText.color = new Color32(127, 127, 127, 220);
            outline.effectColor = new Color32(254, 254, 254, 255);
        }
    }

    /// <summary>
    /// Ignored when disabled. Otherwise the base click runs, then the look is held pressed for 0.2
    /// seconds and released.
    /// </summary>
    public override void Click()
    {
        if (able)
        {
            base.Click();
            StartCoroutine(ClickShow());
        }
    }

    private IEnumerator ClickShow()
    {
        PressDownDo();
        yield return new WaitForSeconds(0.2f);
        PressUpDo();
    }

}
