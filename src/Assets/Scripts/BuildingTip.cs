/*
 * Hover tip for a building: id picks the building, count is shown as its level through menu text
 * 401, and the back grows with the info text's height.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingTip : BaseHoveTip
{
    public Text nameText;
    public Text infoText;
    public Text levelText;
    public RectTransform back;

    public override void Show(int id, int count, int dir)
    {
        Building building = Informations.Instance.GetBuilding(id);
        nameText.text = LanguageCollect.Instance.GetMenuName(building.name);
        infoText.text = LanguageCollect.Instance.GetMenuName(building.info);
        levelText.text = LanguageCollect.Instance.GetMenuName(401, count.ToString());
        Place(back, dir, new Vector2(160, 60 + infoText.preferredHeight));
    }
}
