/*
 * Shows one custom flag choice with a used marker and a selection marker. Enable(false) marks the
 * flag as used and clears its selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomFactionFlagButton : BaseButton
{
    public ImageController flagShow;
    public GameObject select;
    public GameObject used;
    public Text usedText;

    private bool isSelect = false;

    public void Show(int order)
    {
        // The used marker's label comes from menu text 6094.
        usedText.text = LanguageCollect.Instance.GetMenuName(6094);

        CustomFlag flag = Informations.Instance.GetCustomFlag(order);
        flagShow.Show(flag.flag);
    }

    public void Select(bool s)
    {
        isSelect = s;
        CheckSelect();
    }

    public void CheckSelect()
    {
        if(able)
        {
            // Unity's bool conversion of the select GameObject is true only while the object
            // exists; then the marker follows isSelect. Nothing changes while able is false.
            if(select)
            {
                select.SetActive(isSelect);
            }
            else
            {
                select.SetActive(false);
            }
        }
    }

    public override void Enable(bool data)
    {
        base.Enable(data);

        if (data)
        {
            used.SetActive(false);
        }
        else
        {
            isSelect = false;
            used.SetActive(true);
            select.SetActive(false);
        }
    }
}
