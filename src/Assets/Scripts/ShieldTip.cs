/*
 * Shows a shield's stats from the UnitWeapon record with the given id: localized name, durability,
 * absorption as a percent, an optional energy row and a description. It then anchors and sizes the
 * background box on the requested side.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShieldTip : BaseHoveTip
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

    public override void Show(int id, int dir)
    {
        // Shield data is looked up as a UnitWeapon record.
        UnitWeapon shield = Informations.Instance.GetUnitWeapon(id);
        nameText.text = LanguageCollect.Instance.GetMenuName(shield.name);
        durabilityText.text = LanguageCollect.Instance.GetMenuName(3705);
        absorptionText.text = LanguageCollect.Instance.GetMenuName(3706);
        durabilityCount.text = shield.shieldDurability.ToString();
        absorptionCount.text = shield.reduceDamage.ToString() + "%";
        // The energy label and value are both blanked when energy is zero or less, so neither
        // appears.
        if(shield.energy>0)
        {
            energyText.text = LanguageCollect.Instance.GetMenuName(666);
            energyCount.text = shield.energy.ToString();
        }
        else
        {
            energyText.text = "";
            energyCount.text = "";
        }
        
        infoText.text = LanguageCollect.Instance.GetMenuName(shield.info);
        // The canvas is added once; sorting order 1 draws the tip above content at the default
        // order 0.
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
                back.pivot = new Vector2(1f, 0.5f);
                break;
            case 2:
                back.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, 1f);
                back.pivot = new Vector2(0.5f, 0f);
                break;
            case 3:
                back.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, 1f);
                back.pivot = new Vector2(0.5f, 1f);
                break;
        }
        // Height is 115 for the fixed stat rows plus the description's preferred height, so a 32
        // px description gives 147; width stays 160.
        back.sizeDelta = new Vector2(160, 115 + infoText.preferredHeight);
        back.anchoredPosition = new Vector2(0, 0);
    }
}
