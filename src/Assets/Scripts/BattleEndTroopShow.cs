/*
 * One row of the battle-end troop list: Show fills the icon and kill count and stores whether the
 * troop was destroyed with the mark hidden, and CheckDestroy later reveals the mark and plays a
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleEndTroopShow : MonoBehaviour {
	public TroopIcon icon;
	public Text killCountText;
	public Text killCount;
	public GameObject destroyMark;
	public bool isDestroy;
	public void Show(Troop troop){
		icon.Show (troop);
		killCountText.text = LanguageCollect.Instance.GetMenuName (584);
		killCount.text = troop.killTroops.Count.ToString ();
		destroyMark.SetActive (false);
		isDestroy = troop.isDestory;
	}

	public void CheckDestroy(){
		destroyMark.SetActive (isDestroy);
		if (isDestroy)
			SoundController.Instance.PlaySound ("Effect/UI/killTroop");
	}
}
