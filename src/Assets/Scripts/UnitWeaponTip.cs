/*
 * Details one weapon slot of a live unit: damage type, attack type, minimum and maximum range,
 * energy, damage area, hit chance and damage, plus an optional effect description. The multiplier
 * shown combines the slot's weapon count with the team power tier. That product is appended to the
 * name, energy and damage. Some labels are chosen by adding fixed offsets to weapon fields before
 * the GetMenuName lookup. The panel keeps a fixed height unless an effect description is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Timers;

public class UnitWeaponTip : BaseHoveTip
{
    public Text nameText;
    public Text damageType;
    public Text damageTypeCount;
    public Text attackType;
    public Text attackTypeCount;
    public Text rangeMin;
    public Text rangeMinCount;
    public Text rangeMax;
    public Text rangeMaxCount;
    public Text energy;
    public Text energyCount;
    public Text damageRange;
    public Text damageRangeCount;
    public Text hit;
    public Text hitCount;
    public Text damage;
    public Text damageCount;
    public Text effect;
    public RectTransform back;
    public GameObject effectLine;
    private Canvas canvas;
    /// <summary>
    /// count is a slot index into Weapons and WeaponCounts, not a quantity.
    /// </summary>
    public override void Show(Unit unit, int count, int dir)
    {
        damageType.text = LanguageCollect.Instance.GetMenuName(663);
        energy.text = LanguageCollect.Instance.GetMenuName(666);
        attackType.text = LanguageCollect.Instance.GetMenuName(661);
        rangeMin.text = LanguageCollect.Instance.GetMenuName(3698);
        rangeMax.text = LanguageCollect.Instance.GetMenuName(3699);
        damageRange.text = LanguageCollect.Instance.GetMenuName(667);
        hit.text = LanguageCollect.Instance.GetMenuName(662);
        damage.text = LanguageCollect.Instance.GetMenuName(664);
        UnitWeapon uWeapon = unit.Weapons[count];
        int realCount = unit.WeaponCounts[count];
        int countM = 1;
        // Team units scale the count by power tier using integer thirds. With PowerMax 9 and power
        // 5, the bounds are 3 and 6 and the multiplier is 2, so a slot of 4 weapons shows ×8.
        if (unit.Team)
        {
            if (unit.power <= unit.PowerMax / 3)
            {
                countM = 1;
            }
            else if (unit.power <= unit.PowerMax * 2 / 3)
            {
                countM = 2;
            }
            else
            {
                countM = 3;
            }
        }
        realCount *= countM;
        nameText.text = LanguageCollect.Instance.GetMenuName(uWeapon.name) + " ×" + realCount;
        // The damage type is shifted by 340 to pick its label. A rangeType above 0 is shifted by
        // 668, while a rangeType of 0 uses a single fixed label.
        damageTypeCount.text = LanguageCollect.Instance.GetMenuName(uWeapon.damageType + 340);
        if (uWeapon.rangeType > 0)
        {
            attackTypeCount.text = LanguageCollect.Instance.GetMenuName(uWeapon.rangeType+ 668);
        }
        else
        {
            attackTypeCount.text = LanguageCollect.Instance.GetMenuName(633);
        }
        rangeMinCount.text = uWeapon.rangeMin.ToString();
        rangeMaxCount.text = uWeapon.rangeMax.ToString();
        if (uWeapon.energy == 0)
        {
            energyCount.text = "--";
        }
        else
        {
            energyCount.text = uWeapon.energy + " ×" + realCount;
        }
        // rangeType 4 and 6 each get their own area label and replace the maximum range just
        // written with effectRange, so this must run after rangeMaxCount is first set. Otherwise,
        // three cases share one label: an effectRange above 1, a target of 2 with an effectRange
        // of 1, and a rangeType of 0. Target 1 gets one of the two remaining labels, and
        // everything else gets the other.
        if (uWeapon.rangeType == 4)
        {
            damageRangeCount.text = LanguageCollect.Instance.GetMenuName(3702);
            rangeMaxCount.text = uWeapon.effectRange.ToString();
        }
        else if (uWeapon.rangeType == 6)
        {
            damageRangeCount.text = LanguageCollect.Instance.GetMenuName(3704);
            rangeMaxCount.text = uWeapon.effectRange.ToString();
        }
        else if (uWeapon.effectRange > 1 || (uWeapon.target == 2 && uWeapon.effectRange == 1) || uWeapon.rangeType == 0)
        {
            damageRangeCount.text = LanguageCollect.Instance.GetMenuName(3703);
        }
        else if (uWeapon.target == 1)
        {
            damageRangeCount.text = LanguageCollect.Instance.GetMenuName(3700);
        }
        else
        {
            damageRangeCount.text = LanguageCollect.Instance.GetMenuName(3701);
        }
        // For rangeType 5, hit and damage come from the weapon record whose id is 6 higher, not
        // from this weapon.
        if (uWeapon.rangeType == 5)
        {
            UnitWeapon uBarrage = Informations.Instance.GetUnitWeapon(uWeapon.id + 6);
            hitCount.text = uBarrage.hit + "%";
            damageCount.text = uBarrage.damage + " ×" + realCount;
        }
        else
        {
            hitCount.text = uWeapon.hit + "%";
            damageCount.text = uWeapon.damage + " ×" + realCount;
        }
        if (uWeapon.info > 0)
        {
            effect.text = LanguageCollect.Instance.GetMenuName(uWeapon.info);
        }
        else
        {
            effect.text = "";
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
        // With an effect, the separator is shown and the height is 215 plus the effect text's
        // preferred height. Without one, the height stays at 205.
        if (uWeapon.info > 0)
        {
            effectLine.SetActive(true);
            back.sizeDelta = new Vector2(160, 215 + effect.preferredHeight);
        }
        else
        {
            effectLine.SetActive(false);
            back.sizeDelta = new Vector2(160, 205);
        }
        back.anchoredPosition = new Vector2(0, 0);
    }
}
