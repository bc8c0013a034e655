/*
 * Plays a battle's title card. It hides every part, then a coroutine types the month and the
 * battle name letter by letter with a sound per letter, and pops up one faction flag per side.
 * Update runs a three-second timer alongside it: the card stays opaque for two seconds, fades out
 * over the last second, then deactivates its own game object. Flags are skipped for missing
 * fleets, and for aid fleets of the same faction as the side they join.
 */
using UnityEngine;using UnityEngine.UI;using System.Collections;using System.Collections.Generic;
public class BattleName:MonoBehaviour
{
	public BattleController bCtrl;
	public Text battleName;
	public Text monthName;
	public Image line;
	public Image icon;
	/// <summary>
	/// Seconds left before the card hides itself. It is set to 3 in Start and counted down in
	/// Update, where it also drives the fade.
	/// </summary>
	private float timeTick;
	public ImageController flagAttack;
	public ImageController flagAttackAid;
	public ImageController flagDefence;
	public ImageController flagDefenceAid;
	void Start()
	{
		// Unity calls Start only once per component, so reactivating this object after Update has
		// hidden it does not reset the timer or replay the reveal.
		timeTick=3f;
		monthName.gameObject.SetActive(false);
		line.gameObject.SetActive(false);
		icon.gameObject.SetActive(false);
		battleName.gameObject.SetActive(false);
		flagAttack.gameObject.SetActive(false);
		flagAttackAid.gameObject.SetActive(false);
		flagDefence.gameObject.SetActive(false);
		flagDefenceAid.gameObject.SetActive(false);

		// Resets the transparency.
		battleName.color=new Color(battleName.color.r,battleName.color.g,battleName.color.b,1f);
		line.color=new Color(line.color.r,line.color.g,line.color.b,1f);
		icon.color=new Color(icon.color.r,icon.color.g,icon.color.b,1f);
		monthName.color=new Color(monthName.color.r,monthName.color.g,monthName.color.b,1f);

		// Starts the naming effect.
		StartCoroutine(NameShow());
	}
	IEnumerator NameShow()
	{
		yield return new WaitForSeconds(0.1f);

		line.gameObject.SetActive(true);
		icon.gameObject.SetActive(true);

		// Types the month and the battle name letter by letter.
		battleName.text="";
		battleName.gameObject.SetActive(true);
		monthName.text="";
		monthName.gameObject.SetActive(true);
		// Each character is appended, then the loop waits 0.03 s and plays the typing sound, so a
		// ten-letter month takes about 0.3 s to appear.
		char[]cc1=LanguageCollect.Instance.ShowTime(Controller.month).ToCharArray();
		for(int i=0;i<cc1.Length;i++)
		{
			monthName.text+=cc1[i].ToString();
			yield return new WaitForSeconds(0.03f);
			SoundController.Instance.PlaySound("Effect/WriteSound/HighVoice");
		}
		yield return new WaitForSeconds(0.1f);

		char[]cc=bCtrl.BattleName().ToCharArray();
		for(int i=0;i<cc.Length;i++)
		{
			battleName.text+=cc[i].ToString();
			yield return new WaitForSeconds(0.03f);
			SoundController.Instance.PlaySound("Effect/WriteSound/HighVoice");
		}

		// Shows the flag effect.
		if(BattleController.attackFleet!=null)
		{
			Faction f=Informations.Instance.GetFaction(BattleController.attackFleet.faction);
			flagAttack.Show(f.factionFlag);
			// Each flag starts at zero scale and grows to full size over 0.2 s. The following wait
			// makes the flags appear one after another instead of all at once.
			flagAttack.transform.localScale=new Vector3(0f,0f,1f);
			flagAttack.gameObject.SetActive(true);
			flagAttack.transform.ScaleTo(new Vector3(1f,1f,2f),0.2f);
			yield return new WaitForSeconds(0.2f);
		}
		// A second attacking flag appears only when the aid fleet's faction differs from the main
		// attacker's.
		if(BattleController.attackAidFleet!=null&&BattleController.attackAidFleet.faction!=BattleController.attackFleet.faction)
		{
			Faction f=Informations.Instance.GetFaction(BattleController.attackAidFleet.faction);
			flagAttackAid.Show(f.factionFlag);
			flagAttackAid.transform.localScale=new Vector3(0f,0f,1f);
			flagAttackAid.gameObject.SetActive(true);
			flagAttackAid.transform.ScaleTo(new Vector3(1f,1f,1f),0.2f);
			yield return new WaitForSeconds(0.2f);
		}

		// This is the faction the defence aid flag is compared against. It is the defending
		// fleet's faction if there is one, otherwise the owner of planetId when that is nonzero,
		// otherwise 0.
		int defenceFactionId=0;
		if(BattleController.defenceFleet!=null)
		{
			Faction f=Informations.Instance.GetFaction(BattleController.defenceFleet.faction);
			defenceFactionId=BattleController.defenceFleet.faction;
			flagDefence.Show(f.factionFlag);
			flagDefence.transform.localScale=new Vector3(0f,0f,1f);
			flagDefence.gameObject.SetActive(true);
			flagDefence.transform.ScaleTo(new Vector3(1f,1f,1f),0.2f);
			yield return new WaitForSeconds(0.2f);
		}
		else if(BattleController.planetId!=0){defenceFactionId=Informations.Instance.GetPlanet(BattleController.planetId).faction;}
		if(BattleController.defenceAidFleet!=null&&BattleController.defenceAidFleet.faction!=defenceFactionId)
		{
			Faction f=Informations.Instance.GetFaction(BattleController.defenceAidFleet.faction);
			flagDefenceAid.Show(f.factionFlag);
			flagDefenceAid.transform.localScale=new Vector3(0f,0f,1f);
			flagDefenceAid.gameObject.SetActive(true);
			flagDefenceAid.transform.ScaleTo(new Vector3(1f,1f,1f),0.2f);
			yield return new WaitForSeconds(0.2f);
		}
	}
	void Update()
	{
		// Alpha is the square of the remaining time during the last second. For example, 0.5 s
		// left gives 0.25, so the fade speeds up toward the end.
		if(timeTick>0)
		{
			timeTick-=Time.deltaTime;

			// For the first two seconds every frame forces full opacity, including flags that are
			// still scaling in.
			if(timeTick>=1f)
			{
				battleName.color=new Color(battleName.color.r,battleName.color.g,battleName.color.b,1f);
				line.color=new Color(line.color.r,line.color.g,line.color.b,1f);
				icon.color=new Color(icon.color.r,icon.color.g,icon.color.b,1f);
				monthName.color=new Color(monthName.color.r,monthName.color.g,monthName.color.b,1f);
				flagAttack.GetComponent<Image>().color=new Color(1f,1f,1f,1f);
				flagAttackAid.GetComponent<Image>().color=new Color(1f,1f,1f,1f);
				flagDefence.GetComponent<Image>().color=new Color(1f,1f,1f,1f);
				flagDefenceAid.GetComponent<Image>().color=new Color(1f,1f,1f,1f);
				return;
			}
			battleName.color=new Color(battleName.color.r,battleName.color.g,battleName.color.b,timeTick*timeTick);
			line.color=new Color(line.color.r,line.color.g,line.color.b,timeTick*timeTick);
			icon.color=new Color(icon.color.r,icon.color.g,icon.color.b,timeTick*timeTick);
			monthName.color=new Color(monthName.color.r,monthName.color.g,monthName.color.b,timeTick*timeTick);
			flagAttack.GetComponent<Image>().color=new Color(1f,1f,1f,timeTick*timeTick);
			flagAttackAid.GetComponent<Image>().color=new Color(1f,1f,1f,timeTick*timeTick);
			flagDefence.GetComponent<Image>().color=new Color(1f,1f,1f,timeTick*timeTick);
			flagDefenceAid.GetComponent<Image>().color=new Color(1f,1f,1f,timeTick*timeTick);
		}
		else
		{
			// Deactivating the object also stops the NameShow coroutine. If typing a long name and
			// showing the flags takes more than three seconds, the rest of the reveal never runs.
			gameObject.SetActive(false);
			return;
		}
	}
}
