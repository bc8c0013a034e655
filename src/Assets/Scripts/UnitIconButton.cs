/*
 * Unit icon button for the battle order. Show rebuilds the team icon, level and bars for a unit,
 * then sets the enabled state and clears the selection. A selected button shows the pressed
 * sprite. Press and hover also show the pressed sprite, and release and leave return to the
 * selection state. Hover and leave react only while the button is enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// 战斗顺序中的图标按钮
/// </summary>
public class UnitIconButton : BaseButton
{
    public Image image;
    public Sprite normalImage;
    public Sprite downImage;
    /// <summary>
    /// 部队图标
    /// </summary>
    public RectTransform iconBack;
    public GameObject flag;
    /// <summary>
    /// 等级
    /// </summary>
    public UnitLevelController unitLevel;
    public RectTransform powerBar;
    public RectTransform energyBar;
    public bool select;

    public void Show(Unit unit,bool able)
    {
        for (int i = iconBack.childCount - 1; i >= 0; i--)
        {
            Destroy(iconBack.GetChild(i).gameObject);
        }
        image.sprite = downImage;
        Faction faction = Informations.Instance.GetFaction(unit.Faction);
        GameObject iconBase = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/unitTeamIcon"));
        iconBase.transform.SetParent(iconBack, false);
        iconBase.GetComponent<UnitTeamIconController>().Show(unit, true);
        flag.SetActive(unit.flagShip);
        unitLevel.ShowLevel(unit.Level);
        // Ratios are capped at 1 so that overfull values still fit the 62-long bar; for example,
        // power 150 of max 100 gives 62, and power 30 of 100 gives 18.
        double t1 = unit.power / (double)unit.PowerMax;
        if (t1 > 1)
        {
            t1 = 1;
        }
        double t2 = unit.energy / (double)unit.EnergyMax;
        if (t2 > 1)
        {
            t2 = 1;
        }
        powerBar.sizeDelta = new Vector2((int)(62 * t1), 3);
        energyBar.sizeDelta = new Vector2((int)(62 * t2), 3);

        // Enable already resets the sprite and clears select; the next lines repeat that, leaving
        // the button unselected with the normal sprite.
        Enable(able);
        select = false;
        CheckSelect();
    }

    public void Select(bool s)
    {
        select = s;
        CheckSelect();
    }

    public void CheckSelect()
    {
        if (select)
        {
            image.sprite = downImage;
        }
        else
        {
            image.sprite = normalImage;
        }
    }

    public override void LongPressDo()
    {
        base.LongPressDo();
        PressDownDo();
    }

    public override void PressDownDo()
    {
        base.PressDownDo();
        if (able)
        {
            image.sprite = downImage;
        }
    }

    public override void PressUpDo()
    {
        base.PressUpDo();
        if (able)
        {
            CheckSelect();
        }
    }

    /// <summary>
    /// When the button is disabled, the base handler is skipped as well, not just the repaint.
    /// </summary>
    public override void ExitDo()
    {
        if (able)
        {
            base.ExitDo();
            CheckSelect();
        }
    }

    public override void EnterDo()
    {
        if (able)
        {
            base.EnterDo();
            image.sprite = downImage;
        }
    }

    /// <summary>
    /// Any change of the enabled state drops the selection and shows the normal sprite.
    /// </summary>
    public override void Enable(bool data)
    {
        base.Enable(data);
        select = false;
        image.sprite = normalImage;
    }

    public override void Click()
    {
        if (able)
        {
            base.Click();
            StartCoroutine(ClickShow());
        }
    }

    /// <summary>
    /// A 0.2 second press flash. The release goes through CheckSelect, so a selected button keeps
    /// the pressed sprite.
    /// </summary>
    private IEnumerator ClickShow()
    {
        PressDownDo();
        yield return new WaitForSeconds(0.2f);
        PressUpDo();
    }
}
