using UnityEngine;
using UnityEngine.UI;

// A hover tip panel made by HoverTipController. The plain help panel shows one text (Show(string, dir));
// the other panels are subclasses that override the Show for their kind of data.
// dir: 0 = open to the right, 1 = to the left, 2 = above, 3 = below the hovered object.
public class BaseHoveTip : MonoBehaviour
{
	public Text helpText;
	public RectTransform helpBack;

	private Canvas canvas;

	public virtual void Show(string text, int dir)
	{
		helpText.text = text;
		// Width is fixed at 180 and height is the text's preferred height plus 20, so the text has
		// to be assigned first or the panel is sized for the old text.
		Place(helpBack, dir, new Vector2(180, helpText.preferredHeight + 20));
	}

	// Opens the back at that size towards dir, above the other UI.
	protected void Place(RectTransform back, int dir, Vector2 size)
	{
		// The Canvas is added once, on first use. overrideSorting lets sortingOrder 1 draw this
		// panel over sibling UI whatever its place in the hierarchy.
		if (!canvas)
		{
			canvas = gameObject.AddComponent<Canvas>();
			canvas.overrideSorting = true;
			canvas.sortingOrder = 1;
		}
		// Any dir outside 0–3 leaves anchors and pivot as they were, but the size and position
		// below are still applied.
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
		back.sizeDelta = size;
		back.anchoredPosition = new Vector2(0, 0);
	}

	public virtual void Show(int id, int dir)
	{
	}

	public virtual void Show(int id, int count, int dir)
	{
	}

	public virtual void Show(Unit unit, int dir)
	{
	}

	public virtual void Show(Unit unit, int count, int dir)
	{
	}

	public virtual void Show(TextList texts, int dir)
	{
	}
}
