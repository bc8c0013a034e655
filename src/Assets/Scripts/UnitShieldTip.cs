/*
 * Shows the shield equipped on a live unit: its localized name, durability, damage absorption as a
 * percentage and description. An energy row appears only when the shield uses energy. unit.Shield
 * must be non-null, because its fields are read without a check. Placement by dir and the one-time
 * sorting Canvas match the other hover tips, and the height follows the length of the description.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Timers;

public class UnitShieldTip : BaseHoveTip
{
    public Text nameText;
    public Text durabilityText;
    public Text absorptionText;
    public Text energyText;
    public Text durabilityCount;
    public Text absorptionCount;
    public Text energyCount;
    public Text infoText;
    public RectTransform back;
    private Canvas canvas;
    public override void Show(Unit unit, int dir)
    {
        UnitWeapon uWeapon = unit.Shield;
        nameText.text = LanguageCollect.Instance.GetMenuName(uWeapon.name);
        durabilityText.text = LanguageCollect.Instance.GetMenuName(3705);
        absorptionText.text = LanguageCollect.Instance.GetMenuName(3706);
        durabilityCount.text = uWeapon.shieldDurability.ToString();
        absorptionCount.text = uWeapon.reduceDamage.ToString()+"%";
        // An energy of 0 or less blanks both the label and the value instead of showing 0.
        if (uWeapon.energy > 0)
        {
            energyText.text = LanguageCollect.Instance.GetMenuName(666);
            energyCount.text = uWeapon.energy.ToString();
        }
        else
        {
            energyText.text = "";
            energyCount.text = "";
        }
        infoText.text = LanguageCollect.Instance.GetMenuName(uWeapon.info);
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
        // preferredHeight is read after infoText is set, so a description with a preferred height
        // of 40 gives a panel 155 high.
        back.sizeDelta = new Vector2(160, 115+infoText.preferredHeight);
        back.anchoredPosition = new Vector2(0, 0);
    }

}
