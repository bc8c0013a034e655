/*
 * Shows one fleet as a reinforcement choice: commander portrait, faction flag, total power, and
 * the distance passed to Show. Selection and hover share one look, which is selectImage with dark
 * text. Otherwise the button shows normalImage with grey labels and white numbers. EnterDo applies
 * the selected look directly, and ExitDo returns to whatever select holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReinforceButton : BaseButton {

    public Image image;
    public Sprite normalImage;
    public Sprite selectImage;

    public PortraitController protrait;
    public ImageController flag;
    public Text nameText;
    public Text powerText;
    public Text arriveText;
    public Text powerCount;
    public Text arriveCount;

    public bool select = false;
    /// <summary>
    /// Holds fleet.TotalPower as read during Show, for outside code. It does not follow later
    /// changes to the fleet.
    /// </summary>
    public int fleetPower;

    public void Show(Fleet fleet,int distance){
        Commander commander = Informations.Instance.GetCommander(fleet.commander);
        Faction fa = Informations.Instance.GetFaction(fleet.faction);
        image.sprite = normalImage;
        protrait.Show(commander.portrait,true);
        flag.Show(fa.factionFlag);
        nameText.text = LanguageCollect.Instance.GetMenuName(commander.name);
        powerText.text = LanguageCollect.Instance.GetMenuName(27);
        arriveText.text = LanguageCollect.Instance.GetMenuName(136);
        powerCount.text = fleet.TotalPower.ToString();
        // distance is shown exactly as passed, with no conversion.
        arriveCount.text = distance.ToString();
        fleetPower = fleet.TotalPower;
        select=false;
        CheckSelect();
    }

    public void Select(bool s)
    {
        select = s;
        CheckSelect();
    }

    public void CheckSelect()
    {
        // When selected, labels are grey 20 and numbers grey 30. Otherwise labels are grey 180 and
        // numbers 254. EnterDo repeats the selected values, so both places must change together.
        if(select){
            image.sprite = selectImage;
            nameText.color = new Color32(20,20,20,255);
            powerText.color = new Color32(20,20,20,255);
            arriveText.color = new Color32(20,20,20,255);
            powerCount.color = new Color32(30,30,30,255);
            arriveCount.color = new Color32(30,30,30,255);
        }else{
            image.sprite = normalImage;
            nameText.color = new Color32(180,180,180,255);
            powerText.color = new Color32(180, 180, 180, 255);
            arriveText.color = new Color32(180, 180, 180, 255);
            powerCount.color = new Color32(254,254,254,255);
            arriveCount.color = new Color32(254,254,254,255);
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
        image.sprite = selectImage;
        nameText.color = new Color32(20, 20, 20, 255);
        powerText.color = new Color32(20, 20, 20, 255);
        arriveText.color = new Color32(20, 20, 20, 255);
        powerCount.color = new Color32(30, 30, 30, 255);
        arriveCount.color = new Color32(30, 30, 30, 255);
    }
}
