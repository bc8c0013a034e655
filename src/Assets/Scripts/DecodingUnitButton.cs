/*
 * Shows one unit type in the decoding progress list. Show rebuilds the icon under iconBack, writes
 * the playing faction's decoding percentage for that unit, and turns the Animator on once that
 * value reaches 100. The select flag holds selection, and CheckSelect maps it to downImage or
 * normalImage. While the inherited able flag is set, press and hover switch to downImage, and
 * release and exit call CheckSelect to go back to the selection look. Click plays a 0.2 second
 * press through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DecodingUnitButton : BaseButton {

	public Image image;

	public Sprite normalImage;
	public Sprite downImage;
	
	public RectTransform iconBack;
	public Text percent;

	public bool select=false;
	public int ut;
	public void Show(int id,int per){
		// Clears icons left by an earlier Show, so repeated calls keep only the new icon.
		for(int i=iconBack.childCount-1;i>=0;i--){
			Destroy(iconBack.GetChild(i).gameObject);
		}
		ut = id;
		image.sprite = downImage;

		GameObject unitPrefab = (GameObject)Instantiate(Resources.Load("Prefabs/UI/Strategy/unitTeamIcon"));
        unitPrefab.transform.SetParent(iconBack,false);
        unitPrefab.GetComponent<UnitTeamIconController>().Show(id);

		Faction fa = Informations.Instance.GetFaction(Controller.playFaction);
		percent.text = fa.decodingUnits[id]+"%";

		// Example: 100 or more enables the Animator, while 99 leaves it off.
		GetComponent<Animator>().enabled = fa.decodingUnits[id]>=100;
		// Resetting select makes CheckSelect below replace the downImage set above with
		// normalImage.
		select = false;
		CheckSelect();
	}

	public void Select(bool s){
		select = s;
        CheckSelect();
	}

    public void CheckSelect()
    {
		if(select){
			image.sprite = downImage;
		}else{
			image.sprite = normalImage;
		}
    }

    public override void LongPressDo()
    {
        base.LongPressDo();
        PressDownDo();
    }

    public override void PressDownDo()
    {
        base.PressDownDo();
        if (able)
        {
			image.sprite = downImage;
        }
    }
    public override void PressUpDo()
    {
        base.PressUpDo();
        if (able)
        {
            CheckSelect();
        }
    }
    public override void ExitDo()
    {
        if (able)
        {
            base.ExitDo();
            CheckSelect();
        }
    }

	public override void EnterDo()
	{
		if (able)
		{
			base.EnterDo();
			image.sprite = downImage;
		}
	}

	public override void Enable(bool data)
    {
        base.Enable(data);
        select = false;
        image.sprite = normalImage;
    }
	public override void Click()
    {
        if (able)
        {
            base.Click();
            StartCoroutine(ClickShow());
        }
    }
    IEnumerator ClickShow()
    {
        PressDownDo();
        yield return new WaitForSeconds(0.2f);
        PressUpDo();
    }
}
