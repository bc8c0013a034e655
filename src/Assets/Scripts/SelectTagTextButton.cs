/*
 * Switches a tagged menu entry between a highlighted look (back panel, alternate icon, dark text)
 * and a plain look, and has an enabled flag that can lock it out.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 带类型的选择按钮
/// </summary>
public class SelectTagTextButton : MonoBehaviour
{
    public GameObject selectBack;

    public GameObject icon;

    public GameObject iconS;

    public Text menuText;

    /// <summary>
    /// While this is false, Select does nothing, so a disabled entry keeps the grey look that
    /// Enable gave it.
    /// </summary>
    private bool able=true;
    public void Select(bool select)
    {
        if (able)
        {
            if (select)
            {
                selectBack.SetActive(true);
                icon.SetActive(false);
                iconS.SetActive(true);
                menuText.color = new Color32(30, 30, 30, 255);
            }
            else
            {
                selectBack.SetActive(false);
                icon.SetActive(true);
                iconS.SetActive(false);
                menuText.color = new Color32(254, 254, 254, 255);
            }
        }
    }

    /// <summary>
    /// Both branches hide the highlight and show the plain icon, so enabling or disabling also
    /// drops any current selection. The disabled branch greys the icon and text and turns off the
    /// Button component.
    /// </summary>
    public void Enable(bool enable)
    {
        able = enable;
        GetComponent<Button>().enabled = able;
        if (!able)
        {
            selectBack.SetActive(false);
            icon.SetActive(true);
            iconS.SetActive(false);
            icon.GetComponent<Image>().color = new Color32(127,127,127,255);
            menuText.color = new Color32(127,127,127,255);
        }
        else
        {
            selectBack.SetActive(false);
            icon.SetActive(true);
            iconS.SetActive(false);
            icon.GetComponent<Image>().color = new Color32(254,254,254,255);
            menuText.color = new Color32(255,255,255,255);
        }
    }
}
