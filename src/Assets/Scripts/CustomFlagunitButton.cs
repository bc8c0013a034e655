/*
 * Offers one unit type as a custom commander's flag unit. It shows the localized name and the
 * icon. When any of the first 20 custom commanders already uses this unit as flagUnit, it shows
 * the in-use marker and the locked background. Show resets the selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomFlagunitButton : BaseButton
{
    public RectTransform iconRect;
    public Image buttonBack;
    public Image iconBack;
    public Text unitName;
    public GameObject inUse;
    public Text inUseText;

    public Sprite selectSprite;
    public Sprite normalSprite;
    public Sprite lockedBackSprite;
    public Sprite normalBackSprite;

    public bool isSelect;

    public int id;

    public void Show(int unitId)
    {
        id = unitId;

        UnitTypeData data = Informations.Instance.GetUnitTypeData(unitId);
        unitName.text = LanguageCollect.Instance.GetMenuName(data.name);

        for(int i = iconRect.childCount - 1; i >= 0; i--)
        {
            Destroy(iconRect.GetChild(i).gameObject);
        }

        bool exist = false;
        // Scans exactly 20 entries, so the table must hold at least that many.
        for(int i = 0; i < 20;  i++)
        {
            if(Informations.Instance.customCommanderTable[i].flagUnit == unitId)
            {
                exist = true;
                break;
            }
        }

        // The icon prefab is chosen by unit id, so unit 12 loads unitIcon12.
        GameObject unitIcon = Instantiate(Resources.Load("Prefabs/UI/Collection/unitIcon/unitIcon" + unitId)) as GameObject;
        unitIcon.transform.SetParent(iconRect, false);

        inUse.SetActive(exist);

        if (!exist)
        {
            iconBack.sprite = normalBackSprite;
        }
        else
        {
            // The in-use label text is only set when the marker is shown.
            inUseText.text = LanguageCollect.Instance.GetMenuName(6094);
            iconBack.sprite = lockedBackSprite;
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
