/*
 * Fills one row of a leader selection list from a custom commander: name, military, intellect and
 * admin values, a species label, and the names of its talent, strategy, tactics and flagUnit type.
 * ccId keeps the commander id for outside code. Select only toggles the marker and stores no
 * state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectLeaderLineButton : MonoBehaviour
{
    public Text nameText;
    public Text speciesText;
    public Text militaryCount;
    public Text intellectCount;
    public Text adminCount;
    public Text talentName;
    public Text strategyName;
    public Text tacticsName;
    public Text flagunitName;

    public GameObject select;

    public int ccId;

    public void Show(ActiveCommander ac)
    {
        CustomCommander cc = Informations.Instance.customCommanderTable[ac.ccId];
        ccId = ac.ccId;
        nameText.text = cc.name;
        militaryCount.text = cc.military.ToString();
        intellectCount.text = cc.intellect.ToString();
        adminCount.text = cc.admin.ToString();
        // Figure sex below 2 uses text 6330, and 2 or above uses 6331.
        if(Informations.Instance.GetCustomFigure(cc.figure).sex<2){
            speciesText.text = LanguageCollect.Instance.GetMenuName(6330);
        }else{
            speciesText.text = LanguageCollect.Instance.GetMenuName(6331);
        }
        // An id of 0 shows text 2 instead of looking up a talent. Strategy and tactics follow the
        // same rule.
        if(cc.talent==0){
            talentName.text = LanguageCollect.Instance.GetMenuName(2);
        }else{
            talentName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTalent(cc.talent).name);
        }
        if(cc.strategy==0){
            strategyName.text = LanguageCollect.Instance.GetMenuName(2);
        }else{
            strategyName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderStrategy(cc.strategy).name);
        }
        if(cc.tactics==0){
            tacticsName.text = LanguageCollect.Instance.GetMenuName(2);
        }else{
            tacticsName.text = LanguageCollect.Instance.GetMenuName(Informations.Instance.GetCommanderTactics(cc.tactics).name);
        }
        // flagUnit has no zero check, so its unit type is looked up for every commander.
        flagunitName.text =  LanguageCollect.Instance.GetMenuName(Informations.Instance.GetUnitTypeData(cc.flagUnit).name);
    }

    public void Select(bool s)
    {
        this.select.SetActive(s);
    }
}
