/*
 * Builds the player faction's mercenary screen: three bonus tracks with their reputation costs,
 * the current contract, a planet map and, in a second view, the list of offered contracts.
 * InitShow sets the static labels, builds the map and then calls ShowMain. ShowMain clears any
 * contract panels and shows the bonus panel and the current-contract panel. The ShowMissions
 * coroutine hides both panels and lists the offered contracts instead, and the two views swap the
 * back and exit buttons. Every figure is read again from the player's faction on each call, so
 * calling ShowleftUI or ShowMissionUI after a change refreshes the display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
//Mono(雇佣兵)界面，继承自MonoBehaviour，附在脚本预制体上
public class MercenaryUIController : MonoBehaviour
{
    public RectTransform starBack;//星球图标的父物体变换
    /// <summary>
    /// Rebuilt by ShowStars with one entry per planet; slot i holds planet id i+1, and SelectTarget
    /// relies on that mapping.
    /// </summary>
    public PlanetIcon[] stars;//保存星球图标的数组
    public RectTransform missionsBack;//任务列表的父物体变换
    /// <summary>
    /// Holds the panel controllers created by ShowMissions; it is cleared together with the panel
    /// objects whenever either view is rebuilt.
    /// </summary>
    public List<MercenaryMissionController> missions;//保存任务的列表
    public Text menuText;//文字
    public Text backText;//文字
    public Text exitText;//文字
    public Text bonusText;//文字
    public Text powerNextCost;//文字
    public Text powerUpText;//文字
    public Text energyNextCost;//文字
    public Text energyUpText;//文字
    public Text aglityNextCost;//文字
    public Text aglityUpText;//文字
    public Text withdrawText;//文字
    public Text currentMissionText;//文字
    public Text targetText;//文字
    public Text timeLimitText;//文字
    public Text paymentText;//文字
    public Text successText;//文字
    public Text failureText;//文字
    public Text noneText;//文字
    public Text checkText;//文字
    public Text powerText;//文字
    public Text powerCount;//文字
    public Text energyText;//文字
    public Text energyCount;//文字
    public Text aglityText;//文字
    public Text aglityCount;//文字
    public Text reputationCount;//文字
    public Text currentMissionName;//文字
    public Text targetName;//文字
    public Text timeLimitCount;//文字
    public Text paymentCount;//文字
    public Text successCount;//文字
    public Text failureCount;//文字
    /// <summary>
    /// ShowleftUI indexes each of these arrays from 0 to 9, one slot per bonus level, so each needs
    /// at least ten entries.
    /// </summary>
    public ImageController[] powerLevelCtrls;//图片控制器
    public ImageController[] energyLevelCtrls;//图片控制器
    public ImageController[] aglityLevelCtrls;//图片控制器
    public Image powerReputationIcon;//图片
    public Image energyReputationIcon;//图片
    public Image aglityReputationIcon;//图片
    public Image reputationIcon;//图片
    public Image paymentIcon;//图片
    public Image successIcon;//图片
    public Image failureIcon;//图片
    public ImageController paymentIconCtrl;//图片控制器
    public ImageController flagCtrl;//图片控制器
    public GameObject leftUI;//游戏物体
    public GameObject missionUI;//游戏物体
    public GameObject currentMission;
    public GameObject noneMission;
    public Button backButton;//按钮
    public Button exitButton;//按钮
    public Button powerUpButton;//按钮
    public Button energyUpButton;//按钮
    public Button aglityUpButton;//按钮
    public Button withdrawButton;//按钮
    public Button checkButton;//按钮
    public StrategyController sCtrl;//界面最下方的提示文本控制器
    //初始化显示的内容
    public void InitShow()
    {
        //显示文字
        ShowText();
        //显示星球图标
        ShowStars();
        //显示主要内容
        ShowMain();
    }
    //一级菜单显示
    public void ShowMain()
    {
        //删除以前已经显示的任务
        for (int i = missionsBack.childCount - 1; i >= 0; i--)
        {
            // Destroy only takes effect at the end of the frame, so the list below is cleared
            // separately to drop its references at once.
            Destroy(missionsBack.GetChild(i).gameObject);
        }
        missions.Clear();
        //显示左边的UI
        ShowleftUI();
        //显示当前任务UI
        ShowMissionUI();
        //显示对应内容的提示
        sCtrl.ShowTip(5540);
        //按钮状态的变化
        backButton.gameObject.SetActive(true);
        // The main view shows back and hides exit; ShowMissions does the reverse.
        exitButton.gameObject.SetActive(false);
    }
    //显示左边的UI
    public void ShowleftUI()
    {
        leftUI.SetActive(true);
        //我方势力
        Faction f = Informations.Instance.GetFaction(Controller.playFaction);
        //设置文字以及奖励数值，并控制按钮的可用性
        powerText.text = LanguageCollect.Instance.GetMenuName(5542, (f.mercenaryBonus[0] * 2).ToString());
        // Level 10 is the cap. Below it the next cost is 100 + 50 × level, so level 0 costs 100
        // and level 9 costs 550; at the cap "--" is shown instead.
        if (f.mercenaryBonus[0] < 10)
        {
            powerCount.text = (100 + f.mercenaryBonus[0] * 50).ToString();
        }
        else
        {
            powerCount.text = "--";
        }
        energyText.text = LanguageCollect.Instance.GetMenuName(5543, (f.mercenaryBonus[1] * 2).ToString());
        if (f.mercenaryBonus[1] < 10)
        {
            energyCount.text = (100 + f.mercenaryBonus[1] * 50).ToString();
        }
        else
        {
            energyCount.text = "--";
        }
        aglityText.text = LanguageCollect.Instance.GetMenuName(5544, f.mercenaryBonus[2].ToString());
        if (f.mercenaryBonus[2] < 10)
        {
            aglityCount.text = (100 + f.mercenaryBonus[2] * 50).ToString();
        }
        else
        {
            aglityCount.text = "--";
        }
        reputationCount.text = f.mercenaryReputation.ToString();
        powerReputationIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5546));
        energyReputationIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5546));
        aglityReputationIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5546));
        reputationIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5546));
        // paymentType 1 selects help text 3711 and any other value selects 3713; ShowMissionUI
        // repeats this choice for the same icon.
        if (f.currentMercenaryMission.paymentType == 1)
        {
            paymentIconCtrl.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
        }
        else
        {
            paymentIconCtrl.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3713));
        }
        paymentIconCtrl.Show(f.currentMercenaryMission.paymentType);
        // A button is usable only when the track is below the cap and reputation covers the cost;
        // for example, level 2 needs at least 200 reputation.
        powerUpButton.GetComponent<CommonButton>().Enable(f.mercenaryBonus[0] < 10 && f.mercenaryReputation >= 100 + f.mercenaryBonus[0] * 50);
        energyUpButton.GetComponent<CommonButton>().Enable(f.mercenaryBonus[1] < 10 && f.mercenaryReputation >= 100 + f.mercenaryBonus[1] * 50);
        aglityUpButton.GetComponent<CommonButton>().Enable(f.mercenaryBonus[2] < 10 && f.mercenaryReputation >= 100 + f.mercenaryBonus[2] * 50);
        // Cost text is white when it is affordable or when the cap is reached, and red only when
        // it is below the cap and unaffordable.
        if(f.mercenaryBonus[0]<10 && f.mercenaryReputation>= 100 + f.mercenaryBonus[0] * 50)
        {
            powerCount.color = new Color32(254, 254, 254, 255);
        }
        else if (f.mercenaryBonus[0]>=10)
        {
            powerCount.color = new Color32(254, 254, 254, 255);
        }
        else
        {
            powerCount.color = new Color32(160, 40, 40, 255);
        }
        if (f.mercenaryBonus[1] < 10 && f.mercenaryReputation >= 100 + f.mercenaryBonus[1] * 50)
        {
            energyCount.color = new Color32(254, 254, 254, 255);
        }
        else if (f.mercenaryBonus[1] >= 10)
        {
            energyCount.color = new Color32(254, 254, 254, 255);
        }
        else
        {
            energyCount.color = new Color32(160, 40, 40, 255);
        }
        if (f.mercenaryBonus[2] < 10 && f.mercenaryReputation >= 100 + f.mercenaryBonus[2] * 50)
        {
            aglityCount.color = new Color32(254, 254, 254, 255);
        }
        else if (f.mercenaryBonus[2] >= 10)
        {
            aglityCount.color = new Color32(254, 254, 254, 255);
        }
        else
        {
            aglityCount.color = new Color32(160, 40, 40, 255);
        }
        //显示图标
        for (int i = 0; i < 10; i++)
        {
            if (i < f.mercenaryBonus[0])
            {
                powerLevelCtrls[i].Show(2);
            }
            else
            {
                powerLevelCtrls[i].Show(1);
            }
            if (i < f.mercenaryBonus[1])
            {
                energyLevelCtrls[i].Show(2);
            }
            else
            {
                energyLevelCtrls[i].Show(1);
            }
            if (i < f.mercenaryBonus[2])
            {
                aglityLevelCtrls[i].Show(2);
            }
            else
            {
                aglityLevelCtrls[i].Show(1);
            }
        }
    }
    //显示当前任务内容
    public void ShowMissionUI()
    {
        missionUI.SetActive(true);
        Faction f = Informations.Instance.GetFaction(Controller.playFaction);
        // A planetId of 0 means there is no current contract, so the empty panel is shown instead.
        if(f.currentMercenaryMission.planetId==0)
        {
            currentMission.SetActive(false);
            noneMission.SetActive(true);
        }
        else
        {
            currentMission.SetActive(true);
            noneMission.SetActive(false);
            string planetName = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(f.currentMercenaryMission.planetId).name);
            currentMissionName.text = LanguageCollect.Instance.GetMenuName(5549, planetName);
            targetName.text = planetName;
            // Months left equal the deadline minus the current month; for example, timelimit 12 at
            // month 9 shows 3.
            timeLimitCount.text = LanguageCollect.Instance.GetMenuName(5460, (f.currentMercenaryMission.timelimit - Controller.month).ToString());
            paymentCount.text = f.currentMercenaryMission.payment.ToString();
            paymentIconCtrl.Show(f.currentMercenaryMission.paymentType);
            successCount.text = f.currentMercenaryMission.success.ToString();
            failureCount.text = f.currentMercenaryMission.failure.ToString();
            // The flag and its hover tip come from the faction that issued the contract, not from
            // the player.
            flagCtrl.Show(Informations.Instance.GetFaction(f.currentMercenaryMission.fromFaction).factionFlag);
            flagCtrl.GetComponent<HoverTipController>().SetData(TipType.Faction, f.currentMercenaryMission.fromFaction);
            if (f.currentMercenaryMission.paymentType == 1)
            {
                paymentIconCtrl.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
            }
            else
            {
                paymentIconCtrl.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3713));
            }
            successIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5546));
            failureIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3710));
        }
        // The map is rebuilt so that the contract's target planet is highlighted.
        ShowStars();
    }
    //显示任务，任务界面从这里进入
    public IEnumerator ShowMissions()
    {
        // Both panels of the main view are hidden while the contract list is shown.
        leftUI.SetActive(false);
        missionUI.SetActive(false);
        backButton.gameObject.SetActive(false);
        exitButton.gameObject.SetActive(true);
        Faction f = Informations.Instance.GetFaction(Controller.playFaction);
        //删除以前已经显示的任务
        for (int i = missionsBack.childCount - 1; i >= 0; i--)
        {
            Destroy(missionsBack.GetChild(i).gameObject);
        }
        missions.Clear();
        // With no offered contracts, no panels are created and the tip is left unchanged.
        int missionNum = f.mercenaryMissions.Count;
        //显示签订的任务
        if (missionNum > 0)
        {
            for (int i = 0; i < missionNum; i++)
            {
                MercenaryMission m = f.mercenaryMissions[i];
                // A fresh panel is loaded from Resources and instantiated for each contract.
                GameObject missionPanel = Instantiate(Resources.Load("Prefabs/UI/Strategy/Mission/mercenaryTaskPanel")) as GameObject;
                missionPanel.transform.SetParent(missionsBack, false);
                MercenaryMissionController mCtrl = missionPanel.GetComponent<MercenaryMissionController>();
                mCtrl.Show(m);
                // The accept button receives the target planet and this controller so that it can
                // act on this screen.
                var button = mCtrl.acceptButton.GetComponent<AcceptMercenaryButton>();
                button.pId = m.planetId;
                button.mCtrl = this;
                //加入列表
                missions.Add(mCtrl);
            }
            // The contract-list tip appears only when at least one contract exists.
            sCtrl.ShowTip(5557);
        }
        // The coroutine ends after a 0.1 s wait, so it must be started with StartCoroutine for any
        // of the above to run.
        yield return new WaitForSeconds(0.1f);
    }
    //显示文字内容
    void ShowText()
    {
        menuText.text = LanguageCollect.Instance.GetMenuName(5539);
        backText.text = LanguageCollect.Instance.GetMenuName(11);
        exitText.text = LanguageCollect.Instance.GetMenuName(5477);
        bonusText.text = LanguageCollect.Instance.GetMenuName(5541);
        powerNextCost.text = LanguageCollect.Instance.GetMenuName(5545);
        powerUpText.text = LanguageCollect.Instance.GetMenuName(5563);
        energyNextCost.text = LanguageCollect.Instance.GetMenuName(5545);
        energyUpText.text = LanguageCollect.Instance.GetMenuName(5563);
        aglityNextCost.text = LanguageCollect.Instance.GetMenuName(5545);
        aglityUpText.text = LanguageCollect.Instance.GetMenuName(5563);
        withdrawText.text = LanguageCollect.Instance.GetMenuName(5564);
        currentMissionText.text = LanguageCollect.Instance.GetMenuName(5562);
        targetText.text = LanguageCollect.Instance.GetMenuName(5558);
        timeLimitText.text = LanguageCollect.Instance.GetMenuName(5551);
        paymentText.text = LanguageCollect.Instance.GetMenuName(5552);
        successText.text = LanguageCollect.Instance.GetMenuName(5553);
        failureText.text = LanguageCollect.Instance.GetMenuName(5554);
        noneText.text = LanguageCollect.Instance.GetMenuName(5547);
        checkText.text = LanguageCollect.Instance.GetMenuName(5548);
    }
    //显示星球
    void ShowStars()
    {
        //删除以前已经显示的星球图标
        for (int i = starBack.childCount - 1; i >= 0; i--)
        {
            Destroy(starBack.GetChild(i).gameObject);
        }
        // The array is reallocated on each call and sized to the planet count.
        stars = new PlanetIcon[Informations.planetNum];
        Faction f = Informations.Instance.GetFaction(Controller.playFaction);
        for (int i = 0; i < Informations.planetNum; i++)
        {
            // Planet ids start at 1, so slot i is planet i+1.
            int pId = i + 1;
            Planet p = Informations.Instance.GetPlanet(pId);
            //生成Prefab
            GameObject starPrefab = Instantiate(Resources.Load("Prefabs/UI/Strategy/Diplomacy/diplomacyStarIcon")) as GameObject;
            starPrefab.transform.SetParent(starBack, false);
            starPrefab.GetComponent<RectTransform>().anchoredPosition = PointToPos(p.point);
            PlanetIcon star = starPrefab.GetComponent<PlanetIcon>();
            star.id = pId;
            star.Show();
            stars[i] = star;
            // Only the icon whose id matches the current contract's planet is selected; when
            // planetId is 0, none is selected.
            stars[i].Select(pId == f.currentMercenaryMission.planetId);
        }
    }
    //选择目标
    public void SelectTarget(int pId)
    {
        // This expects ShowStars to have filled the array first; passing 0 clears every selection.
        for (int i = 0; i < Informations.planetNum; i++)
        {
            int id = i + 1;
            stars[i].Select(id == pId);
        }
    }
    //计算星球显示的位置
    Vector2 PointToPos(BiasPoint point)
    {
        Vector2 position = new Vector2();
        // Map coordinates are scaled by 3.5 and then shifted, so point (100, 40) lands at (80, 8).
        position.x = point.x * 3.5f - 270;
        position.y = point.y * 3.5f - 132;
        return position;
    }
}
