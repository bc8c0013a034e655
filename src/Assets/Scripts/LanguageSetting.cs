/*
 * Highlights the one language button that matches Controller.languageSelect. CN, TC and JP map to
 * buttons 1–3, and any other value maps to button 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSetting : MonoBehaviour {

    public Button[] languageButton;
    public Button backButton;//返回游戏

    public StartUILanguage UILanguage;
    
    public void Show()
    {
        if(Controller.languageSelect=="CN")
        {
            SelectShow(1);
        }
        else if(Controller.languageSelect=="TC")
        {
            SelectShow(2);
        }
        else if(Controller.languageSelect=="JP")
        {
            SelectShow(3);
        }
        else
        {
            SelectShow(0);
        }
    }

    /// <summary>
    /// Needs at least four buttons, each with a SelectTextButton. An id outside 0–3 deselects all
    /// of them.
    /// </summary>
    public void SelectShow(int id)
    {
        for(int i=0;i<4;i++)
        {
            languageButton[i].GetComponent<SelectTextButton>().Select((i==id));
        }
    }
}
