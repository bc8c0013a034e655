/*
 * Builds the stats tip for a live unit, pairing localized labels with current values in the fixed
 * rows. It then rebuilds a variable list of rows under datasBack for assault, bombing, each
 * equipped weapon, the shield and every ability. Each row is a tipData prefab loaded from
 * Resources and filled through its TipData component. The panel height is derived from the final
 * row count, so the rebuild must finish before sizing. Placement by dir and the one-time Canvas
 * setup follow the same pattern as the other hover tips.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Timers;

public class UnitDataTip : BaseHoveTip
{
    public Text nameText;
    public Text power;
    public Text powerCount;
    public Text energy;
    public Text energyCount;
    public Text agile;
    public Text agileCount;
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
    public override void Show(Unit unit, int dir)
    {
        nameText.text = unit.Name;
        power.text = LanguageCollect.Instance.GetMenuName(27);
        energy.text = LanguageCollect.Instance.GetMenuName(28);
        agile.text = LanguageCollect.Instance.GetMenuName(276);
        move.text = LanguageCollect.Instance.GetMenuName(277);
        cost.text = LanguageCollect.Instance.GetMenuName(272);
        limit.text = LanguageCollect.Instance.GetMenuName(271);
        upkeep.text = LanguageCollect.Instance.GetMenuName(278);
        powerCount.text = unit.power + "/" + unit.PowerMax;
        // A unit with an EnergyMax of 0 shows "--" instead of "0/0". A Limit of 0 or below also
        // shows "--".
        if (unit.EnergyMax == 0)
        {
            energyCount.text = "--";
        }
        else
        {
            energyCount.text = unit.energy + "/" + unit.EnergyMax;
        }
        agileCount.text = unit.Agile.ToString();
        moveCount.text = unit.Move.ToString();
        costCount.text = unit.Cost.ToString();
        if (unit.Limit > 0)
        {
            limitCount.text = unit.Limit.ToString();
        }
        else
        {
            limitCount.text = "--";
        }
        upkeepeCount.text = unit.Upkeep.ToString();

        // Destroy only takes effect at the end of the frame, so DetachChildren is needed to empty
        // datasBack at once. Without it, childCount below would still include the old rows and the
        // panel would grow on every show.
        for (int i = datasBack.childCount-1; i >= 0; i--)
        {
            Destroy(datasBack.GetChild(i).gameObject);
        }
        datasBack.DetachChildren();

        if (unit.Assault > 0)
        {
            GameObject o = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HoverTips/tipData"));
            o.transform.SetParent(datasBack, false);
            o.GetComponent<TipData>().Show(LanguageCollect.Instance.GetMenuName(213), unit.Assault.ToString());
        }
        if (unit.Bombing > 0)
        {
            GameObject o = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HoverTips/tipData"));
            o.transform.SetParent(datasBack, false);
            o.GetComponent<TipData>().Show(LanguageCollect.Instance.GetMenuName(212), unit.Bombing.ToString());
        }
        // Weapons and WeaponCounts are read directly at slots 0 and 1, and a null slot adds no
        // row. For team units the shown count is scaled by power tier using integer division: with
        // PowerMax 10 the bounds are 3 and 6, so power 3 gives ×1, 5 gives ×2 and 7 gives ×3.
        // Units that are not on a team always use ×1.
        if (unit.Weapons[0] != null)
        {
            GameObject o = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HoverTips/tipData"));
            o.transform.SetParent(datasBack, false);
            int count=1;
            if (unit.Team)
            {
                if (unit.power <= unit.PowerMax / 3)
                {
                    count = 1;
                }
                else if (unit.power <= unit.PowerMax * 2 / 3)
                {
                    count = 2;
                }
                else
                {
                    count = 3;
                }
            }
            o.GetComponent<TipData>().Show(LanguageCollect.Instance.GetMenuName(unit.Weapons[0].name), "× "+(unit.WeaponCounts[0]* count));
        }
        if (unit.Weapons[1] != null)
        {
            GameObject o = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HoverTips/tipData"));
            o.transform.SetParent(datasBack, false);
            int count = 1;
            if (unit.Team)
            {
                if (unit.power <= unit.PowerMax / 3)
                {
                    count = 1;
                }
                else if (unit.power <= unit.PowerMax * 2 / 3)
                {
                    count = 2;
                }
                else
                {
                    count = 3;
                }
            }
            o.GetComponent<TipData>().Show(LanguageCollect.Instance.GetMenuName(unit.Weapons[1].name), "× " + (unit.WeaponCounts[1] * count));
        }
        // Shield and ability rows carry only a name, with an empty value.
        if (unit.Shield != null)
        {
            GameObject o = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HoverTips/tipData"));
            o.transform.SetParent(datasBack, false);
            string n = LanguageCollect.Instance.GetMenuName(unit.Shield.name);
            o.GetComponent<TipData>().Show(n, "");
        }
        foreach (UnitAbility i in unit.Ablitys)
        {
            GameObject o = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HoverTips/tipData"));
            o.transform.SetParent(datasBack, false);
            string n = LanguageCollect.Instance.GetMenuName(i.name);
            o.GetComponent<TipData>().Show(n, "");
        }

        // The Canvas is added on the first show and reused afterward; overrideSorting with order 1
        // draws the tip above content on the default order 0.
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
        // The height is 165 plus 20 per row. For example, assault plus one weapon and two
        // abilities gives four rows and a height of 245. This sizeDelta replaces the size passed
        // in the switch above.
        back.sizeDelta = new Vector2(160, 165 + 20 * datasBack.childCount);
        back.anchoredPosition = new Vector2(0, 0);
    }

}
