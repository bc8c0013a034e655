/*
 * Shows one unit collection entry. The unlock state comes from Controller.unitCollections at the
 * index. When the entry is unlocked, the icon prefab is chosen by the unit id stored in that
 * collection entry, not by the index. Locked entries show the lock and the locked background. The
 * index is shown zero-padded to three digits, and Show resets the selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectUnitButton : BaseButton
{
    public RectTransform iconRect;
    public Image buttonBack;
    public Image iconBack;
    public Text number;
    public GameObject locked;

    public Sprite selectSprite;
    public Sprite normalSprite;
    public Sprite lockedBackSprite;
    public Sprite normalBackSprite;

    public bool isSelect;

    public void Show(int num)
    {
        CollectionUnit collect = Informations.Instance.GetCollectionUnit(num);
        bool unlocked = Controller.unitCollections[num];

        // Clears earlier icons so repeated Show calls on a reused button don't stack them.
        for(int i = iconRect.childCount - 1; i >= 0; i--)
        {
            Destroy(iconRect.GetChild(i).gameObject);
        }

        locked.SetActive(!unlocked);

        if(unlocked)
        {
            // The path uses collect.unit, so an entry at index 4 holding unit 9 loads unitIcon9.
            GameObject unitIcon = Instantiate(Resources.Load("Prefabs/UI/Collection/unitIcon/unitIcon" + collect.unit)) as GameObject;
            unitIcon.transform.SetParent(iconRect, false);

            iconBack.sprite = normalBackSprite;            
        }
        else
        {            
            iconBack.sprite = lockedBackSprite;
        }

        // Pads to three digits: 7 becomes 007 and 42 becomes 042.
        if (num < 10)
        {
            number.text = "00" + num;
        }
        else if (num < 100)
        {
            number.text = "0" + num;
        }
        else
        {
            number.text = num.ToString();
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
