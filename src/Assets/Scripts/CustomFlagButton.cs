using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a faction flag in the scenario editor. On hover it tells the EditScenarioController which
/// faction to show, and it passes -1 on exit. Show handles listed factions by id, and CustomShow
/// handles custom factions by order.
/// </summary>
public class CustomFlagButton : BaseButton
{
    public int faId;
    public Image image;
    public ImageController flagShow;
    public GameObject select;

    bool isSelect = false;

    public EditScenarioController editSnrCtrl;

    public void Show(EditScenarioController from, int id)
    {
        editSnrCtrl = from;
        faId = id;
        FactionSelect select = Informations.Instance.GetFaction1Select(id);
        flagShow.Show(select.factionFlag);
    }

    public void CustomShow(EditScenarioController from, int order)
    {
        editSnrCtrl = from;
        // Custom factions get ids offset by 38: order 0 becomes 38 and order 2 becomes 40.
        faId = 38 + order;

        CustomFaction faction = Informations.Instance.customFactions[order];
        CustomFlag customFlag = Informations.Instance.GetCustomFlag(faction.flag);
        flagShow.Show(customFlag.flag);
    }

    public void Select(bool s)
    {
        isSelect = s;
        CheckSelect();
    }

    void CheckSelect()
    {
        select.gameObject.SetActive(isSelect);
    }

    public override void ExitDo()
    {
        base.ExitDo();

        CheckSelect();

        // editSnrCtrl must already be set by Show or CustomShow before any hover event.
        editSnrCtrl.ShowSelectdFaction(-1);
    }

    public override void EnterDo()
    {
        base.EnterDo();

        select.gameObject.SetActive(true);

        editSnrCtrl.ShowSelectdFaction(faId);
    }
}
