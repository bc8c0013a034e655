/*
 * Hover tip that shows a faction's translated name in a 160 by 40 panel, placed according to the
 * given direction.
 */
using UnityEngine;
using UnityEngine.UI;

public class FactionTip : BaseHoveTip
{
    public Text nameText;
    public RectTransform back;

    public override void Show(int id, int dir)
    {
        nameText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetFaction(id).name);
        Place(back, dir, new Vector2(160, 40));
    }
}
