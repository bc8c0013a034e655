/*
 * Shows one faction's flag on the diplomacy screen, with a background chosen from its relation to
 * the playing faction, and reports hover to the DiplomacyUIController passed in. Show must run
 * before any hover event, because ExitDo and EnterDo call that controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiplomacyFlagButton : BaseButton {

	public int faId;
	public Image image;
	public Sprite[] backColors;
	public ImageController flagShow;
    public GameObject select;

    private bool isSelect = false;

    private DiplomacyUIController dCtrl;

    public void Show(DiplomacyUIController ctrl,int id){
        dCtrl = ctrl;
        faId = id;
        Faction fa = Informations.Instance.GetFaction(id);
        Faction playFaction = Informations.Instance.GetFaction(Controller.playFaction);
        flagShow.Show(fa.factionFlag);
        // Friendship is checked first, so a faction that is both friendly and attackable gets
        // backColors[1]. backColors needs at least three entries.
        if(playFaction.CheckFriend(id)){
            image.sprite = backColors[1];
        }else if(playFaction.AttackAbleFactions.Contains(id)){
            image.sprite = backColors[2];
        }else{
            image.sprite = backColors[0];
        }
    }

    public void Select(bool s){
        isSelect = s;
        CheckSelect();
    }

    private void CheckSelect()
    {
        select.gameObject.SetActive(isSelect);
    }

    public override void ExitDo()
    {
        base.ExitDo();
        CheckSelect();
        dCtrl.CheckFactionSelectd();
    }

	public override void EnterDo()
	{
		base.EnterDo();
        select.gameObject.SetActive(true);
        dCtrl.ShowSelectdFaction(faId);
	}
}
