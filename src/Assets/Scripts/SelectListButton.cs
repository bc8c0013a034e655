/*
 * Menu list button that shows either a selected look (selected sprite, dark text, selected arrow)
 * or a normal look (normal sprite, light text, plain arrow). Select stores the state and repaints
 * at once. Hovering always paints the selected look. Leaving repaints from the stored state, so a
 * selected row stays highlighted after the pointer leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectListButton : BaseButton
{
    public Image image;
    public Sprite normalImage;
    public Sprite selectImage;
    public Text menuText;
    public GameObject arrow;
    public GameObject arrowSelect;

    private bool isSelect;

    public void Select(bool s)
    {
        isSelect =s;
        CheckSelect();
    }

    private void CheckSelect()
    {
        if (isSelect)
        {
            image.sprite = selectImage;
            menuText.color = new Color32(30,30,30,255);
            arrow.SetActive(false);
            arrowSelect.SetActive(true);
        }
        else
        {
            image.sprite = normalImage;
            menuText.color = new Color32(254, 254, 254, 255);
            arrow.SetActive(true);
            arrowSelect.SetActive(false);
        }
    }

    public override void ExitDo()
    {
        base.ExitDo();
        CheckSelect();
    }

    public override void EnterDo()
    {
        base.EnterDo();
        image.sprite = selectImage;
        menuText.color = new Color32(30, 30, 30, 255);
        arrow.SetActive(false);
        arrowSelect.SetActive(true);
    }
}
