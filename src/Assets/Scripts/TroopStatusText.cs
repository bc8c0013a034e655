/*
 * Coroutine that shows a floating label: it sets the text and a color picked by colorType, starts
 * at zero height, scales to full size, and destroys its object after one second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TroopStatusText : MonoBehaviour
{
	public IEnumerator ShowStatus(string nameText, int colorType)
	{
		Text showText = gameObject.GetComponent<Text>();
		GetComponent<RectTransform>().localScale = new Vector3(1, 0, 1);
		showText.text = nameText;
		// Any other colorType keeps the Text's existing color.
		switch (colorType)
		{
			case 0:
				showText.color = new Color32(242, 212, 16, 255);
				break;
			case 1:
				showText.color = new Color32(250, 96, 48, 255);
				break;
			case 2:
				showText.color = new Color32(136, 238, 54, 255);
				break;
		}
		GetComponent<RectTransform>().ScaleTo(new Vector3(1, 1, 1), 0.5F);
		yield return new WaitForSeconds(1);
		Destroy(gameObject);
	}
}
