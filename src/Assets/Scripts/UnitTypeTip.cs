/*
 * Shows the same stat layout as the live-unit tip, but for a unit type looked up by id in
 * Informations, so the values are base figures rather than current ones. The fixed rows get labels
 * and numbers. The row list under datasBack is then cleared and rebuilt from the type record's
 * assault, bombardment, weapon slots, shield and ability slots, with ids of 0 treated as empty.
 * Each weapon, shield and ability id is resolved through Informations to get its name. The height
 * comes from the row count, and placement and the sorting Canvas are handled as in the other tips.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Timers;

public class UnitTypeTip : BaseHoveTip
{
    public Text nameText;
    public Text power;
    public Text powerCount;
    public Text energy;
    public Text energyCount;
    public Text agile;
    public Text agileount;
    public Text move;
    public Text moveCount;
    public Text cost;
    public Text costCount;
    public Text limit;
    public Text limitCount;
    public Text upkeep;
    public Text upkeepeCount;
    public RectTransform datasBack;
    public RectTransform back;
    private Canvas canvas;
    public override void Show(int id, int dir)
    {
        UnitTypeData uInfo = Informations.Instance.GetUnitTypeData(id);
        nameText.text = LanguageCollect.Instance.GetMenuName(uInfo.name);
        power.text = LanguageCollect.Instance.GetMenuName(27);
        energy.text = LanguageCollect.Instance.GetMenuName(28);
        agile.text = LanguageCollect.Instance.GetMenuName(276);
        move.text = LanguageCollect.Instance.GetMenuName(277);
        cost.text = LanguageCollect.Instance.GetMenuName(272);
        limit.text = LanguageCollect.Instance.GetMenuName(271);
        upkeep.text = LanguageCollect.Instance.GetMenuName(278);
        powerCount.text = uInfo.power.ToString();
        // An energy of 0 shows "--". A limit of 0 or below also shows "--", but a negative energy
        // is printed as a number.
        if (uInfo.energy == 0)
        {
            energyCount.text = "--";
        }
        else
        {
            energyCount.text = uInfo.energy.ToString();
        }
        agileount.text = uInfo.agile.ToString();
        moveCount.text = uInfo.move.ToString();
        costCount.text = uInfo.cost.ToString();
        if (uInfo.limit > 0)
        {
            limitCount.text = uInfo.limit.ToString();
        }
        else
        {
            limitCount.text = "--";
        }
        // A type with organism equal to 1 overwrites the upkeep value with upkeepGene; any other
        // value keeps upkeepSupply.
        upkeepeCount.text = uInfo.upkeepSupply.ToString();
        if (uInfo.organism == 1)
        {
            upkeepeCount.text = uInfo.upkeepGene.ToString();
        }

        // Destroy is deferred to the end of the frame, so DetachChildren empties datasBack at once
        // and keeps the row count used for the height correct.
        for (int i = datasBack.childCount-1; i >= 0; i--)
        {
            Destroy(datasBack.GetChild(i).gameObject);
        }
        datasBack.DetachChildren();

        if (uInfo.assault > 0)
        {
            GameObject o = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HoverTips/tipData"));
            o.transform.SetParent(datasBack, false);
            o.GetComponent<TipData>().Show(LanguageCollect.Instance.GetMenuName(213), uInfo.assault.ToString());
        }
        if (uInfo.bombardment > 0 )
        {
            GameObject o = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HoverTips/tipData"));
            o.transform.SetParent(datasBack, false);
            o.GetComponent<TipData>().Show(LanguageCollect.Instance.GetMenuName(212), uInfo.bombardment.ToString());
        }
        // For each slot, weapons holds an id at [slot, 0] and a count at [slot, 1]. Team types
        // multiply the count by 3, the factor the live-unit tip uses above two thirds of power, so
        // a count of 2 shows "× 6".
        if (uInfo.weapons[0, 0] > 0)
        {
            GameObject o = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HoverTips/tipData"));
            o.transform.SetParent(datasBack, false);
            UnitWeapon uWeapon = Informations.Instance.GetUnitWeapon(uInfo.weapons[0, 0]);
            int count = uInfo.weapons[0, 1];
            if (uInfo.team)
            {
                count *= 3;
            }
            o.GetComponent<TipData>().Show(LanguageCollect.Instance.GetMenuName(uWeapon.name), "× "+ count);
        }
        if (uInfo.weapons[1, 0] > 0)
        {
            GameObject o = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HoverTips/tipData"));
            o.transform.SetParent(datasBack, false);
            UnitWeapon uWeapon = Informations.Instance.GetUnitWeapon(uInfo.weapons[1, 0]);
            int count = uInfo.weapons[1, 1];
            if (uInfo.team)
            {
                count *= 3;
            }
            o.GetComponent<TipData>().Show(LanguageCollect.Instance.GetMenuName(uWeapon.name), "× " + count);
        }
        // A shield id above 0 is looked up as a UnitWeapon record and listed by name only.
        if (uInfo.shield > 0)
        {
            GameObject o = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HoverTips/tipData"));
            o.transform.SetParent(datasBack, false);
            UnitWeapon uAblity = Informations.Instance.GetUnitWeapon(uInfo.shield);
            string n = LanguageCollect.Instance.GetMenuName(uAblity.name);
            o.GetComponent<TipData>().Show(n, "");
        }
        // Three ability slots are checked, and a slot with an id of 0 or less adds no row.
        for (int i = 0;i<3;i++)
        {
            if (uInfo.ablitys[i] > 0)
            {
                GameObject o = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HoverTips/tipData"));
                o.transform.SetParent(datasBack, false);
                UnitAbility uAblity = Informations.Instance.GetUnitAbility(uInfo.ablitys[i]);
                string n = LanguageCollect.Instance.GetMenuName(uAblity.name);
                o.GetComponent<TipData>().Show(n, "");
            }
        }

        if (!canvas)
        {
            canvas = gameObject.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 1;
        }
        switch (dir)
        {
            case 0:
                back.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, 0.5f);
                back.pivot = new Vector2(0, 0.5f);
                break;
            case 1:
                back.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 0.5f);
                back.pivot = new Vector2(1, 0.5f);
                break;
            case 2:
                back.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 1);
                back.pivot = new Vector2(0.5f, 0);
                break;
            case 3:
                back.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, 1);
                back.pivot = new Vector2(0.5f, 1);
                break;
        }
        // Each added row adds 20 to a base of 165, so a type with no rows gets a panel 165 high.
        back.sizeDelta = new Vector2(160, 165 + 20 * datasBack.childCount);
        back.anchoredPosition = new Vector2(0, 0);
    }

}
