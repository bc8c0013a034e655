/*
 * Draws a unit icon widget in one of two layouts: a single icon under basePos, or a group of icons
 * under teamPos1 to teamPos3 for unit types whose team flag is set. Each public method first
 * destroys the icons already under all four anchors. It then activates only the anchors for the
 * chosen layout and picks a colour index from a faction or a given value. Finally it instantiates
 * the prefab named after the unit model under each active anchor and sets that icon's _SwapTex to
 * the matching Informations.factionTextures entry. ShowNext differs only in putting the SwapNext
 * material on the icons first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The only state is the four anchors and SwapNext, all set from outside. Each call rebuilds the
/// widget from nothing, so the methods can be called in any order and repeatedly.
/// </summary>
public class UnitTeamIconController : MonoBehaviour
{
	/// <summary>
	/// Holds the lone icon for non-team units, and also for team units whose power has fallen below
	/// a third of their maximum.
	/// </summary>
	public RectTransform basePos;
	/// <summary>
	/// teamPos1 is used only at full group strength; teamPos2 and teamPos3 stay filled down to one
	/// third of maximum power.
	/// </summary>
	public RectTransform teamPos1;
	public RectTransform teamPos2;
	public RectTransform teamPos3;

	/// <summary>
	/// Material given to every icon built by ShowNext before its _SwapTex is set.
	/// </summary>
	public Material SwapNext;

	/// <summary>
	/// Shows a unit type by id, coloured by the fleet's faction. No power is checked, so a team
	/// type always shows all three group icons.
	/// </summary>
	public void ShowRecruit(int ut,Fleet fleet)
	{
		// Children are removed from the last index down, so every GetChild index stays valid
		// whether or not the child has already left the hierarchy when Destroy is called.
		for (int i = basePos.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(basePos.GetChild(i).gameObject);
		}
		for (int j = teamPos1.childCount - 1; j >= 0; j--)
		{
			Object.Destroy(teamPos1.GetChild(j).gameObject);
		}
		for (int k = teamPos2.childCount - 1; k >= 0; k--)
		{
			Object.Destroy(teamPos2.GetChild(k).gameObject);
		}
		for (int l = teamPos3.childCount - 1; l >= 0; l--)
		{
			Object.Destroy(teamPos3.GetChild(l).gameObject);
		}
		
		UnitTypeData unit = Informations.Instance.GetUnitTypeData(ut);

		// Only one layout is ever chosen: teams means the single basePos icon, and team1 to team3
		// mean group slots.
		bool teams = false;
		bool team1 = false;
		bool team2 = false;
		bool team3 = false;
		if (unit.team)
		{
			team1 = true;
			team2 = true;
			team3 = true;
		}
		else
		{
			teams = true;
		}

		// Switching the anchors before adding icons hides any slot that this call leaves empty.
		basePos.gameObject.SetActive(teams);
		teamPos1.gameObject.SetActive(team1);
		teamPos2.gameObject.SetActive(team2);
		teamPos3.gameObject.SetActive(team3);

		// The faction supplies colorStyle, which indexes the swap texture used by every icon
		// below.
		Faction faction = Informations.Instance.GetFaction(fleet.faction);

		if (teams == true)
		{
			// The prefab path is built from the model, e.g. model 7 gives
			// "Prefabs/UI/UnitIcon/unitIcon7". If nothing is at that path, Resources.Load returns
			// null and Instantiate throws.
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			// Turning off raycastTarget keeps the icon from catching pointer events meant for UI
			// beneath it.
			obj.GetComponent<Image>().raycastTarget = false;
			// Passing false to SetParent keeps the prefab's local layout relative to the anchor
			// instead of its world position.
			obj.transform.SetParent(basePos, false);
			// _SwapTex is set on whatever material the Image reports after instantiation.
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
		if (team1 == true)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos1, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
		if (team2 == true)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos2, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
		if (team3 == true)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos3, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
	}

	/// <summary>
	/// Shows a live unit. When checkPower is set, a team unit shows fewer icons as its power drops
	/// against PowerMax.
	/// </summary>
	public void Show(Unit unit, bool checkPower)
	{
		for (int i = basePos.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(basePos.GetChild(i).gameObject);
		}
		for (int j = teamPos1.childCount - 1; j >= 0; j--)
		{
			Object.Destroy(teamPos1.GetChild(j).gameObject);
		}
		for (int k = teamPos2.childCount - 1; k >= 0; k--)
		{
			Object.Destroy(teamPos2.GetChild(k).gameObject);
		}
		for (int l = teamPos3.childCount - 1; l >= 0; l--)
		{
			Object.Destroy(teamPos3.GetChild(l).gameObject);
		}

		bool teams = false;
		bool team1 = false;
		bool team2 = false;
		bool team3 = false;
		if (unit.Team)
		{
			if (checkPower)
			{
				// Example with PowerMax 90: power 29 gives 87 < 90, so one base icon. Power 30
				// gives 90, which is not below 90, then 45 < 90, so two icons. Power 60 gives 180
				// and 90, both not below 90, so three icons.
				if (unit.power* 3 < unit.PowerMax)
				{
					teams = true;
				}
				else if (unit.power*1.5 < unit.PowerMax)
				{
					// With two icons, teamPos1 stays empty and the group fills slots 2 and 3.
					team2 = true;
					team3 = true;
				}
				else
				{
					team1 = true;
					team2 = true;
					team3 = true;
				}
			}
			else
			{
				// Without checkPower, a team unit always shows the full three, whatever its power.
				team1 = true;
				team2 = true;
				team3 = true;
			}

		}
		else
		{
			teams = true;
		}

		basePos.gameObject.SetActive(teams);
		teamPos1.gameObject.SetActive(team1);
		teamPos2.gameObject.SetActive(team2);
		teamPos3.gameObject.SetActive(team3);

		// The colour comes from the unit's own faction, not from the player's faction.
		Faction faction = Informations.Instance.GetFaction(unit.Faction);

		if (teams == true)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.Model));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(basePos, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
		if (team1 == true)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.Model));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos1, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
		if (team2 == true)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.Model));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos2, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
		if (team3 == true)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.Model));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos3, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
	}
	
	/// <summary>
	/// Does the same power-banded layout as Show(Unit, true), using currentPower against MaxPower.
	/// It also picks a separate prefab for a reloading troop.
	/// </summary>
	public void Show(Troop troop)
	{
		for (int i = basePos.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(basePos.GetChild(i).gameObject);
		}
		for (int j = teamPos1.childCount - 1; j >= 0; j--)
		{
			Object.Destroy(teamPos1.GetChild(j).gameObject);
		}
		for (int k = teamPos2.childCount - 1; k >= 0; k--)
		{
			Object.Destroy(teamPos2.GetChild(k).gameObject);
		}
		for (int l = teamPos3.childCount - 1; l >= 0; l--)
		{
			Object.Destroy(teamPos3.GetChild(l).gameObject);
		}
		
		bool teams = false;
		bool team1 = false;
		bool team2 = false;
		bool team3 = false;
		// The team flag is read from troop.unit, while the power values come from the troop
		// itself.
		if (troop.unit.Team)
		{
			// Same thresholds: below one third shows one base icon, below two thirds shows slots 2
			// and 3, and anything else shows all three.
			if (troop.currentPower * 3 < troop.MaxPower)
			{
				teams = true;
			}
			else if (troop.currentPower * 1.5 < troop.MaxPower)
			{
				team2 = true;
				team3 = true;
			}
			else
			{
				team1 = true;
				team2 = true;
				team3 = true;
			}
		}
		else
		{
			teams = true;
		}

		basePos.gameObject.SetActive(teams);
		teamPos1.gameObject.SetActive(team1);
		teamPos2.gameObject.SetActive(team2);
		teamPos3.gameObject.SetActive(team3);
		
		Faction faction = Informations.Instance.GetFaction(troop.Faction);

		if (teams == true)
		{
			// A reloading troop loads a prefab with "R" added to its name, e.g. model 4 loads
			// "unitIcon4R". That prefab must exist alongside the plain one.
			string end = "";
			if (troop.reload)
			{
				end += "R";
			}
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + troop.unit.Model + end));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(basePos, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
		if (team1 == true)
		{
			string end = "";
			if (troop.reload)
			{
				end += "R";
			}
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + troop.unit.Model + end));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos1, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
		if (team2 == true)
		{
			string end = "";
			if (troop.reload)
			{
				end += "R";
			}
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + troop.unit.Model + end));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos2, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
		if (team3 == true)
		{
			string end = "";
			if (troop.reload)
			{
				end += "R";
			}
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + troop.unit.Model + end));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos3, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
	}

	/// <summary>
	/// Builds the same icons as Show(Troop), with the same thresholds and the same reload suffix.
	/// The one difference is that each icon gets the SwapNext material.
	/// </summary>
	public void ShowNext(Troop troop)
	{
		for (int i = basePos.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(basePos.GetChild(i).gameObject);
		}
		for (int j = teamPos1.childCount - 1; j >= 0; j--)
		{
			Object.Destroy(teamPos1.GetChild(j).gameObject);
		}
		for (int k = teamPos2.childCount - 1; k >= 0; k--)
		{
			Object.Destroy(teamPos2.GetChild(k).gameObject);
		}
		for (int l = teamPos3.childCount - 1; l >= 0; l--)
		{
			Object.Destroy(teamPos3.GetChild(l).gameObject);
		}
		
		bool teams = false;
		bool team1 = false;
		bool team2 = false;
		bool team3 = false;
		if (troop.unit.Team)
		{
			if (troop.currentPower * 3 < troop.MaxPower)
			{
				teams = true;
			}
			else if (troop.currentPower * 1.5 < troop.MaxPower)
			{
				team2 = true;
				team3 = true;
			}
			else
			{
				team1 = true;
				team2 = true;
				team3 = true;
			}
		}
		else
		{
			teams = true;
		}

		basePos.gameObject.SetActive(teams);
		teamPos1.gameObject.SetActive(team1);
		teamPos2.gameObject.SetActive(team2);
		teamPos3.gameObject.SetActive(team3);
		
		Faction faction = Informations.Instance.GetFaction(troop.Faction);

		if (teams == true)
		{
			string end = "";
			if (troop.reload)
			{
				end += "R";
			}
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + troop.unit.Model + end));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(basePos, false);
			// Because SwapNext is assigned first, the next line writes the texture onto the
			// SwapNext material itself, which every icon drawn here references.
			obj.GetComponent<Image>().material =  SwapNext;
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
		if (team1 == true)
		{
			string end = "";
			if (troop.reload)
			{
				end += "R";
			}
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + troop.unit.Model + end));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos1, false);
			obj.GetComponent<Image>().material =  SwapNext;
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
		if (team2 == true)
		{
			string end = "";
			if (troop.reload)
			{
				end += "R";
			}
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + troop.unit.Model + end));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos2, false);
			obj.GetComponent<Image>().material =  SwapNext;
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
		if (team3 == true)
		{
			string end = "";
			if (troop.reload)
			{
				end += "R";
			}
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + troop.unit.Model + end));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos3, false);
			obj.GetComponent<Image>().material =  SwapNext;
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
	}

	/// <summary>
	/// Shows a captured unit by its type id with no power check. Colour comes from faction 0 unless
	/// isPlayer is set, in which case the player's faction is used.
	/// </summary>
	public void Show(CapturedUnit cu, bool isPlayer)
	{
		for (int i = basePos.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(basePos.GetChild(i).gameObject);
		}
		for (int j = teamPos1.childCount - 1; j >= 0; j--)
		{
			Object.Destroy(teamPos1.GetChild(j).gameObject);
		}
		for (int k = teamPos2.childCount - 1; k >= 0; k--)
		{
			Object.Destroy(teamPos2.GetChild(k).gameObject);
		}
		for (int l = teamPos3.childCount - 1; l >= 0; l--)
		{
			Object.Destroy(teamPos3.GetChild(l).gameObject);
		}
		
		UnitTypeData unit = Informations.Instance.GetUnitTypeData(cu.id);

		// The anchor states come straight from the type's team flag: the base anchor is on exactly
		// when the three team anchors are off.
		basePos.gameObject.SetActive(!unit.team);
		teamPos1.gameObject.SetActive(unit.team);
		teamPos2.gameObject.SetActive(unit.team);
		teamPos3.gameObject.SetActive(unit.team);
		
		// Faction 0 is the default colour source when the unit is not the player's.
		Faction faction = Informations.Instance.GetFaction(0);
		if(isPlayer)
		{
			faction = Informations.Instance.GetFaction(Controller.playFaction);
		}

		// A team type always gets one icon in each of the three team anchors.
		if (unit.team)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos1, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
			
			GameObject obj2 = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj2.GetComponent<Image>().raycastTarget = false;
			obj2.transform.SetParent(teamPos2, false);
			obj2.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
			
			GameObject obj3 = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj3.GetComponent<Image>().raycastTarget = false;
			obj3.transform.SetParent(teamPos3, false);
			obj3.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
		else
		{
			// A non-team type gets its single icon under basePos.
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(basePos, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
	}

	/// <summary>
	/// Shows a unit type by id, always in the player's faction colour, with no power check.
	/// </summary>
	public void Show(int ut)
	{
		// The type data is read before clearing, but only unit.team and unit.model are used
		// afterwards.
		UnitTypeData unit = Informations.Instance.GetUnitTypeData(ut);
		for (int i = basePos.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(basePos.GetChild(i).gameObject);
		}
		for (int j = teamPos1.childCount - 1; j >= 0; j--)
		{
			Object.Destroy(teamPos1.GetChild(j).gameObject);
		}
		for (int k = teamPos2.childCount - 1; k >= 0; k--)
		{
			Object.Destroy(teamPos2.GetChild(k).gameObject);
		}
		for (int l = teamPos3.childCount - 1; l >= 0; l--)
		{
			Object.Destroy(teamPos3.GetChild(l).gameObject);
		}

		basePos.gameObject.SetActive(!unit.team);
		teamPos1.gameObject.SetActive(unit.team);
		teamPos2.gameObject.SetActive(unit.team);
		teamPos3.gameObject.SetActive(unit.team);

		// Controller.playFaction picks the faction whose colorStyle tints every icon drawn here.
		Faction faction = Informations.Instance.GetFaction(Controller.playFaction);
		if (unit.team)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos1, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
			
			GameObject obj2 = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj2.GetComponent<Image>().raycastTarget = false;
			obj2.transform.SetParent(teamPos2, false);
			obj2.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
			
			GameObject obj3 = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj3.GetComponent<Image>().raycastTarget = false;
			obj3.transform.SetParent(teamPos3, false);
			obj3.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
		else
		{
			// In this branch raycastTarget is not set, so the single icon keeps whatever the
			// prefab defines.
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj.transform.SetParent(basePos, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[faction.colorStyle]);
		}
	}

	/// <summary>
	/// Shows a unit type by id with a colour index given directly. The index goes into
	/// Informations.factionTextures without any faction lookup, so it must be in that array's
	/// range.
	/// </summary>
	public void Show(int ut,int color)
	{
		UnitTypeData unit = Informations.Instance.GetUnitTypeData(ut);
		for (int i = basePos.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(basePos.GetChild(i).gameObject);
		}
		for (int j = teamPos1.childCount - 1; j >= 0; j--)
		{
			Object.Destroy(teamPos1.GetChild(j).gameObject);
		}
		for (int k = teamPos2.childCount - 1; k >= 0; k--)
		{
			Object.Destroy(teamPos2.GetChild(k).gameObject);
		}
		for (int l = teamPos3.childCount - 1; l >= 0; l--)
		{
			Object.Destroy(teamPos3.GetChild(l).gameObject);
		}

		basePos.gameObject.SetActive(!unit.team);
		teamPos1.gameObject.SetActive(unit.team);
		teamPos2.gameObject.SetActive(unit.team);
		teamPos3.gameObject.SetActive(unit.team);
		
		// The layout follows the type's team flag alone: three team icons or one base icon, never
		// the power-based two.
		if (unit.team)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(teamPos1, false);
			// All icons from this call share the one texture chosen by color.
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[color]);
			
			GameObject obj2 = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj2.GetComponent<Image>().raycastTarget = false;
			obj2.transform.SetParent(teamPos2, false);
			obj2.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[color]);
			
			GameObject obj3 = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj3.GetComponent<Image>().raycastTarget = false;
			obj3.transform.SetParent(teamPos3, false);
			obj3.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[color]);
		}
		else
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/UI/UnitIcon/unitIcon" + unit.model));
			obj.GetComponent<Image>().raycastTarget = false;
			obj.transform.SetParent(basePos, false);
			obj.GetComponent<Image>().material.SetTexture("_SwapTex",Informations.factionTextures[color]);
		}
	}
}
