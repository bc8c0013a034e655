/*
 * Shows a list of name and value rows as a tooltip. TextTeam holds one pair, and TextListTip
 * builds one tipData row per pair under datasBack. It then sizes the background to the row count
 * and places it on the requested side.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextTeam
{
    public string name;
    public string info;
    public TextTeam(string a, string b)
    {
        name = a;
        info = b;
    }
}

public class TextListTip : BaseHoveTip
{
    public RectTransform datasBack;
    public RectTransform back;
    public GameObject line;

    private Canvas canvas;

    public override void Show(TextList texts, int dir)
    {
        // Clears rows left by an earlier Show; Destroy runs at the end of the frame, so old rows
        // stay children until then.
        for (int i = datasBack.childCount - 1; i >= 0; i--)
        {
            Destroy(datasBack.GetChild(i).gameObject);
        }
        // Rows are added in list order.
        foreach(TextTeam t in texts.list)
        {
            GameObject data = (GameObject)Instantiate(Resources.Load("Prefabs/UI/HoverTips/tipData"));
            data.transform.SetParent(datasBack, false);
            data.GetComponent<TipData>().Show(t.name, t.info);
        }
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
        // Five pixels plus 20 per row: 3 rows give 65, and an empty list gives 5.
        back.sizeDelta = new Vector2(160, 5 + 20 * texts.list.Count);
        // The separator line appears only when there are two or more rows.
        if (texts.list.Count > 1)
        {
            line.SetActive(true);
        }
        else
        {
            line.SetActive(false);
        }
        back.anchoredPosition = new Vector2(0, 0);
    }
}
