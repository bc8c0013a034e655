/*
 * Controls a skill button whose full image is hidden while pressed and shown again on release. An
 * Animator on that image runs only while the pointer hovers. Each change is skipped when the
 * inherited able flag is false, and Enable(false) hides the full image entirely. A click starts a
 * 0.2 second press-release flash before the base click handling runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoSkillButton : BaseButton
{
    /// <summary>
    /// fullImage needs both an Image and an Animator component; both are fetched with GetComponent
    /// on each event.
    /// </summary>
    public GameObject fullImage;
    public GameObject nameEN;
    public GameObject nameCN;
    public Text nameText;
    public RectTransform spLength;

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
            fullImage.SetActive(false);
        }
        
    }

    public override void PressUpDo()
    {
        base.PressUpDo();

        if(able)
        {
            fullImage.GetComponent<Image>().color = new Color32(255, 255, 255, 220);
            fullImage.SetActive(true);
        }
    }

    public override void ExitDo()
    {
        if(able)
        {
            fullImage.GetComponent<Animator>().enabled = false;
            // After the animator stops, the color is set back to the standard tint so the image
            // returns to its resting look.
            fullImage.GetComponent<Image>().color = new Color32(255, 255, 255, 220);
        }
        
        base.ExitDo();
    }

    public override void EnterDo()
    {
        if(able)
        {
            fullImage.GetComponent<Animator>().enabled = true;
        }
        
        base.EnterDo();
    }

    public override void Enable(bool data)
    {
        base.Enable(data);

        if(data)
        {
            fullImage.GetComponent<Image>().color = new Color32(255, 255, 255, 220);
            fullImage.SetActive(true);
        }        
        else
        {
            fullImage.SetActive(false);
        }
    }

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
