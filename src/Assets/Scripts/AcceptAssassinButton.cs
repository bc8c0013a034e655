/*
 * Drives a button that previews an assassination target. Pressing or hovering darkens the label
 * and shows the down sprite. Hovering also asks the assassin UI to draw the fleet icon for this
 * button's target, and leaving redraws the icon for the player's current mission. BaseButton
 * routes pointer events into these overrides, and the able flag set by Enable gates every change.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AcceptAssassinButton : BaseButton {

    /// <summary>
    /// Passed to ShowFleetIcon as elements 0, 1 and 2, in the same order as targetFa, targetCo and
    /// targetRebel on exit, so it needs at least three entries.
    /// </summary>
    public int[] fleetData;
    public Image image;
    public Sprite normalImage;
    public Sprite downImage;
    public Text menuText;
    public AssassinUIController aCtrl;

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
            menuText.color = new Color32(30, 30, 30, 220);
            image.sprite = downImage;
        }
    }
    public override void PressUpDo()
    {
        base.PressUpDo();
        if (able)
        {
            menuText.color = new Color32(254, 254, 254, 220);
            image.sprite = normalImage;
        }
    }
    /// <summary>
    /// Leaving restores the mission already in effect, so the hovered target stays only a preview.
    /// </summary>
    public override void ExitDo()
    {
        if (able)
        {
            menuText.color = new Color32(254, 254, 254, 220);
            image.sprite = normalImage;
            Faction player = Informations.Instance.GetFaction(Controller.playFaction);
            aCtrl.ShowFleetIcon(player.currentAssassinMission.targetFa, player.currentAssassinMission.targetCo, player.currentAssassinMission.targetRebel);
        }
        base.ExitDo();
    }
    public override void EnterDo()
    {
        if (able)
        {
            menuText.color = new Color32(30, 30, 30, 220);
            image.sprite = downImage;
            aCtrl.ShowFleetIcon(fleetData[0], fleetData[1], fleetData[2]);
        }
        base.EnterDo();
    }
    public override void Enable(bool data)
    {
        base.Enable(data);
        if (data)
        {
            menuText.color = new Color32(254, 254, 254, 220);
            image.color = new Color32(255, 255, 255, 220);
            image.sprite = normalImage;
        }
        else
        {
            menuText.color = new Color32(180, 180, 180, 220);
            image.color = new Color32(127, 127, 127, 220);
            image.sprite = normalImage;
        }
    }
    /// <summary>
    /// Click feedback runs PressDownDo at once and PressUpDo 0.2 seconds later; a disabled button
    /// ignores the call.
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
