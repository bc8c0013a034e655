/*
 * ShowPolicy stores bio in isBio, which GetPolicy, GetStatus and ShowPoints then read, so it must
 * run before Select; Select also indexes policyButtons up to policyNum, which only ShowPolicy
 * fills. Each status's learned value, 2, 1 or 0, picks a button color and the status text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The policy tree of the player's faction (or, with bio, the alien technology tree):
// policyButtons[i] is the policy of order i + 1, placed at its position in the tree. ShowPolicy makes them anew.
public class PolicyController : MonoBehaviour
{
	public Text titleText;
	public Text pointTitle;
	public Text pointCount;
	public RectTransform policyBack;
	public List<Button> policyButtons = new List<Button>();

	public Text nameText;
	public Text statusText;
	public Text costTitle;
	public Text costCount;
	public Text timeTitle;
	public Text timeCount;
	public Text applyText;
	public Text backText;
	public Button applyButton;
	public Button backButton;

	private bool isBio;

	public void ShowPolicy(bool bio)
	{
		isBio = bio;
		Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
		titleText.text = LanguageCollect.Instance.GetMenuName(bio ? 7225 : 110);
		costTitle.text = LanguageCollect.Instance.GetMenuName(456);
		timeTitle.text = LanguageCollect.Instance.GetMenuName(457);
		applyText.text = LanguageCollect.Instance.GetMenuName(15);
		backText.text = LanguageCollect.Instance.GetMenuName(11);
		ShowPoints(faction);

		for (int i = policyBack.childCount - 1; i >= 0; i--)
		{
			Destroy(policyBack.GetChild(i).gameObject);
		}
		policyButtons.Clear();
		// Both lists hold policy orders, which are 1-based, hence Contains(i + 1); the argument is
		// false here and true in Select.
		List<int> able = bio ? faction.GetAbleAlienTech(false) : faction.GetAblePolicy(false);
		for (int i = 0; i < Informations.policyNum; i++)
		{
			Policy policy = GetPolicy(faction, i + 1);
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/Policy/policyButton"));
			obj.transform.SetParent(policyBack, false);
			Button button = obj.GetComponent<Button>();
			policyButtons.Add(button);
			// Tree cells are 100 wide and 80 high with rows going down: pos (2, 3) lands at (200,
			// -240).
			button.GetComponent<RectTransform>().anchoredPosition = new Vector2(policy.pos.x * 100f, -policy.pos.y * 80f);
			button.GetComponent<ImageController>().Show(policy.icon);
			button.GetComponent<HoverTipController>().SetData(TipType.Help, LanguageCollect.Instance.GetMenuName(policy.name));
			int learned = GetStatus(faction, i).learned;
			// learned 2 shows white, learned 1 a gold tint, an unlearned policy in the able list
			// grey, anything else dark grey.
			if (learned == 2)
			{
				button.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
			}
			else if (learned == 1)
			{
				button.GetComponent<Image>().color = new Color32(255, 220, 120, 255);
			}
			else if (able.Contains(i + 1))
			{
				button.GetComponent<Image>().color = new Color32(160, 160, 160, 255);
			}
			else
			{
				button.GetComponent<Image>().color = new Color32(80, 80, 80, 255);
			}
		}
	}

	// Shows the policy of order + 1; it can be applied when it is open to study, affordable and nothing else is studied.
	public void Select(int order)
	{
		Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
		for (int i = 0; i < Informations.policyNum; i++)
		{
			// order is 0-based; the policy, its costs and the able check use order + 1.
			policyButtons[i].GetComponent<SelectBorderButton>().Select(i == order);
		}
		Policy policy = GetPolicy(faction, order + 1);
		nameText.text = LanguageCollect.Instance.GetMenuName(policy.name);
		PolicyStatus status = GetStatus(faction, order);
		if (status.learned == 2)
		{
			statusText.text = LanguageCollect.Instance.GetMenuName(7223);
		}
		else if (status.learned == 1)
		{
			// Text 7222 gets status.learningTime filled in.
			statusText.text = LanguageCollect.Instance.GetMenuName(7222, status.learningTime.ToString());
		}
		else
		{
			statusText.text = LanguageCollect.Instance.GetMenuName(7221);
		}
		if (isBio)
		{
			costCount.text = faction.GetBioTechCost(order + 1).ToString();
			timeCount.text = faction.GetBioTechNeedMonth(order + 1).ToString();
		}
		else
		{
			costCount.text = faction.GetPolicyCost(order + 1).ToString();
			timeCount.text = faction.GetPolicyNeedMonth(order + 1).ToString();
		}
		ShowPoints(faction);

		// One status with learned 1 anywhere in the tree blocks applying another policy.
		bool studying = false;
		for (int i = 0; i < Informations.policyNum; i++)
		{
			if (GetStatus(faction, i).learned == 1)
			{
				studying = true;
				break;
			}
		}
		List<int> able = isBio ? faction.GetAbleAlienTech(true) : faction.GetAblePolicy(true);
		applyButton.GetComponent<CommonButton>().Enable(!studying && status.learned == 0 && able.Contains(order + 1));
	}

	void ShowPoints(Faction faction)
	{
		// Bio trees show alienKnowledge; otherwise a faction with factionStatus 2 shows lifeGene
		// and every other faction learningPoint.
		if (isBio)
		{
			pointTitle.text = LanguageCollect.Instance.GetMenuName(7226);
			pointCount.text = faction.alienKnowledge.ToString();
		}
		else if (faction.factionStatus == 2)
		{
			pointTitle.text = LanguageCollect.Instance.GetMenuName(48);
			pointCount.text = faction.lifeGene.ToString();
		}
		else
		{
			pointTitle.text = LanguageCollect.Instance.GetMenuName(6322);
			pointCount.text = faction.learningPoint.ToString();
		}
	}

	Policy GetPolicy(Faction faction, int order)
	{
		// Alien tech is read as policy set 13; other trees use the faction's own policyId.
		return Informations.Instance.GetPolicy(isBio ? 13 : faction.policyId, order);
	}

	PolicyStatus GetStatus(Faction faction, int index)
	{
		// index is 0-based, one below the policy order.
		return isBio ? faction.alienStudyStatus[index] : faction.policyStatus[index];
	}
}
