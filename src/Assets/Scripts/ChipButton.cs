/*
 * Lists one chip with its type icon, localized name and count, and shows a highlight when
 * selected. Show stores the chip id and count in public fields and resets the selection. Hover and
 * release turn the highlight on with dark text. Press turns it off. Exit returns to whatever
 * isSelect holds. None of these handlers check the able flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChipButton : BaseButton
{
    public GameObject select;
    public ImageController icon;
    public Text chipName;
    public Text count;

    private bool isSelect = false;

    /// <summary>
    /// id and chipCount hold the values passed to the last Show call.
    /// </summary>
    public int id;
    public int chipCount;

    public void Show(int chipId, int num)
    {
        id = chipId;
        chipCount = num;

        ChipSkill skill = Informations.Instance.GetChipSkill(id);

        icon.Show(skill.chipType);
        chipName.text = LanguageCollect.Instance.GetMenuName(skill.name);
        count.text = chipCount.ToString();

        isSelect = false;
        CheckSelect();
    }

    public void Select(bool s)
    {
        isSelect = s;
        CheckSelect();
    }

    public void CheckSelect()
    {
        if (isSelect)
        {
            select.SetActive(true);
            chipName.color = new Color32(30, 30, 30, 255);
            count.color = new Color32(30, 30, 30, 255);
        }
        else
        {
            select.SetActive(false);

            chipName.color = new Color32(254, 254, 254, 255);
            count.color = new Color32(254, 254, 254, 255);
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

        // Pressing removes the highlight, the reverse of the other buttons here; PressUpDo turns
        // it back on.
        select.SetActive(false);
        chipName.color = new Color32(254, 254, 254, 255);
        count.color = new Color32(254, 254, 254, 255);
    }

    public override void PressUpDo()
    {
        base.PressUpDo();

        select.SetActive(true);
        chipName.color = new Color32(30, 30, 30, 255);
        count.color = new Color32(30, 30, 30, 255);
    }

    public override void ExitDo()
    {
        base.ExitDo();

        CheckSelect();
    }

    public override void EnterDo()
    {
        base.EnterDo();

        select.SetActive(true);
        chipName.color = new Color32(30, 30, 30, 255);
        count.color = new Color32(30, 30, 30, 255);
    }

    public override void Click()
    {
        base.Click();

        // The flash ends in PressUpDo, so after a click the highlight stays on even when isSelect
        // is false, until ExitDo or CheckSelect runs.
        StartCoroutine(ClickShow());
    }

    IEnumerator ClickShow()
    {
        PressDownDo();
        yield return new WaitForSeconds(0.2f);
        PressUpDo();
    }
}
