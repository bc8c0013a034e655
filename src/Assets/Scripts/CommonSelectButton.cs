using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A toggle-style text button whose select field decides its resting look: selected shows the down
/// sprite with dark text, unselected shows the normal sprite with light text. Press and hover force
/// the down look. Release and exit return to the selection state through CheckSelect. Every visual
/// change requires the inherited able flag.
/// </summary>
public class CommonSelectButton : BaseButton
{
    public Image image;
    public Sprite normalImage;
    public Sprite downImage;
    public Text menuText;

    public bool select = false;

    public void Select(bool s)
    {
        select = s;
        CheckSelect();
    }

    public void CheckSelect()
    {
        // While disabled, CheckSelect changes nothing, so Select(true) on a disabled button only
        // stores the flag until CheckSelect runs again while able.
        if(able)
        {
            if(select)
            {
                image.sprite = downImage;
                menuText.color = new Color32(30, 30, 30, 255);
            }
            else
            {
                image.sprite = normalImage;
                menuText.color = new Color32(254, 254, 254, 255);
            }
        }        
    }

    public override void LongPressDo()
    {
        base.LongPressDo();

        PressDownDo();
    }

    public override void PressDownDo()
    {
        base.PressDownDo();

        if(able)
        {
            image.sprite = downImage;
            menuText.color = new Color32(30, 30, 30, 255);
        }        
    }

    public override void PressUpDo()
    {
        base.PressUpDo();

        // Release doesn't check able itself, because CheckSelect does.
        CheckSelect();
    }

    public override void ExitDo()
    {
        base.ExitDo();

        CheckSelect();
    }

    public override void EnterDo()
    {
        base.EnterDo();

        if(able)
        {
            image.sprite = downImage;
            menuText.color = new Color32(30, 30, 30, 255);
        }        
    }

    public override void Enable(bool data)
    {
        base.Enable(data);

        // Enabling or disabling always clears the selection. A disabled button shows grey text
        // with the normal sprite.
        select = false;

        if(data)
        {
            image.sprite = normalImage;
            menuText.color = new Color32(254, 254, 254, 255);
        }
        
        else
        {
            image.sprite = normalImage;
            menuText.color = new Color32(127, 127, 127, 255);
        }
    }

    public override void Click()
    {
        if(able)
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
