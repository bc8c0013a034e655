/*
 * Diplomacy list button for one faction, showing its flag and localized name. Show must run first,
 * because it stores the controller that hover and leave report to. While enabled, entering
 * highlights the button and asks the controller to show the faction. Leaving restores the normal
 * look and asks the controller to recheck the selected faction. Press, long press and click only
 * swap the sprite and text colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TargetFlactionButton : BaseButton
{
    public int faId;
    public Image image;
    public Sprite normalImage;
    public Sprite downImage;
    public Text nameText;
    public ImageController flagShow;

    private DiplomacyUIController dCtrl;

    /// <summary>
    /// Looks the faction up by id; EnterDo passes this stored id on to the controller.
    /// </summary>
    public void Show(DiplomacyUIController ctrl, int id)
    {
        dCtrl = ctrl;
        faId = id;
        Faction fa = Informations.Instance.GetFaction(faId);
        flagShow.Show(fa.factionFlag);
        nameText.text = LanguageCollect.Instance.GetMenuName(fa.name);
    }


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
            nameText.color = new Color32(30,30,30,220);
            image.sprite = downImage;
        }
    }

    public override void PressUpDo()
    {
        base.PressUpDo();
        if (able)
        {
            nameText.color = new Color32(254, 254, 254, 220);
            image.sprite = normalImage;
        }
    }

    /// <summary>
    /// Controller calls happen only while the button is enabled, so a disabled button stays silent
    /// on hover and leave.
    /// </summary>
    public override void ExitDo()
    {
        if (able)
        {
            nameText.color = new Color32(254, 254, 254, 220);
            image.sprite = normalImage;
            dCtrl.CheckFactionSelectd();
        }
        base.ExitDo();
    }

    public override void EnterDo()
    {
        if (able)
        {
            nameText.color = new Color32(30,30,30,220);
            image.sprite = downImage;
            dCtrl.ShowSelectdFaction(faId);
        }
        base.EnterDo();
    }

    public override void Enable(bool data)
    {
        base.Enable(data);
        if (data)
        {
            nameText.color = new Color32(254, 254, 254, 220);
            image.color = new Color32(255, 255, 255, 220);
            image.sprite = normalImage;
        }
        else
        {
            // Disabled look: grey text and a grey-tinted image, both at alpha 220.
            nameText.color = new Color32(180, 180, 180, 220);
            image.color = new Color32(127, 127, 127, 220);
            image.sprite = normalImage;
        }
    }

    public override void Click()
    {
        if (able)
        {
            // The press flash starts before the base click runs.
            StartCoroutine(ClickShow());
            base.Click();
        }
    }

    private IEnumerator ClickShow()
    {
        PressDownDo();
        yield return new WaitForSeconds(0.2f);
        PressUpDo();
    }
}
