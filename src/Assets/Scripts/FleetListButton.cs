/*
 * Shows one fleet's commander in a list, with a status line picked from the fleet's state and an
 * Info panel shown while selected or hovered. For a lost fleet, Show greys the portrait and passes
 * false to the inherited Enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class FleetListButton : BaseButton {
    public PortraitController portrait;
    public GameObject Info;
    public Text heroName;
    public Text status;

    private bool isSelect = false;
    private bool isLost = false;
    public int id;

    public void Show(Fleet fleet)
    {
        Commander co = Informations.Instance.GetCommander(fleet.commander);
        id = fleet.commander;
        portrait.Show(co.portrait,true);
        heroName.text = LanguageCollect.Instance.GetMenuName(co.name);

        isLost = false;
        // Checks run in order, lost, then asleep, then done acting, so a fleet that is lost and
        // also asleep shows only the lost status. All three grey the portrait.
        if (fleet.lost > 0)
        {
            portrait.GetComponent<Image>().color = new Color32(127, 127, 127, 255);
            status.text = LanguageCollect.Instance.GetMenuName(128);
            isLost = true;
        }
        else if (fleet.isSleep)
        {
            portrait.GetComponent<Image>().color = new Color32(127, 127, 127, 255);
            status.text = LanguageCollect.Instance.GetMenuName(129);
        }
        else if (fleet.actOver)
        {
            portrait.GetComponent<Image>().color = new Color32(127, 127, 127, 255);
            status.text = LanguageCollect.Instance.GetMenuName(127);
        }
        else
        {
            portrait.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            status.text = LanguageCollect.Instance.GetMenuName(126);
        }

        // Clears selection on each Show, so a reused button does not keep a previous fleet's panel
        // open.
        isSelect=false;
        Info.SetActive(isSelect);

        Enable(!isLost);
    }

    public void Select(bool s)
    {
        isSelect = s;
        Info.SetActive(isSelect);
    }


    public override void ExitDo()
    {
        // On exit the panel falls back to the stored selection instead of always hiding.
        Info.SetActive(isSelect);
        base.ExitDo();
    }

	public override void EnterDo()
	{
        Info.SetActive(true);
        base.EnterDo();
	}
}
