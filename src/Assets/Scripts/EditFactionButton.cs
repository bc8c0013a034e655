/*
 * Shows a flag slot: a positive id shows that flag, and zero or a negative id shows the empty
 * placeholder. A separate marker shows selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditFactionButton : BaseButton {

    public ImageController flagShow;
    public GameObject flag;
    public GameObject empty;
    public GameObject select;

	public void Show(int flagId){
		if(flagId>0){
            flag.SetActive(true);
            empty.SetActive(false);
            flagShow.Show(flagId);
        }else{
            flag.SetActive(false);
            empty.SetActive(true);
        }
	}

    public void Select(bool s)
    {
        select.SetActive(s);
    }
}
