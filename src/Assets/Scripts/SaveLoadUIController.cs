/*
 * Drives the save/load screen over a list of slot views. Show resets the selection, fills every
 * slot and sets the titles for save or load mode. SelectSlot then highlights the chosen slot and
 * decides whether the action button is enabled, with a tip explaining why. The save file for a
 * slot is savedata{order}.cg2 under Application.persistentDataPath.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SaveLoadUIController : MonoBehaviour
{
    public Text menuTitle;
    public List<SaveSlotController> slots;

    public GameObject tipBack;
    public Text tipText;
    public Text setQuickText;

    public Text saveLoadText;
    public Text backText;

    public Button setQuickButton;
    public Button saveLoadButton;
    public Button backButton;
    public int selectOrder;

    /// <summary>
    /// Resets selectOrder to -1 and disables the action button, so nothing can run until a slot is
    /// chosen. The inclusive loop needs slots to hold saveSoltNum + 1 entries, with slot 0 first.
    /// </summary>
    public void Show(bool save)
    {
        selectOrder=-1;
        setQuickText.text=LanguageCollect.Instance.GetMenuName(5946);
        backText.text=LanguageCollect.Instance.GetMenuName(11);
        saveLoadButton.GetComponent<CommonButton>().Enable(false);
        setQuickButton.gameObject.SetActive(false);
        for(int i=0;i<=Informations.saveSoltNum;i++)
        {
            int order=i;
            slots[i].Show(order);
        }

        if(save)
        {
            menuTitle.text=LanguageCollect.Instance.GetMenuName(45);
            saveLoadText.text=LanguageCollect.Instance.GetMenuName(51);
            tipText.text=LanguageCollect.Instance.GetMenuName(53);
        }
        else
        {
            menuTitle.text=LanguageCollect.Instance.GetMenuName(46);
            saveLoadText.text=LanguageCollect.Instance.GetMenuName(52);
            tipText.text=LanguageCollect.Instance.GetMenuName(54);
        }
    }

    /// <summary>
    /// The save flag must match the mode Show was called with, because the tips and checks depend
    /// on it.
    /// </summary>
    public void SelectSlot(int order,bool save)
    {
        selectOrder=order;
        string DataName="savedata"+order+".cg2";
        for(int i=0;i<=Informations.saveSoltNum;i++)
        {
            int num=i;
            slots[i].GetComponent<SelectFrameButton>().Select(num==order);
        }
        // The quick-slot button appears only for numbered slots that are not already the quick
        // slot.
        setQuickButton.gameObject.SetActive(order>0&&order!=Controller.quickSaveSlot);

        // Saving into slot 0 is always refused.
        if(order==0&save)
        {
            saveLoadButton.GetComponent<CommonButton>().Enable(false);
            tipText.text=LanguageCollect.Instance.GetMenuName(58);
        }
        else if(!System.IO.File.Exists(Application.persistentDataPath+"/"+DataName)&!save)
        {
            saveLoadButton.GetComponent<CommonButton>().Enable(false);
            tipText.text=LanguageCollect.Instance.GetMenuName(55);
        }
        else
        {
            bool hasInvalidInf=false;
            if(!save)
            {
                // A file without a PlayFaction tag counts as not loadable, matching how the slot
                // view marks it.
                using(ES2Reader reader=ES2Reader.Create(DataName))
                {
                    if(!reader.TagExists("PlayFaction"))
                    {
                        saveLoadButton.GetComponent<CommonButton>().Enable(false);
                        tipText.text=LanguageCollect.Instance.GetMenuName(3936);
                        hasInvalidInf=true;
                    }
                }
            }
            if(!hasInvalidInf)
            {
                saveLoadButton.GetComponent<CommonButton>().Enable(true);
                // Numbered slots are labeled with menu string 59 followed by the number, for
                // example slot 3 gives string 59 plus "3". Slot 0 uses string 60 instead.
                string name=LanguageCollect.Instance.GetMenuName(59)+order;
                if(order==0)name=LanguageCollect.Instance.GetMenuName(60);
                if(save)tipText.text=LanguageCollect.Instance.GetMenuName(56,name);
                else tipText.text=LanguageCollect.Instance.GetMenuName(57,name);
            }
        }        
    }
}
