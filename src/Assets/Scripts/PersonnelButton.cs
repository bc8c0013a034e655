/*
 * One commander card in a personnel list. Show(num) fills the stat labels, the office title, the
 * portrait and the star rating for commander num. The portrait is greyed when any fleet led by
 * that commander has losses. The select flag keeps the chosen sprite, and hover or press show the
 * selected sprite only until CheckSelect restores the sprite that matches the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//点击人物标签的按钮，继承自基本的按钮类
public class PersonnelButton : BaseButton
{
    public Text militaryText; //文字
    public Text intellectText; //文字
    public Text adminText; //文字
    public Image image; //图片组件
    public Sprite normalImage;//保存着普通时的图片
    public Sprite selectImage;//保存着点击选中时的图片
    public Text commanderName; //人物姓名
    public Text militaryCount; //人物军事
    public Text intellectCount; //人物谋略
    public Text adminCount; //人物管理
    public Text titleText; //人物职务
    public RectTransform starBack; //星级的父级容器
    public PortraitController portrait;//头像控制器
    /// <summary>
    /// Set by Show; it is used both to look up the commander and to match fleets by commander.
    /// </summary>
    public int id; //人物在当前势力中的编号
    /// <summary>
    /// The selection persists across hover and press; CheckSelect turns it back into the matching
    /// sprite.
    /// </summary>
    private bool select; //当前按钮是否处于点击选中状态

    public GameObject lostBack;
    public Text lostText;
    //显示
    public void Show(int num)
    {
        //获取该标签对应的人物的编号
        id = num;
        //该按钮处于非点击选中的状态
        Select(false);
        //显示军事、谋略、管理的提示信息
        militaryText.text = LanguageCollect.Instance.GetMenuName(242);
        intellectText.text = LanguageCollect.Instance.GetMenuName(243);
        adminText.text = LanguageCollect.Instance.GetMenuName(244);
        militaryText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3752));
        intellectText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3754));
        adminText.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3753));
        //按照语言显示对应人物班底信息
        Commander c = Informations.Instance.GetCommander(id);
        //从人物那里获取姓名
        commanderName.text = LanguageCollect.Instance.GetMenuName(c.name);
        //从人物那里获取军事、谋略、管理，并显示
        militaryCount.text = c.Military.ToString();
        intellectCount.text = c.Intellect.ToString();
        adminCount.text = c.Admin.ToString();
        //获取我方势力
        Faction f = Informations.Instance.GetFaction(Controller.playFaction);
        //从势力那里获取人物的职务，并按照语言显示
        titleText.gameObject.SetActive(true);
        // Offices are checked in the order counsellor, marshal, treasurer, and the first match
        // wins; a commander with no office has the title hidden.
        if (f.GetCounsellor() == num)
        {
            titleText.text = LanguageCollect.Instance.GetMenuName(412);
        }
        else if (f.GetMarshal() == num)
        {
            titleText.text = LanguageCollect.Instance.GetMenuName(411);
        }
        else if (f.GetTreasurer() == num)
        {
            titleText.text = LanguageCollect.Instance.GetMenuName(413);
        }
        else
        {
            titleText.gameObject.SetActive(false);
        }
        //显示人物肖像
        portrait.Show(c.portrait, false);
        // This becomes false as soon as one fleet under this commander has a lost value above 0.
        bool ableC = true; //可操作标志
        //判断人物所在的舰队是否有损失
        for (int i = f.fleets.Count - 1; i >= 0; i--)
        {
            if (f.fleets[i].commander == id)
            {
                if (f.fleets[i].lost > 0)
                {
                    ableC = false;
                    break;
                }
            }
        }
        if (ableC)
        {
            // Full colour when there are no losses; otherwise the portrait is drawn at half grey
            // (127) and the loss banner is shown.
            portrait.GetComponent<UnityEngine.UI.Image>().color = new Color32(255, 255, 255, 255);
            lostBack.SetActive(false);
        }
        else
        {
            portrait.GetComponent<UnityEngine.UI.Image>().color = new Color32(127, 127, 127, 255);
            lostText.text = LanguageCollect.Instance.GetMenuName(128);
            lostBack.SetActive(true); 
        }
        //显示星级
        for (int i = starBack.childCount - 1; i >= 0; i--)
        {
            // Old star objects are cleared first so that only one rating prefab remains.
            Destroy(starBack.GetChild(i).gameObject);
        }
        // The prefab name is chosen by the commander's star value used as a suffix.
        GameObject star = Instantiate(Resources.Load("Prefabs/UI/Star/star" + c.star)) as GameObject;
        star.transform.SetParent(starBack, false);
    }
    //按钮选中控制方法
    public void Select(bool s)
    {
        // Stores the flag and applies the matching sprite immediately.
        select = s;
        CheckSelect();
    }
    //检查按钮应该对应显示未选中状态还是选中状态
    public void CheckSelect()
    {
        if (select)
        {
            image.sprite = selectImage;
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
    //按下时
    public override void PressDownDo()
    {
        base.PressDownDo();
        // Pressing changes the sprite only when the button is usable; releasing restores it
        // through CheckSelect.
        if (able)
        {
            //图片的变换
            image.sprite = selectImage;
        }
    }
    //按下后抬起时
    public override void PressUpDo()
    {
        base.PressUpDo();
        if (able)
        {
            //图片的变换
            CheckSelect();
        }
    }
    /// <summary>
    /// Leaving restores the sprite that matches the selection, whether or not the button is usable.
    /// </summary>
    public override void ExitDo()
    {
        base.ExitDo();
        //图片的变换
        CheckSelect();
    }
    //进入按键区域
    public override void EnterDo()
    {
        // Entering shows the selected sprite even on a disabled button.
        base.EnterDo();
        //图片的变换
        image.sprite = selectImage;
    }
    //点击时
    public override void Click()
    {
        if(able)
        {
            base.Click();
            StartCoroutine(ClickShow());
        }
    }
    /// <summary>
    /// Shows the pressed look for 0.2 s, then lets CheckSelect restore the sprite.
    /// </summary>
    IEnumerator ClickShow()
    {
        //按钮变换
        PressDownDo();
        yield return new WaitForSeconds(0.2f);
        PressUpDo();
    }
}
