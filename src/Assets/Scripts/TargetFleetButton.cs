/*
 * Diplomacy list button for one fleet, identified by faction, commander and planet ids. Show
 * stores these ids together with the controller. The flag comes from the faction and the label
 * from the commander's localized name. While enabled, hovering highlights the button and asks the
 * controller to show the fleet's icon. Leaving restores the normal look and tells the controller
 * that no fleet is selected.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TargetFleetButton : BaseButton
{
    public int coId;
    public int faId;
    public int pId;
    public Image image;
    public Sprite normalImage;
    public Sprite downImage;
    public Text nameText;
    public ImageController flagShow;

    private DiplomacyUIController dCtrl;

    /// <summary>
    /// Must run before any hover, because EnterDo and ExitDo call the controller stored here.
    /// </summary>
    public void Show(DiplomacyUIController ctrl, int fa, int co, int p)
    {
        dCtrl = ctrl;
        faId = fa;
        coId = co;
        pId = p;
        Faction fc = Informations.Instance.GetFaction(faId);
        Commander cm = Informations.Instance.GetCommander(coId);
        flagShow.Show(fc.factionFlag);
        nameText.text = LanguageCollect.Instance.GetMenuName(cm.name);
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
            nameText.color = new Color32(30, 30, 30, 220);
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

    public override void ExitDo()
    {
        if (able)
        {
            nameText.color = new Color32(254, 254, 254, 220);
            image.sprite = normalImage;
            dCtrl.SelectNoFleet();
        }
        base.ExitDo();
    }

    public override void EnterDo()
    {
        if (able)
        {
            nameText.color = new Color32(30, 30, 30, 220);
            image.sprite = downImage;
            // Passes the three ids that Show stored, in faction, commander, planet order.
            dCtrl.ShowFleetIcon(faId, coId,pId);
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
            // Disabled look: grey text and a grey-tinted image; the normal sprite is shown in both
            // states.
            nameText.color = new Color32(180, 180, 180, 220);
            image.color = new Color32(127, 127, 127, 220);
            image.sprite = normalImage;
        }
    }

    /// <summary>
    /// Clicks are dropped while disabled. Otherwise a 0.2 second press flash starts before the base
    /// click.
    /// </summary>
    public override void Click()
    {
        if (able)
        {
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
