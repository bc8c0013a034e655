/*
 * Diplomacy button for one planet that toggles between selected (pressed sprite, dark text) and
 * normal, and shows the flag of the faction that owns the planet.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetPlanetButton : BaseButton
{
    public int pId;
    public Image image;
    public Sprite normalImage;
    public Sprite downImage;
    public Text nameText;
    public ImageController flagShow;

    private DiplomacyUIController dCtrl;

    private bool isSelect;

    public void Show(DiplomacyUIController ctrl, int id)
    {
        dCtrl = ctrl;
        pId = id;
        Planet p = Informations.Instance.GetPlanet(pId);
        Faction fa = Informations.Instance.GetFaction(p.faction);
        flagShow.Show(fa.factionFlag);
        nameText.text = LanguageCollect.Instance.GetMenuName(p.name);
    }

    public void Select(bool s)
    {
        isSelect = s;
        CheckSelect();
    }

    /// <summary>
    /// Flips the selection, repaints and returns the new state; for example, toggling an unselected
    /// planet returns true.
    /// </summary>
    public bool Switch()
    {
        isSelect = !isSelect;
        CheckSelect();
        return isSelect;
    }
    
    private void CheckSelect()
    {
        if (isSelect)
        {
            image.sprite = downImage;
            nameText.color = new Color32(30, 30, 30, 255);
        }
        else
        {
            image.sprite = normalImage;
            nameText.color = new Color32(254, 254, 254, 255);
        }
    }

    public override void ExitDo()
    {
        base.ExitDo();
        // Repaints from the selection before the controller rechecks, so hovering does not leave a
        // stray pressed sprite.
        CheckSelect();
        dCtrl.CheckSelectPlanets();
    }

    public override void EnterDo()
    {
        base.EnterDo();
        // Only the sprite changes on hover; the text colour stays as the selection left it.
        image.sprite = downImage;
        dCtrl.ShowSelectdPlanets(pId);
    }
}
