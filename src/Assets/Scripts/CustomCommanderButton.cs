/*
 * Shows one slot of the custom commander table. A slot counts as filled when its figure id is
 * above zero; then the figure's portrait and the slot's name appear. Otherwise the portrait is
 * hidden, the name is cleared and the locked background is used. Show resets the selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomCommanderButton : BaseButton
{
    public Image buttonBack;
    public Image portraitBack;
    public PortraitController portrait;
    public Text commanderName;

    public Sprite selectSprite;
    public Sprite normalSprite;
    public Sprite lockedBackSprite;
    public Sprite normalBackSprite;

    public bool isSelect;

    public void Show(int num)
    {
        // num indexes customCommanderTable directly, so it must be in range.
        CustomCommander collect = Informations.Instance.customCommanderTable[num];
        bool unlocked = collect.figure > 0;
        
        portrait.gameObject.SetActive(unlocked);

        if(unlocked)
        {
            CustomFigure custom = Informations.Instance.GetCustomFigure(collect.figure);
            portrait.Show(custom.portrait, true);
            portraitBack.sprite = normalBackSprite;
            commanderName.text = collect.name;
        }
        else
        {
            portraitBack.sprite = lockedBackSprite;
            commanderName.text = "";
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
