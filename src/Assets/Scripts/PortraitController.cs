using UnityEngine;
using UnityEngine.UI;

// Shows a commander's picture: the small head for lists and buttons, or the full portrait.
public class PortraitController : MonoBehaviour
{
	public Image image;

	public void Show(int portrait, bool small)
	{
		if (small)
		{
			image.sprite = Resources.Load<Sprite>("UI/Portraits/Heads/head" + portrait);
		}
		else
		{
			image.sprite = Resources.Load<Sprite>("UI/Portraits/Bodies/portrait" + portrait);
		}
		// A portrait of 0 or below hides the image, whatever sprite the load gave.
		image.gameObject.SetActive(portrait > 0);
	}
}
