/*
 * Fills one proposal row from a Proposal record: the commander's portrait and name, a title built
 * from type and goods texts, the planet name, the months until payback, the amount, and the two
 * rates as percentages.
 */
using UnityEngine;
using UnityEngine.UI;

// One investment proposal in the trading screen's list.
public class ProposalController : MonoBehaviour
{
	public PortraitController portrait;
	public Text commanderName;
	public Text proposalName;
	public Text locationName;
	public Text paybackTimeCount;
	public Text amountCount;
	public Text profitRateCount;
	public Text failRateCount;
	public Text acceptText;
	public Button acceptButton;

	public void Show(Proposal proposal)
	{
		// The proposal's commander and location ids must exist in the scenario, because these
		// lookups return null for ids the tables lack.
		Commander commander = Informations.Instance.GetCommander(proposal.commanderId);
		portrait.Show(commander.portrait, true);
		commanderName.text = LanguageCollect.Instance.GetMenuName(commander.name);
		string nature = LanguageCollect.Instance.GetMenuName(proposal.typeId + 5463);
		string goods = LanguageCollect.Instance.GetMenuName(proposal.goods + 5466);
		// Text 5458 gets the nature text as {0} and the goods text as {1}.
		proposalName.text = LanguageCollect.Instance.GetMenuName(5458, nature, goods);
		locationName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetPlanet(proposal.location).name);
		int months = proposal.paybackTime - Controller.month;
		// Exactly one month left uses the singular text; any other count, including zero or
		// negative, fills text 5460.
		if (months == 1)
		{
			paybackTimeCount.text = LanguageCollect.Instance.GetMenuName(5461);
		}
		else
		{
			paybackTimeCount.text = LanguageCollect.Instance.GetMenuName(5460, months.ToString());
		}
		amountCount.text = proposal.amount.ToString();
		profitRateCount.text = proposal.profitRate + "%";
		failRateCount.text = proposal.failRate + "%";
		acceptText.text = LanguageCollect.Instance.GetMenuName(10);
	}
}
