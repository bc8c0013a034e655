/*
 * Shows a unit's current shield. Fixed stats come from unit.Shield, while the current durability
 * arrives as an argument and is shown against the maximum. The box is then sized and placed like
 * the other tips.
 */
using UnityEngine;
using UnityEngine.UI;

public class TroopShieldTip : BaseHoveTip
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

    /// <summary>
    /// HoverTipController passes its stored count here as durability for TipType.TroopShield.
    /// </summary>
    public override void Show(Unit unit, int durability, int dir)
    {
        nameText.text = LanguageCollect.Instance.GetMenuName(unit.Shield.name);
        durabilityText.text = LanguageCollect.Instance.GetMenuName(3705);
        absorptionText.text = LanguageCollect.Instance.GetMenuName(3706);
        // Shown as current over maximum, for example 30 / 120.
        durabilityCount.text = durability + " / "+ unit.Shield.shieldDurability.ToString();
        absorptionCount.text = unit.Shield.reduceDamage.ToString() + "%";
        // The energy label and value are blanked when energy is zero or less.
        if (unit.Shield.energy > 0)
        {
            energyText.text = LanguageCollect.Instance.GetMenuName(666);
            energyCount.text = unit.Shield.energy.ToString();
        }
        else
        {
            energyText.text = "";
            energyCount.text = "";
        }

        infoText.text = LanguageCollect.Instance.GetMenuName(unit.Shield.info);
        // Zero or negative durability turns the count red; any other value sets it back to
        // near-white on every call, so a reused tip does not keep the old color.
        if(durability<=0)
        {
            durabilityCount.color = new Color32(160, 40, 40, 255);
        }
        else
        {
            durabilityCount.color = new Color32(240, 240, 240, 255);
        }
        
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
        // Height is 115 for the fixed stat rows plus the description's preferred height; width
        // stays 160.
        back.sizeDelta = new Vector2(160, 115 + infoText.preferredHeight);
        back.anchoredPosition = new Vector2(0, 0);
    }
}
