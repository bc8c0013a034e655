/*
 * Drives the end-turn button visuals. Pressing or hovering switches to downImage, the down icon
 * and a dark visible label. Release, exit and Enable go back to normalImage and the normal icon.
 * Hover also widens the image from normalLength to downLength, and exit or Enable shrink it back.
 * SetFlash sets isFlash, which drives the normal icon's Animator, and each path that shows the
 * normal icon reapplies it through CheckFlash. Click plays a 0.2 second press through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EndTurnButton : BaseButton {

    public Image image;

    public Sprite normalImage;
    public Sprite downImage;

    public Text menuText;

    public GameObject normalIcon;

    public GameObject downIcon;

    public bool isFlash = false;

    /// <summary>
    /// Image widths in the normal and hovered states; the height stays 32 in both.
    /// </summary>
    private int normalLength = 60;
    private int downLength = 160;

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
            downIcon.SetActive(true);
            normalIcon.SetActive(false);
            menuText.gameObject.SetActive(true);
            menuText.color = new Color32(30, 30, 30, 255);
        }
    }
    public override void PressUpDo()
    {
        base.PressUpDo();
        if (able)
        {
            image.sprite = normalImage;
            downIcon.SetActive(false);
            normalIcon.SetActive(true);
            // Release leaves the label shown in white, whereas exit hides it.
            CheckFlash();
			menuText.gameObject.SetActive(true);
			menuText.color = new Color32(254, 254, 254, 255);
		}
    }
    public override void ExitDo()
    {
        base.ExitDo();
        image.sprite = normalImage;
        downIcon.SetActive(false);
        normalIcon.SetActive(true);
        menuText.color = new Color32(255, 255, 255, 255);
        image.GetComponent<RectTransform>().sizeDelta = new Vector2(normalLength, 32);
        CheckFlash();
        menuText.gameObject.SetActive(false);
    }

	public override void EnterDo()
	{
        base.EnterDo();
        image.sprite = downImage;
        downIcon.SetActive(true);
        normalIcon.SetActive(false);
        menuText.gameObject.SetActive(true);
        menuText.color = new Color32(30, 30, 30, 255);
        image.GetComponent<RectTransform>().sizeDelta = new Vector2(downLength, 32);
	}

	public override void Enable(bool data)
    {
        base.Enable(data);
        if (data)
        {
            image.sprite = normalImage;
            // The two branches differ only in image tint: white when enabled and grey 127 when
            // disabled, both at alpha 220. Everything else resets to the normal, narrow layout.
            image.color = new Color32(255, 255, 255, 220);
            menuText.color = new Color32(255, 255, 255, 255);
            downIcon.SetActive(false);
            normalIcon.SetActive(true);
            CheckFlash();
            menuText.gameObject.SetActive(false);
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(normalLength, 32);
        }
        else
        {
            image.sprite = normalImage;
            image.color = new Color32(127, 127, 127, 220);
            menuText.color = new Color32(255, 255, 255, 255);
            downIcon.SetActive(false);
            normalIcon.SetActive(true);
            CheckFlash();
            menuText.gameObject.SetActive(false);
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(normalLength, 32);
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

    public void SetFlash(bool s)
    {
        isFlash = s;
        CheckFlash();
    }
    private void CheckFlash(){
        // A disabled Animator stops writing the icon colour, so when flashing stops the colour is
        // set back to white at alpha 220.
        normalIcon.GetComponent<Animator>().enabled=isFlash;
        if(!isFlash){
            normalIcon.GetComponent<Image>().color = new Color32(255,255,255,220);
        }
    }
}
