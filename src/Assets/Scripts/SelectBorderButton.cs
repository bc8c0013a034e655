/*
 * Shows a border while selected or hovered and a locked overlay while disabled. On exit the border
 * returns to the stored selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectBorderButton : BaseButton
{
    public GameObject select;
    public GameObject locked;

    private bool isSelect = false;

    public void Select(bool s)
    {
        isSelect = s;
        CheckSelect();
    }

    private void CheckSelect()
    {
        select.gameObject.SetActive(isSelect);
    }

    public override void ExitDo()
    {
        base.ExitDo();
        CheckSelect();
    }

    public override void EnterDo()
    {
        base.EnterDo();
        select.gameObject.SetActive(true);
    }

    public override void Enable(bool data)
    {
        base.Enable(data);
        if (data)
        {
            locked.SetActive(false);
        }
        else
        {
            // Disabling also clears the selection and hides the border. Enabling leaves the
            // selection unchanged.
            locked.SetActive(true);
            isSelect = false;
            CheckSelect();
        }
    }
}
