/*
 * Shows a hover tooltip for a UI element. One of the SetData overloads first stores what the tip
 * should describe. OnPointerEnter then loads the prefab for the stored TipType from
 * Prefabs/UI/HoverTips, parents it to this element and calls the Show overload that fits the
 * stored data. OnPointerExit or OnDisable destroys every child tagged "tip". The fields are the
 * only link between the two steps, so SetData must run before the pointer enters, and each entry
 * builds a fresh tip from the current fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// 鼠标移到UI上会有弹出提示的按钮
public class HoverTipController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Picks both the prefab and the Show overload in OnPointerEnter; TipType.None turns the tip
    /// off.
    /// </summary>
    public TipType type;
    public int id;
    /// <summary>
    /// Passed as the middle Show argument for Weapon, Effect, Building, UnitWeapon, UnitAblity and
    /// TroopShield (TroopShieldTip shows it as current durability); starts at 1, and
    /// SetData(TipType) sets it back to 1.
    /// </summary>
    private int count = 1;
    private Unit unit;
    private string text = "";
    private TextList texts = new TextList();

    /// <summary>
    /// Each of the six payload overloads stores one kind of data and resets the other fields, so
    /// nothing from an earlier call reaches the next tip; this one feeds the Help branch, which
    /// shows text.
    /// </summary>
    public void SetData(TipType t, string data)
    {
        type = t;
        text = data;
        id = 0;
        count = 0;
        texts.Clear();
        unit = null;
    }

    /// <summary>
    /// Feeds the Show(id, count, dir) branch used for Weapon, Effect and Building.
    /// </summary>
    public void SetData(TipType t, int i, int c)
    {
        type = t;
        id = i;
        count = c;
        text = "";
        texts.Clear();
        unit = null;
    }

    /// <summary>
    /// Feeds the Show(id, dir) branch used for Talent, Strategy, Tactics, Skill, UnitType, Ablity,
    /// Shield, Status, Faction and Rank.
    /// </summary>
    public void SetData(TipType t, int i)
    {
        type = t;
        id = i;
        count = 0;
        text = "";
        texts.Clear();
        unit = null;
    }

    /// <summary>
    /// Feeds Show(unit, dir), used for UnitData and UnitShield.
    /// </summary>
    public void SetData(TipType t, Unit data)
    {
        type = t;
        unit = data;
        id = 0;
        count = 0;
        text = "";
        texts.Clear();
    }

    /// <summary>
    /// Feeds Show(unit, count, dir), used for UnitWeapon, UnitAblity and TroopShield.
    /// </summary>
    public void SetData(TipType t, Unit data, int c)
    {
        type = t;
        unit = data;
        count = c;
        id = 0;
        text = "";
        texts.Clear();
    }

    /// <summary>
    /// Feeds Show(texts, dir) for TipType.TextList; the given object replaces the field instead of
    /// being copied into the old one.
    /// </summary>
    public void SetData(TipType t, TextList data)
    {
        type = t;
        texts = data;
        unit = null;
        count = 0;
        id = 0;
        text = "";
    }

    /// <summary>
    /// Turns the tip off: removes any open tip child and sets type to None whatever t is, so
    /// pointer entries show nothing until another overload runs.
    /// </summary>
    public void SetData(TipType t)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (transform.GetChild(i).CompareTag("tip"))
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
        id = 0;
        count = 1;
        text = "";
        texts.Clear();
        type = TipType.None;
    }

    /// <summary>
    /// Builds a new tip on every entry; None shows nothing, and Help tips appear only while the
    /// static Controller.needHelp is true.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (type != TipType.None)
        {
            if (type != TipType.Help || Controller.needHelp)
            {
                // Each prefab must carry a BaseHoveTip subclass that overrides the Show overload
                // called for its type further down.
                string path = "Prefabs/UI/HoverTips/";
                switch (type)
                {
                    case TipType.Help:
                        path += "helpPanel";
                        break;
                    case TipType.Talent:
                        path += "talentPanel";
                        break;
                    case TipType.Strategy:
                        path += "strategyPanel";
                        break;
                    case TipType.Tactics:
                        path += "tacticsPanel";
                        break;
                    case TipType.Skill:
                        path += "skillPanel";
                        break;
                    case TipType.UnitType:
                        path += "unitTypePanel";
                        break;
                    case TipType.Weapon:
                        path += "weaponPanel";
                        break;
                    case TipType.Shield:
                        path += "shieldPanel";
                        break;
                    case TipType.Ablity:
                        path += "ablityPanel";
                        break;
                    case TipType.Status:
                        path += "statusPanel";
                        break;
                    case TipType.Effect:
                        path += "effectPanel";
                        break;
                    case TipType.Faction:
                        path += "factionPanel";
                        break;
                    case TipType.UnitData:
                        path += "unitDataPanel";
                        break;
                    case TipType.UnitWeapon:
                        path += "unitWeaponPanel";
                        break;
                    case TipType.UnitShield:
                        path += "unitShieldPanel";
                        break;
                    case TipType.UnitAblity:
                        path += "unitAblityPanel";
                        break;
                    case TipType.Building:
                        path += "buildingPanel";
                        break;
                    case TipType.Rank:
                        path += "rankPanel";
                        break;
                    case TipType.TroopShield:
                        path += "troopShieldPanel";
                        break;
                    case TipType.TextList:
                        path += "textListPanel";
                        break;
                }
                GameObject tip = (GameObject)Instantiate(Resources.Load(path));
                // Passing false keeps the prefab's local layout values, so the tip is placed
                // relative to this element instead of keeping a world position.
                tip.transform.SetParent(transform, false);
                Vector2 pos = transform.GetComponent<RectTransform>().position;
                // Flips y so that it counts down from the top of the screen; the side tests below
                // use this top-down y.
                Vector2 localPos = new Vector2(pos.x, Screen.height - pos.y);
                // The tip root copies this element's size and sits at zero offset from its
                // anchors.
                tip.GetComponent<RectTransform>().sizeDelta = GetComponent<RectTransform>().sizeDelta;
                tip.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                // A negative x scale on this element would mirror the tip; a tip scale of -1 on x
                // cancels that.
                if (transform.localScale.x < 0)
                {
                    tip.transform.localScale = new Vector3(-1, 1, 1);
                }
                // Every branch picks the side the same way. Side 0 is used within the left 10% of
                // the width, or the left 20% while between 20% and 80% of the height. Side 1 is
                // the same test on the right. Otherwise side 2 is used in the lower half (top-down
                // y at least half the height), else side 3. Example on 1920x1080 with localPos
                // (300, 180): 300 is not below 192; it is below 384, but 180 < 216 misses the
                // height band; the right tests fail; and 180 < 540, so the side is 3.
                switch (type)
                {
                    case TipType.Help:
                        // In the tip classes, side 0 anchors the box to the element's right edge
                        // and grows rightward, 1 to the left edge growing left, 2 to the top edge
                        // growing up and 3 to the bottom edge growing down, so the tip opens
                        // toward the screen's middle.
                        if (localPos.x < Screen.width * 0.1 || (localPos.x < Screen.width * 0.2 && localPos.y > Screen.height * 0.2 && localPos.y < Screen.height * 0.8))
                        {
                            tip.GetComponent<BaseHoveTip>().Show(text, 0);
                        }
                        else if (localPos.x > Screen.width * 0.9 || (localPos.x > Screen.width * 0.8 && localPos.y > Screen.height * 0.2 && localPos.y < Screen.height * 0.8))
                        {
                            tip.GetComponent<BaseHoveTip>().Show(text, 1);
                        }
                        else if (localPos.y >= Screen.height * 0.5)
                        {
                            tip.GetComponent<BaseHoveTip>().Show(text, 2);
                        }
                        else
                        {
                            tip.GetComponent<BaseHoveTip>().Show(text, 3);
                        }
                        break;
                    // These types pass id together with count.
                    case TipType.Weapon:
                    case TipType.Effect:
                    case TipType.Building:
                        if (localPos.x < Screen.width * 0.1 || (localPos.x < Screen.width * 0.2 && localPos.y > Screen.height * 0.2 && localPos.y < Screen.height * 0.8))
                        {
                            tip.GetComponent<BaseHoveTip>().Show(id, count, 0);
                        }
                        else if (localPos.x > Screen.width * 0.9 || (localPos.x > Screen.width * 0.8 && localPos.y > Screen.height * 0.2 && localPos.y < Screen.height * 0.8))
                        {
                            tip.GetComponent<BaseHoveTip>().Show(id, count, 1);
                        }
                        else if (localPos.y >= Screen.height * 0.5)
                        {
                            tip.GetComponent<BaseHoveTip>().Show(id, count, 2);
                        }
                        else
                        {
                            tip.GetComponent<BaseHoveTip>().Show(id, count, 3);
                        }
                        break;
                    case TipType.Talent:
                    case TipType.Strategy:
                    case TipType.Tactics:
                    case TipType.Skill:
                    case TipType.UnitType:
                    case TipType.Ablity:
                    case TipType.Shield:
                    case TipType.Status:
                    case TipType.Faction:
                    case TipType.Rank:
                        if (localPos.x < Screen.width * 0.1 || (localPos.x < Screen.width * 0.2 && localPos.y > Screen.height * 0.2 && localPos.y < Screen.height * 0.8))
                        {
                            tip.GetComponent<BaseHoveTip>().Show(id, 0);
                        }
                        else if (localPos.x > Screen.width * 0.9 || (localPos.x > Screen.width * 0.8 && localPos.y > Screen.height * 0.2 && localPos.y < Screen.height * 0.8))
                        {
                            tip.GetComponent<BaseHoveTip>().Show(id, 1);
                        }
                        else if (localPos.y >= Screen.height * 0.5)
                        {
                            tip.GetComponent<BaseHoveTip>().Show(id, 2);
                        }
                        else
                        {
                            tip.GetComponent<BaseHoveTip>().Show(id, 3);
                        }
                        break;
                    // Unit-based tips read the stored unit, which is null unless a Unit overload
                    // of SetData ran last.
                    case TipType.UnitData:
                    case TipType.UnitShield:
                        if (localPos.x < Screen.width * 0.1 || (localPos.x < Screen.width * 0.2 && localPos.y > Screen.height * 0.2 && localPos.y < Screen.height * 0.8))
                        {
                            tip.GetComponent<BaseHoveTip>().Show(unit, 0);
                        }
                        else if (localPos.x > Screen.width * 0.9 || (localPos.x > Screen.width * 0.8 && localPos.y > Screen.height * 0.2 && localPos.y < Screen.height * 0.8))
                        {
                            tip.GetComponent<BaseHoveTip>().Show(unit, 1);
                        }
                        else if (localPos.y >= Screen.height * 0.5)
                        {
                            tip.GetComponent<BaseHoveTip>().Show(unit, 2);
                        }
                        else
                        {
                            tip.GetComponent<BaseHoveTip>().Show(unit, 3);
                        }
                        break;
                    case TipType.UnitWeapon:
                    case TipType.UnitAblity:
                    case TipType.TroopShield:
                        if (localPos.x < Screen.width * 0.1 || (localPos.x < Screen.width * 0.2 && localPos.y > Screen.height * 0.2 && localPos.y < Screen.height * 0.8))
                        {
                            tip.GetComponent<BaseHoveTip>().Show(unit, count, 0);
                        }
                        else if (localPos.x > Screen.width * 0.9 || (localPos.x > Screen.width * 0.8 && localPos.y > Screen.height * 0.2 && localPos.y < Screen.height * 0.8))
                        {
                            tip.GetComponent<BaseHoveTip>().Show(unit, count, 1);
                        }
                        else if (localPos.y >= Screen.height * 0.5)
                        {
                            tip.GetComponent<BaseHoveTip>().Show(unit, count, 2);
                        }
                        else
                        {
                            tip.GetComponent<BaseHoveTip>().Show(unit, count, 3);
                        }
                        break;
                    case TipType.TextList:
                        if (localPos.x < Screen.width * 0.1 || (localPos.x < Screen.width * 0.2 && localPos.y > Screen.height * 0.2 && localPos.y < Screen.height * 0.8))
                        {
                            tip.GetComponent<BaseHoveTip>().Show(texts, 0);
                        }
                        else if (localPos.x > Screen.width * 0.9 || (localPos.x > Screen.width * 0.8 && localPos.y > Screen.height * 0.2 && localPos.y < Screen.height * 0.8))
                        {
                            tip.GetComponent<BaseHoveTip>().Show(texts, 1);
                        }
                        else if (localPos.y >= Screen.height * 0.5)
                        {
                            tip.GetComponent<BaseHoveTip>().Show(texts, 2);
                        }
                        else
                        {
                            tip.GetComponent<BaseHoveTip>().Show(texts, 3);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Removes every child tagged "tip", whichever type created it; walking from the last index
    /// down keeps each index valid while children go.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (transform.GetChild(i).CompareTag("tip"))
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Removes an open tip when this element is disabled, so it is not still attached when the
    /// element is shown again.
    /// </summary>
    void OnDisable()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (transform.GetChild(i).CompareTag("tip"))
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
