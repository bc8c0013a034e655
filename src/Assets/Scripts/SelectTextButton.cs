/*
 * Menu text entry that shows an arrow and dark text when selected, and light text with no arrow
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectTextButton : MonoBehaviour
{

    public GameObject arrow;

    public Text menuText;

    private bool able = true;

    public void Select(bool select)
    {
        // A disabled entry always draws as unselected, whatever is asked.
        if (!able)
        {
            arrow.SetActive(false);
            menuText.color = new Color32(254,254,254,255);
        }
        else
        {
            if (select)
            {
                arrow.SetActive(true);
                menuText.color = new Color32(30, 30, 30, 255);
            }
            else
            {
                arrow.SetActive(false);
                menuText.color = new Color32(254, 254, 254, 255);
            }
        }
    }

    public void Enable(bool enable)
    {
        // Re-enabling changes no visuals; the next Select call repaints.
        able = enable;
        GetComponent<Button>().enabled = able;
        if (!able)
        {
            arrow.SetActive(false);
            menuText.color = new Color32(254, 254, 254, 255);
        }
    }

}
