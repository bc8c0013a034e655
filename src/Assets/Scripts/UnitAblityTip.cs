/*
 * Fills a hover tip for one ability of a live unit and places its background panel next to the
 * hovered element. The public override looks up the ability by slot and passes it to the protected
 * overload. That overload writes the localized name, type and description, picks one of four
 * placements from dir, and sizes the panel from the text's preferred height. A sorting Canvas is
 * added on the first call and reused after that.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Timers;

public class UnitAblityTip : BaseHoveTip
{
    public Text nameText;
    public Text typeText;
    public Text infoText;
    public Text energyText;
    public Text info2Text;
    public RectTransform back;
    private Canvas canvas;
    /// <summary>
    /// count is used as an index into unit.Ablitys, not as a quantity.
    /// </summary>
    public override void Show(Unit unit, int count, int dir)
    {
        Show(unit.Ablitys[count], dir);
    }

    protected void Show(UnitAbility uAblity, int dir)
    {
        nameText.text = LanguageCollect.Instance.GetMenuName(uAblity.name);
        // dir 0 anchors the panel to the parent's right edge with a left-centre pivot, so it
        // extends to the right; 1 mirrors this on the left edge, 2 sits on the top edge and grows
        // upward, and 3 sits on the bottom edge and grows downward. Any other value keeps the
        // previous anchors and pivot.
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
        // An active ability with an energy cost fills energyText and moves the description to
        // info2Text, with a base height of 85. The other branches use infoText with a base of 70.
        // Each branch blanks the fields it does not use, so text left over from an earlier ability
        // is not shown.
        if (uAblity.isAct)
        {
            if (uAblity.energy > 0)
            {
                typeText.text = LanguageCollect.Instance.GetMenuName(640)+ LanguageCollect.Instance.GetMenuName(644);
                energyText.text = LanguageCollect.Instance.GetMenuName(642) + uAblity.energy.ToString();
                info2Text.text = LanguageCollect.Instance.GetMenuName(641) + LanguageCollect.Instance.GetMenuName(uAblity.info);
                infoText.text = "";
                back.sizeDelta = new Vector2(160, 85 + info2Text.preferredHeight);
            }
            else
            {
                typeText.text = LanguageCollect.Instance.GetMenuName(640) + LanguageCollect.Instance.GetMenuName(644);
                energyText.text = "";
                infoText.text = LanguageCollect.Instance.GetMenuName(641) + LanguageCollect.Instance.GetMenuName(uAblity.info);
                info2Text.text = "";
                back.sizeDelta = new Vector2(160, 70 + infoText.preferredHeight);
            }
        }
        else
        {
            typeText.text = LanguageCollect.Instance.GetMenuName(640) + LanguageCollect.Instance.GetMenuName(643);
            energyText.text = "";
            infoText.text = LanguageCollect.Instance.GetMenuName(641) + LanguageCollect.Instance.GetMenuName(uAblity.info);
            info2Text.text = "";
            back.sizeDelta = new Vector2(160, 70 + infoText.preferredHeight);
        }
        if (!canvas)
        {
            canvas = gameObject.AddComponent<Canvas>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 1;
        }
        back.anchoredPosition = new Vector2(0, 0);
    }
}
