/*
 * Fills the current strategy mission panel. It sets the static labels first, then reads the
 * mission's name, deadline, objective, reward, penalty and completion marker from
 * Informations.Instance.strategyMission, and hides the panel when there is no mission.
 */
using UnityEngine;
using UnityEngine.UI;
//当前任务界面，附在预制体上，继承自MonoBehaviour
public class MissionUIController : MonoBehaviour
{
    public Text timeLimit; //文字
    public Text missionTarget; //文字
    public Text successReward; //文字
    public Text failPunish; //文字
    public Text successWord;//文字在任务成功时显示“任务完成”
    public Text backText; //文字
    public Text missionName; //文字
    public Text timeCount; //文字
    public Text missionDetail; //文字
    public Text currentCount;//文字
    public Text successRewardCount; //文字
    public Text failPunishCount; //文字
    public ImageController rewardImage; //图片控制器
    public ImageController punishImage;//图片控制器
    public Button backButton; //按钮


    //显示
    public void Show()
    {
        //显示静态文本
        SetText();
        //获取当前任务的信息
        Mission tempMission = Informations.Instance.strategyMission;
        // The labels are already set by this point, so even a hidden panel has them filled.
        if (tempMission == null)
        {
            this.gameObject.SetActive(false);
            return;
        }
        //按照语言显示文本内容
        missionName.text = LanguageCollect.Instance.GetMenuName(tempMission.missionName);
        timeCount.text = LanguageCollect.Instance.ShowTime(tempMission.monthLimit);
        //显示任务目标
        if (tempMission.detail > 0)
        {
            // When detail is 0 or less, the objective text and the progress text are left as they
            // were.
            missionDetail.text = LanguageCollect.Instance.GetMenuName(tempMission.detail);
            //由于显示的是任务目标对应可操作的提示，因此当前进度的提示不显示
            currentCount.gameObject.SetActive(false);
        }
        //判断任务的奖励类型是不是SpecialReward，如果是就不显示任务的奖励，如果不是，则显示任务的奖励
        if (tempMission.successType == 3)
        {
            // Type 3 replaces the icon and number with text 3464.
            rewardImage.gameObject.SetActive(false);
            successRewardCount.text = LanguageCollect.Instance.GetMenuName(3464);
        }
        else
        {
            rewardImage.gameObject.SetActive(true);
            // Only type 0 sets the icon state; other types keep whatever state the icon already
            // had.
            if (tempMission.successType == 0)
            {
                rewardImage.Show(1);
            }
            // Non-negative counts get a "+ " prefix, so 50 shows "+ 50" while -20 shows "-20".
            if (tempMission.successCount >= 0)
            {
                successRewardCount.text = "+ " + tempMission.successCount;
            }
            else
            {
                successRewardCount.text = tempMission.successCount.ToString();
            }
        }
        //判断任务失败的惩罚类型是不是SpecialPunish,如果是就不显示任务失败的惩罚，如果不是，则显示任务失败的惩罚
        if (tempMission.failType == 3)
        {
            // Type 3 replaces the penalty icon and number with text 3465.
            punishImage.gameObject.SetActive(false);
            failPunishCount.text = LanguageCollect.Instance.GetMenuName(3465);
        }
        else
        {
            punishImage.gameObject.SetActive(true);
            if (tempMission.failType == 0)
            {
                punishImage.Show(1);
            }
            if (tempMission.failCount >= 0)
            {
                // The same prefix rule applies here, so a penalty of 30 also shows "+ 30".
                failPunishCount.text = "+ " + tempMission.failCount;
            }
            else
            {
                failPunishCount.text = tempMission.failCount.ToString();
            }
        }
        //根据任务的完成情况显示“任务完成”提示语
        successWord.gameObject.SetActive(Controller.missionSuccess);
    }
    //显示静态文本
    void SetText()
    {
        timeLimit.text = LanguageCollect.Instance.GetMenuName(3314);
        missionTarget.text = LanguageCollect.Instance.GetMenuName(3315);
        successReward.text = LanguageCollect.Instance.GetMenuName(3316);
        failPunish.text = LanguageCollect.Instance.GetMenuName(3317);
        successWord.text = LanguageCollect.Instance.GetMenuName(3319);
        backText.text = LanguageCollect.Instance.GetMenuName(10);
    }
}
