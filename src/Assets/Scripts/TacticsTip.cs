/*
 * Shows a commander tactics tooltip: a heading line, then a label and the tactic's localized info,
 * in a box sized to the text and placed on the requested side.
 */
using UnityEngine;
using UnityEngine.UI;

public class TacticsTip : BaseHoveTip
{
    public Text descText;
    public RectTransform back;

    private Canvas canvas;

    public override void Show(int id, int dir)
    {
        CommanderTactics tactics = Informations.Instance.GetCommanderTactics(id);
        // The heading (menu text 615) sits on its own line, followed by label 641, a space and the
        // tactic's info.
        descText.text = LanguageCollect.Instance.GetMenuName(615) + System.Environment.NewLine + LanguageCollect.Instance.GetMenuName(641) + " " + LanguageCollect.Instance.GetMenuName(tactics.info);
        // Resizes the text rect right away so that the box height below matches the new text.
        descText.GetComponent<ContentSizeFitter>().SetLayoutVertical();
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
        // Width is 180; height is the text height plus 30 of padding.
        back.sizeDelta = new Vector2(180, descText.preferredHeight+30);
        back.anchoredPosition = new Vector2(0, 0);
    }
}
