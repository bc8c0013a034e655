/*
 * Toggles between normalImage and selectImage. Hover shows selectImage, and leaving restores the
 * state kept by Select. planetId is kept for outside code and is not read here.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelecPlanetActionButton : BaseButton {
	public Image image;

	public Sprite normalImage;
	public Sprite selectImage;

	private bool isSelect=false;

	public int planetId;

	public void Select(bool s){
		isSelect = s;
        CheckSelect();
	}

	private void CheckSelect(){
		if(isSelect){
			image.sprite = selectImage;
		}else{
			image.sprite = normalImage;
		}
	}

	public override void ExitDo()
    {
        base.ExitDo();
        CheckSelect();
    }

	public override void EnterDo()
	{
		base.EnterDo();
		image.sprite = selectImage;
	}
}
