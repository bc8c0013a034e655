/*
 * Fills one row of a skill list with a skill's name, owner and effect text, looked up by type and
 * id, and tracks whether the row is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillLineButton : MonoBehaviour
{
    public Text nameText;

    public Text belongToName;

    public Text effectText;

    public GameObject select;

    private bool isSelect;

    public int id;

    public void Show(int skillId, int skillType)
    {
        id = skillId;
        // This default stays when the id is above 108 or the type is 1 or outside 0 to 2.
        belongToName.text = "--";
        // Type 0 reads a talent, 1 a strategy and 2 a tactic; any other type leaves the name and
        // effect text unchanged.
        switch (skillType)
        {
            case 0:
                CommanderTalent t = Informations.Instance.GetCommanderTalent(skillId);
                nameText.text = LanguageCollect.Instance.GetMenuName(t.name);
                // Ids up to 108 are also looked up as a commander id for the owner column; for
                // example, talent 5 shows commander 5's name.
                if (skillId <= 108)
                {
                    Commander co = Informations.Instance.GetCommander(skillId);
                    belongToName.text = LanguageCollect.Instance.GetMenuName(co.name);
                }

                effectText.text = LanguageCollect.Instance.GetMenuName(t.info);
                break;

            case 1:
                CommanderStrategy s = Informations.Instance.GetCommanderStrategy(skillId);
                nameText.text = LanguageCollect.Instance.GetMenuName(s.name);
                effectText.text = LanguageCollect.Instance.GetMenuName(s.info);
                break;

            case 2:
                CommanderTactics ta = Informations.Instance.GetCommanderTactics(skillId);
                nameText.text = LanguageCollect.Instance.GetMenuName(ta.name);
                if (skillId <= 108)
                {
                    Commander co = Informations.Instance.GetCommander(skillId);
                    belongToName.text = LanguageCollect.Instance.GetMenuName(co.name);
                }
                effectText.text = LanguageCollect.Instance.GetMenuName(ta.info);
                break;
        }
        // Reapplies the stored selection so that a refilled row keeps its highlight.
        select.SetActive(isSelect);
    }

    public void Select(bool s)
    {
        isSelect = s;
        select.SetActive(isSelect);
    }
}
