/*
 * Shows one mercenary request. Show keeps the request in mission and fills the localized labels,
 * the target planet, the remaining months and the payment and reputation values with their
 * tooltips. It then draws the portrait of the leader of the faction that issued the request.
 */
using UnityEngine;
using UnityEngine.UI;


public class MercenaryMissionController : MonoBehaviour
{
    public Text acceptText;
    public Text targetTitle;
    public Text timeLimitTitle;
    public Text paymentTitle;
    public Text successTitle;
    public Text failureTitle;

    public Text nameText; //名称
    public Text targetName;
    public Text timeLimitCount; //期間
    public Text paymentCount; //資源or一時金
    public Text successCount; //成功名声値
    public Text failureCount; //失敗名声値
    public Button acceptButton; //決定ボタン 
    public PortraitController portrait; //人物立ち絵
    public ImageController paymentIconCtrl; //支払い種別アイコン
    public Image reputationIcon; //名声値アイコン
	public Image prestigeIcon;
    public MercenaryMission mission; //受けた依頼（成功失敗の実行チェック用）

    //依頼のデータを画面に表示する
    public void Show(MercenaryMission task) {
        mission = task;

        acceptText.text = LanguageCollect.Instance.GetMenuName(5476);
        targetTitle.text = LanguageCollect.Instance.GetMenuName(5558);
        timeLimitTitle.text = LanguageCollect.Instance.GetMenuName(5551);
        paymentTitle.text = LanguageCollect.Instance.GetMenuName(5552);
        successTitle.text = LanguageCollect.Instance.GetMenuName(5553);
        failureTitle.text = LanguageCollect.Instance.GetMenuName(5554);
        // The planet name is looked up once and used both inside the title text and as the target
        // line.
        string targetString = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(task.planetId).name);
        nameText.text = LanguageCollect.Instance.GetMenuName(5549, targetString);
        targetName.text = targetString;
        // Remaining months are timelimit minus the current month, for example 12 - 9 gives 3,
        // passed into a localized template.
        timeLimitCount.text = LanguageCollect.Instance.GetMenuName(5460, (task.timelimit - Controller.month).ToString());
        paymentCount.text = task.payment.ToString();
        paymentIconCtrl.Show(task.paymentType);
        successCount.text = task.success.ToString();
        failureCount.text = task.failure.ToString();
        //支払いアイコンにツールチップ
        if (task.paymentType == 1) {
            paymentIconCtrl.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
        } else {
            paymentIconCtrl.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3713));
        }
        //名声値アイコンにツールチップ
        reputationIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5546));
		//威信値アイコンにツールチップ
		prestigeIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3710));

		// The portrait shown is that of the leader of task.fromFaction.
		Faction faction = Informations.Instance.GetFaction(task.fromFaction);
        Commander leader = Informations.Instance.GetCommander(faction.leader);
        portrait.Show(leader.portrait, true);
    }
}
