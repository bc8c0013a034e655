/*
 * Draws one troop's icon. It replaces any old team icon under iconBack with a fresh prefab, shows
 * the flagship marker and level, sizes the power and energy bars, and hands the unit to the hover
 * tip.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 部队图标
/// </summary>
public class TroopIcon : MonoBehaviour
{
    public RectTransform iconBack;
    public GameObject flag;
    public UnitLevelController unitLevel;
    public RectTransform powerBar;
    public RectTransform energyBar;

    public void Show(Troop troop)
    {
        for (int i = iconBack.childCount - 1; i >= 0; i--)
        {
            Destroy(iconBack.GetChild(i).gameObject);
        }
        Faction faction = Informations.Instance.GetFaction(troop.unit.Faction);
        GameObject iconBase = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/unitTeamIcon"));
        iconBase.transform.SetParent(iconBack,false);
        iconBase.GetComponent<UnitTeamIconController>().Show(troop.unit,false);
        flag.SetActive(troop.unit.flagShip);
        unitLevel.ShowLevel(troop.unit.Level);
        // A full bar is 62 long, and each bar scales by current over max, truncated; for example,
        // power 40 of 80 gives 31. No cap is applied here.
        powerBar.sizeDelta = new Vector2((int)(62 * (troop.currentPower / (double)troop.MaxPower)),3);
        energyBar.sizeDelta = new Vector2((int)(62 * (troop.currentEnergy / (double)troop.MaxEnergy)), 3);
        GetComponent<HoverTipController>().SetData(TipType.UnitData, troop.unit);

    }
}
