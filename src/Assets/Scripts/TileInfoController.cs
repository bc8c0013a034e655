/*
 * Fills two battle-map info panels for grid tiles, Show for the main panel and ShowNext for a
 * second panel with its own fields. Each call looks the tile up through bCtrl. It writes the
 * terrain name and description, or a fog notice when the tile is undiscovered. When a visible
 * troop stands on the tile, it also fills the troop's level, icon, side marker, name, scaled
 * power/energy/morale bars with counts, faction flag with commander tooltip, and effect entries.
 * The two panels share only the length-scaling helpers, so either can be refreshed without
 * touching the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class TileInfoController : MonoBehaviour {
	//节点
	public BattleController bCtrl;
	/// <summary>
	/// Root of the troop section. It is hidden whenever the tile has no visible troop, and its
	/// children are refreshed only while it is shown.
	/// </summary>
	public GameObject troopBack;
	public GameObject troopBackNext;
	/// <summary>
	/// Only ShowNext switches this on, and nothing here switches it off again.
	/// </summary>
	public GameObject tileBackNext;
	public Text powerText;
	public Text energyText;
	public Text moraleText;
	public GameObject fog;
	/// <summary>
	/// Separate camera that is moved over the tile to preview its terrain. Only its x and y change,
	/// and its own z is kept.
	/// </summary>
	public Camera tileCamera;
	public Text tileName;
	public Text tileDesc;
	public ImageController troopSide;
	public UnitTeamIconController troopIcon;
	public UnitLevelController level;
	public GameObject flag;
	public Text TroopName;
	/// <summary>
	/// Each *Max bar gets the full length for the troop's maximum stat. The matching
	/// power/energy/morale bar gets the current fraction of that length, and both are 6 units high.
	/// </summary>
	public RectTransform powerMax;
	public RectTransform energyMax;
	public RectTransform moraleMax;
	public RectTransform power;
	public RectTransform energy;
	public RectTransform morale;
	public RectTransform effectPanel;
	public Text powerCount;
	public Text energyCount;
	public Text moraleCount;
	public ImageController fleetFlag;

	#region 下一个点格子
	/// <summary>
	/// Mirror of the fields above, filled only by ShowNext. Each one must be assigned on its own,
	/// because the two methods share no UI objects.
	/// </summary>
	public Text powerTextNext;
	public Text energyTextNext;
	public Text moraleTextNext;
	public GameObject fogNext;
	public Camera tileCameraNext;
	public Text tileNameNext;
	public Text tileDescNext;
	public ImageController troopSideNext;
	public UnitTeamIconController troopIconNext;
	public UnitLevelController levelNext;
	public GameObject flagNext;
	public Text TroopNameNext;
	public RectTransform powerMaxNext;
	public RectTransform energyMaxNext;
	public RectTransform moraleMaxNext;
	public RectTransform powerNext;
	public RectTransform energyNext;
	public RectTransform moraleNext;
	public RectTransform effectPanelNext;
	public Text powerCountNext;
	public Text energyCountNext;
	public Text moraleCountNext;
	public ImageController fleetFlagNext;
	#endregion

	//方法
	public void Show(Point point)
	{
		// The tile's own point is converted to a world position, which is used only to aim the
		// tile camera.
		MapTile mapTile = bCtrl.GetTile (point);
		Vector3 position = BattleController.PointToPostion (mapTile.point);

		//开始显示地形


		if (!mapTile.discover) {
			// An undiscovered tile shows fixed fog texts and leaves the camera where it was. The
			// troop section below is hidden as well.
			tileName.text = LanguageCollect.Instance.GetMenuName (565);
			tileDesc.text = LanguageCollect.Instance.GetMenuName (566);
			fog.SetActive (true);
		} else {
			tileCamera.transform.localPosition = new Vector3 (position.x, position.y, tileCamera.transform.localPosition.z);
			fog.SetActive (false);
			// Reef is checked before buildings, so a reef tile with a building value still reads
			// as reef. Building values 1 to 3 each pick their own text, and any other value uses
			// the default terrain texts.
			if (mapTile.isReef) {
				tileName.text = LanguageCollect.Instance.GetMenuName(558);
				// The description joins two menu texts on separate lines, with 10 filled into the
				// second one.
				tileDesc.text = LanguageCollect.Instance.GetMenuName(561) + "\r\n" + LanguageCollect.Instance.GetMenuName(562, "10");
			} else if (mapTile.building == 1) {
				Building building = Informations.Instance.GetBuilding (1);
				tileName.text = LanguageCollect.Instance.GetMenuName (building.name);
				tileDesc.text = LanguageCollect.Instance.GetMenuName (563, "30");
			} else if (mapTile.building == 2) {
				Building building = Informations.Instance.GetBuilding (2);
				tileName.text = LanguageCollect.Instance.GetMenuName (building.name);
				tileDesc.text = LanguageCollect.Instance.GetMenuName (564, "30");
			} else if (mapTile.building == 3) {
				Building building = Informations.Instance.GetBuilding (3);
				tileName.text = LanguageCollect.Instance.GetMenuName (building.name);
				tileDesc.text = LanguageCollect.Instance.GetMenuName (559, "30");
            } else {
				tileName.text = LanguageCollect.Instance.GetMenuName (557);
				tileDesc.text = LanguageCollect.Instance.GetMenuName (560);
            }
        }

        // The troop section is hidden for undiscovered tiles, for empty tiles, and for enemy or
        // enemy-aid troops carrying effect 15. Such an enemy therefore stays hidden even on a
        // discovered tile.
        if (!mapTile.discover || mapTile.troop == null || (mapTile.troop != null && (mapTile.troop.Side == Sides.Enemy || mapTile.troop.Side == Sides.EnemyAid) && mapTile.troop.EffectListContain(15))) {
			troopBack.SetActive (false);
		} else {

			troopBack.SetActive (true);
			// Labels and their hover tips are rewritten on every call, so they follow the current
			// language.
			powerText.text = LanguageCollect.Instance.GetMenuName(27);
			energyText.text = LanguageCollect.Instance.GetMenuName(28);
			moraleText.text = LanguageCollect.Instance.GetMenuName(29);

			powerText.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(3817));
			energyText.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(3818));
			moraleText.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(3907));
			//先填充舰队信息

			level.ShowLevel (mapTile.troop.unit.Level);
			string mold = mapTile.troop.unit.Mold.ToString();
			troopIcon.Show(mapTile.troop);
            flag.SetActive(mapTile.troop.unit.flagShip);
			TroopName.text = mapTile.troop.Name;
			// Index passed to troopSide: 1 for the player, 2 for either enemy side, and for player
			// aid 1 only when its faction equals the playing faction, otherwise 3. A side not
			// listed here leaves the previous image.
			switch (mapTile.troop.Side) {
			case Sides.Player:
				troopSide.Show (1);
				break;
			case Sides.Enemy:
			case Sides.EnemyAid:
				troopSide.Show (2);
				break;
			case Sides.PlayerAid:
				if (mapTile.troop.Faction == Controller.playFaction) {
					troopSide.Show (1);
				} else {
					troopSide.Show (3);
				}
				break;
			}


			// Morale length is 0.8 units per maximum morale point, capped at 100. For example, max
			// morale 100 gives 80, and 150 gives 120, which is capped to 100.
			int powerLength = PowerToLength (mapTile.troop.MaxPower);
			int moraleLength = (int)(mapTile.troop.MaxMorale * 0.8);
			if (moraleLength > 100) {
				moraleLength = 100;
			}
			// Filled length is the bar length times the current/max ratio, truncated. For example,
			// max power 2500 gives a length of 65, and current power 1250 fills 32.
			int currentPower = (int)(powerLength *(mapTile.troop.currentPower / (float)mapTile.troop.MaxPower));
			int currentMorale = (int)(moraleLength * (mapTile.troop.currentMorale / (float)mapTile.troop.MaxMorale));
			// A troop with no maximum energy gets empty energy bars, which also avoids dividing by
			// zero. energyCount still shows the current value.
			if (mapTile.troop.MaxEnergy > 0) {
				int energyLength = EnergyToLength (mapTile.troop.MaxEnergy);
				int currentEnergy = (int)(energyLength * (mapTile.troop.currentEnergy / (float)mapTile.troop.MaxEnergy));
				energyMax.sizeDelta = new Vector2 (energyLength, 6);
				energy.sizeDelta = new Vector2 (currentEnergy, 6);
			} else {
				energyMax.sizeDelta = new Vector2 (0, 6);
				energy.sizeDelta = new Vector2 (0, 6);
			}
			powerMax.sizeDelta = new Vector2 (powerLength, 6);
			moraleMax.sizeDelta = new Vector2 (moraleLength, 6);
			power.sizeDelta = new Vector2 (currentPower, 6);
			morale.sizeDelta = new Vector2 (currentMorale, 6);
			powerCount.text = mapTile.troop.currentPower.ToString ();
			energyCount.text = mapTile.troop.currentEnergy.ToString ();
			moraleCount.text = mapTile.troop.currentMorale.ToString ();


			//获取阵营旗帜
			Faction faction = Informations.Instance.GetFaction (mapTile.troop.unit.fleet.faction);
			fleetFlag.Show (faction.factionFlag);
			Commander commander = Informations.Instance.GetCommander (mapTile.troop.unit.fleet.commander);
			string tip = LanguageCollect.Instance.GetMenuName (603, LanguageCollect.Instance.GetMenuName (commander.name));
			fleetFlag.GetComponent<HoverTipController> ().SetData (TipType.Help, tip);

			// Effect entries are rebuilt last, after the troop section is active.
			ShowEffect (mapTile.troop);

		}


	}

	/// <summary>
	/// Same filling as Show but into the Next fields, with three differences. It switches
	/// tileBackNext on first, calls ShowNext on the troop icon, and passes 20 instead of 30 into
	/// building descriptions.
	/// </summary>
	public void ShowNext(Point point)
	{
		MapTile mapTile = bCtrl.GetTile (point);
		Vector3 position = BattleController.PointToPostion (mapTile.point);

		//开始显示地形

		tileBackNext.SetActive(true);
		if (!mapTile.discover) {
			tileNameNext.text = LanguageCollect.Instance.GetMenuName (565);
			tileDescNext.text = LanguageCollect.Instance.GetMenuName (566);
			fogNext.SetActive (true);
		} else {
			tileCameraNext.transform.localPosition = new Vector3 (position.x, position.y, tileCameraNext.transform.localPosition.z);
			fogNext.SetActive (false);
			if (mapTile.isReef) {
				tileNameNext.text = LanguageCollect.Instance.GetMenuName(558);
				tileDescNext.text = LanguageCollect.Instance.GetMenuName(561) + "\r\n" + LanguageCollect.Instance.GetMenuName(562, "10");
			} else if (mapTile.building == 1) {
				Building building = Informations.Instance.GetBuilding (1);
				tileNameNext.text = LanguageCollect.Instance.GetMenuName (building.name);
				tileDescNext.text = LanguageCollect.Instance.GetMenuName (563, "20");
			} else if (mapTile.building == 2) {
				Building building = Informations.Instance.GetBuilding (2);
				tileNameNext.text = LanguageCollect.Instance.GetMenuName (building.name);
				tileDescNext.text = LanguageCollect.Instance.GetMenuName (564, "20");
			} else if (mapTile.building == 3) {
				Building building = Informations.Instance.GetBuilding (3);
				tileNameNext.text = LanguageCollect.Instance.GetMenuName(building.name);
				tileDescNext.text = LanguageCollect.Instance.GetMenuName(559, "20");
            } else {
				tileNameNext.text = LanguageCollect.Instance.GetMenuName(557);
				tileDescNext.text = LanguageCollect.Instance.GetMenuName(560);
			}
		}

		// Same visibility rule as Show. troopBackNext is hidden or shown independently of
		// troopBack.
		if (!mapTile.discover || mapTile.troop == null || (mapTile.troop != null && (mapTile.troop.Side == Sides.Enemy || mapTile.troop.Side == Sides.EnemyAid) && mapTile.troop.EffectListContain(15))) {
			troopBackNext.SetActive (false);
		} else {
			troopBackNext.SetActive (true);
			powerTextNext.text = LanguageCollect.Instance.GetMenuName(27);
			energyTextNext.text = LanguageCollect.Instance.GetMenuName(28);
			moraleTextNext.text = LanguageCollect.Instance.GetMenuName(29);

			powerTextNext.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(3817));
			energyTextNext.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(3818));
			moraleTextNext.GetComponent<HoverTipController> ().SetData (TipType.Help, LanguageCollect.Instance.GetMenuName(3907));

			//先填充舰队信息

			levelNext.ShowLevel (mapTile.troop.unit.Level);
			string mold = mapTile.troop.unit.Mold.ToString();
			troopIconNext.ShowNext(mapTile.troop);
            flagNext.SetActive(mapTile.troop.unit.flagShip);
			TroopNameNext.text = mapTile.troop.Name;
			switch (mapTile.troop.Side) {
			case Sides.Player:
				troopSideNext.Show (1);
				break;
			case Sides.Enemy:
			case Sides.EnemyAid:
				troopSideNext.Show (2);
				break;
			case Sides.PlayerAid:
				if (mapTile.troop.Faction == Controller.playFaction) {
					troopSideNext.Show (1);
				} else {
					troopSideNext.Show (3);
				}
				break;
			}


			// Bars use the same scaling as Show, so troops in both panels are compared on one
			// scale.
			int powerLength = PowerToLength (mapTile.troop.MaxPower);
			int moraleLength = (int)(mapTile.troop.MaxMorale * 0.8);
			if (moraleLength > 100) {
				moraleLength = 100;
			}
			int currentPower = (int)(powerLength *(mapTile.troop.currentPower / (float)mapTile.troop.MaxPower));
			int currentMorale = (int)(moraleLength * (mapTile.troop.currentMorale / (float)mapTile.troop.MaxMorale));
			if (mapTile.troop.MaxEnergy > 0) {
				int energyLength = EnergyToLength (mapTile.troop.MaxEnergy);
				int currentEnergy = (int)(energyLength * (mapTile.troop.currentEnergy / (float)mapTile.troop.MaxEnergy));
				energyMaxNext.sizeDelta = new Vector2 (energyLength, 6);
				energyNext.sizeDelta = new Vector2 (currentEnergy, 6);
			} else {
				energyMaxNext.sizeDelta = new Vector2 (0, 6);
				energyNext.sizeDelta = new Vector2 (0, 6);
			}
			powerMaxNext.sizeDelta = new Vector2 (powerLength, 6);
			moraleMaxNext.sizeDelta = new Vector2 (moraleLength, 6);
			powerNext.sizeDelta = new Vector2 (currentPower, 6);
			moraleNext.sizeDelta = new Vector2 (currentMorale, 6);
			powerCountNext.text = mapTile.troop.currentPower.ToString ();
			energyCountNext.text = mapTile.troop.currentEnergy.ToString ();
			moraleCountNext.text = mapTile.troop.currentMorale.ToString ();


			//获取阵营旗帜
			Faction faction = Informations.Instance.GetFaction (mapTile.troop.unit.fleet.faction);
			fleetFlagNext.Show (faction.factionFlag);
			Commander commander = Informations.Instance.GetCommander (mapTile.troop.unit.fleet.commander);
			string tip = LanguageCollect.Instance.GetMenuName (603, LanguageCollect.Instance.GetMenuName (commander.name));
			fleetFlagNext.GetComponent<HoverTipController> ().SetData (TipType.Help, tip);

			ShowEffectNext (mapTile.troop);

		}
	}

	/// <summary>
	/// Maps maximum power to a bar length in steps that flatten as power grows. The steps are 1 per
	/// 33 up to 1000, then 1 per 40, 50, 66 and 100 per thousand. The segments join, reaching 30,
	/// 55, 75 and 90 at 1000 to 4000. For example, 2500 gives 30+25+10=65. The result is capped at
	/// 100, which is reached at 5000.
	/// </summary>
	int PowerToLength(int power)
	{
		int result = 0;
		if (power > 1000) {
			result += 30;
			if (power > 2000) {
				result += 25;
				if (power > 3000) {
					result += 20;
					if (power > 4000) {
						result += 15;
						result += (power - 4000) / 100;
					} else {
						result += (power - 3000) / 66;
					}
				} else {
					result += (power - 2000) / 50;
				}
			} else {
				result += (power - 1000) / 40;
			}
		} else {
			result = power / 33;
		}
		if (result > 100) {
			result = 100;
		}
		return result;
	}

	/// <summary>
	/// Same stepped shape for energy: 1 per 25 up to 1000, then 1 per 50, 66, 100 and 200. The
	/// segments join at 40, 60, 75 and 85, and the cap of 100 is reached at 7000. For example, 1500
	/// gives 40+500/50=50.
	/// </summary>
	int EnergyToLength(int energy)
	{
		int result = 0;
		if (energy > 1000) {
			result += 40;
			if (energy > 2000) {
				result += 20;
				if (energy > 3000) {
					result += 15;
					if (energy > 4000) {
						result += 10;
						result += (energy - 4000) / 200;
					} else {
						result += (energy - 3000) / 100;
					}
				} else {
					result += (energy - 2000) / 66;
				}
			} else {
				result += (energy - 1000) / 50;
			}
		} else {
			result = energy / 25;
		}
		if (result > 100) {
			result = 100;
		}
		return result;
	}

	/// <summary>
	/// Replaces the main panel's effect entries with one entry per effect in the troop's list. An
	/// empty list leaves the panel empty.
	/// </summary>
	private void ShowEffect(Troop troop)
	{
		for (int i = effectPanel.childCount - 1;i>=0;i--) {
			// Old entries are removed first so repeated calls don't pile up. Destroy only takes
			// effect at the end of the frame, so the old children still exist until then.
			GameObject.Destroy (effectPanel.GetChild (i).gameObject);
		}
		if (troop.effectList.Count > 0) {
			for (int i = 0; i < troop.effectList.Count; i++) {
				// The prefab is loaded from Resources for every entry. Parenting with
				// worldPositionStays false keeps the prefab's local layout inside the panel.
				GameObject v = GameObject.Instantiate (Resources.Load ("Prefabs/UI/Battle/troopEffectShow")) as GameObject;
				v.transform.SetParent (effectPanel, false);
				v.GetComponent<TroopEffectShow> ().Show (troop.effectList [i]);
			}
		}
	}

	/// <summary>
	/// Same rebuild as ShowEffect, applied to effectPanelNext.
	/// </summary>
	private void ShowEffectNext(Troop troop)
	{
		for (int i = effectPanelNext.childCount - 1;i>=0;i--) {
			GameObject.Destroy (effectPanelNext.GetChild (i).gameObject);
		}
		if (troop.effectList.Count > 0) {
			for (int i = 0; i < troop.effectList.Count; i++) {
				GameObject v = GameObject.Instantiate (Resources.Load ("Prefabs/UI/Battle/troopEffectShow")) as GameObject;
				v.transform.SetParent (effectPanelNext, false);
				v.GetComponent<TroopEffectShow> ().Show (troop.effectList [i]);
			}
		}
	}

}
