/*
 * Fills a rank tooltip with the rank's localized name and one line for each positive bonus, then
 * anchors and sizes its background box on the side chosen by HoverTipController.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankTip : BaseHoveTip
{
    public Text nameText;
    public Text infoText;
    public RectTransform back;

    private Canvas canvas;

    /// <summary>
    /// Takes a Rank id and a side from 0 to 3; bonuses of zero or less are skipped, and if none are
    /// left a single fallback entry (menu text 117) is shown instead.
    /// </summary>
    public override void Show(int id, int dir)
    {
        Rank rank = Informations.Instance.GetRank(id);
        nameText.text = LanguageCollect.Instance.GetMenuName(rank.name);
        bool noneEffect = true;
        string infoStr = "";
        if(rank.fleetLimit>0)
        {
            infoStr += LanguageCollect.Instance.GetMenuName(477, rank.fleetLimit.ToString()) + "\r\n";
            noneEffect = false;
        }
        if (rank.military > 0)
        {
            infoStr += LanguageCollect.Instance.GetMenuName(3333, rank.military.ToString()) + "\r\n";
            noneEffect = false;
        }
        if (rank.intellect > 0)
        {
            infoStr += LanguageCollect.Instance.GetMenuName(3334, rank.intellect.ToString()) + "\r\n";
            noneEffect = false;
        }
        if (rank.admin > 0)
        {
            // The last possible bonus line gets no trailing line break.
            infoStr += LanguageCollect.Instance.GetMenuName(3335, rank.admin.ToString());
            noneEffect = false;
        }
        if(noneEffect)
        {
            infoStr += LanguageCollect.Instance.GetMenuName(117);
        }
        infoText.text = infoStr;
        // The canvas is added once and reused on later calls; overrideSorting with order 1 lets
        // the tip draw above canvas content left at the default order 0.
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
        // Width is fixed at 160; height is 40 plus the wrapped info text, so an info height of 48
        // gives 88.
        back.sizeDelta = new Vector2(160, 40 + infoText.preferredHeight);
        // A zero offset puts the pivot exactly on the anchored edge of the element, so the box
        // grows away from that edge.
        back.anchoredPosition = new Vector2(0, 0);
    }
}
