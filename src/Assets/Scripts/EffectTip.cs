/*
 * Hover tip for a unit effect: it shows the effect's translated name and, only while three or
 * fewer turns remain, a line with the turns left.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectTip : BaseHoveTip
{
    public Text nameText;
    public Text lastTurn;
    public RectTransform back;

    public override void Show(int id, int count, int dir)
    {
        nameText.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitEffect(id).name);
        lastTurn.gameObject.SetActive(count <= 3);
        lastTurn.text = count + LanguageCollect.Instance.GetMenuName(count == 1 ? 151 : 152);
        // The panel is 160 wide, and 60 high with the turns line or 40 without it.
        Place(back, dir, new Vector2(160, count <= 3 ? 60 : 40));
    }
}
