/*
 * Shows one entry of the commander collection. The portrait appears only when
 * Controller.commanderCollections marks that index as unlocked; otherwise the lock and the locked
 * background show. The index is also printed as a three-digit number, and each Show resets the
 * selection highlight on the button background.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectCommanderButton : BaseButton
{
    public Image buttonBack;
    public Image portraitBack;
    public PortraitController portrait;
    public Text number;
    public GameObject locked;

    public Sprite selectSprite;
    public Sprite normalSprite;
    public Sprite lockedBackSprite;
    public Sprite normalBackSprite;

    public bool isSelect;

    public void Show(int num)
    {
        CollectionCommander collect = Informations.Instance.GetCollectionCommander(num);
        // num indexes both the collection table and the unlock array, so it must be in range for
        // both.
        bool unlocked = Controller.commanderCollections[num];

        locked.SetActive(!unlocked);
        portrait.gameObject.SetActive(unlocked);

        if(unlocked)
        {
            Commander commander = Informations.Instance.GetCommander(collect.commander);
            portrait.Show(commander.portrait, true);
            portraitBack.sprite = normalBackSprite;
        }
        else
        {
            portraitBack.sprite = lockedBackSprite;
        }

        // Pads the index to three digits: 7 becomes 007, 42 becomes 042, and 150 stays 150.
        if(num < 10)
        {
            number.text = "00" + num;
        }
        else if(num < 100)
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
