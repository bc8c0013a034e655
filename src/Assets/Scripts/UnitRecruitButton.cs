/*
 * Fills one entry of a recruit list for one recruitable unit type of a fleet, and manages how the
 * entry looks when selected or hovered. Show rebuilds the icon, writes the name and build costs,
 * shows the level badge and resets the entry to unselected. Select and pointer exit both restore
 * the look from the stored select flag. Pointer enter forces the highlighted sprite and turns the
 * animator on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitRecruitButton : BaseButton
{
    public RectTransform iconBack;
    public Text nameText;
    public GameObject gold;
    public GameObject supply;
    public GameObject gene;
    public Text cost;
    public Text limit;
    public Text goldCount;
    public Text supplyCount;
    public Text geneCount;
    public Text costCount;
    public Text limitCount;
    public UnitLevelController levelCtrl;
    public Sprite normalSprite;
    public Sprite selectSprite;

    bool select = false;

    public int id = 0;

    public void Show(int ut, Fleet fleet)
    {
        Faction faction = Informations.Instance.GetFaction(fleet.faction);

        // Old icons from an earlier Show are cleared before a new one is added under iconBack.
        for (int i = iconBack.childCount - 1; i >= 0; i--)
        {
            Destroy(iconBack.GetChild(i).gameObject);
        }
        id = ut;
        GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/unitTeamIcon"));
        obj.transform.SetParent(iconBack, false);
        obj.GetComponent<UnitTeamIconController>().ShowRecruit(ut,fleet);

        Unit unit = fleet.GetRecruitUnit(ut);
        nameText.text = unit.Name;
        // Each resource row is shown only when its build cost is above zero; for example, a unit
        // with BuildGene 0 hides the gene row.
        gold.SetActive(unit.BuildGold > 0);
        supply.SetActive(unit.BuildSupply > 0);
        gene.SetActive(unit.BuildGene > 0);
        cost.text = LanguageCollect.Instance.GetMenuName(272);
        limit.text = LanguageCollect.Instance.GetMenuName(271);
        costCount.text = unit.Cost.ToString();
        limitCount.text = unit.Limit.ToString();
        goldCount.text = unit.BuildGold.ToString();
        supplyCount.text = unit.BuildSupply.ToString();
        geneCount.text = unit.BuildGene.ToString();
        levelCtrl.ShowLevel(unit.Level);

        // Resetting select here means a reused entry never keeps an earlier selected look.
        select = false;
        CheckSelect();
    }

    public void Select(bool s)
    {
        select = s;
        CheckSelect();
    }

    private void CheckSelect()
    {
        if (select)
        {
            GetComponent<Image>().sprite = selectSprite;
            nameText.color = new Color32(17, 17, 17, 255);
            GetComponent<Image>().color = new Color32(255, 255, 255, 220);
            GetComponent<Animator>().enabled = false;
        }
        else
        {
            GetComponent<Image>().sprite = normalSprite;
            nameText.color = new Color32(180, 180, 180, 255);
            GetComponent<Image>().color = new Color32(255, 255, 255, 220);
            GetComponent<Animator>().enabled = false;
        }
    }

    /// <summary>
    /// Leaving the pointer undoes EnterDo's highlight by reapplying the look for the stored select
    /// flag.
    /// </summary>
    public override void ExitDo()
    {
        base.ExitDo();
        CheckSelect();
    }
    public override void EnterDo()
    {
        base.EnterDo();
        GetComponent<Image>().sprite = selectSprite;
        nameText.color = new Color32(20, 20, 20, 255);
        GetComponent<Animator>().enabled = true;
    }
}
