/*
 * Shows one custom portrait figure for picking. The figure is marked in use, with the locked
 * background, when any of the first 20 custom commanders already has it. Figures linked to a
 * commander show that commander's localized name. Show resets the selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomPortraitButton : BaseButton
{
    public Image buttonBack;
    public Image portraitBack;
    public PortraitController portrait;
    public Text portraitName;
    public GameObject inUse;
    public Text inUseText;

    public Sprite selectSprite;
    public Sprite normalSprite;
    public Sprite lockedBackSprite;
    public Sprite normalBackSprite;

    public bool isSelect;

    public int id;

    public void Show(int order)
    {        
        // Figure ids start at one: order 0 shows figure 1.
        id = order + 1;
        CustomFigure figure = Informations.Instance.GetCustomFigure(id);

        bool exist = false;
        // Scans exactly 20 table entries, stopping at the first one that uses this figure.
        for(int i = 0; i < 20; i++)
        {
            if(Informations.Instance.customCommanderTable[i].figure == id)
            {
                exist = true;
                break;
            }
        }

        inUse.SetActive(exist);

        portrait.Show(figure.portrait, true);
        
        if (!exist)
        {
            portraitBack.sprite = normalBackSprite;
        }
        else
        {
            inUseText.text = LanguageCollect.Instance.GetMenuName(6094);
            portraitBack.sprite = lockedBackSprite;
        }

        // A figure with a positive historyCoId shows that commander's name; any other figure shows
        // none.
        if(figure.historyCoId > 0)
        {
            Commander co = Informations.Instance.GetCommander(figure.historyCoId);
            portraitName.text = LanguageCollect.Instance.GetMenuName(co.name);
        }
        else
        {
            portraitName.text = "";
        }

        isSelect = false;
        CheckSelect();
    }

    public void Select(bool s)
    {
        isSelect = s;
        CheckSelect();
    }

    void CheckSelect()
    {
        if (isSelect)
        {
            buttonBack.sprite = selectSprite;
        }
        else
        {
            buttonBack.sprite = normalSprite;
        }
    }
}
