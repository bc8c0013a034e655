/*
 * A text line button that switches between selected and unselected backgrounds. Select does
 * nothing while disabled. Enable always clears selection and sets the label to grey 127 when
 * disabled or white when enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LineTextButton : MonoBehaviour {

	public GameObject selected;
	public GameObject noSeleted;
	public Text menuText;

	private bool able = true;

    public void Select(bool select)
    {
        if (able)
        {
            menuText.color = new Color32(254, 254, 254, 255);
            if (select)
            {
                selected.SetActive(true);
                noSeleted.SetActive(false);
            }
            else
            {
                selected.SetActive(false);
                noSeleted.SetActive(true);
            }
        }
    }

	public void Enable(bool enable){
		this.able = enable;
		GetComponent<Button>().enabled=able;
		// Both enabling and disabling drop any selection, so Select must be called again after
		// Enable(true).
		selected.SetActive(false);
		noSeleted.SetActive(true);
		if(!able){
            menuText.color = new Color32(127, 127, 127, 255);
		}else{
            menuText.color = new Color32(254, 254, 254, 255);
		}
	}
}
