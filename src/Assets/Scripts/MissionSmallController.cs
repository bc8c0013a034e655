/*
 * Small button that shows the strategy mission's name and the months left, and hides itself when
 * there is no mission. Pressing or hovering switches to the down sprite with dark text, and
 * releasing or leaving switches back to the normal sprite with light text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
//当前任务的按钮，继承自基本的按钮类
public class MissionSmallController : BaseButton
{
    public Image image; //图片组件
    public Sprite normalImage;//保存着普通的图片
    public Sprite downImage;//保存着按下时的图片
    public Text missionName; //任务名字
    public Text monthLeft;//任务剩余时间
    //显示
    public void Show()
    {
        //获取当前任务
        Mission tempMission = Informations.Instance.strategyMission;
        //判断当前是否有任务
        if (tempMission == null)
        {
            //如果没有，则与该按钮相关的信息全部不显示
            this.gameObject.SetActive(false);
            // Returning here leaves the texts untouched once the button is hidden.
            return;
        }
        //按照语言显示任务的内容
        missionName.text = LanguageCollect.Instance.GetMenuName(tempMission.missionName);
        //月份还剩余多少
        int timeLeft = tempMission.monthLimit - Controller.month;
        // More than one month left uses text 122; one month, zero or fewer uses text 121.
        if (timeLeft > 1)
        {
            monthLeft.text = LanguageCollect.Instance.GetMenuName(122, timeLeft.ToString());
        }
        else
        {
            monthLeft.text = LanguageCollect.Instance.GetMenuName(121, timeLeft.ToString());
        }
    }

    /// <summary>
    /// A long press reuses the pressed look.
    /// </summary>
    public override void LongPressDo()
    {
        base.LongPressDo();
        PressDownDo();
    }
    //按下时
    public override void PressDownDo()
    {
        base.PressDownDo();
        //文字颜色的变换
        missionName.color = new Color32(30, 30, 30, 220);
        monthLeft.color = new Color32(20, 20, 20, 220);
        //图片的变换
        image.sprite = downImage;
    }
    //按下后抬起时
    public override void PressUpDo()
    {
        base.PressUpDo();
        //文字颜色的变换
        missionName.color = new Color32(254, 254, 254, 220);
        monthLeft.color = new Color32(180, 180, 180, 220);
        //图片的变换
        image.sprite = normalImage;
    }
    /// <summary>
    /// The normal look is restored before the base exit handling.
    /// </summary>
    public override void ExitDo()
    {
        //文字颜色的变换
        missionName.color = new Color32(254, 254, 254, 220);
        monthLeft.color = new Color32(180, 180, 180, 220);
        //图片的变换
        image.sprite = normalImage;
        base.ExitDo();
    }
    //进入按键区域
    public override void EnterDo()
    {
        //文字颜色的变换
        missionName.color = new Color32(30, 30, 30, 220);
        monthLeft.color = new Color32(20, 20, 20, 220);
        //图片的变换
        image.sprite = downImage;
        base.EnterDo();
    }
    //点击时
    public override void Click()
    {
        // A disabled button ignores the click entirely, with no flash.
        if (able)
        {
            base.Click();
            StartCoroutine(ClickShow());
        }
    }
    /// <summary>
    /// Shows the pressed look for 0.2 s and then the normal look.
    /// </summary>
    IEnumerator ClickShow()
    {
        //按钮变换
        PressDownDo();
        yield return new WaitForSeconds(0.2f);
        PressUpDo();
    }
}
