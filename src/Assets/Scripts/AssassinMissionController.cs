/*
 * Fills one assassination-offer panel from an AssassinMission. It shows localized titles, the
 * target commander's name, the months remaining, the payment with its currency icon, the success
 * and failure values, and the portrait of the leader of the faction offering the mission. Show
 * stores the mission in the public mission field before reading it.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class AssassinMissionController : MonoBehaviour
{
	public Text acceptText;
	public Text targetTitle;
	public Text timeLimitTitle;
	public Text paymentTitle;
    public Text successTitle;
	public Text failureTitle;

	public Text nameText;
	public Text targetName;
	public Text timeLimitCount;
	public Text paymentCount;
    public Text successCount;
	public Text failureCount;

	public Button acceptButton;
	public PortraitController portrait;

	public ImageController paymentIconCtrl;
	public Image reputationIcon;
	public Image prestigeIcon;

	public AssassinMission mission;

    public void Show(AssassinMission task)
	{
		mission = task;

		acceptText.text = LanguageCollect.Instance.GetMenuName(5476);
		targetTitle.text = LanguageCollect.Instance.GetMenuName(5581);
		timeLimitTitle.text = LanguageCollect.Instance.GetMenuName(5551);
		paymentTitle.text = LanguageCollect.Instance.GetMenuName(5552);
		successTitle.text = LanguageCollect.Instance.GetMenuName(5553);
		failureTitle.text = LanguageCollect.Instance.GetMenuName(5554);

		var commander = Informations.Instance.GetCommander(mission.targetCo);
		nameText.text = LanguageCollect.Instance.GetMenuName(5580, LanguageCollect.Instance.GetMenuName(commander.name));
		targetName.text = LanguageCollect.Instance.GetMenuName(commander.name);
		// The remaining time is the deadline minus the current month; for example, timelimit 14 at
		// month 10 shows 4. The value is not clamped at zero.
		timeLimitCount.text = LanguageCollect.Instance.GetMenuName(5460, (task.timelimit - Controller.month).ToString());
		paymentCount.text = task.payment.ToString();
		paymentIconCtrl.Show(task.paymentType);
		successCount.text = task.success.ToString();
        failureCount.text = task.failure.ToString();

        // A paymentType of 1 gets help text 3711; every other type gets 3713. paymentIconCtrl.Show
        // above has already picked the icon from the same value.
        if (task.paymentType == 1)
		{
			paymentIconCtrl.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3711));
		}
		else
		{
			paymentIconCtrl.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3713));
		}
		reputationIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(5574));
		prestigeIcon.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(3710));

		// The portrait is the leader of the faction offering the mission, not the target.
		var faction = Informations.Instance.GetFaction(task.fromFaction);
		var commander2 = Informations.Instance.GetCommander(faction.leader);
		portrait.Show(commander2.portrait, true);
	}
}
