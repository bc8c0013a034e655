/*
 * Shows one active custom commander in a placement list: its name, the faction named by its
 * status, and a species label from its figure's sex value. A status of zero or below hides the
 * flag and shows a fixed text. A positive status up to factionSelectNum reads a built-in faction.
 * Higher values read customFactions at status minus 38, so status 39 reads entry 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaceCommanderLineButton : MonoBehaviour
{
    public Text nameText;
    public Text statusText;
    public Text speciesText;

    public ImageController flagCtrl;
    public GameObject select;

    private bool isSelect = false;

	public int ccId;
	public int status;

	public void Show(ActiveCommander ac)
	{
		ccId = ac.ccId;
		status = ac.status;
        CustomCommander cc = Informations.Instance.customCommanderTable[ac.ccId];
		nameText.text = cc.name;
        flagCtrl.gameObject.SetActive(ac.status>0);
		if(ac.status>0)
		{
			if(ac.status<=Informations.factionSelectNum)
			{
				FactionSelect fa = Informations.Instance.GetFaction1Select(ac.status);
				flagCtrl.Show(fa.factionFlag);
                statusText.text = LanguageCollect.Instance.GetMenuName(fa.name);
			}else{
				CustomFaction fa = Informations.Instance.customFactions[ac.status-38];
				CustomFlag flag = Informations.Instance.GetCustomFlag(fa.flag);
				flagCtrl.Show(flag.flag);
				statusText.text = fa.name;
			}
		}else{
            statusText.text = LanguageCollect.Instance.GetMenuName(6124);
		}
        // Sex values below 2 use text 6330, and 2 or above use 6331.
        if(Informations.Instance.GetCustomFigure(cc.figure).sex<2){
            speciesText.text = LanguageCollect.Instance.GetMenuName(6330);
        }else{
            speciesText.text = LanguageCollect.Instance.GetMenuName(6331);
        }
		// Each Show clears the selection marker.
		isSelect = false;
		select.SetActive(isSelect);
	}

	public void Select(bool s){
		isSelect = s;
		select.SetActive(isSelect);
	}
}
