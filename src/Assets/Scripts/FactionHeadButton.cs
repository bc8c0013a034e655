/*
 * Shows a faction leader's portrait for faction selection, with selected and locked overlays. Ids
 * up to Informations.factionSelectNum use built-in faction and commander data. Larger ids go
 * through the custom faction, custom commander and custom figure tables.
 */
using UnityEngine;
using UnityEngine.UI;

public class FactionHeadButton : MonoBehaviour {

	public GameObject selected;
	public GameObject locked;
    public Text lockedText;
	public PortraitController portrait;

	private bool able = true;
	public int faId = 1;

	public void Show(int num)
	{
		// Clicks on pixels with alpha below 0.1 pass through, so only the visible part of the
		// image responds.
		GetComponent<Image>().alphaHitTestMinimumThreshold = 0.1f;
		lockedText.text = LanguageCollect.Instance.GetMenuName(86);
        faId = num;
        if(num<= Informations.factionSelectNum)
		{
			FactionSelect fa = Informations.Instance.GetFaction1Select(num);
			Commander co = Informations.Instance.GetCommander(fa.leader);
			portrait.Show(co.portrait,true);
		}
		else
		{
			// Example: num 40 reads customFactions[2].
			CustomFaction fa = Informations.Instance.customFactions[num-38];
			CustomCommander co = Informations.Instance.customCommanderTable[fa.leader];
			CustomFigure cf = Informations.Instance.GetCustomFigure(co.figure);
			portrait.Show(cf.portrait,true);
		}
	}

	public void Select(bool select)
	{
		selected.SetActive(select);
	}

	public void Enable(bool enable)
	{
		this.able = enable;
		GetComponent<Button>().enabled=able;
        selected.SetActive(false);
		locked.SetActive(!enable);
	}
}
