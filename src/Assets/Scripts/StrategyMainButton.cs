/*
 * Main menu button that collapses to a narrow, icon-only bar and expands to a wider bar with dark
 * text when it is hovered, pressed or selected. Press and hover always paint the expanded look.
 * Leaving repaints from the select flag, so a selected button stays expanded. A click runs the
 * base click and then plays a short press flash. Enable resets the button to the collapsed look
 * and clears select.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// 主菜单按钮
/// </summary>
public class StrategyMainButton : BaseButton
{
    /// <summary>
    /// These are the widths of the collapsed bar (icon only) and the expanded bar (with text); the
    /// height is always 32.
    /// </summary>
    private int normalLength = 50;
    private int downLength = 120;
    public Image image;
    public Sprite normalImage;
    public Sprite downImage;
    public Text menuText;

    public GameObject normalIcon;
    public GameObject downIcon;

    public bool select;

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
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(downLength, 32);
            downIcon.SetActive(true);
            normalIcon.SetActive(false);
            menuText.gameObject.SetActive(true);
            menuText.color = new Color32(30,30,30,255);
        }
    }

    public override void PressUpDo()
    {
        base.PressUpDo();
        // A selected button is left expanded. Otherwise the normal sprite and light text return,
        // while the width stays expanded and the text stays shown until ExitDo collapses them
        // through CheckSelect.
        if (able && !select)
        {
            image.sprite = normalImage;
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(downLength, 32);
            downIcon.SetActive(false);
            normalIcon.SetActive(true);
            menuText.gameObject.SetActive(true);
            menuText.color = new Color32(254, 254, 254, 255);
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
        image.sprite = downImage;
        image.GetComponent<RectTransform>().sizeDelta = new Vector2(downLength, 32);
        downIcon.SetActive(true);
        normalIcon.SetActive(false);
        menuText.gameObject.SetActive(true);
        menuText.color = new Color32(30, 30, 30, 255);
    }

    public override void Enable(bool data)
    {
        base.Enable(data);
        // Enabling or disabling always drops the selection and hides the text. The two branches
        // differ only in tint: full white or grey, both at alpha 220.
        select = false;
        if (data)
        {
            image.sprite = normalImage;
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(normalLength, 32);
            image.color = new Color32(255, 255, 255, 220);
            downIcon.SetActive(false);
            normalIcon.SetActive(true);
            menuText.gameObject.SetActive(false);
        }
        else
        {
            image.sprite = normalImage;
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(normalLength, 32);
            image.color = new Color32(127, 127, 127, 220);
            downIcon.SetActive(false);
            normalIcon.SetActive(true);
            menuText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A disabled button ignores clicks entirely, including the base click.
    /// </summary>
    public override void Click()
    {
        if (able)
        {
            base.Click();
            StartCoroutine(ClickShow());
        }
    }

    /// <summary>
    /// Shows the pressed look for 0.2 seconds and then releases. Because PressUpDo skips selected
    /// buttons, a button that is selected during the click stays expanded.
    /// </summary>
    private IEnumerator ClickShow()
    {
        PressDownDo();
        yield return new WaitForSeconds(0.2f);
        PressUpDo();
    }


    private void CheckSelect()
    {
        if (select)
        {
            image.sprite = downImage;
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(downLength, 32);
            downIcon.SetActive(true);
            normalIcon.SetActive(false);
            menuText.gameObject.SetActive(true);
            menuText.color = new Color32(30, 30, 30, 255);
        }
        else
        {
            image.sprite = normalImage;
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(normalLength, 32);
            downIcon.SetActive(false);
            normalIcon.SetActive(true);
            menuText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the flag and repaints immediately; ExitDo also repaints from this flag.
    /// </summary>
    public void Select(bool s)
    {
        select = s;
        CheckSelect();
    }
}
