/*
 * Fills a status label and its hover tip: id 0 gets fixed help texts, and any other id gets its
 * fleet status name and a status tip.
 */
using UnityEngine;
using UnityEngine.UI;

public class FleetStatusName : MonoBehaviour {

	public void SetName(int id) {
		if (id == 0) {
			GetComponent<Text> ().text = LanguageCollect.Instance.GetMenuName (3294);
			GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName (3782));
			return;
		}
		// Any nonzero id is looked up directly, so it must exist in the status table.
		FleetStatus f = Informations.Instance.GetFleetStatus (id);
		GetComponent<Text> ().text = LanguageCollect.Instance.GetMenuName (f.name);
		GetComponent<HoverTipController> ().SetData (TipType.Status, id);
	}
}
